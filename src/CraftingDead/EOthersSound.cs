namespace CraftingDead
{
    /// <summary>
    /// Sounds of world objects (category 6); the value is the clip id.
    /// </summary>
    public enum EOthersSound
    {
        Doors,
        Spikes
    }
}
