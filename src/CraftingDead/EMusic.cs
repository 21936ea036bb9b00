namespace CraftingDead
{
    /// <summary>
    /// Background music; the value is the music clip id. None is silence.
    /// </summary>
    public enum EMusic
    {
        None,
        Field,
        Forest,
        Desert,
        Rain,
        Night
    }
}
