/*
 * Each frame, turns the first-person touch state into hand actions: eating, opening chests,
 * furnaces and crafting tables, toggling doors, hitting NPCs and blocks, shooting, and building.
 * Update casts a ray from the camera through the last touch position. It then passes control to
 * TryToEatFood, TryInteract, WeaponHandle or BuildHandle, chosen by tap and hold timing and by
 * what the hand holds. The canBuild and canDamage flags block repeated actions until the public
 * EnableBuild or EnableDamage, or a bare-hand timer, set them again. Awake caches the world, the
 * player manager and the touch controller from CGameController, and the other members rely on
 * those. SetHand changes the held item and refreshes the hand model, the build UI and the weapon.
 */
using SolvoTix;
using SolvoTix.Mobile;
using UnityEngine;

namespace CraftingDead
{
    /// <summary>
    /// Handles input event on touch.
    /// </summary>
    public class CHandPicker : CMonoBehaviour
    {
        /// <summary>
        /// Shown on the cell that will be hit, or the cell that will be built into, while a touch
        /// is active; hidden otherwise.
        /// </summary>
        [SerializeField]
        [Tooltip("Povinne. Kostka oznacujici, kam/co se bude stavet/borit")]
        protected COutlineCube outlineBox;

        [SerializeField]
        [Tooltip("Povinne. Reference na objekt v ruce")]
        private CInHandChunk handChunk;

        [SerializeField]
        [Tooltip("Povinne. Reference na ovladaci prvek Joystick")]
        private Joystick joystick;

        [SerializeField]
        [Tooltip("Panel zobrazujici pocet zivotu bloku/NPC ..")]
        private CHealthSlider healthSlider;

        /// <summary>
        /// Drives the weapon model, its animations and bow shooting; whether a bow is held, via
        /// IsBowInHand, changes how Update routes input.
        /// </summary>
        [Tooltip("Prave drzena zbran")]
        public CHandItemController handWeapon;

        [SerializeField]
        [Tooltip("Povinne. Manazer ovladajici ikony leveho horniho panelu")]
        public CInfoPlayerManager InfoPlayerManager;

        /// <summary>
        /// Moved to each struck or eaten item by PlayDamageEffect; its ParticleSystem component is
        /// cached in Awake.
        /// </summary>
        [SerializeField]
        [Tooltip("Particle system pro particle efekt boreni bloku")]
        private GameObject blockParticleSystem;

        /// <summary>
        /// Its main texture is replaced on every effect, so the particles take the look of the
        /// struck block.
        /// </summary>
        [SerializeField]
        [Tooltip("Material pro particle efekt boreni bloku")]
        private Material blockParticleMaterial;

        /// <summary>
        /// Each entry is switched through the HUD menu, on only while a Block-category item is
        /// held.
        /// </summary>
        [SerializeField]
        [Tooltip("Povinne. UI prvky dostupne pri moznosti stavet")]
        private GameObject[] guiBuild;

        /// <summary>
        /// Its yaw is what ComputeBlockDirection and GetPlayerDirection split into four quadrants.
        /// </summary>
        [SerializeField]
        [Tooltip("Pozice kamery")]
        private Transform cameraTransform;

        /// <summary>
        /// Optional; Attack checks it before showing blood.
        /// </summary>
        [SerializeField]
        [Tooltip("Reference na ovladani efektu krve")]
        private CBloodParticleManager bloodParticleManager;

        /// <summary>
        /// Pocet sekund medzi stavenim
        /// </summary>
        [SerializeField]
        [Tooltip("Pocet sekund medzi stavenim")]
        protected float handUseSpeed = 0.3f;

        /// <summary>
        /// Cas, do ktereho se postavi blok
        /// </summary>
        [SerializeField]
        [Tooltip("Cas, do ktereho se postavi blok")]
        protected float buildTapTime = 0.25f;

        /// <summary>
        /// Cas, od ktereho se s blokem zbori prvni blok
        /// </summary>
        [SerializeField]
        [Tooltip("Cas, od ktereho se s blokem zbori prvni blok")]
        protected float attackTapTime = 0.5f;

        /// <summary>
        /// Cas, od ktereho se s blokem bori opakovane
        /// </summary>
        [SerializeField]
        [Tooltip("Cas, od ktereho se s blokem bori opakovane")]
        protected float holdTapTime = 0.7f;

        /// <summary>
        /// Pocet vterin, kdy muze hrac instantne odebrat posledni postaveny blok
        /// </summary>
        [SerializeField]
        [Tooltip("Pocet vterin, kdy muze hrac instantne odebrat posledni postaveny blok")]
        protected float timeInstantBlockDestroy = 5;

        /// <summary>
        /// These four references are filled in Awake from CGameController.Instance.
        /// </summary>
        private CWorld world;
        private CPlayerManager playerManager;
        private DamageSource damageSource;
        private CTooltipController tooltipController;

        /// <summary>
        /// Source of the last touch position, the tap, hold and move flags, and timeFromStart.
        /// </summary>
        private CTouchController fpsTouchController;

