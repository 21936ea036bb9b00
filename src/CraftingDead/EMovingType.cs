namespace CraftingDead
{
    /// <summary>
    /// How an NPC moves.
    /// </summary>
    public enum EMovingType
    {
        TwoLegs,
        FourLegs,
        Flying
    }
}
