using System.Collections;
using System.Collections.Generic;
using SolvoTix;
using UnityEngine;
using UnityEngine.UI;

namespace CraftingDead
{
	public class CMeltingManager : CMonoBehaviour
	{
		private const int NUM_WAITLIST = 6;

		[Tooltip("Prefab polozky, kterou lze tavit")]
		[SerializeField]
		private GameObject meltingItemPrefab;

		[SerializeField, Header("Melting Menu")]
		[Tooltip("Obrazky ohraniceni tabu v melting menu")]
		private Image[] tabs;

		[Tooltip("Obrazky ikon tabu v melting menu")]
		[SerializeField]
		private Image[] tabsIcon;

		[Tooltip("Obrazky prirazovanych tabu (neaktivni,aktivni)")]
		[SerializeField]
		private Sprite[] tabsFrame;

		[Tooltip("Obrazky ikon tabu - aktivni")]
		[SerializeField]
		private Sprite[] tabsIconSelected;

		[Tooltip("Obrazky ikon tabu - neaktivni")]
		[SerializeField]
		private Sprite[] tabsIconNonSelected;

		[Tooltip("Prostor, kam se budou vkladat polozky")]
		[SerializeField]
		private RectTransform meltingTableTransform;

		[Tooltip("Posunovac v melting menu")]
		[SerializeField]
		private Scrollbar scrollbar;

		[Tooltip("Obrazek aktivni polozky")]
		[SerializeField]
		private Sprite itemActive;

		[Tooltip("Obrazek neaktivni polozky")]
		[SerializeField]
		private Sprite itemInActive;

		[Tooltip("Pocatecni pozice prvni polozky v melting menu")]
		[SerializeField]
		private Vector2 startPos = new Vector2(0, 0);

		[Tooltip("Mezera mezi polozkami v melting menu")]
		[SerializeField]
		private float itemSpace = 90;

		[SerializeField, Header("Melting Panel")]
		[Tooltip("Reference na objekt suroviny")]
		private GameObject sourceGO;

		[Tooltip("Reference na objekt energie")]
		[SerializeField]
		private GameObject energyGO;

		[Tooltip("Reference na objekt produktu")]
		[SerializeField]
		private GameObject productGO;

		[Tooltip("Reference na text potrebne energie")]
		[SerializeField]
		private Text energyNeededText;

		[Tooltip("Pozice tavenych polozek")]
		[SerializeField]
		private GameObject[] productList;

		[Tooltip("Tlacitko na spusteni taveni")]
		[SerializeField]
		private Button meltingButton;

		private List<CMeltingItemComponent> multipleStateItems;

		private EMeltingTab selectedIndex;

		private int meltingEnergyMultiplier = 1;

		private int meltingMultiplier = 1;
		private int meltingProductMultiplier = 1;

		private List<CMeltingItemComponent> meltingItemList;

		private CMeltingItemComponent selectedItem;
		private bool selectedItemActive;

		private SResource meltingResource;
		private SResource meltingEnergyResource;
		private int meltingEnergy;
		private SProduct meltingProduct;

		private CMeltingItemWaiting productListItem;

		private bool needToReloadGUI = true;

		private CInventoryManager blockManager;
		public bool IsNearFurnace;

		private CPlayerManager playerManager
		{
			get { return CSingleton<CGameController>.Instance.playerManager; }
		}

		private void Awake()
		{
			CAssert.AutoCheck(this, EObjectsToCheck.All, EPublicFieldsSettings.All);
		}

		public void Init()
		{
			meltingItemList = new List<CMeltingItemComponent>();
			multipleStateItems = new List<CMeltingItemComponent>();

			blockManager = CSingleton<CGameController>.Instance.crossMenu.GetBlockManager();

			//nejdriv se zresetuji pola
			meltingResource.blockType = EBlockType.None;
			meltingEnergyResource.blockType = EBlockType.None;

			selectedIndex = EMeltingTab.Resource;
			selectedItem = null;

			List<EBlockType> allItems = CConfigMelting.GetAllItems();
			LoadMeltingItems(allItems);

			List<EBlockType> allEnergies = CConfigMelting.GetAllEnergies();

			//bez muzu - vypadalo by to, ze lze tavit predmety z energie, ale ne naopak
			LoadEnergyItems(allItems, allEnergies);
		}

