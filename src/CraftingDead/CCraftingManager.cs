namespace CraftingDead
{
    /// <summary>
    /// Crafting tab of the cross menu. The game's code holds no crafting recipes, so the tab lists
    /// none and Init has nothing to set up.
    /// </summary>
    public class CCraftingManager : CMonoBehaviour
    {
        public void Init()
        {
        }
    }
}
