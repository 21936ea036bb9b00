/*
 * Biome equality comparer that compares enum values directly and hashes by their integer value.
 */
namespace CraftingDead
{
  using System.Collections.Generic;
  public struct EBiomeTypeComparer : IEqualityComparer<EBiomeType>
  {
    public bool Equals(EBiomeType x, EBiomeType y)
    {
      return x == y;
    }
    public int GetHashCode(EBiomeType obj)
    {
      return (int)obj;
    }
  }
}
