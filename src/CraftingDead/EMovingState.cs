namespace CraftingDead
{
    /// <summary>
    /// What an NPC is doing; saved with the NPC. None (0) is an NPC not yet spawned.
    /// </summary>
    public enum EMovingState
    {
        None,
        Standing,
        Walking,
        Running,
        Following,
        Attacking,
        Eating,
        Dead
    }
}
