/*
 * The chest side of the chest menu. It lists the open chest's contents through the chest menu
 * manager, and picking an item moves that whole chest entry into the player's inventory.
 */
using SolvoTix;
using UnityEngine;

namespace CraftingDead
{
	public class CChestChestMenuScript : CInventoryMenuScript
	{
		protected override CInventoryManager inventoryManager
		{
			get { return CSingleton<CGameController>.Instance.chestMenu; }
		}

		private void Awake()
		{
			CAssert.AutoCheck<CChestChestMenuScript>(this);
			// The script is marked initialized before LoadItemsPrefabs builds the item objects.
			wasInitialized = true;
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
			CSingleton<CGameController>.Instance.chestMenu.MoveItemFromChest(CSingleton<CGameController>.Instance.world.currentChest.GetItem(pInventoryItem.type), CSingleton<CGameController>.Instance.world.currentChest);
		}
	}
}
