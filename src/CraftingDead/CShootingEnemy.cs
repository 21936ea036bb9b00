/*
 * Ranged enemy: on each attack animation it stops attacking if the target is gone or dead.
 * Otherwise it shoots when damaging a block or when HaveDirectRayToPlayer succeeds, and in other
 * cases hands off to OnPlayerGotAwayForShoot.
 */
using SolvoTix;
using UnityEngine;

namespace CraftingDead {
    public sealed class CShootingEnemy : CEnemyNpc {
        protected override void OnAttackAnimation() {
            if (attackingTarget == null || attackingTarget.dead) {
                StopAttacking(true);
            }
            else if (isDamagingBlock || HaveDirectRayToPlayer(60f, damageRange)) {
                ShootArrow();
            }
            else {
                OnPlayerGotAwayForShoot();
            }
        }

        private void ShootArrow() {
            var bowPosition = transform.position + transform.forward;
            bowPosition.y += damageHeight;
            var rotation = Quaternion.LookRotation(playerTransform.position - bowPosition);

            //horizontalnj od x: -1.9 do x:1.9 a vertikalny od x:18 do x:-2
            rotation *= Quaternion.Euler(CVector3.up * Random.Range(-1.9f, 1.9f));
            // The angle comes from a range that is mostly positive around the left axis, so most
            // arrows are aimed above the direct line to the player.
            rotation *= Quaternion.Euler(CVector3.left * Random.Range(-2f, 18f));

            CSingleton<CGameController>.Instance.handItemController.ShootArrow(transform, bowPosition, rotation);
            audioHandle.PlaySound(EWeaponType.Bow, false, false);
        }
    }
}
