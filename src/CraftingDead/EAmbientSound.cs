namespace CraftingDead
{
    /// <summary>
    /// Ambient sounds (category 3); the value is the clip id.
    /// </summary>
    public enum EAmbientSound
    {
        DayStart,
        NightStart
    }
}
