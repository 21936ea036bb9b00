namespace CraftingDead
{
    /// <summary>
    /// Kind of an item: how it is shown in hand and in the inventory, and what using it does.
    /// </summary>
    public enum EBlockCategory
    {
        None,
        Block,
        Tool,
        /// <summary>
        /// The block table's tools are the weapons the hand checks for.
        /// </summary>
        Weapon = Tool,
        Food,
        CraftItem,
        Armor
    }
}
