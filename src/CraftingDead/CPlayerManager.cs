using System;
using System.Collections.Generic;
using System.Linq;
using SolvoTix;
using UnityEngine;

namespace CraftingDead
{
    /// <summary>
    /// The player: health, food and armor, the items carried (kept by the inventory of the cross
    /// menu), the player's sounds, the build direction and the player's save.
    /// </summary>
    public class CPlayerManager : CMonoBehaviour, IDamageable
    {
        [SerializeField, Tooltip("Povinne. Telo hrace; jeho spodek jsou chodidla")]
        private CapsuleCollider bodyCollider;

        [SerializeField, Tooltip("Povinne. Kamera hrace, natacena nahoru a dolu")]
        private Transform cameraTransform;

        [SerializeField, Tooltip("Maximalni pocet zivotu")]
        private short maxHealth = 100;

        /// <summary>
        /// The build direction the hand picker builds with (CHandPicker.SetDirection), which the
        /// block in the hand shows. Front and no rotation until SetDirection changes it.
        /// </summary>
        public EDirection frontSide { get; private set; } = EDirection.Front;
        public ERotation rotationX { get; private set; } = ERotation.R0;
        public ERotation rotationZ { get; private set; } = ERotation.R0;

        public CDamagePlayerHandler damageHandler { get; private set; }

        public CAudioHandle audioHandle { get; private set; }

        public bool alive
        {
            get { return damageHandler.Alive; }
        }

        public bool dead
        {
            get { return damageHandler.Dead; }
        }

        /// <summary>
        /// The player's feet: the bottom of the body.
        /// </summary>
        public Vector3 bottomPosition
        {
            get
            {
                Vector3 bottom = transform.TransformPoint(bodyCollider.center);
                bottom.y -= bodyCollider.height * 0.5f;
                return bottom;
            }
        }

        private static CInventoryManager inventory
        {
            get { return CSingleton<CGameController>.Instance.crossMenu.GetBlockManager(); }
        }

        private void Awake()
        {
            CAssert.AutoCheck(this);
            // A new player starts fed, healthy and without armor; Load replaces this for a saved one.
            damageHandler = new CDamagePlayerHandler(100, maxHealth, maxHealth, 0);
            audioHandle = new CAudioHandle(gameObject);
        }

        /// <summary>
        /// Mirrors the build direction the hand picker was set to (CHandPicker.SetDirection).
        /// </summary>
        public void SetDirection(EDirection pDirection, ERotation pRotationX, ERotation pRotationZ)
        {
            frontSide = pDirection;
            rotationX = pRotationX;
            rotationZ = pRotationZ;
        }

        #region Items
        /// <summary>
        /// With pShowPicked the gain is announced on screen; refunds pass false.
        /// </summary>
        public void AddItem(EBlockType pType, int pAmount, bool pShowPicked)
        {
            inventory.AddItem(pType, pAmount, pShowPicked);
        }

        public void RemoveItem(EBlockType pType, int pAmount)
        {
            inventory.RemoveItemAmount(pType, pAmount);
        }

        public int GetAmountItem(EBlockType pType)
        {
            return inventory.GetItemAmount(pType);
        }
        #endregion

        #region Food, health, armor
        /// <summary>
        /// Sets food to pValue, or with pRelative changes it by pValue; it stays within 0..100.
        /// </summary>
        public void UpdateFood(int pValue, bool pRelative)
        {
            damageHandler.UpdateFood(pRelative ? damageHandler.Food + pValue : pValue);
        }

        /// <summary>
        /// Sets health to pValue, or with pRelative changes it by pValue (bad food takes health);
        /// it stays within 0..maximum.
        /// </summary>
        public void UpdateHealth(int pValue, bool pRelative)
        {
            damageHandler.UpdateHealth(pRelative ? damageHandler.Health + pValue : pValue);
            OpenDeathMenu();
        }

        /// <summary>
        /// The armor worn, 0..100: the share of damage it blocks, at 125 scale.
        /// </summary>
        public void UpdateArmor(int pArmor)
        {
            damageHandler.UpdateArmor(pArmor);
        }

        /// <summary>
        /// An NPC or an arrow hits the player. A hit that names its damage to the player deals that,
        /// otherwise its damage; the armor reduces it. True when the player is dead.
        /// </summary>
        public bool GetDamage(DamageInfo pDamageInfo, bool pInstantKill = false)
        {
            if (damageHandler.Dead)
            {
                return true;
            }
            if (pInstantKill)
            {
                damageHandler.Die();
            }
            else
            {
                if (pDamageInfo.damageToPlayer > 0)
                {
                    pDamageInfo.damage = pDamageInfo.damageToPlayer;
                }
                damageHandler.Damage(pDamageInfo);
            }
            OpenDeathMenu();
            return damageHandler.Dead;
        }