        /// <summary>
        /// The held item; null means an empty hand, which is handled as a bare-hand weapon.
        /// </summary>
        private CBlockDataBase handBlock;
        /// <summary>
        /// Offset and 0.7 passed to handChunk.AnimateMovingObject when standing still.
        /// </summary>
        private static readonly Vector3 idleVector = new Vector3(0, 0.02f, 0.1f);
        /// <summary>
        /// Offset and 0.25 passed to handChunk.AnimateMovingObject when moving.
        /// </summary>
        private static readonly Vector3 moveVector = new Vector3(0, 0, 0.3f);
        private ParticleSystem blockParticleEmitter;
        /// <summary>
        /// Reach of every raycast in this class.
        /// </summary>
        public const float RAYCAST_DISTANCE = 9.0f;

        /// <summary>
        /// Cleared after each attack or build attempt, so one touch does not repeat the action
        /// every frame.
        /// </summary>
        private bool canDamage = true;
        private bool canBuild = true;

        /// <summary>
        /// The struck block is compared with this and the result passed to GetDamage; it is cleared
        /// timeInstantBlockDestroy seconds after the latest build, or when a block is destroyed.
        /// </summary>
        private CBlock lastBuiltBlock;
        /// <summary>
        /// Coroutine that clears lastBuiltBlock; it is stopped when another build restarts it or
        /// when a block is destroyed.
        /// </summary>
        private System.Collections.IEnumerator lastBuiltBlockTimer;
        /// <summary>
        /// Non-null while the bare-hand cooldown runs; EnableDamage does nothing during that time.
        /// </summary>
        private System.Collections.IEnumerator enableAttackTimer;

        /// <summary>
        /// Orientation set by SetDirection and used when building blocks that are not object
        /// blocks.
        /// </summary>
        private EDirection frontSide = EDirection.Front;
        private ERotation rotationX;
        private ERotation rotationZ;
        /// <summary>
        /// Just over half a unit on each axis, so the overlap test covers the whole target cell.
        /// </summary>
        private static readonly Vector3 halfExtents = new Vector3(.51f, .51f, .51f);

        /// <summary>
        /// Held weapons use their own info; an empty hand, a block or food all use the bare-hand
        /// info.
        /// </summary>
        protected WeaponInfo currentWeaponInfo
        {
            get
            {
                if (handBlock != null && handBlock.category == EBlockCategory.Weapon)
                    return CConfigWeapons.GetWeaponInfo(handBlock.type);
                return CConfigWeapons.C_HAND_WEAPON_INFO;
            }
        }

        /// <summary>
        /// Melee reach against NPCs: 2 units with an empty hand, otherwise the held item's range.
        /// </summary>
        protected float npcRange
        {
            get
            {
                return (handBlock == null) ? 2.0f : handBlock.range;
            }
        }

        private bool isDraggingJoystick
        {
            get { return joystick.IsJoystickHolded(); }
        }

        /// <summary>
        /// A tap counts here only while timeFromStart is below buildTapTime; with the default of
        /// 0.25, a 0.3 s tap is not a tap.
        /// </summary>
        private bool isTap
        {
            get
            {
                return fpsTouchController.isTap &&
                  fpsTouchController.timeFromStart < buildTapTime;
            }
        }

        private bool wasHold
        {
            get
            {
                return fpsTouchController.wasHold;
            }
        }

        private bool isHold
        {
            get
            {
                return fpsTouchController.isHold;
            }
        }

        private bool isTouch
        {
            get
            {
                return fpsTouchController.isAnyTouch;
            }
        }

        /// <summary>
        /// Reading this has a side effect. When the touch has not moved and timeFromStart is
        /// between attackTapTime and holdTapTime, it sets firstTap to true and returns true. Later
        /// reads then return false until the touch controller clears firstTap. With the defaults, a
        /// still touch seen at 0.6 s fires it once.
        /// </summary>
        private bool isTimeForTap
        {
            get
            {
                return !fpsTouchController.firstTap && !fpsTouchController.hasMoved &&
                    fpsTouchController.timeFromStart > attackTapTime && fpsTouchController.timeFromStart < holdTapTime ?
                    fpsTouchController.firstTap = true &&
                    fpsTouchController.timeFromStart > attackTapTime && fpsTouchController.timeFromStart < holdTapTime &&
                    !fpsTouchController.hasMoved : false;
            }
        }

        /// <summary>
        /// The point is moved 1/200 of the normal into the surface before rounding, so a point on a
        /// face picks the block behind it. On a miss, hit stays default and the result is the
        /// origin cell.
        /// </summary>
        public CPosition3 AimedBlockPos
        {
            get
            {
                RaycastHit hit;
                Ray ray = Camera.main.ScreenPointToRay(fpsTouchController.lastTouchPosition);
                Physics.Raycast(ray, out hit, RAYCAST_DISTANCE, LayerMasks.WithoutLight);
                return new CPosition3
                (
                    Mathf.RoundToInt(hit.point.x - hit.normal.x / 200),
                    Mathf.RoundToInt(hit.point.y - hit.normal.y / 200),
                    Mathf.RoundToInt(hit.point.z - hit.normal.z / 200)
                );
            }
        }

