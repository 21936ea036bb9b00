/*
 * Block-type comparer that hashes by the value truncated to a byte. Equals still compares full
 * values.
 */
namespace CraftingDead
{
  using System.Collections.Generic;
  public struct EBlockTypeComparer : IEqualityComparer<EBlockType>
  {
    public bool Equals(EBlockType x, EBlockType y)
    {
      return x == y;
    }
    public int GetHashCode(EBlockType obj)
    {
      return (byte)obj;
    }
  }
}
