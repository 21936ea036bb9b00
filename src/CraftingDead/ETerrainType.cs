namespace CraftingDead
{
    /// <summary>
    /// How the level's terrain is made: flat (editor maps) or generated from noise.
    /// </summary>
    public enum ETerrainType
    {
        Plain,
        Dynamic
    }
}