        public CBlock aimedBlock
        {
            get
            {
                return world.GetBlock(AimedBlockPos, true);
            }
        }

        /// <summary>
        /// Returns None for an empty hand, which TryToEatFood passes to the food lookup.
        /// </summary>
        public EBlockType HandedBlock
        {
            get
            {
                if (handBlock != null)
                    return handBlock.type;

                return EBlockType.None;
            }
        }

        /// <summary>
        /// Switching items also sets canDamage again, unless the bare-hand cooldown is running, and
        /// resets the bow.
        /// </summary>
        public void SetHand(CBlockDataBase pBlock)
        {
            handBlock = pBlock;
            // The model in the hand shows the new item (none clears it).
            handChunk.SetBlock(pBlock);

            // The build controls appear only for placeable blocks, not for weapons, food or an
            // empty hand.
            SetActiveGUIBuild(handBlock != null && handBlock.category == EBlockCategory.Block);

            //ukazani zbrane
            if (handBlock != null && handBlock.category == EBlockCategory.Weapon)
            {
                handWeapon.ShowWeapon(handBlock.type);
            }
            else
            {
                handWeapon.HideWeapon();
            }

            EnableDamage();
            ResetBow();
        }

        private void SetActiveGUIBuild(bool pState)
        {
            for (int j = 0; j < guiBuild.Length; j++)
            {
                CGameController.Instance.hudMenu.SetHudObject(guiBuild[j], pState);
            }
        }

        /// <summary>
        /// Stored for the next build, which passes frontSide, rotationX and rotationZ into the
        /// block's SDirectionInfo.
        /// </summary>
        public void SetDirection(EDirection pDirection, ERotation pRotationX, ERotation pRotationZ)
        {
            frontSide = pDirection;
            rotationX = pRotationX;
            rotationZ = pRotationZ;
            // The player and the block in the hand show the same direction.
            playerManager.SetDirection(pDirection, pRotationX, pRotationZ);
            handChunk.UpdateMesh();
        }

        /// <summary>
        /// Needs CGameController.Instance and its members to exist already; the rest of the class
        /// uses the cached references without checks.
        /// </summary>
        private void Awake()
        {
            CAssert.AutoCheck<CHandPicker>(this);
            tooltipController = CGameController.Instance.tooltipController;
            world = CGameController.Instance.world;
            playerManager = CGameController.Instance.playerManager;
            fpsTouchController = CGameController.Instance.firstPersonController.touchController;

            blockParticleEmitter = blockParticleSystem.GetComponent<ParticleSystem>();
            // Attacks made with currentWeaponInfo report the player as their damage source.
            damageSource = new DamageSource(CGameController.Instance.playerTransform, playerManager);
        }

        /// <summary>
        /// Steps run in a fixed order: eat on a tap, interact on a tap, update the outline box and
        /// health slider, then attack or build. An earlier step that handles the touch ends the
        /// frame.
        /// </summary>
        private void Update()
        {
            // While paused or in a non-pausing menu, nothing happens and the outline box keeps its
            // last state.
            if (CGameController.Instance.paused || CGameController.Instance.NonPauseMenuManager.IsInNotPausedMenu)
                return;

            // Eating a held food item takes the tap before interaction or attack; when there is no
            // tap, the bow animations are checked instead.
            if (isTap)
            {
                if (TryToEatFood())
                    return;
            }
            else
            {
                handWeapon.CheckBowAnimations();
            }

            RaycastHit hit;
            Ray ray = Camera.main.ScreenPointToRay(fpsTouchController.lastTouchPosition);
            bool foundHit = Physics.Raycast(ray, out hit, RAYCAST_DISTANCE, LayerMasks.WithoutLight);

            // A miss interacts with nothing.
            if (isTap && foundHit && TryInteract(ref hit))
                return;

            if (foundHit)
            {
                // Billboard items never show the outline box, and BuildHandle never builds them.
                bool blockHaveBillboard = handBlock != null && CConfigBlocks.IsBlockBillboard(handBlock.category);
                // An empty hand counts as holding a weapon.
                bool haveWeapon = handBlock == null || handBlock.category == EBlockCategory.Weapon;

                // While the joystick is being dragged, the touch belongs to movement and the box
                // is hidden.
                if (isTouch && !isDraggingJoystick)
                {
                    if (!blockHaveBillboard && !handWeapon.IsBowInHand)
                        ShowGreenBox(ref hit, haveWeapon);
                }
                else
                {
                    outlineBox.Hide();
                }

                ShowInfo(hit);

                // A tap or non-bow hold with a weapon or empty hand attacks. Any non-bow hold
                // attacks, even with a block. A still touch in the isTimeForTap window attacks
                // once. For example, a block held still for 0.6 s breaks the aimed block. Because
                // of short-circuiting, isTimeForTap is read only when the earlier tests fail.
                if (haveWeapon && (isTap || (isHold && !handWeapon.IsBowInHand)) || ((isHold || isTimeForTap) && !handWeapon.IsBowInHand))
                {
                    WeaponHandle(hit);
                }
                else if (isTap && !wasHold)
                {
                    BuildHandle(hit, blockHaveBillboard);
                }
            }
            else
            {
                // With nothing hit, the call still happens so a bow can fire into the air; a melee
                // Attack raycasts again and stops on a miss.
                if (isTap || (isHold && !handWeapon.IsBowInHand))
                {
                    WeaponHandle(hit);
                }

                HideGreenBox();
                healthSlider.HideSlider();
            }
        }

