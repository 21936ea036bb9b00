namespace CraftingDead
{
    /// <summary>
    /// Id of a popup menu, set in the inspector; its name is the analytics label. The code names
    /// no menu; the scene's popups take these.
    /// </summary>
    public enum EGameMenuId
    {
        RateUs,
        Death
    }
}
