namespace CraftingDead
{
    /// <summary>
    /// How a block takes damage, which picks its damage handler: wood, hard, none (immortal),
    /// anything else soft. The block table's older names: Efficient is wood (wooden spikes, doors,
    /// logs), Strong is hard (metal spikes, bricks), Good is soft; Debug and Empty take no damage.
    /// 0 is left unnamed: it means "no entry".
    /// </summary>
    public enum EDamageType
    {
        DamageWood = 1,
        DamageHard,
        DamageNone,
        Good,
        Efficient = DamageWood,
        Strong = DamageHard,
        Debug = DamageNone,
        Empty = DamageNone
    }
}