        /// <summary>
        /// Returns true when the aimed block reacts, which ends the frame in Update. The cell is
        /// found 1/20 of the normal into the face. For example, x = 3.5 with normal x = 1 gives
        /// 3.45, which rounds to 3, the struck block.
        /// </summary>
        private bool TryInteract(ref RaycastHit hit)
        {
            Vector3 lookedBuildPosition = new Vector3
            (
                Mathf.RoundToInt(hit.point.x - hit.normal.x / 20),
                Mathf.RoundToInt(hit.point.y - hit.normal.y / 20),
                Mathf.RoundToInt(hit.point.z - hit.normal.z / 20)
            );
            CBlock lookedBuild = world.GetBlock(new CPosition3
                ((int)lookedBuildPosition.x, (int)lookedBuildPosition.y, (int)lookedBuildPosition.z), true);

            if (lookedBuild == null)
                return false;

            // A cell that is part of a larger block is redirected to its parent, and the parent's
            // position is used for the door toggle.
            if (lookedBuild.parentBlock != null)
            {
                lookedBuild = lookedBuild.parentBlock;
                lookedBuildPosition = lookedBuild.globalVector;
            }

            switch (lookedBuild.type)
            {
                case EBlockType.Chest:
                    // Items are reloaded into the menu only when a different chest is aimed; the
                    // same chest keeps its loaded contents.
                    CObjectChest lastChest = world.currentChest;

                    CObjectChest chestToBeOpened = world.GetChest(lookedBuild.globalPosition);

                    if (lastChest != chestToBeOpened)
                    {
                        world.currentChest = chestToBeOpened;
                        world.currentChest.LoadItemsToMenu();
                    }
                    // The menu shows the chest just set.
                    CGameController.Instance.chestMenu.ToogleMenu();

                    return true;

                case EBlockType.Furnace:
                    // At the furnace the melting tab can melt.
                    CGameController.Instance.crossMenu.GetMeltingManager().IsNearFurnace = true;
                    CGameController.Instance.crossMenu.MeltingClick();
                    CGameController.Instance.bottomBar.ItemInventoryClick();
                    return true;

                case EBlockType.CraftingTable:
                    CGameController.Instance.crossMenu.CraftClick();
                    CGameController.Instance.bottomBar.ItemInventoryClick();
                    return true;

                // All four door types share one toggle at the parent position, with a sound and an
                // UpdateNext call on the chunk at that position.
                case EBlockType.DoorIron:
                case EBlockType.DoorWood:
                case EBlockType.DoorGold:
                case EBlockType.DoorDia:
                    playerManager.audioHandle.PlaySound(EOthersSound.Doors, false);
                    world.InverseDoorOpen(lookedBuildPosition);
                    world.GetChunkByWorldPosition(lookedBuildPosition).UpdateNext();
                    return true;
            }

            // Any other block is not interactive, so the tap goes on to attack or build.
            return false;
        }

        /// <summary>
        /// A nonzero food value marks the held item as food. A positive value restores food only
        /// while Food is below 100; a negative value changes health by that amount. One item is
        /// removed in every case. For example, eating an item worth 20 at Food 100 restores nothing
        /// but still uses up the item.
        /// </summary>
        private bool TryToEatFood()
        {
            int backValue = CConfigBlocks.GetFoodData(HandedBlock);
            if (backValue != 0)
            {
                // The particles appear one unit in front of the player with the eaten item's
                // texture.
                PlayDamageEffect(playerManager.transform.localPosition + playerManager.transform.forward,
                    handBlock.texture);
                InfoPlayerManager.PulseFood();
                OnHandUsed(true);
                playerManager.audioHandle.PlaySound(EPlayerSound.EatFood);
                if (playerManager.damageHandler.Food < 100 && backValue > 0)
                {
                    playerManager.UpdateFood(backValue, true);
                }
                else if (backValue < 0)
                {
                    playerManager.UpdateHealth(backValue, true);
                }

                CGameController.Instance.crossMenu.GetBlockManager().RemoveItemAmount(HandedBlock, 1);
                return true;    //je to jidlo
            }

            return false;
        }

        /// <summary>
        /// Does not override the bare-hand cooldown; its timer sets canDamage when it ends.
        /// </summary>
        public void EnableDamage()
        {
            if (enableAttackTimer == null)
                canDamage = true;
        }

        /// <summary>
        /// No other code in this class sets canBuild back to true.
        /// </summary>
        public void EnableBuild()
        {
            canBuild = true;
        }

