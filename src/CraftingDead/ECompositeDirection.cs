using System;

namespace CraftingDead
{
    /// <summary>
    /// Sides that are free ahead of an NPC; Left | Right means both sides are.
    /// </summary>
    [Flags]
    public enum ECompositeDirection
    {
        None = 0,
        Front = 1,
        Left = 2,
        Right = 4
    }
}
