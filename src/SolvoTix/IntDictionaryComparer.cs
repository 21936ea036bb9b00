using System.Collections.Generic;

namespace SolvoTix
{
    /// <summary>
    /// Comparer for int keys that avoids the default comparer's lookup.
    /// </summary>
    public struct IntDictionaryComparer : IEqualityComparer<int>
    {
        public bool Equals(int x, int y)
        {
            return x == y;
        }

        public int GetHashCode(int obj)
        {
            return obj;
        }
    }
}