        /// <summary>
        /// The hand animation plays even for billboard items, which then return without building.
        /// The target is the cell behind the hit face when that block is rebuildable, so it is
        /// replaced in place. Otherwise it is the cell in front of the face: 3.5 + 0.05 = 3.55
        /// rounds to 4, the neighbour. canBuild and canDamage are cleared after any build attempt
        /// that passes the checks, even when CreateBlock returns null.
        /// </summary>
        private void BuildHandle(RaycastHit pHit, bool pHaveBillboard)
        {
            if (!canBuild)
                return;

            OnHandUsed(false);
            if (pHaveBillboard)
                return;

            //odchyceni bloku, aby se nestavelo na billboard
            Vector3 blockPositionBuild =
                new Vector3(Mathf.RoundToInt(pHit.point.x - pHit.normal.x / 20),
                Mathf.RoundToInt(pHit.point.y - pHit.normal.y / 20),
                Mathf.RoundToInt(pHit.point.z - pHit.normal.z / 20));

            CBlock block = world.GetBlock(blockPositionBuild, true);
            bool isBlockDestroyed = false;

            if (block != null)
            {
                isBlockDestroyed = CConfigBlocks.GetBlockData(block.type).rebuildable;
                if (!isBlockDestroyed)
                    blockPositionBuild = new Vector3(Mathf.RoundToInt(pHit.point.x + pHit.normal.x / 20),
                        Mathf.RoundToInt(pHit.point.y + pHit.normal.y / 20),
                        Mathf.RoundToInt(pHit.point.z + pHit.normal.z / 20));
            }

            SolvoTix.CDebug.DrawBox(blockPositionBuild, halfExtents, Quaternion.identity, Color.red);

            // Replacing a rebuildable block skips the overlap test; otherwise any collider on the
            // Living layers inside the cell stops the build.
            if (isBlockDestroyed ||
                Physics.OverlapBox(blockPositionBuild, halfExtents, Quaternion.identity, LayerMasks.Living,
                    QueryTriggerInteraction.Ignore).Length == 0)
            {
                SDirectionInfo info;
                // Object blocks face the player with no extra rotation; other blocks turn the
                // chosen front side by the camera yaw and keep the stored rotations.
                if (handBlock is CObjectBlockData)
                {
                    info = new SDirectionInfo(GetPlayerDirection(), frontSide, ERotation.R0, ERotation.R0);
                }
                else
                {
                    info = new SDirectionInfo(ComputeBlockDirection(frontSide), frontSide, rotationX, rotationZ);
                }

                if (isBlockDestroyed)
                {
                    lastBuiltBlock = world.CreateBlock(handBlock.type, blockPositionBuild, info, ESource.PlayerGod, null);
                }
                else
                {
                    lastBuiltBlock = world.CreateBlock(handBlock.type, blockPositionBuild, info, ESource.PlayerOrNPC, null);
                }

                bool isCreated = lastBuiltBlock != null;

                // A running timer is stopped and replaced, so lastBuiltBlock is cleared
                // timeInstantBlockDestroy after the last build.
                if (lastBuiltBlockTimer != null)
                {
                    StopCoroutine(lastBuiltBlockTimer);
                }
                // The timer restarts even when creation failed, so lastBuiltBlock, which may then
                // be null, is cleared after timeInstantBlockDestroy seconds.
                lastBuiltBlockTimer = this.Timer(() =>
                {
                    lastBuiltBlock = null;
                },
                timeInstantBlockDestroy);

                // The item is removed from the player only when a block was actually created.
                if (isCreated)
                {
                    OnBlockCreated(blockPositionBuild);
                }

                canBuild = false;
                canDamage = false;
            }
        }

        /// <summary>
        /// A new chest also gets a CObjectChest added to world.chestMap under its build position.
        /// </summary>
        private void OnBlockCreated(Vector3 blockPositionBuild)
        {
            if (handBlock.type == EBlockType.Chest)
            {
                world.chestMap.Add(blockPositionBuild, new CObjectChest(blockPositionBuild));
            }

            playerManager.RemoveItem(handBlock.type, 1);
            playerManager.audioHandle.PlaySound(EPlayerSound.BuildBlock);

            HideGreenBox();
            healthSlider.HideSlider();
        }

        /// <summary>
        /// Bow: TryShoot takes one arrow. On success the start-shoot animation plays; on failure
        /// the bow returns to idle and the method returns before canDamage is cleared. Otherwise
        /// the use animation plays, and Attack runs only when IsAnyWeaponInHand is false.
        /// </summary>
        private void WeaponHandle(RaycastHit pHit)
        {
            if (!canDamage)
                return;

            if (handWeapon.IsBowInHand)
            {
                if (TryShoot())
                {
                    OnShoot();
                }
                else
                {
                    handWeapon.ResetAnimations();
                    handWeapon.SetAnimation(Animations.Idle);
                    return;
                }
            }
            else
            {
                OnHandUsed(true, (pHit.transform != null && pHit.transform.gameObject.layer == Layer.NPC));

                if (handWeapon.IsAnyWeaponInHand == false)
                {
                    Attack();
                    // Only an empty hand gets a cooldown timer here. A held block leaves canDamage
                    // false until EnableDamage or SetHand is called.
                    if (handBlock == null) //vari se bez nastroje
                    {
                        // While this timer is pending, enableAttackTimer is non-null, so
                        // EnableDamage leaves canDamage alone; after handUseSpeed (0.3 s by
                        // default) the timer sets canDamage.
                        enableAttackTimer = this.Timer(() =>
                        {
                            canDamage = true;
                            enableAttackTimer = null;
                        }, handUseSpeed);
                    }
                }
            }

            canDamage = false;
        }

