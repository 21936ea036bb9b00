using System.Collections.Generic;

namespace CraftingDead
{
    /// <summary>
    /// Furnace recipes and fuels. A recipe is keyed by the item it makes: it takes its resource
    /// from the inventory, needs its energy from fuel, and gives its product after produceTime
    /// seconds.
    /// </summary>
    public static class CConfigMelting
    {
        /// <summary>
        /// What each recipe gives and how long one run takes.
        /// </summary>
        public static readonly Dictionary<EBlockType, SProduct> meltingCombosProduct = new Dictionary<EBlockType, SProduct>(new EBlockTypeComparer())
        {
            { EBlockType.Glass, Product(EBlockType.Glass, 1, 5f) },
            { EBlockType.Bread, Product(EBlockType.Bread, 1, 8f) },
            { EBlockType.StickIron, Product(EBlockType.StickIron, 1, 10f) },
            { EBlockType.StickGold, Product(EBlockType.StickGold, 1, 12f) },
            { EBlockType.StickDiamond, Product(EBlockType.StickDiamond, 1, 20f) },
        };

        /// <summary>
        /// What one run of each recipe takes from the inventory.
        /// </summary>
        public static readonly Dictionary<EBlockType, SResource> meltingCombosResource = new Dictionary<EBlockType, SResource>(new EBlockTypeComparer())
        {
            { EBlockType.Glass, Resource(EBlockType.Sand, 1) },
            { EBlockType.Bread, Resource(EBlockType.Grain, 3) },
            { EBlockType.StickIron, Resource(EBlockType.Iron, 1) },
            { EBlockType.StickGold, Resource(EBlockType.Gold, 1) },
            { EBlockType.StickDiamond, Resource(EBlockType.Diamond, 1) },
        };

        /// <summary>
        /// Energy one run of each recipe needs.
        /// </summary>
        public static readonly Dictionary<EBlockType, int> meltingCombosEnergy = new Dictionary<EBlockType, int>(new EBlockTypeComparer())
        {
            { EBlockType.Glass, 2 },
            { EBlockType.Bread, 2 },
            { EBlockType.StickIron, 4 },
            { EBlockType.StickGold, 4 },
            { EBlockType.StickDiamond, 8 },
        };

        /// <summary>
        /// Energy one unit of each fuel gives; it must be above 0.
        /// </summary>
        public static readonly Dictionary<EBlockType, int> meltingEnergy = new Dictionary<EBlockType, int>(new EBlockTypeComparer())
        {
            { EBlockType.Coal, 8 },
            { EBlockType.Log, 4 },
            { EBlockType.OakLog, 4 },
            { EBlockType.SpruceLog, 4 },
            { EBlockType.PlanksOak, 1 },
        };

        /// <summary>
        /// Every item a recipe makes, in table order.
        /// </summary>
        public static List<EBlockType> GetAllItems()
        {
            return new List<EBlockType>(meltingCombosProduct.Keys);
        }

        /// <summary>
        /// Every fuel, in table order.
        /// </summary>
        public static List<EBlockType> GetAllEnergies()
        {
            return new List<EBlockType>(meltingEnergy.Keys);
        }

        /// <summary>
        /// Whether the item belongs on the tab: a recipe on the resource tab, a fuel on the energy
        /// tab.
        /// </summary>
        public static bool CheckMeltingItemTab(EBlockType pItem, EMeltingTab pTab)
        {
            return pTab == EMeltingTab.Energy
                ? meltingEnergy.ContainsKey(pItem)
                : meltingCombosProduct.ContainsKey(pItem);
        }

        private static SProduct Product(EBlockType pBlockType, int pAmount, float pProduceTime)
        {
            SProduct product = new SProduct();
            product.product = Resource(pBlockType, pAmount);
            product.produceTime = pProduceTime;
            return product;
        }

        private static SResource Resource(EBlockType pBlockType, int pAmount)
        {
            SResource resource = new SResource();
            resource.blockType = pBlockType;
            resource.amount = pAmount;
            return resource;
        }
    }
}
