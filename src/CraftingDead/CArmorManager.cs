/*
 * Keeps the armor tab in step with the inventory. It holds the worn slots (playerArmor, indexed by
 * armor type) and a list of unworn armor items laid out in a grid. Init builds both from the
 * inventory's Armor category, and SetSize must run once before ReloadGUI will lay anything out.
 * AddItem and RemoveItem update counts or create and destroy list entries, and they mark the grid
 * dirty. Selecting a list item or slot goes through SelectedItem and SwitchItems to
 * SetGuiSelectedItem, which equips, unequips or swaps. Each change ends with RecalculateArmor,
 * which pushes the summed armor to the player and the cross menu.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SolvoTix;
using UnityEngine;
using UnityEngine.UI;
using Random = System.Random;

namespace CraftingDead
{
	public class CArmorManager : MonoBehaviour
	{
		[SerializeField, Tooltip("Reference na objekt inventare")]
		private CInventoryManager blockManager;

		[Tooltip("Prefab polozky do armor inventare")]
		[SerializeField] protected GameObject armorItemPrefab;

		[Tooltip("Obrazek ramecku polozky, ktera neni vybrana")]
		[SerializeField] protected Sprite defaultFrame;

		[Tooltip("Obrazek ramecku polozky, ktera je vybrana")]
		[SerializeField] protected Sprite selectedFrame;

		[Tooltip("Mezera mezi jednotlivymi polozkami v armor inventari")]
		[SerializeField] private float inventoryItemSpace = 75;

		[Tooltip("Sirka mezery mezi pravou stranou armor menu a posledni polozkou v rade")]
		[SerializeField] private float endPosX = 10;

		[Tooltip("Misto, kam se budou polozky armor vkladat")]
		[SerializeField] private RectTransform itemsTableTransform;

		[SerializeField, Tooltip("Reference na brneni hrace")]
		private CArmorItemComponent[] playerArmor;

		[SerializeField, Tooltip("Reference na scrollbar")]
		private Scrollbar scrollbar;

		[SerializeField, Tooltip("Reference na text zbroje")]
		private Text armorText;

		[SerializeField, Tooltip("Reference na 3D model hrace")]
		private GameObject playerModel;


		/// <summary>
		/// Set by SetSize. Until then, the column count is unknown and ReloadGUI does nothing.
		/// </summary>
		private bool wasWindowSet;
		/// <summary>
		/// Starts true so the first ReloadGUI after SetSize lays out every item.
		/// </summary>
		private bool needToReloadGUI = true;
		
		private int columns;

		private List<CArmorItemComponent> armorItems;
		private CArmorItemComponent selectedItem;


		private void Awake()
		{
			CAssert.AutoCheck<CArmorManager>(this);
		}

		public void Init()
		{
			if (armorItems == null)
				armorItems = new List<CArmorItemComponent>();
			LoadItemsPrefabs(blockManager.GetItemsByCategory(EBlockCategory.Armor));
		}

		#region Send information

		public IEnumerator SetSize()
		{
			// Waiting one frame lets Unity lay out the table rect before its width is read.
			yield return null;
			float maxSizeX = itemsTableTransform.rect.width - endPosX;
			float prefabSize = armorItemPrefab.transform.rectTransform().sizeDelta.x;
			// One column is held back. For example, a 400 wide table with endPosX 10 and 70 wide
			// prefabs gives 390 / 70 = 5.57, truncated to 5, minus 1, for 4 columns.
			columns = (int) (maxSizeX / prefabSize) - 1;
			wasWindowSet = true;
		}

		#endregion

		#region Item Handle

		private void OnEnable()
		{
			ReloadGUI();
			RecalculateArmor();
		}

		public void AddItem(EBlockType pArmor)
		{
			// Before Init there is no tab to update: Init reads the inventory.
			if (armorItems == null)
				return;
			// Each check returns true when it found the type with a positive inventory amount and
			// only updated the count text. A false result sends the call on to create (or, in
			// RemoveItem, destroy) the list entry.
			if (CheckEquipedItems(pArmor))
				return;
			if (CheckNonEquipedItems(pArmor))
				return;
			LoadItemPrefab(pArmor);
			needToReloadGUI = true;
		}

		public void RemoveItem(EBlockType pArmor)
		{
			if (armorItems == null)
				return;
			if (CheckEquipedItems(pArmor))
				return;
			if (CheckNonEquipedItems(pArmor))
				return;
			// Reached when no entry holds the type with a positive amount, so every list entry of
			// that type is destroyed.
			UnloadItemPrefab(pArmor);
			// A worn type with nothing left leaves its slot, and protects no more.
			for (int i = 0; i < playerArmor.Length; i++)
			{
				if (playerArmor[i].Type == pArmor)
				{
					playerArmor[i].Reset();
					RecalculateArmor();
				}
			}
			needToReloadGUI = true;
		}

		private bool CheckEquipedItems(EBlockType pArmor)
		{
			int length = playerArmor.Length;
			for (int i = 0; i < length; i++)
			{
				if (playerArmor[i].Type == pArmor)
				{
					int amount = blockManager.GetItemAmount(pArmor);
					if (amount <= 0)
						return false;
					playerArmor[i].ChangeAmountText(amount);
					return true;
				}
			}
			return false;
		}

		private bool CheckNonEquipedItems(EBlockType pArmor)
		{
			int count = armorItems.Count;
			for (int i = 0; i < count; i++)
			{
				if (armorItems[i].Type == pArmor)
				{
					int amount = blockManager.GetItemAmount(pArmor);
					if (amount <= 0)
						return false;
					armorItems[i].ChangeAmountText(amount);
					return true;
				}
			}
			return false;
		}

		
		protected void LoadItemsPrefabs(List<KeyValuePair<EBlockType, SInventoryItem>> pItems)
		{
			KeyValuePair<EBlockType, SInventoryItem> item;
			int count = pItems.Count;

			List<EBlockType> unequipedItems = new List<EBlockType>();
			for (int j = 0; j < count; j++)
			{
				item = pItems[j];
				// Types already in the list are skipped, so calling Init again does not duplicate
				// entries.
				if (armorItems.Any(x => x.Type == item.Key))
					continue;
				SInventoryItem invItem = item.Value;
				CConfigArmor.EArmorType type;
				if (invItem.isEquipped && CConfigArmor.armorCategory.TryGetValue(item.Key, out type))
				{
					// The slot index is the armor type's enum value, so playerArmor must be
					// ordered like EArmorType. Only equipped items whose type is in armorCategory
					// go to a slot.
					playerArmor[(int)type].Init(this, item.Key, blockManager.GetItemAmount(item.Key));
				}
				else
				{
					unequipedItems.Add(item.Key);
				}
			}

			count = unequipedItems.Count;
			for (int i = 0; i < count; i++)
				LoadItemPrefab(unequipedItems[i]);
		}

		private void LoadItemPrefab(EBlockType pItemType)
		{
			GameObject go = Instantiate(armorItemPrefab, itemsTableTransform);
			go.name = "ItemA" + pItemType;
			// The entry is created inactive. ReloadGUI activates it once it has a grid position.
			go.SetActive(false);
			int amount = blockManager.GetItemAmount(pItemType);
			CArmorItemComponent myItem = go.GetComponent<CArmorItemComponent>();
			myItem.Init(this, pItemType, amount);
			armorItems.Add(myItem);
		}

		private void UnloadItemPrefab(EBlockType pItemType)
		{
			CArmorItemComponent armorItem;
			int count = armorItems.Count;
			// The loop walks backwards because entries are removed from the list during the loop.
			for (int i = count - 1; i >= 0; i--)
			{
				armorItem = armorItems[i];
				if (armorItem.Type == pItemType)
				{
					Destroy(armorItem.gameObject);
					armorItems.Remove(armorItem);
				}
			}
		}
		
		#endregion
		#region Active Item
		
		public virtual void SelectedItem(CArmorItemComponent pInventoryItem)
		{
			// Every selection is sent as an analytics event labelled with the item type, before
			// any equip logic runs.
			CSingleton<CCraftingDead>.Instance.ga.SendLogEvent(new EventHitBuilder().SetEventCategory("Game").SetEventAction("Player Used Armor").SetEventLabel(pInventoryItem.Type.ToString()).SetEventValue(0));
			if (selectedItem != null)
				HighlightItem(selectedItem, defaultFrame);
			selectedItem = pInventoryItem;
			HighlightItem(selectedItem, selectedFrame);
			SwitchItems(pInventoryItem);
		}


		private void HighlightItem(CArmorItemComponent pItem, Sprite pFrameSprite)
		{
			pItem.SetFrameImage(pFrameSprite);
		}


		private void SwitchItems(CArmorItemComponent pSelectedItem)
		{
			CConfigArmor.EArmorType type;
			// Types missing from armorCategory do nothing. Helmet, vest, pants and boots map to
			// slots 0 to 3.
			if (CConfigArmor.armorCategory.TryGetValue(pSelectedItem.Type, out type))
			{
				switch (type)
				{
					case CConfigArmor.EArmorType.Helmet:
						SetGuiSelectedItem(playerArmor[0]);
						break;
					case CConfigArmor.EArmorType.Vest:
						SetGuiSelectedItem(playerArmor[1]);
						break;
					case CConfigArmor.EArmorType.Pants:
						SetGuiSelectedItem(playerArmor[2]);
						break;
					case CConfigArmor.EArmorType.Boots:
						SetGuiSelectedItem(playerArmor[3]);
						break;
				}
			}
		}
		
		/// <summary>
		/// Needs selectedItem set, which SelectedItem does first. An empty slot receives the
		/// selected item: the inventory marks it equipped, its list entry is destroyed, and the
		/// selection is cleared. An occupied slot is emptied back into the list when the selection
		/// is marked equipped. Otherwise the slot and the list entry exchange types, and the
		/// inventory equip flags are swapped to match.
		/// </summary>
		public void SetGuiSelectedItem(CArmorItemComponent pEquipedArmorItem)
		{
			needToReloadGUI = true;
			// The amount is read before any equip changes, so the slot shows the count the item
			// had when it was picked.
			int selectedItemItemAmount = blockManager.GetItemAmount(selectedItem.Type);

			if (pEquipedArmorItem.Type == EBlockType.None)
			{
				if (selectedItem.IsEquiped)
					return;
				pEquipedArmorItem.Init(this, selectedItem.Type, selectedItemItemAmount);
				blockManager.EquipItem(selectedItem.Type);
				UnloadItemPrefab(selectedItem.Type);
				// Destroy only takes effect at the end of the frame, so the object can still be
				// hidden here after UnloadItemPrefab.
				selectedItem.Hide();
				selectedItem = null;
				RecalculateArmor(true);
			}
			else
			{
				if (selectedItem.IsEquiped)
				{
					blockManager.EquipItem(selectedItem.Type, false);
					LoadItemPrefab(selectedItem.Type);
					pEquipedArmorItem.Reset();
					RecalculateArmor(true);
				}
				else
				{
					EBlockType itemType = pEquipedArmorItem.Type;
					int itemAmount = blockManager.GetItemAmount(pEquipedArmorItem.Type);
					blockManager.EquipItem(pEquipedArmorItem.Type, false);
					blockManager.EquipItem(selectedItem.Type);
					pEquipedArmorItem.Init(this, selectedItem.Type, selectedItemItemAmount);
					selectedItem.Init(this, itemType, itemAmount);
					RecalculateArmor(true);
				}
			}
			ReloadGUI();
		}

		private void RecalculateArmor(bool pPulse = false)
		{
			int armorPower;
			int armor = 0;
			int length = playerArmor.Length;
			EBlockType blockType;
			for (int i = 0; i < length; i++)
			{
				blockType = playerArmor[i].Type;
				// A type with no entry in armorPower, such as None for an empty slot, adds 0. For
				// example, a 20 helmet and a 30 vest show "50 %".
				CConfigArmor.armorPower.TryGetValue(blockType, out armorPower);
				armor += armorPower;
			}

			armorText.text = CSingleton<CTranslation>.Instance.GetText("CrossMenu.Armor.Armor") + armor + " %";
			CSingleton<CGameController>.Instance.playerManager.UpdateArmor(armor);
			// The pulse request is only stored. The cross menu plays it when it closes.
			CSingleton<CGameController>.Instance.crossMenu.DoPulseArmor = pPulse;
		}
		
		#endregion

		#region Animation

		public void ReloadGUI(bool pReloadAnyway = false)
		{
			if (wasWindowSet)
			{
				if (needToReloadGUI || pReloadAnyway)
				{
					int row = -1;
					int count = armorItems.Count;
					for (int i = 0; i < count; i++)
					{
						CArmorItemComponent item = armorItems[i];
						// Items fill rows left to right. With 4 columns, index 5 gives column 1
						// and row 1, placed at (75, -75) for the default spacing.
						int col = i % columns;
						if (col == 0)
							row++;
						GameObject itemGo = item.gameObject;
						itemGo.transform.SetParent(itemsTableTransform);
						itemGo.transform.localScale = CVector3.one;
						itemGo.transform.localPosition = new Vector2(col * inventoryItemSpace, -row * inventoryItemSpace);
						itemGo.SetActive(true);
					}

					Vector3 size = itemsTableTransform.sizeDelta;
					// The row count uses float division. For example, 6 items in 4 columns gives
					// (1.5 + 1) × 74 = 185, plus the parent rect's y and a 25 margin.
					size.y = ((float)armorItems.Count / columns + 1) * 74 + itemsTableTransform.parent.rectTransform().rect.y + 25;
					itemsTableTransform.sizeDelta = size;
					needToReloadGUI = false;
				}
			}
		}
		
		#endregion
	}
}
