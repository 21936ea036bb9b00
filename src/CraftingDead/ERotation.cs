namespace CraftingDead
{
    /// <summary>
    /// Tilt of a block around one axis; the value is the angle in degrees, saved in 16 bits.
    /// </summary>
    public enum ERotation
    {
        R0 = 0,
        R45 = 45,
        R315 = 315
    }
}
