/*
 * Identifies who hit, with what, and which damageable was hit; converting it to bool tests that
 * all three are present.
 */
using UnityEngine;

namespace CraftingDead
{
    public struct DamageSource
    {
        public static readonly DamageSource None = default(DamageSource);

        public Transform attacker;

        public Transform weapon;

        public IDamageable damageable;

        /// <summary>
        /// The single-Transform form uses it as both attacker and weapon.
        /// </summary>
        public DamageSource(Transform pSource, IDamageable pDamageable)
            : this(pSource, pSource, pDamageable)
        {
        }

        public DamageSource(Transform pAttacker, Transform pWeapon, IDamageable pDamageable)
        {
            attacker = pAttacker;
            weapon = pWeapon;
            damageable = pDamageable;
        }

        public static implicit operator bool(DamageSource pSource)
        {
            // Unity's bool conversion makes a destroyed attacker or weapon count as missing.
            return pSource.attacker && pSource.weapon && pSource.damageable != null;
        }
    }
}
