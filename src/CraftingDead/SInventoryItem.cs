using System;

namespace CraftingDead
{
    /// <summary>
    /// Per-type inventory state saved with the player.
    /// </summary>
    [Serializable]
    public struct SInventoryItem
    {
        /// <summary>
        /// How many pieces of the type the player holds.
        /// </summary>
        public int amount;

        /// <summary>
        /// The item is worn (armor) rather than carried.
        /// </summary>
        public bool isEquipped;
    }
}
