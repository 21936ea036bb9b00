namespace CraftingDead
{
    /// <summary>
    /// Item panels: the inventory of the cross menu, and the inventory and chest halves of the
    /// chest screen.
    /// </summary>
    public enum Menu
    {
        InventoryCross,
        InventoryChest,
        ChestChest
    }
}