		private void OnEnable()
		{
			ResetMultipliers();
			ReloadMeltingMenu();
			CheckMeltingButton();
		}

		private void OnDisable()
		{
			//nejdriv resetuji, abych mohl spravne obnovit resources do inventare
			ResetMultipliers();
			selectedItem = null;
			//clearnu melting panel
			ClearMeltingPanel();
		}

		private void ClearMeltingPanel(bool pResetEnergy = true)
		{
			CItemSource itemSource = sourceGO.GetComponent<CItemSource>();
			itemSource.ResetResource();
			meltingResource.blockType = EBlockType.None;

			if (pResetEnergy)
			{
				itemSource = energyGO.GetComponent<CItemSource>();
				itemSource.ResetResource();
				meltingEnergyResource.blockType = EBlockType.None;
			}
			else
			{
				meltingEnergyResource.amount = 0;
				itemSource = energyGO.GetComponent<CItemSource>();
				itemSource.SetResource(meltingEnergyResource.blockType, 0);
			}

			itemSource = productGO.GetComponent<CItemSource>();
			itemSource.ResetResource();
			meltingProduct.product.blockType = EBlockType.None;

			energyNeededText.text = "0/0";
		}

		private void LoadMeltingItems(List<EBlockType> items)
		{
			//kvuli tomu, aby se nejdriv vytvorily recepty a pak suroviny na energii
			List<EBlockType> recepiesList = new List<EBlockType>();
			for (var i = 0; i < items.Count; i++)
			{
				//predmety, ktere nemaji recept
				SProduct meltingProduct;
				CConfigMelting.meltingCombosProduct.TryGetValue(items[i], out meltingProduct);

				// A missing key leaves the struct at its default, so recipes absent from the
				// product table are skipped by their None block type.
				if (meltingProduct.product.blockType == EBlockType.None)
				{
					continue;
				}
				//a kde suroviny nejsou
				if (!CheckMeltingItem(items[i]))
				{
					recepiesList.Add(items[i]);
					continue;
				}
				LoadMeltingItem(items[i]);
			}

			// Recipes whose ingredients are in the inventory are added first and the rest after,
			// so available recipes come first in meltingItemList.
			for (var j = 0; j < recepiesList.Count; j++)
			{
				LoadMeltingItem(recepiesList[j]);
			}
		}

		private void LoadEnergyItems(List<EBlockType> pItems, List<EBlockType> pEnergies)
		{
			foreach (EBlockType energyItem in pEnergies)
			{
				if (energyItem == EBlockType.None)
				{
					continue;
				}
				//pokud se ve vybranych predmetech tato energie nenachazi
				if (!pItems.Contains(energyItem))
				{
					LoadMeltingItem(energyItem, true);
				}
			}
		}

		private void LoadMeltingItem(EBlockType pMeltingItem, bool pIsEnergyItem = false)
		{
			GameObject clone = Instantiate(meltingItemPrefab);
			CMeltingItemComponent meltingItem = clone.GetComponent<CMeltingItemComponent>();
			clone.name = "Item" + pMeltingItem;
			clone.SetActive(true);
			meltingItem.Init(pMeltingItem, pIsEnergyItem);
			meltingItemList.Add(meltingItem);

			if (!pIsEnergyItem)
			{
				//pokud to je item, ktery muze byt i v sekci energie
				if (CConfigMelting.meltingEnergy.ContainsKey(pMeltingItem))
				{
					multipleStateItems.Add(meltingItem);
				}
			}
			needToReloadGUI = true;
		}

		private void ResetMultipliers()
		{
			//pouze pokud je neco v panelu, pak vracim, jestli neni prazdny
			if (meltingProduct.product.blockType != EBlockType.None)
			{
				meltingMultiplier = 1;
				meltingProductMultiplier = 1;

				meltingEnergy = 0;
				meltingEnergyResource.amount = 0;
			}
		}

		#region ReloadMeltingMenu

		private void ReloadMeltingMenu()
		{
			ReloadMeltingItems();

			//pokud se zmenil tab, nastavi si i selectedItem
			if (selectedItem != null)
			{
				selectedItem = FindMeltingItem(selectedItem.Type);
			}
		}

		private CMeltingItemComponent FindMeltingItem(EBlockType pMeltingItem)
		{
			for (var i = 0; i < meltingItemList.Count; i++)
			{
				if (meltingItemList[i].Type == pMeltingItem)
				{
					return meltingItemList[i];
				}
			}
			return null;
		}

