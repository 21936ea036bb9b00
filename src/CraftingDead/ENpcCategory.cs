namespace CraftingDead
{
    /// <summary>
    /// How an NPC treats the player; spawning picks a category first, then a type of it.
    /// </summary>
    public enum ENpcCategory
    {
        None,
        Neutral,
        Enemy,
        Friendly
    }
}
