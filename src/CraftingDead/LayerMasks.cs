namespace CraftingDead
{
    /// <summary>
    /// Layer masks for physics queries, built from Layer.
    /// </summary>
    public static class LayerMasks
    {
        public const int Chunk = 1 << Layer.Chunk;
        public const int Player = 1 << Layer.Player;
        /// <summary>
        /// What blocks an NPC's way or view: the world (also the Default layer), the player and
        /// living NPCs.
        /// </summary>
        public const int Collidable = (1 << 0) | Chunk | Player | (1 << Layer.NPC);
        public const int NotPlayer = ~Player;
        /// <summary>
        /// Living bodies, which a new block must not overlap.
        /// </summary>
        public const int Living = Player | (1 << Layer.NPC);
        /// <summary>
        /// What an arrow can hit.
        /// </summary>
        public const int ProjectileCollision = Collidable;
        /// <summary>
        /// The player's aim: everything but torch lights.
        /// </summary>
        public const int WithoutLight = ~(1 << Layer.Light);
    }
}