        /// <summary>
        /// Raycasts again from the last touch position rather than using the caller's hit. NPCs are
        /// damaged when within npcRange, or at any distance with a bow. An NPC out of range falls
        /// through to the block path with the same hit point.
        /// </summary>
        public void Attack()
        {
            RaycastHit hit;
            Ray ray = Camera.main.ScreenPointToRay(fpsTouchController.lastTouchPosition);
            bool foundHit = Physics.Raycast(ray, out hit, RAYCAST_DISTANCE, LayerMasks.WithoutLight);

            if (!foundHit)
                return;

            // Damage is built from the held weapon, or the bare-hand info, each time this runs.
            DamageInfo damageInfo = currentWeaponInfo.CreateDamageInfo(damageSource);
            if (hit.transform.gameObject.layer == Layer.NPC)
            {
                if (hit.distance <= npcRange || handWeapon.IsBowInHand)
                {
                    CNpcBase hittedNpc = hit.transform.gameObject.GetComponent<CNpcBase>();
                    healthSlider.ShowSlider(hittedNpc.damageHandler);

                    HideGreenBox();

                    if (hittedNpc.alive)
                    {
                        hittedNpc.GetDamage(damageInfo);
                        if (hittedNpc.dead) // dead
                        {
                            healthSlider.HideSlider();
                        }

                        healthSlider.UpdateSlider(hittedNpc.damageHandler);
                    }

                    if (bloodParticleManager)
                    {
                        StartCoroutine(bloodParticleManager.ShowBloodParticle(hit.point, transform.forward, true));
                    }

                    canDamage = false;
                    return;
                }
            }

            // The struck block is the cell 1/20 of the normal behind the hit face.
            CPosition3 blockPositionDamaged =
                new CPosition3(Mathf.RoundToInt(hit.point.x - hit.normal.x / 20),
                Mathf.RoundToInt(hit.point.y - hit.normal.y / 20),
                Mathf.RoundToInt(hit.point.z - hit.normal.z / 20));

            CBlock cbl = world.GetBlock(blockPositionDamaged, true);
            if (cbl == null)
            {
                canDamage = true;
                return;
            }
            else
                PlayDamageEffect(blockPositionDamaged.ToVector3(), (cbl.blockData is CObjectBlockData || cbl.type == EBlockType.Placeholder)
                    ? cbl.textureIcon : cbl.texture);

            EBlockType type = cbl.type;
            CObjectBlockData objData = cbl.blockData as CObjectBlockData;
            bool isDestroyed = false;

            // A placeholder passes the damage to its parent object. When that parent has no object
            // data, an error is logged and nothing is damaged.
            if (cbl.parentBlock != null || objData != null)
            {
                if (cbl.type == EBlockType.Placeholder)
                {
                    cbl = cbl.parentBlock;
                    objData = cbl.blockData as CObjectBlockData;
                    type = cbl.type;
                    if (objData == null)
                    {
                        SolvoTix.CDebug.LogError("Block neni prirazen k zadnemu blok parentu (chyba v definici bloku?)");
                        return;
                    }
                }

                // The second argument is true only when the struck block is the one built within
                // the last timeInstantBlockDestroy seconds.
                isDestroyed = cbl.GetDamage(damageInfo, lastBuiltBlock == cbl);
            }
            else
            {
                isDestroyed = cbl.GetDamage(damageInfo, lastBuiltBlock == cbl);
            }

            // On destruction the instant-removal window ends, and the player gets one item of the
            // block's type, the parent's type for a placeholder, unless it is spikes.
            if (isDestroyed)
            {
                if (lastBuiltBlockTimer != null)
                {
                    StopCoroutine(lastBuiltBlockTimer);
                    lastBuiltBlockTimer = null;
                    lastBuiltBlock = null;
                }

                HideGreenBox();
                if (!CConfigBlocks.IsBlockSpikes(type))
                {
                    playerManager.AddItem(type, 1, true);
                }
            }
            else
            {
                healthSlider.UpdateSlider(cbl.DamageHandler);
            }
        }

        /// <summary>
        /// Keeps the health slider in step with the aim: a live NPC shows its health, a dead one
        /// hides it, and a block shows its damage state. With a bow in hand, a non-NPC hit hides
        /// both the slider and the box.
        /// </summary>
        private void ShowInfo(RaycastHit pHit)
        {
            if (pHit.transform.gameObject.layer == Layer.NPC)
            {
                CNpcBase hittedNpc = pHit.transform.gameObject.GetComponent<CNpcBase>();
                if (hittedNpc.alive)
                {
                    healthSlider.ShowSlider(hittedNpc.damageHandler);
                }
                else
                {
                    healthSlider.HideSlider();
                }

                HideGreenBox();
            }
            else if (!handWeapon.IsBowInHand)
            {
                CPosition3 blockPositionDamaged =
                    new CPosition3(Mathf.RoundToInt(pHit.point.x - pHit.normal.x / 20),
                    Mathf.RoundToInt(pHit.point.y - pHit.normal.y / 20),
                    Mathf.RoundToInt(pHit.point.z - pHit.normal.z / 20));

                CBlock cbl = world.GetBlock(blockPositionDamaged, true);
                if (cbl == null)
                {
                    HideGreenBox();
                    healthSlider.HideSlider();
                    return;
                }
                healthSlider.ShowSlider(cbl.DamageHandler);
            }
            else
            {
                healthSlider.HideSlider();
                HideGreenBox();
            }

            return;
        }

