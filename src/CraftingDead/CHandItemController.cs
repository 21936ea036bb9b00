/*
 * Shows one hand-held weapon model at a time, drives that model's animator, and fires arrows from
 * a pool. ShowWeapon maps a block type through indexTable to a model slot, turns on only that
 * model, stores that slot's animator and shows the crosshair only for bows. Shoot hides the nocked
 * arrow and hands the bow's launch point to ShootArrow, which reuses the next of ten arrows built
 * in Awake. The animation helpers (other than Pause and Resume) use actualAnimator without a null
 * check, so ShowWeapon with a mapped type must run before them.
 */
using UnityEngine;
using System.Collections.Generic;
using CraftingDead;
using SolvoTix;

namespace CraftingDead
{
    public class CHandItemController : CMonoBehaviour
    {
        #region  Prom. v inspektoru
        [Tooltip("Povinne. Vsechny dostupne zbrane. Pozice musi korespondovat s prom. indexTable!")]
        [SerializeField]
        private GameObject[] weapons;
        [Tooltip("Povinne. Ovladace prepinani modelu zbrani. Pozice musi korespondovat s prom. indexTable!")]
        [SerializeField]
        private CWeaponController[] weaponsControllers;
        [Tooltip("Povinne. Sip")]
        [SerializeField]
        private GameObject weaponArrow;
        [Tooltip("Povinne. Kontejner na sipy")]
        [SerializeField]
        private GameObject container;
        [Tooltip("Povinne. Prefab sipu, ktery se bude instancovat")]
        [SerializeField]
        private GameObject arrowPrefab;
        [Tooltip("Povinne. Zamerovac")]
        [SerializeField]
        private GameObject crosshair;
        [Tooltip("Sila sipu")]
        [SerializeField]
        private int arrowForce;
        [Tooltip("Cache pozice kamery")]
        [SerializeField]
        private Transform cameraPos;
        [Tooltip("Povinne. Odkud bude sip vyletavat do sveta (vystreli hrac)")]
        [SerializeField]
        private Transform arrowPos;
        [Tooltip("Povinne. Manager poolujici particle krve")]
        [SerializeField]
        private CBloodParticleManager bloodParticleManager;
        #endregion

        #region Promenne
        /// <summary>
        /// Set only by ShowWeapon and null until then; HideWeapon leaves it unchanged, so animation
        /// calls after hiding still reach the last shown weapon's animator.
        /// </summary>
        private Animator actualAnimator;
        /// <summary>
        /// EBlockType.None after HideWeapon; IsBowInHand, the crosshair and the arrow type all read
        /// this value.
        /// </summary>
        private EBlockType weaponType;
        private List<GameObject> arrows;
        private CGameObjectArrow actualArrow;
        private Transform playerTransform;
        /// <summary>
        /// Position in the ten-arrow ring; ShootArrow wraps it back to 0 after 9.
        /// </summary>
        private int nextArrow;
        private CUIHud hudMenu;
        /// <summary>
        /// -1 means no model is shown; otherwise it is a slot number from indexTable.
        /// </summary>
        private int weaponIndex = -1;
        /// <summary>
        /// Maps each tool or weapon to a slot in weapons and weaponsControllers; every material of
        /// one kind shares a slot (a hammer swings in the pickaxe's), and bows are slot 7. Both
        /// inspector arrays need at least 8 entries in this order. Types absent here make
        /// ShowWeapon log a warning and change nothing.
        /// </summary>
        private readonly Dictionary<EBlockType, int> indexTable = new Dictionary<EBlockType, int>(default(EBlockTypeComparer))
        {
            {EBlockType.WoodenSword, 0},
            {EBlockType.StoneSword, 0},
            {EBlockType.GoldSword, 0},
            {EBlockType.DiaSword, 0},
            {EBlockType.WoodenPickaxe, 1},
            {EBlockType.GoldPickaxe, 1},
            {EBlockType.DiaPickaxe, 1},
            {EBlockType.StonePickaxe, 1},
            {EBlockType.WoodenHammer, 1},
            {EBlockType.StoneHammer, 1},
            {EBlockType.GoldHammer, 1},
            {EBlockType.DiaHammer, 1},
            {EBlockType.WoodenAxe, 2},
            {EBlockType.DiaAxe, 2},
            {EBlockType.StoneAxe, 2},
            {EBlockType.GoldAxe, 2},
            {EBlockType.WoodenShovel, 3},
            {EBlockType.GoldShovel, 3},
            {EBlockType.DiaShovel, 3},
            {EBlockType.StoneShovel, 3},
            {EBlockType.IronHoe, 4},
            {EBlockType.StoneHoe, 4},
            {EBlockType.GoldHoe, 4},
            {EBlockType.DiaHoe, 4},
            {EBlockType.DiaSpearTool, 5},
            {EBlockType.GoldSpearTool, 5},
            {EBlockType.StoneSpearTool, 5},
            {EBlockType.WoodenSpear, 5},
            {EBlockType.GoldKnife, 6},
            {EBlockType.StoneKnife, 6},
            {EBlockType.WoodenKnife, 6},
            {EBlockType.DiaKnife, 6},
            {EBlockType.WoodenBow, 7},
            {EBlockType.GoldBow, 7},
            {EBlockType.DiaBow, 7},
            {EBlockType.StoneBow, 7}
        };

