namespace CraftingDead
{
    /// <summary>
    /// Sounds of the player's actions (category 1); the value is the clip id.
    /// </summary>
    public enum EPlayerSound
    {
        BuildBlock,
        EatFood,
        MeltingComplete,
        NpcKilled
    }
}
