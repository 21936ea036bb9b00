/*
 * Drives the crafting tab. Init has to run before the object is first enabled, because OnEnable
 * walks craftingItemList and queries blockManager, and only Init sets them. ReloadCraftingItems
 * sorts the entries into affordable and unaffordable groups by asking CheckCraftingItem about each
 * product. OnSelectItem fills the nine grid cells and the product cell from the recipe.
 * CraftingButtonClick checks the inventory again, trades the ingredients, then re-sorts.
 * selectedItem is the state these methods share; OnDisable clears it together with the grid.
 */
using System.Collections.Generic;
using SolvoTix;
using UnityEngine;
using UnityEngine.UI;

namespace CraftingDead
{
    /// <summary>
    /// Crafting tab of the cross menu: the recipes of CConfigCrafting as a list, those the inventory
    /// pays for first. A selected recipe shows its combination's cells and its product; the craft
    /// button trades the ingredients for the product.
    /// </summary>
    public class CCraftingManager : CMonoBehaviour
    {
        [Tooltip("Prefab polozky, kterou lze vyrobit")]
        [SerializeField]
        private GameObject craftingItemPrefab;

        [Tooltip("Prostor, kam se budou vkladat polozky")]
        [SerializeField]
        private RectTransform craftingTableTransform;

        [Tooltip("Obrazek aktivni polozky")]
        [SerializeField]
        private Sprite itemActive;

        [Tooltip("Obrazek neaktivni polozky")]
        [SerializeField]
        private Sprite itemInActive;

        /// <summary>
        /// Local position of the first entry; each later entry sits itemSpace lower. With 90, the
        /// entry at position 2 lands at startPos.y - 180.
        /// </summary>
        [Tooltip("Pocatecni pozice prvni polozky v crafting menu")]
        [SerializeField]
        private Vector2 startPos = new Vector2(0, 0);

        [Tooltip("Mezera mezi polozkami v crafting menu")]
        [SerializeField]
        private float itemSpace = 90;

        /// <summary>
        /// OnSelectItem indexes this array from ECraftingCombo._00 to _22, so it must line up, cell
        /// for cell, with the nine entries of each CConfigCrafting.combos array.
        /// </summary>
        [SerializeField, Header("Crafting Panel")]
        [Tooltip("Policka kombinace, ECraftingCombo._00 az _22")]
        private CItemSource[] comboCells;

        [Tooltip("Reference na objekt produktu")]
        [SerializeField]
        private CItemSource productSource;

        [Tooltip("Tlacitko na vyrobu")]
        [SerializeField]
        private Button craftingButton;

        /// <summary>
        /// One entry per recipe product. Init creates them once; ReloadCraftingItems only moves
        /// them afterwards.
        /// </summary>
        private List<CCraftingItemComponent> craftingItemList;

        /// <summary>
        /// Null when nothing is chosen, which keeps the craft button off.
        /// </summary>
        private CCraftingItemComponent selectedItem;

        /// <summary>
        /// The inventory that recipes are checked against and crafted from.
        /// </summary>
        private CInventoryManager blockManager;

        private void Awake()
        {
            CAssert.AutoCheck(this, EObjectsToCheck.All, EPublicFieldsSettings.All);
        }

        public void Init()
        {
            craftingItemList = new List<CCraftingItemComponent>();
            blockManager = CSingleton<CGameController>.Instance.crossMenu.GetBlockManager();
            selectedItem = null;

            foreach (EBlockType item in CConfigCrafting.GetAllItems())
            {
                // Created without a parent; ReloadCraftingItems attaches each clone under
                // craftingTableTransform.
                GameObject clone = Instantiate(craftingItemPrefab);
                CCraftingItemComponent craftingItem = clone.GetComponent<CCraftingItemComponent>();
                clone.name = "Item" + item;
                clone.SetActive(true);
                craftingItem.Init(item);
                craftingItemList.Add(craftingItem);
            }
            // Lays the new entries out at once, before the tab is next enabled.
            ReloadCraftingItems();
        }

        private void OnEnable()
        {
            // Re-sorting on every open picks up inventory changes made while the tab was hidden.
            // After OnDisable, selectedItem is null, so the button starts disabled.
            ReloadCraftingItems();
            CheckCraftingButton();
        }

        private void OnDisable()
        {
            // With the selection and grid cleared, a reopened tab shows no old recipe and its
            // button stays off until a new pick.
            selectedItem = null;
            foreach (CItemSource cell in comboCells)
            {
                cell.ResetResource();
            }
            productSource.ResetResource();
        }

