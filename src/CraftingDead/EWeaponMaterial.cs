namespace CraftingDead
{
    /// <summary>
    /// Material of a tool or weapon; a bow's material picks the arrow it shoots.
    /// </summary>
    public enum EWeaponMaterial
    {
        Stone,
        Iron,
        Gold,
        Diamond
    }
}
