namespace CraftingDead
{
    /// <summary>
    /// Kind of NPC; the value is its pool id and its sound id.
    /// </summary>
    public enum ENpcType
    {
        None,
        Zombie,
        Skeleton,
        Chicken,
        Bee
    }
}
