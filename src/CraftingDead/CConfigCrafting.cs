/*
 * Holds the crafting data as two static tables. combos gives each combination nine cells, and
 * recipes maps each product to an SCraftingRecipe that Recipe builds from a combination, an output
 * amount and the ingredient types in index order. Recipe reads combos while the recipes
 * initializer is still running. combos therefore has to stay declared above recipes: static field
 * initializers run in textual order. Both tables are filled with collection initializers, which
 * call Add, so a product listed twice throws during type initialization. CCraftingManager builds
 * its list from GetAllItems and reads both tables for display, checking and crafting.
 */
using System.Collections.Generic;

namespace CraftingDead
{
    /// <summary>
    /// Crafting recipes, keyed by the item each makes. A combination is named by the number of its
    /// cells (and a variant); its cells (ECraftingCombo._00 to _22, row by row) hold the index of
    /// the recipe's ingredient type they take one piece of, or -1 outside it.
    /// </summary>
    public static class CConfigCrafting
    {
        /// <summary>
        /// The cells of each combination.
        /// </summary>
        public static readonly Dictionary<ECraftingCombo, int[]> combos = new Dictionary<ECraftingCombo, int[]>(new ECraftingComboComparer())
        {
            { ECraftingCombo.Combo1, new[] { 0, -1, -1, -1, -1, -1, -1, -1, -1 } },
            { ECraftingCombo.Combo2, new[] { 0, -1, -1, 1, -1, -1, -1, -1, -1 } },
            { ECraftingCombo.Combo3, new[] { 0, -1, -1, 0, -1, -1, 1, -1, -1 } },
            { ECraftingCombo.Combo4, new[] { 0, 0, -1, 0, 0, -1, -1, -1, -1 } },
            { ECraftingCombo.Combo5, new[] { 0, 0, 0, 0, -1, 0, -1, -1, -1 } },
            { ECraftingCombo.Combo6_1, new[] { -1, 1, 0, 1, -1, 0, -1, 1, 0 } },
            { ECraftingCombo.Combo6_2, new[] { 0, 0, -1, 0, 0, -1, 0, 0, -1 } },
            { ECraftingCombo.Combo6_3, new[] { -1, 0, 0, -1, 1, 0, 1, 1, -1 } },
            { ECraftingCombo.Combo7_1, new[] { 0, 0, 0, 0, 1, 0, -1, 1, -1 } },
            { ECraftingCombo.Combo7_2, new[] { 0, 0, 0, 0, -1, 0, 0, -1, 0 } },
            { ECraftingCombo.Combo7_3, new[] { 0, 0, 0, -1, 1, -1, 1, 1, 1 } },
            { ECraftingCombo.Combo7_4, new[] { 0, 0, -1, 0, 1, -1, 1, 1, 1 } },
            { ECraftingCombo.Combo8, new[] { 0, -1, 0, 0, 0, 0, 0, 0, 0 } },
            { ECraftingCombo.Combo9, new[] { 0, 0, 0, 0, 0, 0, 0, 0, 0 } },
        };