        /// <summary>
        /// An NPC hit leaves the box as it is. With a weapon or empty hand, the box marks the block
        /// that would be hit. With a block in hand, it marks the same cell BuildHandle would use:
        /// the struck cell when that block is rebuildable, otherwise the neighbouring cell in front
        /// of the face.
        /// </summary>
        private void ShowGreenBox(ref RaycastHit pHit, bool pHaveWeapon)
        {
            if (pHit.transform.gameObject.layer == Layer.NPC)
            {
                return;
            }

            CBlock cbl = null;

            if (!pHaveWeapon)      //pokud nemam zbran, tak zobrazit pouze pokud je to rebuildable
            {
                CPosition3 blockPositionDamaged = new CPosition3()
                {
                    x = Mathf.RoundToInt(pHit.point.x - pHit.normal.x / 20),
                    y = Mathf.RoundToInt(pHit.point.y - pHit.normal.y / 20),
                    z = Mathf.RoundToInt(pHit.point.z - pHit.normal.z / 20)
                };

                cbl = world.GetBlock(blockPositionDamaged, true);
            }

            if (pHaveWeapon ||
                (cbl != null && CConfigBlocks.GetBlockData(cbl.type).rebuildable))
            {
                Vector3 blockPositionDamaged = new Vector3()
                {
                    x = Mathf.RoundToInt(pHit.point.x - pHit.normal.x / 20),
                    y = Mathf.RoundToInt(pHit.point.y - pHit.normal.y / 20),
                    z = Mathf.RoundToInt(pHit.point.z - pHit.normal.z / 20)
                };

                outlineBox.Show(blockPositionDamaged);
            }
            else
            {
                Vector3 buildPosition = new Vector3()
                {
                    x = Mathf.RoundToInt(pHit.point.x + pHit.normal.x / 20),
                    y = Mathf.RoundToInt(pHit.point.y + pHit.normal.y / 20),
                    z = Mathf.RoundToInt(pHit.point.z + pHit.normal.z / 20)
                };

                outlineBox.Show(buildPosition);
            }

            return;
        }

        private void HideGreenBox()
        {
            outlineBox.Hide();
        }

        /// <summary>
        /// An empty hand plays no animation. Weapon types not listed in the switch get only the
        /// animation reset. A non-weapon item plays the hand-object animation, with the flag false
        /// only when building.
        /// </summary>
        private void OnHandUsed(bool pIsNotBuilding, bool pIsAimingNpc = false)
        {

            if (handBlock == null)
                return;

            if (handBlock.category == EBlockCategory.Weapon)
            {
                handWeapon.ResetAnimations();
                switch (handWeapon.GetHandedWeapon())
                {
                    case EBlockType.GoldShovel:
                    case EBlockType.DiaShovel:
                    case EBlockType.WoodenShovel:
                    case EBlockType.StoneShovel:
                        // Shovels dig blocks but swing at NPCs.
                        handWeapon.SetAnimation(pIsAimingNpc ? Animations.Swing : Animations.Dig); //Animation type for shovel
                        break;

                    case EBlockType.GoldHammer:
                    case EBlockType.GoldAxe:
                    case EBlockType.GoldPickAxe:
                    case EBlockType.DiaHammer:
                    case EBlockType.DiaAxe:
                    case EBlockType.DiaPickAxe:
                    case EBlockType.WoodenAxe:
                    case EBlockType.WoodenPickAxe:
                    case EBlockType.WoodenHammer:
                    case EBlockType.StoneHammer:
                    case EBlockType.StonePickAxe:
                    case EBlockType.StoneAxe:
                        handWeapon.SetAnimation(Animations.Swing); // Animation type for pickaxe and hammer
                        break;

                    case EBlockType.GoldKnife:
                    case EBlockType.GoldSpear:
                    case EBlockType.DiaKnife:
                    case EBlockType.DiaSpear:
                    case EBlockType.WoodenKnife:
                    case EBlockType.WoodenSpear:
                    case EBlockType.StoneKnife:
                    case EBlockType.StoneSpear:
                        handWeapon.SetAnimation(Animations.Attack); // Animation type for knives
                        break;

                    case EBlockType.StoneSword:
                    case EBlockType.WoodenSword:
                    case EBlockType.GoldSword:
                    case EBlockType.DiaSword:
                        handWeapon.SetAnimation(Animations.Swing); // Animation type for sword
                        break;
                }
            }
            else//ukazano blok
            {
                handChunk.AnimateUsingObject(pIsNotBuilding);
            }
        }