		private void ReloadMeltingItems()
		{
			// Rebuilding is skipped unless an item was added, a job finished or the tab changed.
			if (!needToReloadGUI)
			{
				return;
			}
			int position = 0;

			var inactiveItems = new List<CMeltingItemComponent>();
			for (var i = 0; i < meltingItemList.Count; i++)
			{
				CMeltingItemComponent check = meltingItemList[i];

				// Items on the current tab that pass the inventory check and are near the furnace
				// are placed at the top, the rest below at 0.3 alpha, and items from the other tab
				// are hidden.
				if (CConfigMelting.CheckMeltingItemTab(check.Type, selectedIndex))
				{
					//dam check jestli je dostatek inventory
					if (CheckMeltingItem(check.Type, selectedIndex) && IsNearFurnace)
					{
						//dam ze ma aktivni item
						var itemImage = check.transform.GetComponent<Image>();
						itemImage.sprite = itemActive;

						//dam na pozici
						RectTransform itemRect = (RectTransform)check.transform;
						itemRect.SetParent(meltingTableTransform);
						itemRect.localScale = CVector3.one;
						itemRect.localPosition = startPos + new Vector2(0, -position*itemSpace);
						//nastav velikost
						itemRect.sizeDelta = new Vector2(meltingTableTransform.rect.width, itemRect.sizeDelta.y);
						itemRect.offsetMax = new Vector2(0, itemRect.offsetMax.y);

						//a taky ho aktivuju
						check.SetActive(true, true, 1);
					}
					else
					{
						//itemy, ktere polozim az na konec
						inactiveItems.Add(check);
						continue;
					}
					position ++;
				}
				else
				{
					check.SetActive(false, false, 1);
				}
			}

			//neaktivni itemy budou uz dole
			for (var j = 0; j < inactiveItems.Count; j++)
			{
				//dam ze ma neaktivni item
				CMeltingItemComponent check = inactiveItems[j];
				var itemImage = check.transform.GetComponent<Image>();
				itemImage.sprite = itemInActive;

				//dam na pozici
				RectTransform itemRect = (RectTransform)check.transform;
				itemRect.SetParent(meltingTableTransform);
				itemRect.localScale = CVector3.one;
				itemRect.localPosition = startPos + new Vector2(0, -position * itemSpace);
				//nastav velikost
				itemRect.sizeDelta = new Vector2(meltingTableTransform.rect.width, itemRect.sizeDelta.y);
				itemRect.offsetMax = new Vector2(0, itemRect.offsetMax.y);

				//u inactive polozek dam mensi viditelnost
				check.SetActive(true, false, 0.3f);
				position++;
			}

			//zmen celou velikost melt panelu
			Vector3 tableSize = meltingTableTransform.sizeDelta;
			// Table height is rows times itemSpace plus the parent rect's y; rect.y is the rect's
			// lower edge, so for a centred parent it is negative and shrinks the total.
			tableSize.y = (position * itemSpace) + ((RectTransform)meltingTableTransform.parent).rect.y;
			meltingTableTransform.sizeDelta = tableSize;
		}

		/// <summary>
		/// Zkontroluje jestli se polozka, kterou lze tavit, nachazi v inventari
		/// </summary>
		private bool CheckMeltingItem(EBlockType pMeltingItem, EMeltingTab pMeltingTab = EMeltingTab.Resource)
		{
			if (pMeltingTab == EMeltingTab.Resource)
			{
				//muze se stat, ze blok neexistuje jako udelatelny
				SResource resource;
				bool exist = CConfigMelting.meltingCombosResource.TryGetValue(pMeltingItem, out resource);
				//zkontroluju jestli se zdroj nachazi v prislusnem mnozstvi v inventari
				if (exist && blockManager.IsInInventoryAmount(resource.blockType, resource.amount))
				{
					return true;
				}
			}
			else
			{
				bool exist = CConfigMelting.meltingEnergy.ContainsKey(pMeltingItem);
				if (exist && blockManager.IsInInventory(pMeltingItem))
				{
					return true;
				}
			}
			return false;
		}

		#endregion

		#region ReloadMeltingPanel