        /// <summary>
        /// Lays the list out: recipes the inventory pays for at the top, the rest below them faded.
        /// </summary>
        private void ReloadCraftingItems()
        {
            // position counts placed entries across both passes, so the unaffordable group
            // continues below the last affordable entry instead of starting at the top. With 3
            // affordable recipes, the first unaffordable one takes position 3.
            int position = 0;
            // The first pass places affordable recipes, the second the rest; each group keeps the
            // list's order.
            foreach (bool active in new[] { true, false })
            {
                foreach (CCraftingItemComponent craftingItem in craftingItemList)
                {
                    // An entry matches exactly one pass, so each is placed once. The inventory is
                    // checked twice per entry.
                    if (CheckCraftingItem(craftingItem.Type) != active)
                    {
                        continue;
                    }
                    craftingItem.GetComponent<Image>().sprite = active ? itemActive : itemInActive;
                    RectTransform itemRect = (RectTransform)craftingItem.transform;
                    // SetParent keeps the world transform by default, which can leave a changed
                    // scale, so the local scale is set back right after.
                    itemRect.SetParent(craftingTableTransform);
                    itemRect.localScale = CVector3.one;
                    itemRect.localPosition = startPos + new Vector2(0, -position*itemSpace);
                    // Stretches the entry to the table's current width and keeps its own height.
                    itemRect.sizeDelta = new Vector2(craftingTableTransform.rect.width, itemRect.sizeDelta.y);
                    // Passes the entry its group and how many of its product the inventory already
                    // holds.
                    craftingItem.SetActive(active, blockManager.GetItemAmount(craftingItem.Type));
                    position++;
                }
            }

            //zmen celou velikost crafting panelu
            Vector3 tableSize = craftingTableTransform.sizeDelta;
            // Height is entries times spacing plus the parent rect's y, which is minus the pivot
            // share of its height. Example: a parent 600 high with pivot y 0.5 has rect.y -300, so
            // 10 entries at 90 give 900 - 300 = 600.
            tableSize.y = (position*itemSpace) + ((RectTransform)craftingTableTransform.parent).rect.y;
            craftingTableTransform.sizeDelta = tableSize;
        }

        /// <summary>
        /// Zkontroluje jestli se suroviny receptu nachazi v inventari
        /// </summary>
        private bool CheckCraftingItem(EBlockType pCraftingItem)
        {
            // Looks up the counted amounts; a product missing from recipes throws
            // KeyNotFoundException. The loop returns false at the first ingredient short.
            foreach (SResource resource in CConfigCrafting.recipes[pCraftingItem].resources)
            {
                if (!blockManager.IsInInventoryAmount(resource.blockType, resource.amount))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Pri kliknuti na prvek v crafting menu: its combination's cells show their ingredients,
        /// one piece each, and the product its amount.
        /// </summary>
        public void OnSelectItem(CCraftingItemComponent pItem)
        {
            selectedItem = pItem;
            SCraftingRecipe recipe = CConfigCrafting.recipes[pItem.Type];
            int[] cells = CConfigCrafting.combos[recipe.combo];
            // Walks the nine grid cells using the combination's ingredient numbers. Each filled
            // cell shows one piece, while the cost is the counted total. Example: StonePickAxe
            // shows Stone across the top row and sticks in the centre and along the bottom row,
            // and costs 3 and 4.
            for (var i = (int)ECraftingCombo._00; i <= (int)ECraftingCombo._22; i++)
            {
                if (cells[i] < 0)
                {
                    // Cells outside the combination are cleared, so nothing from a previously
                    // shown recipe remains.
                    comboCells[i].ResetResource();
                }
                else
                {
                    comboCells[i].SetResource(recipe.resources[cells[i]].blockType, 1);
                }
            }
            // Shows what one craft gives, for example 4 for Torch.
            productSource.SetResource(pItem.Type, recipe.amount);

            // The grid is filled either way; an entry in the unaffordable group also raises the
            // not-enough-resources tooltip.
            if (!pItem.IsActive)
            {
                ShowTooltipHelp();
            }
            CheckCraftingButton();
        }

        private void CheckCraftingButton()
        {
            // Recomputed from the inventory each time, not taken from the entry's look.
            craftingButton.interactable = selectedItem != null && CheckCraftingItem(selectedItem.Type);
        }

        private void ShowTooltipHelp()
        {
            CSingleton<CGameController>.Instance.tooltipController.AddTooltip(
                CSingleton<CTranslation>.Instance.GetText("Tooltip.NotEnoughResources"), 2f);
        }

        /// <summary>
        /// Kliknuti na tlacitko Vyrobit: the ingredients leave the inventory and the product comes
        /// in; without the ingredients only the tooltip says why.
        /// </summary>
        public void CraftingButtonClick()
        {
            // selectedItem is a Unity component, so this test also fails once its object is
            // destroyed, not only when it is null.
            if (selectedItem)
            {
                // Checked again because the inventory may have changed since the button was
                // enabled.
                if (!CheckCraftingItem(selectedItem.Type))
                {
                    ShowTooltipHelp();
                    return;
                }
                SCraftingRecipe recipe = CConfigCrafting.recipes[selectedItem.Type];
                foreach (SResource resource in recipe.resources)
                {
                    // Removes the counted amounts, for example 3 Stone and 4 StickWooden for a
                    // StonePickAxe, before the product is added.
                    blockManager.RemoveItemAmount(resource.blockType, resource.amount);
                }
                //dam do inventare vyrobeny predmet, s oznamenim a zvukem jako po taveni
                blockManager.AddItem(selectedItem.Type, recipe.amount);
                CSingleton<CGameController>.Instance.playerManager.audioHandle.PlaySound(EPlayerSound.MeltingComplete, false, false);

                // Re-sorting moves recipes whose affordability changed. The selection stays, and
                // CheckCraftingButton turns the button off if another craft can no longer be paid
                // for.
                ReloadCraftingItems();
                CheckCraftingButton();
            }
        }
    }
}
