namespace CraftingDead
{
    /// <summary>
    /// Physics layers of the game's objects (Unity's built-in layers are 0-7).
    /// </summary>
    public static class Layer
    {
        /// <summary>
        /// Chunk colliders: the blocks of the world.
        /// </summary>
        public const int Chunk = 8;
        public const int Player = 9;
        /// <summary>
        /// Living NPCs.
        /// </summary>
        public const int NPC = 10;
        /// <summary>
        /// NPCs that died: still shown, but nothing collides with them.
        /// </summary>
        public const int NPCDead = 11;
        /// <summary>
        /// Torch lights, which the player's aim passes through.
        /// </summary>
        public const int Light = 12;
    }
}
