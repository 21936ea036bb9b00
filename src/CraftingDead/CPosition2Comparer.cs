using System.Collections.Generic;

namespace CraftingDead
{
    /// <summary>
    /// Compares columns by value without boxing them.
    /// </summary>
    public struct CPosition2Comparer : IEqualityComparer<CPosition2>
    {
        public bool Equals(CPosition2 x, CPosition2 y)
        {
            return x.x == y.x && x.y == y.y;
        }

        public int GetHashCode(CPosition2 obj)
        {
            return obj.GetHashCode();
        }
    }
}