        #endregion

        public bool IsAnyWeaponInHand { get { return weaponIndex != -1; } }
        /// <summary>
        /// Lists the same four bow types that indexTable maps to slot 7, so a new bow type must be
        /// added in both places.
        /// </summary>
        public bool IsBowInHand
        {
            get
            {
                switch (weaponType)
                {
                    case EBlockType.WoodenBow:
                    case EBlockType.GoldBow:
                    case EBlockType.DiaBow:
                    case EBlockType.StoneBow:
                        {
                            return true;
                        }
                    default:
                        {
                            return false;
                        }
                }
            }
        }


        //Inicializace promennych
        private void Awake()
        {
            CAssert.AutoCheck(this);

            hudMenu = CGameController.Instance.hudMenu;
            playerTransform = CGameController.Instance.playerTransform;

            arrows = new List<GameObject>();
            // The pool size of 10 must match the modulus in ShootArrow, or arrows are skipped or
            // the index runs past the list.
            for (var i = 0; i < 10; i++)
            {
                var go = Instantiate(arrowPrefab);
                // Each arrow gets the shared blood manager before its first use, so its hits can
                // spawn pooled blood particles.
                go.GetComponent<CGameObjectArrow>().BloodParticleManager = bloodParticleManager;
                go.SetActive(false);
                go.transform.SetParent(container.transform);
                arrows.Add(go);
            }
        }

        //Zobrazi zbran
        public void ShowWeapon(EBlockType pBlockType)
        {
            int index;
            // For an unmapped type, weaponType, weaponIndex and actualAnimator all keep their
            // previous values.
            if (indexTable.TryGetValue(pBlockType, out index))
            {
                // weaponType must be stored before ShowWeapon(int) runs, because that method
                // passes it to SwitchType and reads it through IsBowInHand for the crosshair.
                weaponType = pBlockType;
                ShowWeapon(index);
                actualAnimator = weaponsControllers[index].GetAnimator();
            }
            else
            {
                CDebug.LogWarning("Weapon " + pBlockType + " not set in inspector.");
            }
        }

