/*
 * Damage rules for hard material: the weapon type picks a fraction of the hit before the base
 * Damage(int) subtracts it. A pickaxe deals full damage, a hammer half, a shovel a quarter, axes
 * and blades an eighth, and hands, arrows and bows nothing.
 */
using System;
using SolvoTix;
using UnityEngine;

namespace CraftingDead
{
    [Serializable]
    public sealed class CDamageHardHandler : CDamageHandlerBase
    {
        public CDamageHardHandler(short pHealth, short pMaxHealth)
            : base(pHealth, pMaxHealth)
        {
        }

        public override void Damage(DamageInfo pDamageInfo)
        {
            int damage;
            switch (pDamageInfo.weaponType)
            {
                case EWeaponType.Shovel:
                    damage = Math.Max(pDamageInfo.damage / 4, 1);
                    break;
                case EWeaponType.Axe:
                case EWeaponType.Knife:
                case EWeaponType.Sword:
                case EWeaponType.Spear:
                    // An eighth with a floor of 1: 16 gives 2, 5 gives 1.
                    damage = Math.Max(pDamageInfo.damage / 8, 1);
                    break;
                case EWeaponType.Hammer:
                    damage = Math.Max(pDamageInfo.damage / 2, 1);
                    break;
                case EWeaponType.Hand:
                case EWeaponType.Arrow:
                case EWeaponType.Bow:
                    damage = 0;
                    break;
                case EWeaponType.Pickaxe:
                    damage = pDamageInfo.damage;
                    break;
                default:
                    CDebug.LogError(pDamageInfo.weaponType + " neni definovany v DamageHandleri");
                    damage = 0;
                    break;
            }

            // Goes through the base rule, so its game-mode check applies after the weapon scaling.
            Damage(damage);
        }
    }
}
