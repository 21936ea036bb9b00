using System;

namespace CraftingDead
{
    /// <summary>
    /// A stack of one item type in a chest; saved with the chest.
    /// </summary>
    [Serializable]
    public class ChestItem
    {
        public EBlockType type;
        public int amount;

        public ChestItem(EBlockType pType, int pAmount)
        {
            type = pType;
            amount = pAmount;
        }
    }
}
