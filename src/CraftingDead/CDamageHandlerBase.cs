/*
 * Holds health and its maximum for anything damageable, with default damage rules that subclasses
 * override or reach through Damage(int). Alive and Dead read the same field and are always
 * opposites.
 */
using System;
using SolvoTix;
using UnityEngine;

namespace CraftingDead
{
    [Serializable]
    public abstract class CDamageHandlerBase
    {
        protected short health;
        protected short maxHealth;

        public short Health
        {
            get { return health; }
        }

        public short MaxHealth
        {
            get { return maxHealth; }
        }

        public bool Alive
        {
            get { return health > 0; }
        }

        public bool Dead
        {
            get { return health <= 0; }
        }

        protected CDamageHandlerBase(short pHealth, short pMaxHealth)
        {
            health = pHealth;
            maxHealth = pMaxHealth;
        }

        public virtual void Damage(DamageInfo pDamageInfo)
        {
            Damage(pDamageInfo.damage);
        }

        public virtual void Die()
        {
            health = 0;
        }

        public virtual void Damage(int pRawDamage)
        {
            // Outside the default game mode, any hit, even one of 0, removes all remaining health.
            if(CSingleton<CGameController>.Instance.gameMode != CCraftingDead.EGameMode.Default) 
            {
            	pRawDamage = health;
            }
            health -= (short)pRawDamage;
            if (health < 0) health = 0;
        }

        public virtual void UpdateHealth(int pValue)
        {
            // Clamps into 0..maxHealth: 150 with a maximum of 100 stores 100, and -5 stores 0.
            health = (short) Mathf.Max(Mathf.Min(pValue, maxHealth), 0);
        }
    }
}
