/*
 * The inventory side of the chest menu. It shares its item list with the cross menu's inventory
 * pane, and picking an item moves the whole stack into the current chest.
 */
using SolvoTix;
using UnityEngine;

namespace CraftingDead
{
	public class CInventoryChestMenuScript : CInventoryMenuScript
	{
		private void Awake()
		{
			// The list object is shared with the main inventory pane rather than built separately,
			// and both panes are marked initialized before loading.
			inventoryItemList = inventoryManager.inventoryMenuScript.inventoryItemList;
			CAssert.AutoCheck<CInventoryChestMenuScript>(this);
			wasInitialized = true;
			CSingleton<CGameController>.Instance.crossMenu.GetBlockManager().inventoryMenuScript.wasInitialized = true;
			LoadItemsPrefabs();
		}

		public void ReloadGUI(Menu pMenu = Menu.InventoryCross)
		{
			SetReloadGUI();
			base.ReloadGUI(pMenu);
		}

		public override void SelectedItem(CInventoryItemComponent pInventoryItem)
		{
			if (selectedItem != null)
				HighlightItem(selectedItem, defaultFrame);
			selectedItem = pInventoryItem;
			HighlightItem(selectedItem, selectedFrame);
			CSingleton<CGameController>.Instance.chestMenu.MoveItemToChest(pInventoryItem.type, CSingleton<CGameController>.Instance.world.currentChest);
		}
	}
}
