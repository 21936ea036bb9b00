namespace CraftingDead
{
    /// <summary>
    /// What a hit is made with; decides the damage against each block kind and the weapon sound.
    /// </summary>
    public enum EWeaponType : byte
    {
        None,
        Hand,
        Pickaxe,
        Axe,
        Shovel,
        Hammer,
        Sword,
        Knife,
        Spear,
        Bow,
        Arrow,
        BOW = Bow
    }
}
