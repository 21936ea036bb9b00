/*
 * Tracks an enemy's health and armor: each hit is first scaled by weapon type, then reduced by
 * armor, and its source is remembered. GainArmor, LoseArmor and UpdateArmor keep armor within 0 to
 * 100.
 */
using System;
using SolvoTix;
using UnityEngine;

namespace CraftingDead
{
    [Serializable]
    public class CDamageEnemyHandler : CDamageHandlerBase
    {
        public short Armor { get; private set; }

        public bool immortal { get; private set; }

        public DamageSource lastDamageSource { get; private set; }

        public CDamageEnemyHandler(short pHealth, short pMaxHealth, short pArmor, bool pImmortal = false)
            : base(pHealth, pMaxHealth)
        {
            Armor = pArmor;
            immortal = pImmortal;
        }

        public override void Damage(DamageInfo pDamageInfo)
        {
            int damage;
            // A shovel deals a quarter, pickaxe, axe, hammer and bow half, and the rest full
            // damage. Math.Max keeps scaled hits at 1 or more, so a 3-damage shovel hit still
            // deals 1.
            switch (pDamageInfo.weaponType)
            {
                case EWeaponType.Shovel:
                    damage = Math.Max(pDamageInfo.damage / 4, 1);
                    break;
                case EWeaponType.Arrow:
                case EWeaponType.Knife:
                case EWeaponType.Spear:
                case EWeaponType.Sword:
                case EWeaponType.Hand:
                    damage = pDamageInfo.damage;
                    break;
                case EWeaponType.Pickaxe:
                case EWeaponType.Axe:
                case EWeaponType.Hammer:
                case EWeaponType.Bow:
                    damage = Math.Max(pDamageInfo.damage / 2, 1);
                    break;
                default:
                    CDebug.LogError(pDamageInfo.weaponType + " neni definovany v DamageHandleri");
                    damage = 0;
                    break;
            }

            Damage(damage);
            // Stored after Damage(int) runs, so it is set even when immortal blocks the hit or the
            // weapon type was unknown.
            lastDamageSource = pDamageInfo.source;
        }

        public override void Damage(int pRawDamage)
        {
            // This override never calls base, so the base game-mode rule does not apply here.
            if (immortal) return;
            // Armor removes Armor/125 of the hit, truncated: 20 raw at Armor 25 gives 20*100/125 =
            // 16, and 3 raw at Armor 100 gives 0.
            health -= (short) (pRawDamage * (125 - Armor) / 125);
            if (health < 0) health = 0;
        }

        public void GainArmor(int pValue)
        {
            Armor = (short) Mathf.Min(Armor + pValue, 100);
        }

        public void LoseArmor(int pValue)
        {
            Armor = (short) Mathf.Max(Armor - pValue, 0);
        }

        public void UpdateArmor(int pValue)
        {
            Armor = (short) Mathf.Min(Mathf.Max(pValue, 0), 100);
        }

        public override string ToString()
        {
            return "HP: " + health + ", Armor: " + Armor + ", Immortal: " + immortal;
        }
    }
}
