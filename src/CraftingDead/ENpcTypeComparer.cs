using System.Collections.Generic;

namespace CraftingDead
{
    /// <summary>
    /// Compares NPC types without boxing them.
    /// </summary>
    public struct ENpcTypeComparer : IEqualityComparer<ENpcType>
    {
        public bool Equals(ENpcType x, ENpcType y)
        {
            return x == y;
        }

        public int GetHashCode(ENpcType obj)
        {
            return (int)obj;
        }
    }
}
