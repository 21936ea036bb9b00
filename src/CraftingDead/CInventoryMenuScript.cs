using System.Collections;
using System.Collections.Generic;
using SolvoTix;
using UnityEngine;

namespace CraftingDead
{
    /// <summary>
    /// Grid of item slots for one inventory panel. It keeps one slot component per item type,
    /// hidden while the type is not held, and lays the held ones out in rows.
    /// </summary>
    public class CInventoryMenuScript : CMonoBehaviour
    {
        [SerializeField, Tooltip("Povinne. Prefab polozky inventare (CInventoryItemComponent)")]
        protected GameObject inventoryItemPrefab;

        [SerializeField, Tooltip("Povinne. Misto, kam se budou polozky vkladat")]
        protected RectTransform itemsTableTransform;

        [SerializeField, Tooltip("Obrazek ramecku polozky, ktera neni vybrana")]
        protected Sprite defaultFrame;

        [SerializeField, Tooltip("Obrazek ramecku polozky, ktera je vybrana")]
        protected Sprite selectedFrame;

        [SerializeField, Tooltip("Mezera mezi jednotlivymi polozkami")]
        private float inventoryItemSpace = 75;

        [SerializeField, Tooltip("Sirka mezery mezi pravou stranou menu a posledni polozkou v rade")]
        private float endPosX = 10;

        /// <summary>
        /// One slot per item type. The chest screen's inventory panel shares this list with the
        /// cross menu's.
        /// </summary>
        public List<CInventoryItemComponent> inventoryItemList = new List<CInventoryItemComponent>();

        /// <summary>
        /// The slots of inventoryItemList have been made.
        /// </summary>
        public bool wasInitialized;

        public bool needToReloadGUI = true;

        protected CInventoryItemComponent selectedItem;

        private int columns = 1;
        private bool wasWindowSet;

        /// <summary>
        /// The inventory this panel shows: the player's.
        /// </summary>
        protected virtual CInventoryManager inventoryManager
        {
            get { return CSingleton<CGameController>.Instance.crossMenu.GetBlockManager(); }
        }

        private void Awake()
        {
            CAssert.AutoCheck<CInventoryMenuScript>(this);
            if (!wasInitialized)
            {
                wasInitialized = true;
                LoadItemsPrefabs();
            }
        }

        /// <summary>
        /// Makes a hidden slot for every item type that has none yet.
        /// </summary>
        public void LoadItemsPrefabs()
        {
            List<EBlockType> allItems = CConfigBlocks.GetAllItems();
            for (int i = 0; i < allItems.Count; i++)
            {
                GetItem(allItems[i]);
            }
            needToReloadGUI = true;
        }

        /// <summary>
        /// Waits one frame for the layout, then fits as many columns as the table width holds.
        /// </summary>
        public IEnumerator SetSize()
        {
            yield return null;
            float maxSizeX = itemsTableTransform.rect.width - endPosX;
            columns = Mathf.Max(1, (int)(maxSizeX / inventoryItemSpace));
            wasWindowSet = true;
            needToReloadGUI = true;
        }

        public void SetReloadGUI()
        {
            needToReloadGUI = true;
        }

        /// <summary>
        /// Shows the slots of the item types pMenu lists, with their amounts, and hides the rest.
        /// The chest panel shows the current chest; the inventory panels show the player's
        /// inventory, the cross menu's without the bottom bar's items. Nothing happens until
        /// SetSize has measured the table or while nothing changed and no other panel sharing the
        /// slots has taken them.
        /// </summary>
        public void ReloadGUI(Menu pMenu = Menu.InventoryCross)
        {
            if (!wasWindowSet || (!needToReloadGUI && !AreItemsTaken()))
            {
                return;
            }
            needToReloadGUI = false;

            List<EBlockType> types = inventoryManager.GetAllItemsType(pMenu != Menu.InventoryCross);
            for (int i = 0; i < inventoryItemList.Count; i++)
            {
                if (!types.Contains(inventoryItemList[i].type))
                {
                    inventoryItemList[i].Hide();
                }
            }

            for (int i = 0; i < types.Count; i++)
            {
                CInventoryItemComponent item = GetItem(types[i]);
                item.Init(this, types[i], GetAmount(types[i], pMenu));
                item.SetFrameImage(item == selectedItem ? selectedFrame : defaultFrame);

                Transform itemTransform = item.transform;
                itemTransform.SetParent(itemsTableTransform);
                itemTransform.localScale = CVector3.one;
                itemTransform.localPosition = new Vector2((i % columns) * inventoryItemSpace, -(i / columns) * inventoryItemSpace);
                item.gameObject.SetActive(true);
            }

            // The table is as tall as its rows, so the scroll view can reach the last one.
            int rows = (types.Count + columns - 1) / columns;
            Vector2 size = itemsTableTransform.sizeDelta;
            size.y = rows * inventoryItemSpace;
            itemsTableTransform.sizeDelta = size;
        }

        /// <summary>
        /// A tapped slot of the cross menu's inventory goes into the selected slot of the bottom
        /// bar, and so into the hand.
        /// </summary>
        public virtual void SelectedItem(CInventoryItemComponent pInventoryItem)
        {
            if (selectedItem != null)
            {
                HighlightItem(selectedItem, defaultFrame);
            }
            selectedItem = pInventoryItem;
            HighlightItem(selectedItem, selectedFrame);
            CSingleton<CGameController>.Instance.bottomBar.SetItem(pInventoryItem.type);
            SetReloadGUI();
            ReloadGUI(Menu.InventoryCross);
        }

        protected void HighlightItem(CInventoryItemComponent pItem, Sprite pFrameSprite)
        {
            pItem.SetFrameImage(pFrameSprite);
        }

        /// <summary>
        /// A panel sharing inventoryItemList has shown some slots in its own table.
        /// </summary>
        private bool AreItemsTaken()
        {
            for (int i = 0; i < inventoryItemList.Count; i++)
            {
                if (inventoryItemList[i].isInInventory && inventoryItemList[i].inventoryMenuScript != this)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// How much of pType the panel's store holds: the current chest for the chest panel, the
        /// inventory otherwise.
        /// </summary>
        private int GetAmount(EBlockType pType, Menu pMenu)
        {
            if (pMenu == Menu.ChestChest)
            {
                ChestItem chestItem = CSingleton<CGameController>.Instance.world.currentChest.GetItem(pType);
                return chestItem != null ? chestItem.amount : 0;
            }
            return inventoryManager.GetItemAmount(pType);
        }

        /// <summary>
        /// The slot of pType, made hidden in the table if there is none yet.
        /// </summary>
        private CInventoryItemComponent GetItem(EBlockType pType)
        {
            for (int i = 0; i < inventoryItemList.Count; i++)
            {
                if (inventoryItemList[i].type == pType)
                {
                    return inventoryItemList[i];
                }
            }
            GameObject go = Instantiate(inventoryItemPrefab, itemsTableTransform);
            go.name = "Item" + pType;
            CInventoryItemComponent item = go.GetComponent<CInventoryItemComponent>();
            item.type = pType;
            item.inventoryMenuScript = this;
            item.Hide();
            inventoryItemList.Add(item);
            return item;
        }
    }
}
