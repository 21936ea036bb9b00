namespace CraftingDead
{
    /// <summary>
    /// State of one chunk of a column. None (0) is a slot with no chunk, skipped when loading.
    /// </summary>
    public enum GeneratorStatus
    {
        None,
        NotGenerated,
        NeedsToGenerate,
        Generated
    }
}
