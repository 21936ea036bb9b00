using System.Collections.Generic;
using SolvoTix;
using UnityEngine;

namespace CraftingDead
{
    /// <summary>
    /// Contents of a chest placed in the world: one stack per item type.
    /// </summary>
    public class CObjectChest
    {
        public List<ChestItem> items;

        /// <summary>
        /// World position of the chest block, kept for saving.
        /// </summary>
        private readonly Vector3 position;

        public CObjectChest(Vector3 pPosition)
        {
            position = pPosition;
            items = new List<ChestItem>();
        }

        /// <summary>
        /// Shows this chest's items in the chest menu; call it after setting world.currentChest.
        /// </summary>
        public void LoadItemsToMenu()
        {
            CSingleton<CGameController>.Instance.chestMenu.ReloadGUI(true);
        }

        /// <summary>
        /// The stack of pType in the chest, or null when the chest holds none.
        /// </summary>
        public ChestItem GetItem(EBlockType pType)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].type == pType)
                {
                    return items[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Adds pItem's amount to the stack of its type, or puts it in as a new stack; an empty
        /// amount adds nothing.
        /// </summary>
        public void AddItem(ChestItem pItem)
        {
            if (pItem == null || pItem.amount <= 0)
            {
                return;
            }

            ChestItem stack = GetItem(pItem.type);
            if (stack != null)
            {
                stack.amount += pItem.amount;
            }
            else
            {
                items.Add(pItem);
            }
        }

        /// <summary>
        /// Takes the whole stack out of the chest.
        /// </summary>
        public void RemoveItem(ChestItem pItem)
        {
            items.Remove(pItem);
        }

        /// <summary>
        /// The chest for the world save, with its own copy of the stack list.
        /// </summary>
        public CSerializedChest Save()
        {
            CSerializedChest serializedChest = new CSerializedChest();
            serializedChest.items = new List<ChestItem>(items);
            serializedChest.position = position;
            return serializedChest;
        }
    }
}
