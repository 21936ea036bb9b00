namespace CraftingDead
{
    /// <summary>
    /// The chunk a generator is filling, passed to CreateBlock so each block skips the chunk
    /// lookup.
    /// </summary>
    public class CChunkHandle
    {
        public CChunk value;

        public CChunkHandle(CChunk pChunk)
        {
            value = pChunk;
        }
    }
}
