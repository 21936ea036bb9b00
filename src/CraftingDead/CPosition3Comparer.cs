using System.Collections.Generic;

namespace CraftingDead
{
    /// <summary>
    /// Compares block positions by value without boxing them.
    /// </summary>
    public struct CPosition3Comparer : IEqualityComparer<CPosition3>
    {
        public bool Equals(CPosition3 x, CPosition3 y)
        {
            return x.x == y.x && x.y == y.y && x.z == y.z;
        }

        public int GetHashCode(CPosition3 obj)
        {
            return obj.GetHashCode();
        }
    }
}