		private void ReloadMeltingPanel()
		{
			CItemSource itemSource = sourceGO.GetComponent<CItemSource>();
			if (meltingResource.blockType != EBlockType.None)
			{
				itemSource.SetResource(meltingResource.blockType, meltingResource.amount*meltingMultiplier);
			}
			else
			{
				itemSource.ResetResource();
			}

			itemSource = energyGO.GetComponent<CItemSource>();
			if (meltingEnergyResource.blockType != EBlockType.None)
			{
				itemSource.SetResource(meltingEnergyResource.blockType, meltingEnergyResource.amount);
			}
			else
			{
				itemSource.ResetResource();
			}

			itemSource = productGO.GetComponent<CItemSource>();
			if (meltingProduct.product.blockType != EBlockType.None)
			{
				itemSource.SetResource(meltingProduct.product.blockType, meltingProduct.product.amount*meltingProductMultiplier);
			}
			else
			{
				itemSource.ResetResource();
			}

			energyNeededText.text = meltingEnergyResource.amount*meltingEnergyMultiplier + "/" + (meltingEnergy*meltingProductMultiplier);
		}

		#endregion

		#region OnMeltingMenuClick

		/// <summary>
		/// Pri kliknuti na prvek v melting menu
		/// </summary>
		/// <param name="pItem"></param>
		public void OnSelectItem(CMeltingItemComponent pItem)
		{
			if (selectedIndex == EMeltingTab.Resource)
			{
				// A first click on a recipe selects it and loads its recipe data, and a second
				// click on the same active recipe adds one more unit.
				if (selectedItem == null || (selectedItem != null && pItem.Type != selectedItem.Type))
				{
					ResetMultipliers();
					CConfigMelting.meltingCombosResource.TryGetValue(pItem.Type, out meltingResource);
					CConfigMelting.meltingCombosEnergy.TryGetValue(pItem.Type, out meltingEnergy);
					CConfigMelting.meltingCombosProduct.TryGetValue(pItem.Type, out meltingProduct);

					selectedItem = pItem;
					selectedItemActive = pItem.IsActive;

					RecomputeEnergy();
					ReloadMeltingPanel();

					if (!selectedItem.IsActive)
					{
						ShowTooltipHelp();
					}
				}
				else if (selectedItem.IsActive)
				{
					AddMeltingProduct(pItem.Type);
				}
			}
			else
			{
				// tab energie
				CConfigMelting.meltingEnergy.TryGetValue(pItem.Type, out meltingEnergyMultiplier);
				meltingEnergyResource.blockType = pItem.Type;

				RecomputeEnergy();
				ReloadMeltingPanel();

				if (!pItem.IsActive)
				{
					ShowTooltipHelp();
				}
			}
			CheckMeltingButton();
		}

		private void RecomputeEnergy()
		{
			if (meltingEnergyResource.blockType == EBlockType.None)
			{
				return;
			}
			var energyNeeded = meltingEnergy*meltingProductMultiplier;
			// Fuel needed divided by the fuel's per-unit value, rounded up: 3 items at 10 each
			// with a fuel worth 4 gives 30/4 = 7, remainder 2, so 8 fuel units.
			meltingEnergyResource.amount = energyNeeded/meltingEnergyMultiplier;
			if (energyNeeded%meltingEnergyMultiplier > 0)
			{
				meltingEnergyResource.amount++;
			}
		}

		private void CheckMeltingButton()
		{
			if (selectedItem != null)
			{
				meltingButton.interactable = selectedItemActive;
				if (selectedItemActive && !CheckNeedResources())
				{
					meltingButton.interactable = false;
				}
			}
			else
			{
				meltingButton.interactable = false;
			}
		}

		private void AddMeltingProduct(EBlockType pMeltingCombo)
		{
			SResource meltingResource;
			CConfigMelting.meltingCombosResource.TryGetValue(pMeltingCombo, out meltingResource);

			SProduct meltingProduct;
			CConfigMelting.meltingCombosProduct.TryGetValue(pMeltingCombo, out meltingProduct);

			if (meltingResource.blockType != EBlockType.None)
			{
				//zvacim pocet a overim si, jestli v inventari je dostatek resources
				meltingMultiplier++;
				meltingProductMultiplier++;

				if (!CheckNeedResources(true))
				{
					meltingMultiplier--;
					meltingProductMultiplier--;
				}
				else
				{
					//pokud je v inventari dostatek surovin, tak uz pouze prepocitam energii
					RecomputeEnergy();
					//a prenactu melt panel
					ReloadMeltingPanel();
				}
			}
			else
			{
				Debug.LogWarning("Produkt neni v dictionary, ikdyz by mel byt");
			}
		}

