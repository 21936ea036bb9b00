using System;

namespace CraftingDead
{
    /// <summary>
    /// An amount of one item type, as a melting ingredient, fuel or result.
    /// </summary>
    [Serializable]
    public struct SResource
    {
        public EBlockType blockType;
        public int amount;
    }
}
