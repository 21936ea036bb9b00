namespace CraftingDead
{
    /// <summary>
    /// Biome of a world region. None (0) is an unknown region; Invalid means "not chosen"; All
    /// marks data valid in every biome.
    /// </summary>
    public enum EBiomeType
    {
        None,
        Field,
        Desert,
        Tundra,
        All,
        Invalid
    }
}
