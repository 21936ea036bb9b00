namespace CraftingDead
{
    /// <summary>
    /// Tabs of the furnace: what to melt and what to burn; the value is the tab index.
    /// </summary>
    public enum EMeltingTab
    {
        Resource = 0,
        Energy = 1
    }
}