        private void OnShoot()
        {
            if (handBlock != null && handBlock.category == EBlockCategory.Weapon)
            {
                handWeapon.ResetAnimations();
                handWeapon.SetAnimation(Animations.StartShoot);
            }
        }

        /// <summary>
        /// An index of 0 selects the idle motion and any other index the moving one. A weapon's use
        /// animation is not replaced while a tap or hold is active.
        /// </summary>
        public void OnHandMove(int pIndex)
        {
            if (handBlock != null)
            {
                if (handBlock.category == EBlockCategory.Weapon)
                {
                    if (!isTap && !isHold)
                    {
                        if (pIndex == 0)
                        {
                            handWeapon.ResetAnimations();
                            handWeapon.SetAnimation(Animations.Idle);
                        }
                        else
                        {
                            handWeapon.ResetAnimations();
                            handWeapon.SetAnimation(Animations.Run);
                        }
                    }
                }
                else
                {
                    if (pIndex == 0)
                    {
                        handChunk.AnimateMovingObject(idleVector, 0.7f);
                    }
                    else
                    {
                        handChunk.AnimateMovingObject(moveVector, 0.25f);
                    }
                }
            }
        }

        /// <summary>
        /// The ammo type comes from the held weapon's material, and one is removed per shot. With
        /// none left, a tooltip is queued only when no other tooltip is waiting, so a held touch
        /// does not pile them up.
        /// </summary>
        public bool TryShoot()
        {
            EBlockType ammoType = CConfigWeapons.GetArrowType(CConfigBlocks.GetWeaponMaterial(handWeapon.GetHandedWeapon()));
            if (playerManager.GetAmountItem(ammoType) > 0)
            {
                playerManager.RemoveItem(ammoType, 1);
                return true;
            }

            if (tooltipController.QueueSize == 0)
            {
                tooltipController.AddTooltip("Out of " + CTranslation.Instance.GetText("CrossMenu.CraftItem." + ammoType), 2);
            }

            return false;
        }

        public void Shoot(Vector2 pOffsetUV)
        {
            // When the weapon reports false, the arrow TryShoot took is given back.
            if (!handWeapon.Shoot(pOffsetUV))
            {
                //vystrelovani kamenu z praku
                CGameController.Instance.playerManager.AddItem(CConfigWeapons.GetArrowType(CConfigBlocks.GetWeaponMaterial(handWeapon.GetHandedWeapon())), 1, false);
            }
        }

        public void ResetBow()
        {
            handWeapon.ResetBowWeapon();
        }

        /// <summary>
        /// Turns a front side by the quadrant of the camera yaw. (45,135] turns it one step, so
        /// Front becomes Right; (135,225] reverses it; (225,315] turns it the other way, so Front
        /// becomes Left. Any other yaw leaves it unchanged. For example, yaw 90 turns Back into
        /// Left. For Front, the result always equals GetPlayerDirection.
        /// </summary>
        public EDirection ComputeBlockDirection(EDirection pDirection)
        {

            float angle = cameraTransform.eulerAngles.y;

            // Left
            if (angle > 45 && angle <= 135)
            {
                switch (pDirection)
                {
                    case EDirection.Front:
                        return EDirection.Right;
                    case EDirection.Right:
                        return EDirection.Back;
                    case EDirection.Back:
                        return EDirection.Left;
                    case EDirection.Left:
                        return EDirection.Front;
                }
            }
            // Back
            else if (angle > 135 && angle <= 225)
            {
                switch (pDirection)
                {
                    case EDirection.Front:
                        return EDirection.Back;
                    case EDirection.Right:
                        return EDirection.Left;
                    case EDirection.Back:
                        return EDirection.Front;
                    case EDirection.Left:
                        return EDirection.Right;
                }
            }
            // Right
            else if (angle > 225 && angle <= 315)
            {
                switch (pDirection)
                {
                    case EDirection.Front:
                        return EDirection.Left;
                    case EDirection.Left:
                        return EDirection.Back;
                    case EDirection.Back:
                        return EDirection.Right;
                    case EDirection.Right:
                        return EDirection.Front;
                }
            }

            return pDirection;
        }

        /// <summary>
        /// Uses the same quadrants as ComputeBlockDirection; for example, yaw 200 gives Back, and
        /// yaw 10 or 330 gives Front.
        /// </summary>
        public EDirection GetPlayerDirection()
        {
            float angle = cameraTransform.eulerAngles.y;

            if (angle > 45 && angle <= 135)
            {
                return EDirection.Right;
            }
            else if (angle > 135 && angle <= 225)
            {
                return EDirection.Back;
            }
            else if (angle > 225 && angle <= 315)
            {
                return EDirection.Left;
            }
            else
            {
                return EDirection.Front;
            }
        }

        /// <summary>
        /// Stop and Clear before Play restart the effect, so each new hit replaces the particles of
        /// the previous one at the new position and texture.
        /// </summary>
        private void PlayDamageEffect(Vector3 pPos, Texture pTex)
        {
            blockParticleSystem.transform.position = pPos;
            blockParticleMaterial.SetTexture("_MainTex", pTex);
            blockParticleEmitter.Stop();
            blockParticleEmitter.Clear();
            blockParticleEmitter.Play();
        }
    }
}
