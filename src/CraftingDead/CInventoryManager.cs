using System.Collections.Generic;
using SolvoTix;
using UnityEngine;

namespace CraftingDead
{
    /// <summary>
    /// The player's inventory: one stack per item type, with its amount and whether it is worn.
    /// A stack that runs out is removed. It sits on the inventory tab of the cross menu and shows
    /// the stacks through inventoryMenuScript; armour gained or lost also reaches the armor tab.
    /// </summary>
    public class CInventoryManager : CMonoBehaviour
    {
        [SerializeField, Tooltip("Povinne. Skript zobrazujici polozky inventare")]
        public CInventoryMenuScript inventoryMenuScript;

        /// <summary>
        /// Stacks by item type, in the order they were first gained.
        /// </summary>
        private readonly Dictionary<EBlockType, SInventoryItem> items = new Dictionary<EBlockType, SInventoryItem>(default(EBlockTypeComparer));

        private void OnEnable()
        {
            ReloadGUI();
        }

        /// <summary>
        /// The player holds at least pAmount of pType.
        /// </summary>
        public bool IsInInventoryAmount(EBlockType pType, int pAmount)
        {
            return GetItemAmount(pType) >= pAmount;
        }

        public bool IsInInventory(EBlockType pType)
        {
            return GetItemAmount(pType) > 0;
        }

        public int GetItemAmount(EBlockType pType)
        {
            SInventoryItem item;
            return items.TryGetValue(pType, out item) ? item.amount : 0;
        }

        /// <summary>
        /// Adds pAmount to the stack of pType. With pShowPicked the gain is shown by the picked
        /// item panel; moves and refunds pass false.
        /// </summary>
        public void AddItem(EBlockType pType, int pAmount, bool pShowPicked = true)
        {
            if (pType == EBlockType.None || pAmount <= 0)
            {
                return;
            }
            SInventoryItem item;
            items.TryGetValue(pType, out item);
            item.amount += pAmount;
            items[pType] = item;
            inventoryMenuScript.SetReloadGUI();
            if (CConfigArmor.armorCategory.ContainsKey(pType))
            {
                CSingleton<CGameController>.Instance.crossMenu.GetArmorManager().AddItem(pType);
            }

            if (pShowPicked)
            {
                CSingleton<CGameController>.Instance.uItemPickedManager.PickedItem(pType, pAmount);
            }
        }

        /// <summary>
        /// Takes pAmount from the stack of pType. A stack left with nothing is removed, and the
        /// bottom bar lets go of it.
        /// </summary>
        public void RemoveItemAmount(EBlockType pType, int pAmount)
        {
            SInventoryItem item;
            if (pAmount <= 0 || !items.TryGetValue(pType, out item))
            {
                return;
            }
            item.amount -= pAmount;
            inventoryMenuScript.SetReloadGUI();
            if (item.amount > 0)
            {
                items[pType] = item;
            }
            else
            {
                items.Remove(pType);
                CSingleton<CGameController>.Instance.bottomBar.Refresh();
            }
            if (CConfigArmor.armorCategory.ContainsKey(pType))
            {
                CSingleton<CGameController>.Instance.crossMenu.GetArmorManager().RemoveItem(pType);
            }
        }

        /// <summary>
        /// Puts on (or with false takes off) the stack of pType; worn stacks are left out of the
        /// inventory grid.
        /// </summary>
        public void EquipItem(EBlockType pType, bool pEquip = true)
        {
            SInventoryItem item;
            if (!items.TryGetValue(pType, out item))
            {
                return;
            }
            item.isEquipped = pEquip;
            items[pType] = item;
            inventoryMenuScript.SetReloadGUI();
            CSingleton<CGameController>.Instance.bottomBar.Refresh();
        }

        /// <summary>
        /// The stacks whose items belong to pCategory.
        /// </summary>
        public List<KeyValuePair<EBlockType, SInventoryItem>> GetItemsByCategory(EBlockCategory pCategory)
        {
            List<KeyValuePair<EBlockType, SInventoryItem>> result = new List<KeyValuePair<EBlockType, SInventoryItem>>();
            foreach (KeyValuePair<EBlockType, SInventoryItem> pair in items)
            {
                if (CConfigBlocks.GetBlockCategory(pair.Key) == pCategory)
                {
                    result.Add(pair);
                }
            }
            return result;
        }

        /// <summary>
        /// The carried item types, worn ones left out. Types placed in the bottom bar are left out
        /// too, unless pIgnoreBottomBar (the bar is hidden, as on the chest screen).
        /// </summary>
        public virtual List<EBlockType> GetAllItemsType(bool pIgnoreBottomBar)
        {
            CBottomBar bottomBar = CSingleton<CGameController>.Instance.bottomBar;
            List<EBlockType> result = new List<EBlockType>();
            foreach (KeyValuePair<EBlockType, SInventoryItem> pair in items)
            {
                if (pair.Value.isEquipped || (!pIgnoreBottomBar && bottomBar.Contains(pair.Key)))
                {
                    continue;
                }
                result.Add(pair.Key);
            }
            return result;
        }

        /// <summary>
        /// Lays the inventory grid out again if anything changed, or always with pReloadAnyway.
        /// </summary>
        public virtual void ReloadGUI(bool pReloadAnyway = false)
        {
            if (pReloadAnyway)
            {
                inventoryMenuScript.SetReloadGUI();
            }
            inventoryMenuScript.ReloadGUI(Menu.InventoryCross);
        }
    }
}
