namespace CraftingDead
{
    /// <summary>
    /// Something that can be hit: a block, an NPC or the player.
    /// </summary>
    public interface IDamageable
    {
        bool dead { get; }

        /// <summary>
        /// Applies the hit (all health with pInstantKill); true when it is dead afterwards.
        /// </summary>
        bool GetDamage(DamageInfo pDamageInfo, bool pInstantKill = false);
    }
}