        private void ShowWeapon(int pWeaponIndex)
        {
            weaponIndex = pWeaponIndex;
            // The loop runs over weapons.Length and indexes weaponsControllers with the same i, so
            // that array needs at least as many entries.
            for (int i = 0; i < weapons.Length; i++)
            {
                bool isCorrectWeapon = i == pWeaponIndex;
                weapons[i].SetActive(isCorrectWeapon);
                if (isCorrectWeapon)
                {
                    weaponsControllers[i].SwitchType(weaponType);
                }
            }

            //Kdyz je hud zamceny project visibility, tak je musim odemknout.
            var isLocked = hudMenu.IsLocked(crosshair);
            if (isLocked)
                hudMenu.UnlockVisibility(crosshair, false);

            //Zamerovac
            hudMenu.SetHudObject(crosshair, IsBowInHand, CGameController.Instance.NonPauseMenuManager.IsInNotPausedMenu);

            // Relocking puts back the lock that was found, so the lock still holds for other
            // callers after the crosshair change.
            if (isLocked)
                hudMenu.LockVisibility(crosshair, false);
        }

        //Skryje vsechny zbrane
        public void HideWeapon()
        {
            // When a slot is known, only that model is hidden; with -1, every model is turned off,
            // which also covers models left active in the scene before any ShowWeapon.
            if (weaponIndex >= 0)
                weapons[weaponIndex].SetActive(false);
            else
            {
                foreach (var weapon in weapons)
                    weapon.SetActive(false);
            }

            // After this, IsBowInHand is false, and GetHandedWeapon returns None.
            weaponType = EBlockType.None;
            weaponIndex = -1;

            //Kdyz je hud zamceny project visibility, tak je musim odemknout.
            var isLocked = hudMenu.IsLocked(crosshair);
            if (isLocked)
                hudMenu.UnlockVisibility(crosshair, false);
            //Zamerovac
            hudMenu.SetHudObject(crosshair, CUIHud.EVisibleState.Invisible, false);

            if (isLocked)
                hudMenu.LockVisibility(crosshair, false);
        }

        /// <summary>
        /// Clears the StartShoot trigger while the animator is in the shoot state, so a trigger set
        /// during the shot is not left pending to start another draw.
        /// </summary>
        public void CheckBowAnimations()
        {
            if (IsBowInHand)
            {
                if (IsAnimationPlaying(Animations.ShootState))
                {
                    ResetAnimation(Animations.StartShoot);
                }
            }
        }

        //Vynuluje animace v animatoru
        public void ResetAnimation(int pAnimationClip)
        {
            actualAnimator.ResetTrigger(pAnimationClip);
        }

        public void ResetAnimations()
        {
            actualAnimator.ResetTrigger(Animations.Idle);
            actualAnimator.ResetTrigger(Animations.Run);
        }

        public void SetAnimation(int pAnimation)
        {
            actualAnimator.SetTrigger(pAnimation);
        }

        /// <summary>
        /// Checks only layer 0, so states on other animator layers never count as playing.
        /// </summary>
        public bool IsAnimationPlaying(string pAnimName)
        {
            return actualAnimator.GetCurrentAnimatorStateInfo(0).IsName(pAnimName);
        }

        /// <summary>
        /// Compares slots, not exact types: with a WoodenSword shown, StoneSword also returns true,
        /// because both map to slot 0.
        /// </summary>
        public bool IsWeaponInHand(EBlockType pWeapon)
        {
            int index;
            if (!indexTable.TryGetValue(pWeapon, out index))
                return false;
            return index == weaponIndex;
        }

        /// <summary>
        /// Returns false and does nothing unless a bow is held. The nocked arrow stays hidden until
        /// ResetBowWeapon turns it back on.
        /// </summary>
        public bool Shoot(Vector2 pOffsetUV)
        {
            if (IsBowInHand)
            {
                CGameController.Instance.playerManager.audioHandle.PlaySound(EWeaponType.Bow, false, false);
                weaponArrow.SetActive(false);
                return ShootArrow(playerTransform, arrowPos.position, arrowPos.rotation, pOffsetUV);
            }

            return false;
        }

        public void ResetBowWeapon()
        {
            weaponArrow.SetActive(true);
        }

