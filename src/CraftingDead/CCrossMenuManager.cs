/*
 * Controls the cross menu, whose tabs are armor, crafting, inventory and melting, switched by a
 * CBookmarks index that follows ECrossmenuTab. CacheMenu must run once at start, so each tab's
 * manager can initialize and measure itself while active. It ends on the inventory tab, hidden.
 * The bottom bar shows only on the inventory tab. While the menu is open, its visibility is
 * locked, and closing the menu unlocks it. Closing also plays the armor pulse that CArmorManager
 * asked for.
 */
using System;
using System.Collections;
using SolvoTix;
using UnityEngine;
using UnityEngine.UI;

namespace CraftingDead
{
	public class CCrossMenuManager : CMonoBehaviour
	{
		[SerializeField, Tooltip("Recttransform korenoveho rodice")]
		private RectTransform hudRectTransform;
		[SerializeField, Tooltip("CanvasScaler korenoveho rodice")]
		private CanvasScaler hudCanvasScaler;

		[SerializeField, Tooltip("GUI jednotlivych tabu")]
		private GameObject[] tabsObject;

		[SerializeField, Tooltip("Manazer skript block tabu")]
		public CInventoryManager inventoryManager;

		[SerializeField, Tooltip("Manazer skript craft tabu")]
		private CCraftingManager craftingManager;

		[SerializeField, Tooltip("Manazer skript armor tabu")]
		private CArmorManager armorManager;

		[SerializeField, Tooltip("Manazer skript melting tabu")]
		private CMeltingManager meltingManager;

		[SerializeField, Tooltip("Manazer tabu")]
		private CBookmarks tabsManager;
		
		
		private GameObject bottomBarGo;


		/// <summary>
		/// True only while the cross menu is the active non-pause menu and the inventory tab is
		/// selected.
		/// </summary>
		public bool IsInventoryOpen { get { return CSingleton<CGameController>.Instance.NonPauseMenuManager.GetActualMenuId() == ENonpauseMenu.Crossmenu && tabsManager.activeBookmark == (int)ECrossmenuTab.Inventory; } }

		

		/// <summary>
		/// Set by CArmorManager after an equip change, and cleared when played in OnDisable.
		/// </summary>
		public bool DoPulseArmor;


		private void Awake()
		{
			CAssert.AutoCheck<CCrossMenuManager>(this);
			bottomBarGo = CSingleton<CGameController>.Instance.bottomBar.gameObject;
			// Each tab grows by the difference between the real HUD width and the scaler's
			// reference width. For example, 1280 against 1024 adds 256.
			float dif = hudRectTransform.sizeDelta.x - hudCanvasScaler.referenceResolution.x;
			for (int index = 0; index < tabsObject.Length; index++)
			{
				RectTransform rt = (RectTransform)tabsObject[index].transform;
				((RectTransform)tabsObject[index].transform).sizeDelta = new Vector2(rt.sizeDelta.x + dif, rt.sizeDelta.y);
			}
			tabsManager.SetBookmark((int)ECrossmenuTab.Inventory);
		}

		private void OnEnable()
		{
			GC.Collect();
		}

		private void OnDisable()
		{
			GC.Collect();
			// Away from the menu the player is away from the furnace too.
			meltingManager.IsNearFurnace = false;
			
			if (DoPulseArmor)
			{
				DoPulseArmor = false;
				CSingleton<CGameController>.Instance.handPicker.InfoPlayerManager.PulseArmor();
			}
		}


		//==============//
		// Button click //
		//==============//

		public void ArmorClick()
		{
			// Clicking the tab that is already active is ignored, so the bar lock is not
			// reapplied.
			if (tabsManager.activeBookmark != (int)ECrossmenuTab.Armor)
			{
				tabsManager.SetBookmark((int) ECrossmenuTab.Armor);
				SetBottomBarVisibility(CUIHud.EVisibleState.Invisible);
			}
		}

		public void CraftClick()
		{
			if (tabsManager.activeBookmark != (int)ECrossmenuTab.Crafting)
			{
				tabsManager.SetBookmark((int) ECrossmenuTab.Crafting);
				SetBottomBarVisibility(CUIHud.EVisibleState.Invisible);
			}
		}

