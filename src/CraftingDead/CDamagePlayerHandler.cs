/*
 * Adds a food value to the enemy handler's armor-reduced damage for the player; UpdateFood clamps
 * food to 0..100, and ToString shows it.
 */
using System;
using UnityEngine;

namespace CraftingDead
{
    [Serializable]
    public sealed class CDamagePlayerHandler : CDamageEnemyHandler
    {
        public short Food { get; private set; }

        public CDamagePlayerHandler(short pFood, short pHealth, short pMaxHealth, short pArmor, bool pImmortal = false)
            : base(pHealth, pMaxHealth, pArmor, pImmortal)
        {
            // Stored as given; only UpdateFood clamps.
            Food = pFood;
        }

        public void UpdateFood(int pValue)
        {
            Food = (short) Mathf.Min(Mathf.Max(pValue, 0), 100);
        }

        public override string ToString()
        {
            return "HP: " + health + ", Armor: " + Armor + ", Immortal: " + immortal + ", Food: " + Food;
        }
    }
}