		/// <summary>
		/// Zkontroluje jestli je v inventari dostatek surovin a energie
		/// </summary>
		/// <param name="pIgnoreEnergy">Ignorovani energie pri tavenim dalsiho kusu</param>
		private bool CheckNeedResources(bool pIgnoreEnergy = false)
		{
			//tu se kontroluju suroviny pro vyrobu predmetu
			if (!blockManager.IsInInventoryAmount(meltingResource.blockType, meltingResource.amount*meltingMultiplier))
			{
				return false;
			}
			//i energie
			if (!pIgnoreEnergy &&
				!blockManager.IsInInventoryAmount(meltingEnergyResource.blockType, meltingEnergyResource.amount))
			{
				return false;
			}
			return true;
		}

		private void ShowTooltipHelp()
		{
			// Only the far-from-furnace tooltip is skipped once two or more tooltips are already
			// queued.
			if (!IsNearFurnace)
			{
				if (CSingleton<CGameController>.Instance.tooltipController.QueueSize < 2)
				{
					CSingleton<CGameController>.Instance.tooltipController.AddTooltip(
						CSingleton<CTranslation>.Instance.GetText("Tooltip.AwayFromFurnace"), 2f);
				}
			}
			else
			{
				CSingleton<CGameController>.Instance.tooltipController.AddTooltip(
					CSingleton<CTranslation>.Instance.GetText("Tooltip.NotEnoughResources"), 2f);
			}
		}

		#endregion

		#region On MeltingButtonClick

		/// <summary>
		/// Kliknuti na tlacitko Tavit
		/// </summary>
		public void MeltingButtonClick()
		{
			if (selectedItem)
			{
				//nejdriv zkontroluji, jestli je dostatek inventory
				if (!CheckNeedResources())
				{
					return;
				}

				//log
				CSingleton<CCraftingDead>.Instance.ga.SendLogEvent(new EventHitBuilder()
					.SetEventCategory("Game")
					.SetEventAction("Fusion Started")
					.SetEventLabel(selectedItem.Type.ToString())
					.SetEventValue(0));

				StartCreating();
				ReloadMeltingMenu();
				selectedItem = null;

				ResetMultipliers();
				CheckMeltingButton();
				// Fuel type is kept after a job starts, so the next recipe reuses it with the
				// amount set to zero.
				ClearMeltingPanel(false);
			}
		}

		public void MeltingItemWaitClick(int pId)
		{
			var productItem = productList[pId].GetComponent<CMeltingItemWaiting>();

			//vratim suroviny na tavení
			SResource meltingResource;
			CConfigMelting.meltingCombosResource.TryGetValue(productItem.ProductType, out meltingResource);
			if (meltingResource.blockType != EBlockType.None)
			{
				// Cancelling gives back the ingredients for every unit still left on the job, then
				// its fuel.
				blockManager.AddItem(meltingResource.blockType, meltingResource.amount*productItem.GetMultiplier(), false);
			}

			//vratim i energii
			RefundEnergy(productItem);

			//zresetuju timer
			productItem.ResetTimer(true);

			//zkontroluju jestli se nachazeji nejake v listu, ktere se mohou posunout
			CheckWaitList(pId);

			//zkontroluju jestli nove prazdne suroviny nemohou byt stale aktivni
			CheckMeltingItems();

			//zkontrolu tlacitko taveni
			CheckMeltingButton();
		}

		private void CheckMeltingItems()
		{
			foreach (CMeltingItemComponent check in meltingItemList)
			{
				if (!check.IsActive)
				{
					if (CheckMeltingItem(check.Type))
					{
						//dam ze ma aktivni item
						var itemImage = check.transform.GetComponent<Image>();
						itemImage.sprite = itemActive;

						//a taky ho aktivuju
						check.SetActive(true, true, 1);
					}
					else
					{
						//jeste musim aktivitu dat na false, a obrazek neaktivniho predmetu
						var itemImage = check.transform.GetComponent<Image>();
						itemImage.sprite = itemInActive;

						check.SetActive(true, false, 0.3f);
					}
				}
			}
		}

		#endregion

		#region Cooldown

