using System;

namespace CraftingDead
{
    /// <summary>
    /// A crafting recipe: the combination its ingredients lie in, the ingredients (in the order of
    /// the indices the combination's cells hold) with the pieces they take, and the amount it makes.
    /// </summary>
    [Serializable]
    public struct SCraftingRecipe
    {
        public ECraftingCombo combo;
        public SResource[] resources;
        public int amount;
    }
}
