using System;

namespace CraftingDead
{
    /// <summary>
    /// Loot an NPC drops when the player kills it: amount items of type, with the given chance
    /// (0 to 1).
    /// </summary>
    [Serializable]
    public struct SReward
    {
        public EBlockType type;
        public int amount;
        public float probability;
    }
}
