namespace CraftingDead
{
    /// <summary>
    /// Save format of chunk files by the world's chunk version: version 0 and 1 (older saves) were
    /// JSON, version 2 was binary compressed with GZIP, and version 3 (new worlds) is binary
    /// without compression.
    /// </summary>
    public static class CConfigGame
    {
        /// <summary>
        /// First chunk version saved in the binary form.
        /// </summary>
        private const int firstBinnaryChunkVersion = 2;

        /// <summary>
        /// Last chunk version compressed with GZIP; CWorld warns that this format is going away.
        /// </summary>
        private const int lastGzipChunkVersion = 2;

        /// <summary>
        /// True when chunks of this version are saved as binary records, false for JSON.
        /// </summary>
        public static bool SupportBinnarySave(int pChunkVersion)
        {
            return pChunkVersion >= firstBinnaryChunkVersion;
        }

        /// <summary>
        /// Compression of binary chunk files of this version; JSON files are never compressed.
        /// </summary>
        public static CompressionMethod GetCompressionMethod(int pChunkVersion)
        {
            if (SupportBinnarySave(pChunkVersion) && pChunkVersion <= lastGzipChunkVersion)
            {
                return CompressionMethod.Gzip;
            }

            return CompressionMethod.None;
        }
    }
}
