/*
 * Carries one hit to the damage handlers: the raw amount and weapon type they scale, an optional
 * source, a force and a separate player amount.
 */
using System;

namespace CraftingDead
{
    [Serializable]
    public struct DamageInfo
    {
        public int damage;
        public int damageToPlayer;
        public EWeaponType weaponType;
        public float force;
        public DamageSource source;

        public DamageInfo(int pDamage, EWeaponType pWeaponType, float pForce = 0, DamageSource? pSource = null, int pDamageToPlayer = 0)
        {
            damage = pDamage;
            weaponType = pWeaponType;
            force = pForce;
            // A missing source becomes DamageSource.None.
            source = pSource ?? DamageSource.None;
            damageToPlayer = pDamageToPlayer;
        }
    }
}
