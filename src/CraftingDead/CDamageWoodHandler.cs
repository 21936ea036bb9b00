/*
 * Damage rules for wood: the weapon type scales the hit before the base Damage(int) subtracts it.
 * An axe deals full damage, blades half, pickaxe, shovel and hammer a quarter, hands and bows a
 * flat 1, and arrows nothing.
 */
using System;
using SolvoTix;

namespace CraftingDead
{
    [Serializable]
    public sealed class CDamageWoodHandler : CDamageHandlerBase
    {
        public CDamageWoodHandler(short pHealth, short pMaxHealth)
            : base(pHealth, pMaxHealth)
        {
        }

        public override void Damage(DamageInfo pDamageInfo)
        {
            int damage;
            switch (pDamageInfo.weaponType)
            {
                case EWeaponType.Pickaxe:
                case EWeaponType.Shovel:
                case EWeaponType.Hammer:
                    // A quarter with a floor of 1: a 10-damage pickaxe hit deals 2, and a 3-damage
                    // one deals 1.
                    damage = Math.Max(pDamageInfo.damage / 4, 1);
                    break;
                case EWeaponType.Knife:
                case EWeaponType.Spear:
                case EWeaponType.Sword:
                    damage = Math.Max(pDamageInfo.damage / 2, 1);
                    break;
                case EWeaponType.Arrow:
                    damage = 0;
                    break;
                case EWeaponType.Hand:
                case EWeaponType.Bow:
                    damage = 1;
                    break;
                case EWeaponType.Axe:
                    damage = pDamageInfo.damage;
                    break;
                default:
                    // Unlisted weapon types are logged and deal 0, which still reaches the base
                    // rule.
                    CDebug.LogError(pDamageInfo.weaponType + " neni definovany v DamageHandleri");
                    damage = 0;
                    break;
            }

            Damage(damage);
        }
    }
}
