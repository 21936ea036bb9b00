namespace CraftingDead
{
    /// <summary>
    /// Compression of binary chunk files.
    /// </summary>
    public enum CompressionMethod
    {
        None,
        Gzip
    }
}
