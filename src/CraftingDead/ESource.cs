namespace CraftingDead
{
    /// <summary>
    /// Who creates or removes a block; decides whether an occupied cell is overwritten, whether
    /// the chunk counts as processed and whether it is saved.
    /// </summary>
    public enum ESource
    {
        WorldGenerator,
        InitWorldGenerator,
        ChunkRecycler,
        DiskLoader,
        InitDiskLoader,
        RespawnLoader,
        PoiGenerator,
        PoiTerrainGenerator,
        TreeGenerator,
        BushGenerator,
        PlayerGod,
        PlayerOrNPC,
        /// <summary>
        /// The older name of a block the player builds (on a free cell).
        /// </summary>
        CraftingTable = PlayerOrNPC
    }
}
