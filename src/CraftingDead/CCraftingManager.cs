using SolvoTix;

namespace CraftingDead
{
    /// <summary>
    /// Crafting tab of the cross menu. The game's code holds no crafting recipes, so the tab lists
    /// none; Init only connects it to the player's inventory, as the other tabs' managers do.
    /// </summary>
    public class CCraftingManager : CMonoBehaviour
    {
        /// <summary>
        /// The player's inventory, which crafting takes from and gives to.
        /// </summary>
        private CInventoryManager blockManager;

        public void Init()
        {
            blockManager = CSingleton<CGameController>.Instance.crossMenu.GetBlockManager();
        }
    }
}
