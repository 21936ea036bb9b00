namespace CraftingDead
{
    /// <summary>
    /// Id of a popup menu, set in the inspector; its name is the analytics label. The code names
    /// no menu; values come from the serialized data.
    /// </summary>
    public enum EGameMenuId
    {
    }
}