		private void StartCreating()
		{
			for (var i = 0; i < NUM_WAITLIST; i++)
			{
				productListItem = productList[i].GetComponent<CMeltingItemWaiting>();

				//pokud je tam stejny produkt, nebo pokud je timer ve waitlist volny
				bool sameProduct = (productListItem.ProductType == meltingProduct.product.blockType);
				// A new job stacks onto the first slot already holding the same product, otherwise
				// it takes the first slot without a timer; only slot 0 starts a coroutine, later
				// slots wait for CheckWaitList to shift them forward.
				if (!productListItem.IsSetTimer() || sameProduct)
				{
					//nejprve sniznim mnozstvi surovin pokud jsou zadane
					if (meltingResource.blockType != EBlockType.None)
					{
						//da se docasne zaporne cislo
						blockManager.RemoveItemAmount(meltingResource.blockType, meltingResource.amount*meltingMultiplier);
					}

					//a energie
					if (meltingEnergyResource.blockType != EBlockType.None)
					{
						blockManager.RemoveItemAmount(meltingEnergyResource.blockType, meltingEnergyResource.amount);
					}

					//Pokud se recept nachazi na seznamu, jen pridam mnozstvi
					if (sameProduct)
					{
						//pokud se jedna o stejny typ produktu, jenom zvysim mnozstvi v listu
						productListItem.AddMultiplier(meltingEnergyResource.blockType, meltingEnergyResource.amount,
							meltingProductMultiplier);
					}
					else
					{
						//zacinam novy produkt, nastavim zakladni parametry tavení
						productListItem.SetParams(meltingEnergyResource.blockType, meltingEnergyResource.amount, meltingProduct,
							meltingProductMultiplier);

						//pokud se ma zacit tavit, tak spustim timer
						if (i == 0)
						{
							//spustim timer pro tavení
							Coroutine coroutine = playerManager.StartCoroutine(MeltingCoroutine(meltingProduct.produceTime), false);
							productListItem.SetTimer(coroutine);
							//a dam rovnou v GUI menu ze tavi
							productListItem.MeltItem();
						}
					}
					break;
				}
			}
		}

		private IEnumerator MeltingCoroutine(float pTime)
		{
			yield return new WaitForSeconds(pTime);

			OnItemMelted();
		}

		private void OnItemMelted()
		{
			//kdyz se dotavil timer
			CMeltingItemWaiting itemWaiting = null;
			var index = -1;

			//hledam ktery timer to je
			for (var i = 0; i < NUM_WAITLIST; i++)
			{
				itemWaiting = productList[i].GetComponent<CMeltingItemWaiting>();
				// The finished job is the first slot whose timer reports done, so at most one slot
				// is expected to be done per coroutine completion.
				if (itemWaiting.IsTimerDone())
				{
					index = i;
					break;
				}
			}

			// itemWaiting holds the last slot checked even when no timer is done, so this null
			// check only catches a missing component, not the case where index stays -1.
			if (itemWaiting == null)
			{
				return;
			}

			//dam do inventare tavene itemy
			CSingleton<CGameController>.Instance.uItemPickedManager.PickedItem(itemWaiting.ProductType, itemWaiting.Amount);
			blockManager.AddItem(itemWaiting.ProductType, itemWaiting.Amount, false);
			//zneju zvuk dokonceni taveni
			playerManager.audioHandle.PlaySound(EPlayerSound.MeltingComplete, false, false);
			itemWaiting.BurnEnergy();

			// With a multiplier above 1 the same slot reruns for the next unit with one less left;
			// fuel is refunded only when the last unit finishes.
			if(itemWaiting.GetMultiplier() > 1)
			{
				//pokud je tam jeste nejaky dalsi produkt ve fronte, tak spustim timer na dalsi
				Coroutine coroutine = playerManager.StartCoroutine(MeltingCoroutine(itemWaiting.ProduceTime), false);
				//sniznim multiplier a prenastavim tavení
				itemWaiting.SubMultiplier(1);
				itemWaiting.SetTimer(coroutine);
				//a restartuju tavení v GUI menu
				itemWaiting.MeltItem();
			}
			else
			{	
				//vratim energii, jelikoz je vse hotove
				RefundEnergy(itemWaiting);
			
				//resetuju timer
				itemWaiting.ResetTimer(true);

				//zkontroluju jestli se nachazeji nejake v listu, ktere se mohou posunout
				CheckWaitList(index);
			}
			needToReloadGUI = true;

			// While this screen is hidden only the inventory view is refreshed; the melting list
			// reloads the next time OnEnable runs.
			if (!isActiveAndEnabled)
			{
				if (blockManager.isActiveAndEnabled)
				{
					blockManager.ReloadGUI(false);
				}
			}
			else
			{
				//prenactu GUI
				ReloadMeltingMenu();
				CheckMeltingButton();
			}
		}