		public void BlockClick()
		{
			if (tabsManager.activeBookmark != (int)ECrossmenuTab.Inventory)
			{
				tabsManager.SetBookmark((int) ECrossmenuTab.Inventory);
				SetBottomBarVisibility(CUIHud.EVisibleState.Visible);
			}
		}

		public void MeltingClick()
		{
			if (tabsManager.activeBookmark != (int) ECrossmenuTab.Melting)
			{
				tabsManager.SetBookmark((int) ECrossmenuTab.Melting);
				SetBottomBarVisibility(CUIHud.EVisibleState.Invisible);
			}
		}


		//===================//
		// Cross menu Script //
		//===================//

		public CArmorManager GetArmorManager()
		{
			return armorManager;
		}

		public CCraftingManager GetCraftManager()
		{
			return craftingManager;
		}

		public CInventoryManager GetBlockManager()
		{
			return inventoryManager;
		}

		public CMeltingManager GetMeltingManager()
		{
			return meltingManager;
		}

		public void ButtonBackToGameAction()
		{
			ToogleMenu();
		}

		public IEnumerator CacheMenu()
		{
			gameObject.SetActive(true);
			armorManager.Init();
			// Each tab is shown while its manager initializes. The armor SetSize coroutine then
			// waits a frame with the armor tab active, so its rect width is real.
			tabsManager.SetBookmark((int) ECrossmenuTab.Armor);
			
			yield return StartCoroutine(armorManager.SetSize());
			craftingManager.Init();
			tabsManager.SetBookmark((int) ECrossmenuTab.Crafting);
			
			meltingManager.Init();
			tabsManager.SetBookmark((int) ECrossmenuTab.Melting);
			tabsManager.SetBookmark((int) ECrossmenuTab.Inventory);
			// The inventory tab is left active, so the menu opens on it the first time.
			yield return StartCoroutine(inventoryManager.inventoryMenuScript.SetSize());
			
			gameObject.SetActive(false);
		}

		public void ToogleMenu()
		{
			if (CSingleton<CGameController>.Instance.NonPauseMenuManager.IsInCrossMenu)
			{
				// On closing, the bar is made visible and left unlocked for the HUD.
				SetBottomBarVisibility(CUIHud.EVisibleState.Visible, false);
				CSingleton<CGameController>.Instance.NonPauseMenuManager.CloseCurrentMenu();
			}
			else
			{
				// On opening, the bar state is reapplied for whichever tab was last active.
				CheckBottomBarVisibility();
				CSingleton<CGameController>.Instance.NonPauseMenuManager.OpenMenu(ENonpauseMenu.Crossmenu, false, true);
			}
		}

		public void Close()
		{
			if (CSingleton<CGameController>.Instance.NonPauseMenuManager.IsInCrossMenu)
				ToogleMenu();
		}


		private void CheckBottomBarVisibility()
		{
			switch ((ECrossmenuTab)tabsManager.activeBookmark)
			{
				case ECrossmenuTab.Armor:
					SetBottomBarVisibility(CUIHud.EVisibleState.Invisible);
					break;
				case ECrossmenuTab.Crafting:
					SetBottomBarVisibility(CUIHud.EVisibleState.Invisible);
					break;
				case ECrossmenuTab.Inventory:
					SetBottomBarVisibility(CUIHud.EVisibleState.Visible);
					break;
				case ECrossmenuTab.Melting:
					SetBottomBarVisibility(CUIHud.EVisibleState.Invisible);
					break;
				default:
					break;
			}
		}

		
		/// <summary>
		/// The bar is unlocked first so the new state can apply. It is locked again by default so
		/// other HUD code cannot change it while the menu is open.
		/// </summary>
		private void SetBottomBarVisibility(CUIHud.EVisibleState pState, bool pLockObject = true)
		{
			CSingleton<CGameController>.Instance.hudMenu.UnlockVisibility(bottomBarGo, false);
			CSingleton<CGameController>.Instance.hudMenu.SetHudObject(bottomBarGo, pState, false);
			if (pLockObject)
				CSingleton<CGameController>.Instance.hudMenu.LockVisibility(bottomBarGo, false);            
		}

		
		/// <summary>
		/// The values are the bookmark indices, so their order must match the order of the tabs in
		/// CBookmarks.
		/// </summary>
		private enum ECrossmenuTab
		{
			Armor,
			Crafting,
			Inventory,
			Melting
		}
	}
}
