namespace CraftingDead
{
    public static class CDamageTypeExtension
    {
        /// <summary>
        /// Sound of a hit on a block of this damage type: the tool that suits the material, an axe
        /// on wood, a pickaxe on hard or unbreakable blocks, a shovel on soft ones.
        /// </summary>
        public static EWeaponType ConvertDamageTypeToSound(this EDamageType pDamageType)
        {
            switch (pDamageType)
            {
                case EDamageType.DamageWood:
                    return EWeaponType.Axe;
                case EDamageType.DamageHard:
                case EDamageType.DamageNone:
                    return EWeaponType.Pickaxe;
                default:
                    return EWeaponType.Shovel;
            }
        }
    }
}