		/// <summary>
		/// Vraci energii do inventare
		/// </summary>
		/// <param name="pProduct"></param>
		public void RefundEnergy(CMeltingItemWaiting pProduct)
		{
			//vratim energii, jelikoz je vse hotove
			for (LinkedListNode<SResource> resource = pProduct.InsertedEnergy.First; resource != null; resource = resource.Next)
			{
				blockManager.AddItem(resource.Value.blockType, resource.Value.amount, false);
			}
		}

		private void CheckWaitList(int pId)
		{
			// Every occupied slot after pId moves up one, stopping at the first empty one; only
			// the job landing in slot 0 gets a new coroutine.
			for (var i = pId; i < NUM_WAITLIST - 1; i++)
			{
				if (!MoveItem(i, i + 1))
				{
					break;
				}
				//cd timer startuje jenom kdyz je tak dany prvek na prvni pozici
				if (i == 0)
				{
					CMeltingItemWaiting itemWaiting = productList[i].GetComponent<CMeltingItemWaiting>();
					Coroutine coroutine = playerManager.StartCoroutine(MeltingCoroutine(itemWaiting.ProduceTime), false);
					itemWaiting.SetTimer(coroutine);
					itemWaiting.MeltItem();
				}
			}
		}

		private bool MoveItem(int pId1, int pId2)
		{
			CMeltingItemWaiting item1 = productList[pId1].GetComponent<CMeltingItemWaiting>();
			CMeltingItemWaiting item2 = productList[pId2].GetComponent<CMeltingItemWaiting>();

			// An empty source slot ends the shift, since the queue keeps jobs packed from slot 0
			// with no gaps.
			if (item2.IsSetTimer())
			{
				//nastavit pozici
				item1.SetItem(item2);

				//a resetovat item2
				item2.ResetTimer(true);
			}
			else
			{
				return false;
			}
			return true;
		}

		#endregion

		#region Melting menu click

		/// <summary>
		/// Kliknuti na jednotlive taby melting menu
		/// </summary>
		/// <param name="tabIndex"></param>
		public void MeltingMenuClick(int tabIndex)
		{
			if (tabIndex != (int) selectedIndex)
			{
				//nastavi scroll na vrch
				scrollbar.value = 1f;

				//nastav priznak
				tabs[(int) selectedIndex].sprite = tabsFrame[0];
				tabs[tabIndex].sprite = tabsFrame[1];

				//nastavi ikony
				tabsIcon[(int) selectedIndex].sprite = tabsIconNonSelected[(int) selectedIndex];
				tabsIcon[tabIndex].sprite = tabsIconSelected[tabIndex];

				selectedIndex = (EMeltingTab)tabIndex;


				// Items that are both a recipe and a fuel switch what they show to match the
				// active tab.
				for (var i = 0; i < multipleStateItems.Count ; i++)
				{
					multipleStateItems[i].ChangeItemInfo(selectedIndex == EMeltingTab.Energy);
				}

				//a prenastav listu
				needToReloadGUI = true;
				ReloadMeltingMenu();
			}
		}

		#endregion

		private void ResetMeltingPanel()
		{
			ResetMultipliers();
			ClearMeltingPanel();
			selectedItem = null;
			//uprav tlacitko
			CheckMeltingButton();
		}

		public void PauseMelting()
		{
			CMeltingItemWaiting productListItem = productList[0].GetComponent<CMeltingItemWaiting>();
			if (productListItem.IsSetTimer())
			{
				productListItem.PauseTimer();
			}
		}

		public void ResumeMelting()
		{
			CMeltingItemWaiting productListItem = productList[0].GetComponent<CMeltingItemWaiting>();
			if (productListItem.IsSetTimer())
			{
				// Resume starts a new coroutine for the time left on slot 0; paused jobs in other
				// slots have no coroutine to restore.
				productListItem.ResumeTimer(playerManager.StartCoroutine(MeltingCoroutine(productListItem.RestTime), false));
			}
		}
	}
}