        /// <summary>
        /// A dead player gets the death menu (CDeathMenuPopup), which pauses the game.
        /// </summary>
        private void OpenDeathMenu()
        {
            if (damageHandler.Dead)
            {
                CSingleton<CGameController>.Instance.menuManager.OpenMenu(CInGameMenuManager.EMenu.Death, false, true);
            }
        }
        #endregion

        /// <summary>
        /// The player fits with the feet in the cell at pPosition: every cell the body reaches up
        /// from there is loaded and holds nothing with a collider.
        /// </summary>
        public bool HasSpace(CPosition3 pPosition)
        {
            CWorld world = CSingleton<CGameController>.Instance.world;
            int cells = Mathf.CeilToInt(bodyCollider.height);
            for (int i = 0; i < cells; i++)
            {
                CPosition3 cell = new CPosition3(pPosition.x, pPosition.y + i, pPosition.z);
                CChunk chunk;
                CPosition3 piece = CWorld.GetClosestChunkPosition(cell);
                List<GeneratorStatus> column;
                // Above a known column's pieces only the blocks set there (a tree's crown) take
                // room; elsewhere a chunk not loaded or not generated yet, or buried ground, leaves
                // no room.
                bool above = world.allChunks2D.TryGetValue(new CPosition2(piece.x / CChunk.blockAxisSize, piece.z / CChunk.blockAxisSize), out column) && piece.y / CChunk.blockAxisSize >= column.Count;
                if (!above && (!world.GetChunkByWorldPosition(cell, out chunk) || !chunk.processed || chunk.notCreated))
                {
                    return false;
                }
                CBlock block = world.GetBlock(cell, true);
                if (block != null && block.blockData != null && (block.blockData.hasMeshCollider || block.blockData.hasBoxCollider))
                {
                    return false;
                }
            }
            return true;
        }

        #region Save
        public CSerializedPlayer Save()
        {
            CSerializedPlayer data = new CSerializedPlayer().Init();
            data.position = transform.position;
            data.rotation = transform.rotation;
            data.cameraRotation = cameraTransform.localRotation;
            data.health = damageHandler.Health;
            data.food = damageHandler.Food;
            data.armor = damageHandler.Armor;

            foreach (KeyValuePair<EBlockType, SInventoryItem> item in GetInventoryItems())
            {
                data.inventoryItemsKeys.Add(item.Key);
                data.inventoryItemsValues.Add(item.Value);
            }

            // The bottom bar slot by slot, and the selected slot.
            CBottomBar bottomBar = CSingleton<CGameController>.Instance.bottomBar;
            for (int slot = 0; slot < data.bottomBarItems.Length; slot++)
            {
                data.bottomBarItems[slot] = bottomBar.GetItem(slot);
            }
            data.bottomBarItemSelected = bottomBar.SelectedSlot;
            return data;
        }

        /// <summary>
        /// Puts the player where the save left it, with its health, food, armor and items.
        /// </summary>
        public void Load(CSerializedPlayer pData)
        {
            transform.position = pData.position;
            transform.rotation = pData.rotation;
            cameraTransform.localRotation = pData.cameraRotation;
            damageHandler = new CDamagePlayerHandler(pData.food, pData.health, maxHealth, pData.armor);

            CInventoryManager inventoryManager = inventory;
            foreach (KeyValuePair<EBlockType, SInventoryItem> item in GetInventoryItems())
            {
                inventoryManager.RemoveItemAmount(item.Key, item.Value.amount);
            }
            if (pData.inventoryItemsKeys != null && pData.inventoryItemsValues != null)
            {
                int count = Math.Min(pData.inventoryItemsKeys.Count, pData.inventoryItemsValues.Count);
                for (int i = 0; i < count; i++)
                {
                    EBlockType type = pData.inventoryItemsKeys[i];
                    inventoryManager.AddItem(type, pData.inventoryItemsValues[i].amount, false);
                    if (pData.inventoryItemsValues[i].isEquipped)
                    {
                        inventoryManager.EquipItem(type, true);
                    }
                }
            }

            if (pData.bottomBarItems != null)
            {
                CBottomBar bottomBar = CSingleton<CGameController>.Instance.bottomBar;
                for (int i = 0; i < pData.bottomBarItems.Length; i++)
                {
                    bottomBar.SlotClick(i);
                    bottomBar.SetItem(pData.bottomBarItems[i]);
                }
                bottomBar.SlotClick(pData.bottomBarItemSelected);
            }
        }

        /// <summary>
        /// Every stack in the inventory, worn ones included.
        /// </summary>
        private static List<KeyValuePair<EBlockType, SInventoryItem>> GetInventoryItems()
        {
            List<KeyValuePair<EBlockType, SInventoryItem>> items = new List<KeyValuePair<EBlockType, SInventoryItem>>();
            CInventoryManager inventoryManager = inventory;
            // Once each value: Weapon is another name of Tool.
            foreach (EBlockCategory category in Enum.GetValues(typeof(EBlockCategory)).Cast<EBlockCategory>().Distinct())
            {
                items.AddRange(inventoryManager.GetItemsByCategory(category));
            }
            return items;
        }
        #endregion
    }
}