        /// <summary>
        /// Each recipe: its combination, the amount it makes and its ingredient types.
        /// </summary>
        public static readonly Dictionary<EBlockType, SCraftingRecipe> recipes = new Dictionary<EBlockType, SCraftingRecipe>(new EBlockTypeComparer())
        {
            // Planks and sticks
            { EBlockType.PlanksOak, Recipe(ECraftingCombo.Combo1, 4, EBlockType.Log) },
            { EBlockType.PlanksSpruce, Recipe(ECraftingCombo.Combo1, 4, EBlockType.SpruceLog) },
            { EBlockType.DoubleOakPlanks, Recipe(ECraftingCombo.Combo1, 4, EBlockType.OakLog) },
            { EBlockType.StickWooden, Recipe(ECraftingCombo.Combo1, 2, EBlockType.PlanksOak) },
            { EBlockType.StickStone, Recipe(ECraftingCombo.Combo1, 2, EBlockType.Stone) },
            // Tools and weapons of each tier: its material and wooden sticks
            { EBlockType.WoodenKnife, Recipe(ECraftingCombo.Combo2, 1, EBlockType.PlanksOak, EBlockType.StickWooden) },
            { EBlockType.WoodenSword, Recipe(ECraftingCombo.Combo3, 1, EBlockType.PlanksOak, EBlockType.StickWooden) },
            { EBlockType.WoodenShovel, Recipe(ECraftingCombo.Combo3, 1, EBlockType.PlanksOak, EBlockType.StickWooden) },
            { EBlockType.WoodenSpear, Recipe(ECraftingCombo.Combo6_3, 1, EBlockType.PlanksOak, EBlockType.StickWooden) },
            { EBlockType.WoodenPickAxe, Recipe(ECraftingCombo.Combo7_3, 1, EBlockType.PlanksOak, EBlockType.StickWooden) },
            { EBlockType.WoodenAxe, Recipe(ECraftingCombo.Combo7_4, 1, EBlockType.PlanksOak, EBlockType.StickWooden) },
            { EBlockType.WoodenHammer, Recipe(ECraftingCombo.Combo7_1, 1, EBlockType.PlanksOak, EBlockType.StickWooden) },
            { EBlockType.WoodenBow, Recipe(ECraftingCombo.Combo6_1, 1, EBlockType.PlanksOak, EBlockType.StickWooden) },
            { EBlockType.StoneKnife, Recipe(ECraftingCombo.Combo2, 1, EBlockType.Stone, EBlockType.StickWooden) },
            { EBlockType.StoneSword, Recipe(ECraftingCombo.Combo3, 1, EBlockType.Stone, EBlockType.StickWooden) },
            { EBlockType.StoneShovel, Recipe(ECraftingCombo.Combo3, 1, EBlockType.Stone, EBlockType.StickWooden) },
            { EBlockType.StoneSpear, Recipe(ECraftingCombo.Combo6_3, 1, EBlockType.Stone, EBlockType.StickWooden) },
            { EBlockType.StonePickAxe, Recipe(ECraftingCombo.Combo7_3, 1, EBlockType.Stone, EBlockType.StickWooden) },
            { EBlockType.StoneAxe, Recipe(ECraftingCombo.Combo7_4, 1, EBlockType.Stone, EBlockType.StickWooden) },
            { EBlockType.StoneHammer, Recipe(ECraftingCombo.Combo7_1, 1, EBlockType.Stone, EBlockType.StickWooden) },
            { EBlockType.StoneBow, Recipe(ECraftingCombo.Combo6_1, 1, EBlockType.Stone, EBlockType.StickWooden) },
            { EBlockType.GoldKnife, Recipe(ECraftingCombo.Combo2, 1, EBlockType.Gold, EBlockType.StickWooden) },
            { EBlockType.GoldSword, Recipe(ECraftingCombo.Combo3, 1, EBlockType.Gold, EBlockType.StickWooden) },
            { EBlockType.GoldShovel, Recipe(ECraftingCombo.Combo3, 1, EBlockType.Gold, EBlockType.StickWooden) },
            { EBlockType.GoldSpear, Recipe(ECraftingCombo.Combo6_3, 1, EBlockType.Gold, EBlockType.StickWooden) },
            { EBlockType.GoldPickAxe, Recipe(ECraftingCombo.Combo7_3, 1, EBlockType.Gold, EBlockType.StickWooden) },
            { EBlockType.GoldAxe, Recipe(ECraftingCombo.Combo7_4, 1, EBlockType.Gold, EBlockType.StickWooden) },
            { EBlockType.GoldHammer, Recipe(ECraftingCombo.Combo7_1, 1, EBlockType.Gold, EBlockType.StickWooden) },
            { EBlockType.GoldBow, Recipe(ECraftingCombo.Combo6_1, 1, EBlockType.Gold, EBlockType.StickWooden) },
            { EBlockType.DiaKnife, Recipe(ECraftingCombo.Combo2, 1, EBlockType.Diamond, EBlockType.StickWooden) },
            { EBlockType.DiaSword, Recipe(ECraftingCombo.Combo3, 1, EBlockType.Diamond, EBlockType.StickWooden) },
            { EBlockType.DiaShovel, Recipe(ECraftingCombo.Combo3, 1, EBlockType.Diamond, EBlockType.StickWooden) },
            { EBlockType.DiaSpear, Recipe(ECraftingCombo.Combo6_3, 1, EBlockType.Diamond, EBlockType.StickWooden) },
            { EBlockType.DiaPickAxe, Recipe(ECraftingCombo.Combo7_3, 1, EBlockType.Diamond, EBlockType.StickWooden) },
            { EBlockType.DiaAxe, Recipe(ECraftingCombo.Combo7_4, 1, EBlockType.Diamond, EBlockType.StickWooden) },
            { EBlockType.DiaHammer, Recipe(ECraftingCombo.Combo7_1, 1, EBlockType.Diamond, EBlockType.StickWooden) },
            { EBlockType.DiaBow, Recipe(ECraftingCombo.Combo6_1, 1, EBlockType.Diamond, EBlockType.StickWooden) },
            // Arrows: the tier's stick on a wooden stick
            { EBlockType.StoneArrow, Recipe(ECraftingCombo.Combo2, 4, EBlockType.StickStone, EBlockType.StickWooden) },
            { EBlockType.IronArrow, Recipe(ECraftingCombo.Combo2, 4, EBlockType.StickIron, EBlockType.StickWooden) },
            { EBlockType.GoldArrow, Recipe(ECraftingCombo.Combo2, 4, EBlockType.StickGold, EBlockType.StickWooden) },
            { EBlockType.DiaArrow, Recipe(ECraftingCombo.Combo2, 4, EBlockType.StickDiamond, EBlockType.StickWooden) },
            // Armor of each tier
            { EBlockType.LeatherArmorFace, Recipe(ECraftingCombo.Combo5, 1, EBlockType.CottonLeaves) },
            { EBlockType.LeatherArmorTorso, Recipe(ECraftingCombo.Combo8, 1, EBlockType.CottonLeaves) },
            { EBlockType.LeatherArmorLeggins, Recipe(ECraftingCombo.Combo7_2, 1, EBlockType.CottonLeaves) },
            { EBlockType.LeatherArmorFeet, Recipe(ECraftingCombo.Combo4, 1, EBlockType.CottonLeaves) },
            { EBlockType.IronArmorFace, Recipe(ECraftingCombo.Combo5, 1, EBlockType.StickIron) },
            { EBlockType.IronArmorTorso, Recipe(ECraftingCombo.Combo8, 1, EBlockType.StickIron) },
            { EBlockType.IronArmorLeggins, Recipe(ECraftingCombo.Combo7_2, 1, EBlockType.StickIron) },
            { EBlockType.IronArmorFeet, Recipe(ECraftingCombo.Combo4, 1, EBlockType.StickIron) },
            { EBlockType.GoldArmorFace, Recipe(ECraftingCombo.Combo5, 1, EBlockType.StickGold) },
            { EBlockType.GoldArmorTorso, Recipe(ECraftingCombo.Combo8, 1, EBlockType.StickGold) },
            { EBlockType.GoldArmorLeggins, Recipe(ECraftingCombo.Combo7_2, 1, EBlockType.StickGold) },
            { EBlockType.GoldArmorFeet, Recipe(ECraftingCombo.Combo4, 1, EBlockType.StickGold) },
            { EBlockType.DiamondArmorFace, Recipe(ECraftingCombo.Combo5, 1, EBlockType.StickDiamond) },
            { EBlockType.DiamondArmorTorso, Recipe(ECraftingCombo.Combo8, 1, EBlockType.StickDiamond) },
            { EBlockType.DiamondArmorLeggins, Recipe(ECraftingCombo.Combo7_2, 1, EBlockType.StickDiamond) },
            { EBlockType.DiamondArmorFeet, Recipe(ECraftingCombo.Combo4, 1, EBlockType.StickDiamond) },
            // Blocks with their own code
            { EBlockType.Workbench, Recipe(ECraftingCombo.Combo4, 1, EBlockType.PlanksOak) },
            { EBlockType.Furnace, Recipe(ECraftingCombo.Combo9, 1, EBlockType.Stone) },
            { EBlockType.Chest, Recipe(ECraftingCombo.Combo8, 1, EBlockType.PlanksOak) },
            { EBlockType.DoorWood, Recipe(ECraftingCombo.Combo6_2, 1, EBlockType.PlanksOak) },
            { EBlockType.DoorIron, Recipe(ECraftingCombo.Combo6_2, 1, EBlockType.StickIron) },
            { EBlockType.DoorGold, Recipe(ECraftingCombo.Combo6_2, 1, EBlockType.StickGold) },
            { EBlockType.DoorDia, Recipe(ECraftingCombo.Combo6_2, 1, EBlockType.StickDiamond) },
            { EBlockType.Bed, Recipe(ECraftingCombo.Combo2, 1, EBlockType.CottonLeaves, EBlockType.PlanksOak) },
            { EBlockType.Fence01, Recipe(ECraftingCombo.Combo3, 2, EBlockType.StickWooden, EBlockType.PlanksOak) },
            { EBlockType.Torch, Recipe(ECraftingCombo.Combo2, 4, EBlockType.Coal, EBlockType.StickWooden) },
            { EBlockType.Flag, Recipe(ECraftingCombo.Combo3, 1, EBlockType.CottonLeaves, EBlockType.StickWooden) },
            { EBlockType.WoodSpikes, Recipe(ECraftingCombo.Combo7_3, 1, EBlockType.StickWooden, EBlockType.PlanksOak) },
            { EBlockType.IronSpikes, Recipe(ECraftingCombo.Combo7_3, 1, EBlockType.StickIron, EBlockType.PlanksOak) },
            { EBlockType.GoldSpikes, Recipe(ECraftingCombo.Combo7_3, 1, EBlockType.StickGold, EBlockType.PlanksOak) },
            { EBlockType.DiaSpikes, Recipe(ECraftingCombo.Combo7_3, 1, EBlockType.StickDiamond, EBlockType.PlanksOak) },
        };

