using System.Collections.Generic;
using SolvoTix;
using UnityEngine;
using UnityEngine.UI;

namespace CraftingDead
{
    /// <summary>
    /// Quick bar at the bottom of the HUD: seven slots of item types from the inventory. The
    /// selected slot's item is the one in the hand. It also holds the button that opens the cross
    /// menu.
    /// </summary>
    public class CBottomBar : CMonoBehaviour
    {
        /// <summary>
        /// As many slots as the player save keeps.
        /// </summary>
        public const int SLOT_COUNT = 7;

        [SerializeField, Tooltip("Povinne. Ikony predmetu v jednotlivych slotech")]
        private Image[] slotIcons;

        [SerializeField, Tooltip("Povinne. Ramecky jednotlivych slotu")]
        private Image[] slotFrames;

        [SerializeField, Tooltip("Obrazek ramecku slotu, ktery neni vybrany")]
        private Sprite defaultFrame;

        [SerializeField, Tooltip("Obrazek ramecku vybraneho slotu")]
        private Sprite selectedFrame;

        [SerializeField, CanBeNull, Tooltip("Ikona prazdneho slotu")]
        private Sprite emptySlotSprite;

        private readonly EBlockType[] items = new EBlockType[SLOT_COUNT];
        private int selectedSlot;

        /// <summary>
        /// The item last given to the hand, so the hand is set only when it changes.
        /// </summary>
        private EBlockType handType;

        private void Awake()
        {
            CAssert.AutoCheck<CBottomBar>(this);
        }

        /// <summary>
        /// The inventory button: opens the cross menu, or closes it when it is open.
        /// </summary>
        public void ItemInventoryClick()
        {
            CSingleton<CGameController>.Instance.crossMenu.ToogleMenu();
        }

        /// <summary>
        /// A tapped slot becomes the selected one, and its item goes into the hand.
        /// </summary>
        public void SlotClick(int pSlot)
        {
            if (pSlot < 0 || pSlot >= SLOT_COUNT)
            {
                return;
            }
            selectedSlot = pSlot;
            Refresh();
        }

        /// <summary>
        /// Puts pType into the selected slot, taking it out of any other slot. The item that was
        /// there goes back to the inventory grid.
        /// </summary>
        public void SetItem(EBlockType pType)
        {
            for (int i = 0; i < SLOT_COUNT; i++)
            {
                if (items[i] == pType)
                {
                    items[i] = EBlockType.None;
                }
            }
            items[selectedSlot] = pType;
            Refresh();
        }

        public int SelectedSlot
        {
            get { return selectedSlot; }
        }

        public EBlockType GetItem(int pSlot)
        {
            return items[pSlot];
        }

        public bool Contains(EBlockType pType)
        {
            for (int i = 0; i < SLOT_COUNT; i++)
            {
                if (items[i] == pType)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Empties the slots whose items the player no longer carries (used up or worn), shows the
        /// slots, and gives the selected slot's item to the hand.
        /// </summary>
        public void Refresh()
        {
            CInventoryManager inventory = CSingleton<CGameController>.Instance.crossMenu.GetBlockManager();
            List<EBlockType> carried = inventory.GetAllItemsType(true);
            for (int i = 0; i < SLOT_COUNT; i++)
            {
                if (items[i] != EBlockType.None && !carried.Contains(items[i]))
                {
                    items[i] = EBlockType.None;
                }
                slotIcons[i].sprite = items[i] == EBlockType.None ? emptySlotSprite : CConfigBlocks.GetBlockSprite(items[i]);
                slotFrames[i].sprite = i == selectedSlot ? selectedFrame : defaultFrame;
            }

            EBlockType selected = items[selectedSlot];
            if (selected != handType)
            {
                handType = selected;
                CSingleton<CGameController>.Instance.handPicker.SetHand(selected == EBlockType.None ? null : CConfigBlocks.GetBlockData(selected));
            }
            inventory.inventoryMenuScript.SetReloadGUI();
        }
    }
}
