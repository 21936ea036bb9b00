namespace CraftingDead
{
    public static class CTexturePackManager
    {
        /// <summary>
        /// Block texture pack; the name is its folder under Resources/TexturePacks. None means not
        /// chosen.
        /// </summary>
        public enum ETexturePack
        {
            None,
            Normal
        }
    }
}
