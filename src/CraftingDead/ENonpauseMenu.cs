namespace CraftingDead
{
    /// <summary>
    /// Menus that open over the running game without pausing it.
    /// </summary>
    public enum ENonpauseMenu
    {
        Chestmenu,
        Crossmenu
    }
}
