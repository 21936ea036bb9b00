/*
 * Damage rules for soft material: the weapon type scales the hit, then the base Damage(int)
 * applies it with its game-mode check. A shovel deals full damage, a pickaxe half, other tools and
 * blades an eighth, hands and bows a flat 1 whatever the hit, and arrows nothing.
 */
using System;
using SolvoTix;

namespace CraftingDead
{
    [Serializable]
    public sealed class CDamageSoftHandler : CDamageHandlerBase
    {
        public CDamageSoftHandler(short pHealth, short pMaxHealth)
            : base(pHealth, pMaxHealth)
        {
        }

        public override void Damage(DamageInfo pDamageInfo)
        {
            int damage;
            switch (pDamageInfo.weaponType)
            {
                case EWeaponType.Pickaxe:
                    damage = Math.Max(pDamageInfo.damage / 2, 1);
                    break;
                case EWeaponType.Axe:
                case EWeaponType.Hammer:
                case EWeaponType.Knife:
                case EWeaponType.Sword:
                case EWeaponType.Spear:
                    // The floor of 1 keeps every tool or blade hit effective: damage 20 gives 2,
                    // and 7 gives 1.
                    damage = Math.Max(pDamageInfo.damage / 8, 1);
                    break;
                case EWeaponType.Arrow:
                    damage = 0;
                    break;
                case EWeaponType.Hand:
                case EWeaponType.Bow:
                    damage = 1;
                    break;
                case EWeaponType.Shovel:
                    damage = pDamageInfo.damage;
                    break;
                default:
                    CDebug.LogError(pDamageInfo.weaponType + " neni definovany v DamageHandleri");
                    damage = 0;
                    break;
            }

            Damage(damage);
        }
    }
}
