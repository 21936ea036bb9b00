namespace CraftingDead
{
    /// <summary>
    /// A point of interest the terrain generator may place: its data name (POIData/name), the
    /// biome it belongs to (All for any) and its chance per chunk.
    /// </summary>
    public struct SPoiInfo
    {
        public EBiomeType biome;
        public string name;
        public float probability;

        public SPoiInfo(EBiomeType pBiome, string pName, float pProbability)
        {
            biome = pBiome;
            name = pName;
            probability = pProbability;
        }
    }
}