        public bool ShootArrow(Transform pTransform)
        {
            // Uses the transform's world rotation as the direction, with zero UV offset.
            return ShootArrow(pTransform, pTransform.position, pTransform.rotation);
        }

        /// <summary>
        /// Takes the arrow at nextArrow even if it is still in flight, puts it back under the
        /// container and sets its texture offset. It then probes one unit ahead: a close target is
        /// hit at once, and open space launches the arrow with arrowForce. Returns false only when
        /// the probe hits something that cannot be damaged.
        /// </summary>
        public bool ShootArrow(Transform pTransform, Vector3 position, Quaternion rotation, Vector2 pOffsetUV = default(Vector2))
        {
            arrows[nextArrow].transform.SetParent(container.transform);
            actualArrow = arrows[nextArrow].GetComponent<CGameObjectArrow>();

            // Accessing meshFilter.mesh gives this arrow its own mesh instance, so the UV change
            // does not alter the shared prefab mesh.
            var meshUvs = actualArrow.meshFilter.mesh.uv;
            var oldUV = actualArrow.offsetUV;

            var countMeshUvs = meshUvs.Length;

            // The mesh UVs already include the last offset, so adding only the difference yields
            // the new absolute offset. For example, going from (0.25, 0) to (0.5, 0) shifts every
            // UV by (0.25, 0).
            for (int i = 0; i < countMeshUvs; i++)
            {
                //Vypocitam o jak moc se uv souradnice messhusvs[i] meni
                meshUvs[i] += pOffsetUV - oldUV;
            }

            actualArrow.meshFilter.mesh.uv = meshUvs;

            actualArrow.offsetUV = pOffsetUV;

            actualArrow.transform.rotation = rotation;
            actualArrow.transform.position = position;
            actualArrow.SetActive(true);


            CDebug.DrawLine(position, position + actualArrow.transform.forward);

            RaycastHit hit;
            // A one-unit ray that ignores triggers catches targets too close for the physics
            // launch, so those are resolved here without the arrow moving first.
            var hited = Physics.Raycast(new Ray(position, actualArrow.transform.forward),
                      out hit, 1f, LayerMasks.ProjectileCollision, QueryTriggerInteraction.Ignore);

            if (hited)
            {
                var damagedInfo = CUtility.GetDamagedObjectInfo(ref hit, CGameController.Instance.world);
                // Targets that are not damageable, or that use a hard or immortal handler, make
                // the arrow disappear. nextArrow does not advance, so the same arrow is used again
                // on the next shot.
                if (damagedInfo.damageable == null || damagedInfo.damageHandler is CDamageHardHandler || damagedInfo.damageHandler is CDamageImmortalHandler)
                {
                    actualArrow.SetActive(false);
                    return false;
                }

                // Forward is unit length, so this pushes the arrow a third of a unit ahead of the
                // launch point before the hit is applied.
                actualArrow.transform.position += actualArrow.transform.forward / 3;
                actualArrow.OnCollisionArrowEnter(hit, CConfigWeapons.GetArrowType(CConfigBlocks.GetWeaponMaterial(weaponType)), pTransform);
            }
            else actualArrow.Shoot(arrowForce, pTransform, CConfigWeapons.GetArrowType(CConfigBlocks.GetWeaponMaterial(weaponType)));

            // This is reached only after a hit was handled or a launch was made, so failed shots
            // do not use up a pool slot.
            nextArrow++;
            nextArrow %= 10;

            return true;
        }

        public EBlockType GetHandedWeapon()
        {
            return weaponType;
        }

        public void PauseWeaponAnimation()
        {
            if (actualAnimator != null)
                actualAnimator.speed = 0;
        }

        /// <summary>
        /// Sets the speed to exactly 1, so any other speed the animator had before the pause is not
        /// restored.
        /// </summary>
        public void ResumeWeaponAnimation()
        {
            if (actualAnimator != null)
                actualAnimator.speed = 1;
        }

    }
}
