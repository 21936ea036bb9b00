namespace CraftingDead
{
    /// <summary>
    /// Id of a custom volume roll-off curve set on an audio clip or source in the inspector. The
    /// code names no curve; values come from the serialized data.
    /// </summary>
    public enum ECustomCurveId
    {
    }
}