        /// <summary>
        /// Every item a recipe makes, in table order.
        /// </summary>
        public static List<EBlockType> GetAllItems()
        {
            // Copies the keys into a new list, so a caller can reorder or trim it without touching
            // recipes; CCraftingManager makes one list entry per element.
            return new List<EBlockType>(recipes.Keys);
        }

        /// <summary>
        /// A recipe whose ingredients take as many pieces as the combination has cells of their index.
        /// </summary>
        private static SCraftingRecipe Recipe(ECraftingCombo pCombo, int pAmount, params EBlockType[] pTypes)
        {
            // Builds the recipe in two passes. First it makes one resource per given type, in
            // argument order, so pTypes[0] is the ingredient that the combination's cells call 0.
            // Then it counts one piece for every cell holding that number. Example: StonePickAxe
            // uses Combo7_3, whose cells hold 0 three times and 1 four times, so it costs 3 Stone
            // and 4 StickWooden and makes 1.
            SCraftingRecipe recipe = new SCraftingRecipe();
            recipe.combo = pCombo;
            recipe.amount = pAmount;
            // One slot per listed type. A cell number not below pTypes.Length would throw when
            // counted below, and since this runs inside the static initializer, that would fail
            // the whole class on first use. Every Combo2, Combo3, Combo6_1, Combo6_3, Combo7_1,
            // Combo7_3 and Combo7_4 recipe therefore needs two types.
            recipe.resources = new SResource[pTypes.Length];
            for (var i = 0; i < pTypes.Length; i++)
            {
                recipe.resources[i].blockType = pTypes[i];
            }
            // combos is already filled here because it is declared first. Furnace with Combo9,
            // whose nine cells all hold 0, counts to 9 Stone; Chest with Combo8 counts to 8
            // PlanksOak.
            foreach (int cell in combos[pCombo])
            {
                // -1 marks a cell outside the combination, which costs nothing and names no
                // ingredient.
                if (cell >= 0)
                {
                    // The counts start from the values of the freshly created array elements. A
                    // type that no cell names keeps its starting amount, so the amount recorded
                    // for it is whatever the element begins with.
                    recipe.resources[cell].amount++;
                }
            }
            // CCraftingManager uses these counted amounts both to check the inventory and to
            // remove the ingredients, so they are exactly what one craft costs. The cells alone
            // only show where each ingredient goes.
            return recipe;
        }
    }
}
