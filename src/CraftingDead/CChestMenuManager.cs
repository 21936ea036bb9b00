/*
 * Runs the chest menu: a chest pane and an inventory pane, each a CInventoryMenuScript. It moves
 * whole stacks between the player inventory and the current chest, then reloads both panes.
 * CacheMenu must run once before ToogleMenu, because it stores the non-pause menu manager that
 * ToogleMenu and Close use. While the menu is enabled, the bottom bar is hidden.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SolvoTix;
using UnityEngine;

namespace CraftingDead
{
	public class CChestMenuManager : CInventoryManager
	{
		[SerializeField, Tooltip("Povinne. skript řídící komunikaci mezi aktuální chestkou a inventářem")]
		public CChestChestMenuScript chestChestMenuScript;

		[SerializeField, Tooltip("Povinne. skript řídící komunikaci mezi aktuální chestkou a inventářem")]
		public CInventoryChestMenuScript inventoryChestMenuScript;

		[SerializeField, Tooltip("Povinne. správce inventáře")]
		private CInventoryManager inventoryManager;


		private CNonPauseMenuManagerCD inGameManager;


		private void Awake()
		{
			CAssert.AutoCheck<CChestMenuManager>(this);
		}

		private void OnEnable()
		{
			GC.Collect();
			CSingleton<CGameController>.Instance.hudMenu.SetHudObject(CSingleton<CGameController>.Instance.bottomBar.gameObject, CUIHud.EVisibleState.Invisible, false);
			ReloadGUI(false);
		}

		private void OnDisable()
		{
			// On shutdown the game controller may already be gone, so the bar is restored only if
			// it still exists.
			if (!CSingleton<CGameController>.IsNull)
				CSingleton<CGameController>.Instance.hudMenu.SetHudObject(CSingleton<CGameController>.Instance.bottomBar.gameObject, CUIHud.EVisibleState.Visible, false);

			GC.Collect();
		}

		/// <summary>
		/// The menu is briefly activated so both panes can measure their layout in SetSize, then
		/// hidden again.
		/// </summary>
		public IEnumerator CacheMenu()
		{
			inGameManager = CSingleton<CGameController>.Instance.NonPauseMenuManager;
			gameObject.SetActive(true);
			yield return inventoryChestMenuScript.SetSize();
			yield return chestChestMenuScript.SetSize();
			gameObject.SetActive(false);
		}

		public void ToogleMenu()
		{
			if (inGameManager.IsInChestMenu)
			{
				CSingleton<CGameController>.Instance.hudMenu.LoadHudState();
				inGameManager.CloseCurrentMenu();
			}
			else
			{
				inGameManager.OpenMenu(ENonpauseMenu.Chestmenu, false, true);
				CSingleton<CGameController>.Instance.hudMenu.HideHud();
				inventoryMenuScript.needToReloadGUI = true;
			}
		}

		public void Close()
		{
			if (inGameManager.IsInChestMenu)
				ToogleMenu();
		}

		public void ButtonBackToGameAction()
		{
			Close();
		}

		/// <summary>
		/// The parameter is ignored. The list is the current chest's item types, in chest order.
		/// </summary>
		public override List<EBlockType> GetAllItemsType(bool pIgnoreBottomBar)
		{
			List<EBlockType> allItems = new List<EBlockType>();
			foreach (ChestItem item in CSingleton<CGameController>.Instance.world.currentChest.items)
				allItems.Add(item.type);
			return allItems;
		}

		public void MoveItemToChest(EBlockType pItemType, CObjectChest pChest)
		{
			// The whole stack moves. The inventory amount is read first, then removed and added to
			// the chest as one entry.
			int amount = inventoryManager.GetItemAmount(pItemType);
			inventoryManager.RemoveItemAmount(pItemType, amount);
			pChest.AddItem(new ChestItem(pItemType, amount));
			chestChestMenuScript.ReloadGUI(Menu.ChestChest);
			inventoryChestMenuScript.ReloadGUI(Menu.InventoryChest);
		}

		public void MoveItemFromChest(ChestItem pItem, CObjectChest pChest)
		{
			// The amount is copied before the entry leaves the chest.
			int amount = pItem.amount;
			pChest.RemoveItem(pItem);
			inventoryManager.AddItem(pItem.type, amount, false);
			inventoryChestMenuScript.ReloadGUI(Menu.InventoryChest);
			chestChestMenuScript.ReloadGUI(Menu.ChestChest);
		}

		public void MoveAllItemsFromChest(CObjectChest pChest)
		{
			// The loop walks backwards because each item is removed from the chest list during the
			// loop.
			for (int i = pChest.items.Count - 1; i >= 0; i--)
			{
				ChestItem item = pChest.items[i];
				int amount = item.amount;
				pChest.RemoveItem(item);
				inventoryManager.AddItem(item.type, amount);
			}
		}


		/// <summary>
		/// Both panes are always reloaded, whatever pReloadAnyway is.
		/// </summary>
		public override void ReloadGUI(bool pReloadAnyway = false)
		{
			inventoryChestMenuScript.ReloadGUI(Menu.InventoryChest);
			chestChestMenuScript.ReloadGUI(Menu.ChestChest);
		}
	}
}
