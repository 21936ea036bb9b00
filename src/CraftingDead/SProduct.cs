using System;

namespace CraftingDead
{
    /// <summary>
    /// What one melting run gives and how many seconds it takes.
    /// </summary>
    [Serializable]
    public struct SProduct
    {
        public SResource product;
        public float produceTime;
    }
}
