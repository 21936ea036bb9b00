namespace CraftingDead
{
    /// <summary>
    /// How a block takes damage, which picks its damage handler: wood, hard, none (immortal),
    /// anything else soft. The block table's older names Good, Efficient and Strong are soft;
    /// Debug and Empty take no damage. 0 is left unnamed: it means "no entry".
    /// </summary>
    public enum EDamageType
    {
        DamageWood = 1,
        DamageHard,
        DamageNone,
        Good,
        Efficient,
        Strong,
        Debug = DamageNone,
        Empty = DamageNone
    }
}
