/*
 * Plays a survival world as a user would. Start loads it and works out the eye cell, Aim places a
 * stone ahead and turns the view onto it, and the host's Commands carry out text commands such as
 * tap, hold, look, call, goto and seconds. Hold adds items and selects them on the bottom bar, and
 * Choose presses a listed item by name. The tests then read the world, inventory, menus, health
 * and tooltips. Every test starts its own world, because eye and the inventory shortcut depend on
 * it, and ends by checking that the engine logged no exceptions or errors.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace CraftingDead.Tests
{
    /// <summary>
    /// The player's jobs in a new world, driven as the host drives them: touches at the middle of
    /// the screen, the view turned by look, menu buttons and animation events called.
    /// </summary>
    public class PlayerTests : EngineTest
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own Commands.
        /// </summary>
        private readonly CraftingDeadHost.Commands host = new CraftingDeadHost.Commands();

        /// <summary>
        /// The cell of the player's eyes.
        /// </summary>
        private CPosition3 eye;

        private static CGameController game
        {
            get { return CGameController.Instance; }
        }

        /// <summary>
        /// Read through the cross menu's block manager on every use, so it follows the controller
        /// of whichever scene is loaded.
        /// </summary>
        private static CInventoryManager inventory
        {
            get { return game.crossMenu.GetBlockManager(); }
        }

        /// <summary>
        /// A new survival world seen one chunk around the player (all the jobs need), its menus
        /// laid out.
        /// </summary>
        private void Start()
        {
            // Render distance is lowered before the new game is set up, so the world generates
            // only around the player; eye is set here and must exist before any Aim.
            CraftingDeadHost.Game.Start(dataDir);
            CCraftingDead.Instance.settings.RenderDistance = 10;
            CCraftingDead.Instance.SetNewGame(CCraftingDead.EGameMode.SurvivalMode, "MyWorld");
            CCraftingDead.Instance.LoadGameScene();
            PlayUntilGenerated();
            EngineHost.RunFrames(3);
            Vector3 feet = game.playerTransform.position;
            // x and z are rounded to the nearest cell, and y is floored from the feet plus 2.1, so
            // feet at 1.0 put the eyes in cell 3.
            eye = new CPosition3(Mathf.RoundToInt(feet.x), (int)System.Math.Floor(feet.y + 2.1f), Mathf.RoundToInt(feet.z));
        }

        private void Run(string pCommand)
        {
            // Fails on any reply containing error, so a command the host could not carry out stops
            // the test at once.
            Assert.DoesNotContain("error", host.Run(pCommand));
        }

        /// <summary>
        /// Looks at a new stone pDistance cells ahead of the eyes at the yaw, so a tap aims at its
        /// side; with pFloor the stone lies a cell lower and the tap aims at its top.
        /// </summary>
        private CPosition3 Aim(int pYaw, int pDistance, bool pFloor = false)
        {
            // Yaw 0 looks along +z, 90 along +x, 180 along -z and 270 along -x; Aim(90, 3) puts
            // the stone at eye + (3, 0, 0).
            Vector3 ahead = Quaternion.Euler(0, pYaw, 0) * Vector3.forward;
            CPosition3 cell = eye + new CPosition3(Mathf.RoundToInt(ahead.x * pDistance), pFloor ? -1 : 0, Mathf.RoundToInt(ahead.z * pDistance));
            game.world.CreateBlock(EBlockType.Stone, cell, SDirectionInfo.defaultDirection, ESource.PlayerGod);
            // The eyes are 0.6 above the cell's top.
            Run("look " + pYaw + " " + (pFloor ? (int)System.Math.Round(System.Math.Atan2(0.6, pDistance) * 180 / System.Math.PI) : 0));
            return cell;
        }

        private static void Hold(EBlockType pType, int pAmount)
        {
            // Adds to whatever amount is already held, then puts the type in the hand through the
            // bottom bar.
            inventory.AddItem(pType, pAmount, false);
            game.bottomBar.SetItem(pType);
        }

        private static CBlock Block(CPosition3 pCell)
        {
            return game.world.GetBlock(pCell, true);
        }

        /// <summary>
        /// Presses the button of an item shown in a menu's list.
        /// </summary>
        private void Choose(string pItem, string pList = "CInventoryItemComponent")
        {
            // Sends call with the item's name and its list component, so pItem must match the
            // object name in that list.
            Run("call " + pItem + ":" + pList + ".Select");
        }

        /// <summary>
        /// The parts of a kind under a part of the scene, hidden ones too.
        /// </summary>
        private static IEnumerable<T> Find<T>(Component pRoot)
        {
            // The true argument includes inactive objects, which lets a test reach parts that are
            // switched off.
            return pRoot.gameObject.GetComponentsInChildren(typeof(T), true).Cast<T>();
        }

        private static void NoErrors()
        {
            Assert.Equal(0, EngineHost.ExceptionCount + EngineHost.ErrorCount);
        }

        /// <summary>
        /// Oak log health is 10: a bare hand takes 1 and the gold axe 6, leaving 3 before the hold
        /// breaks the log and puts one log in the inventory.
        /// </summary>
        [Fact]
        public void HitsBreakABlockByTheToolAndTheBlockGoesIntoTheInventory()
        {
            Start();
            CPosition3 cell = Aim(0, 2);
            // The log is created in the cell that Aim just filled with stone, so the tap hits the
            // log.
            CBlock log = game.world.CreateBlock(EBlockType.OakLog, cell, SDirectionInfo.defaultDirection, ESource.PlayerGod);

            Run("tap 640 360");
            Assert.Equal(10 - 1, log.health);
            EngineHost.RunFrames(10);
            Hold(EBlockType.GoldAxe, 1);
            Run("tap 640 360");
            EngineHost.RunFrames(15);
            Assert.Equal(10 - 1 - 6, log.health);
            Run("hold 640 360 1");

            Assert.Null(Block(cell));
            Assert.Equal(1, inventory.GetItemAmount(EBlockType.OakLog));
            NoErrors();
        }

        [Fact]
        public void WoodenAndStoneToolsSwingAgainAndDealTheirTablesDamage()
        {
            Start();
            CBlock stone = Block(Aim(0, 2));
            // Stone (200 health) takes half a pickaxe's damage, which is 2 for a wooden one, 4 for stone.
            foreach (var (tool, health) in new[] { (EBlockType.WoodenPickaxe, 200 - 2 * 1), (EBlockType.StonePickaxe, 200 - 2 * 1 - 2 * 2) })
            {
                Hold(tool, 1);
                Run("tap 640 360");
                EngineHost.RunFrames(15);
                Run("tap 640 360");
                EngineHost.RunFrames(15);
                Assert.Equal(health, stone.health);
            }
            NoErrors();
        }

        [Fact]
        public void ChosenItemGoesIntoTheHandAndItsModel()
        {
            Start();
            inventory.AddItem(EBlockType.Dirt, 2, false);
            inventory.AddItem(EBlockType.DoorWood, 1, false);
            // Opens the inventory list, whose items Choose presses.
            Run("call CBottomBar.ItemInventoryClick");
            var hand = Object.FindObjectOfType<CInHandChunk>();

            Choose("ItemDirt");
            Assert.Equal(EBlockType.Dirt, game.handPicker.HandedBlock);
            // Dirt is drawn in the hand as a 24-vertex cube; the door leaves the mesh empty and is
            // shown by a door model instead.
            Assert.Equal(24, hand.GetComponent<MeshFilter>().sharedMesh.vertexCount);
            Choose("ItemDoorWood");
            Assert.Equal(EBlockType.DoorWood, game.handPicker.HandedBlock);
            Assert.Equal(0, hand.GetComponent<MeshFilter>().sharedMesh.vertexCount);
            Assert.NotNull(Find<CGameObjectDoor>(hand).SingleOrDefault());
            // Emptying the hand through a slot click clears the held type and, after a frame, the
            // door model.
            game.bottomBar.SlotClick(1);
            EngineHost.RunFrame();

            Assert.Equal(EBlockType.None, game.handPicker.HandedBlock);
            Assert.Null(Find<CGameObjectDoor>(hand).SingleOrDefault());

            // A torch let go: its light goes out; a door let go: a turn reaches no model.
            GameObject light = Find<Transform>(hand).Single(t => t.name == "torchLightGO").gameObject;
            Hold(EBlockType.Torch, 1);
            Assert.True(light.activeSelf);
            hand.RemoveBlock();
            Assert.False(light.activeSelf);
            Hold(EBlockType.DoorWood, 1);
            hand.RemoveBlock();
            EngineHost.RunFrame();
            Run("call CHandPicker.SetDirection Right R0 R0");
            NoErrors();
        }

        [Fact]
        public void PlacedBlockTurnsByTheViewAndIsRefusedWhereThePlayerStands()
        {
            Start();
            // Facing is set to Left before placing, and Aim(90, 3) puts the wall stone three cells
            // along +x.
            Run("call CHandPicker.SetDirection Left R0 R0");
            CPosition3 wall = Aim(90, 3);
            Hold(EBlockType.PlanksOak, 2);

            Run("tap 640 360");
            // The tap lands on the wall's near face, so the planks go one cell back toward the
            // player, at wall - (1, 0, 0), and one of the two is spent.
            CBlock placed = Block(wall + new CPosition3(-1, 0, 0));
            Assert.Equal(EBlockType.PlanksOak, placed.type);
            // The left side, turned with the player a quarter to the right, faces front.
            Assert.Equal(EDirection.Front, placed.directions.blockDirection);
            Assert.Equal(EDirection.Left, game.playerManager.frontSide);
            Assert.Equal(1, inventory.GetItemAmount(EBlockType.PlanksOak));
            // A stone one cell ahead of the eyes makes the next placement fall on the eye cell,
            // where the player stands; it is refused and the planks stay at 1.
            game.world.CreateBlock(EBlockType.Stone, eye + new CPosition3(1, 0, 0), SDirectionInfo.defaultDirection, ESource.PlayerGod);
            EngineHost.RunFrames(10);
            Run("tap 640 360");

            Assert.Null(Block(eye));
            Assert.Equal(1, inventory.GetItemAmount(EBlockType.PlanksOak));
            // Diagonals lie halfway between their sides.
            Assert.Equal(315, CConfigBlocks.GetAngleFromDirection(EDirection.LeftFrontDiag));
            Assert.Equal(135, CConfigBlocks.GetAngleFromDirection(EDirection.RightBackDiag));
            NoErrors();
        }

        [Fact]
        public void BlockBuiltLastGoesAtOneHitOnlyForFiveSeconds()
        {
            Start();
            // The stone is four cells ahead: the first planks go at +3, and the second, aimed at
            // the first, at +2, which is wall + (0, 0, -2).
            CPosition3 wall = Aim(0, 4);
            Hold(EBlockType.PlanksOak, 2);
            Run("tap 640 360");
            EngineHost.RunFrames(10);
            Run("tap 640 360");
            CBlock last = Block(wall + new CPosition3(0, 0, -2));
            Assert.Equal(EBlockType.PlanksOak, last.type);

            // Five seconds after the second build, a bare hand only dents it.
            EngineHost.RunSeconds(6f);
            Run("tap 640 360");
            Assert.Same(last, Block(wall + new CPosition3(0, 0, -2)));
            Assert.True(last.health < last.blockData.maxHealth);
            NoErrors();
        }

        [Fact]
        public void DoorOpensBedSetsTheRespawnFlagSetsItsIcon()
        {
            Start();
            // The door goes one cell before the stone three ahead; the three taps place, open and
            // close it.
            CPosition3 door = Aim(0, 3) + new CPosition3(0, 0, -1);
            Hold(EBlockType.DoorWood, 1);
            Run("tap 640 360");
            Run("tap 640 360");
            Assert.True(game.world.IsDoorOpen(door));
            Run("tap 640 360");
            Assert.False(game.world.IsDoorOpen(door));

            // The floor stone sits at eye + (2, -1, 0), so the bed stands at eye + (2, 0, 0); the
            // respawn point is one above the bed.
            CPosition3 bed = Aim(90, 2, true) + new CPosition3(0, 1, 0);
            Hold(EBlockType.BedRed, 1);
            Run("tap 640 360");
            Assert.Equal("Respawn point was set.", Find<UnityEngine.UI.Text>(game.tooltipController).Single().text);
            Assert.Equal(bed.ToVector3() + Vector3.up, game.world.GetRespawnPosition());

            // The stone is three cells along -z and the banner goes one cell back toward the
            // player; the tooltip queue then holds two entries.
            CPosition3 flag = Aim(180, 3) + new CPosition3(0, 0, 1);
            Hold(EBlockType.BannerPurple, 1);
            Run("tap 640 360");
            Assert.Equal(flag.ToVector3(), game.world.GetLastFlagPosition(Vector3.zero));
            Assert.Equal(2, game.tooltipController.QueueSize);
            NoErrors();
        }

        [Fact]
        public void DeadPlayerGetsHisHealthBackByAVideoOrRespawnsAtTheBed()
        {
            Start();
            CPosition3 bed = Aim(90, 2, true) + new CPosition3(0, 1, 0);
            Hold(EBlockType.BedRed, 1);
            Run("tap 640 360");
            // Far away, once saved, the bed's chunk is unloaded.
            CChunk home = game.world.GetChunkByWorldPosition(bed);
            // Waits up to 100 frames for the bed's chunk to reach Saved before walking away.
            for (int i = 0; i < 100 && home.saveState != CChunk.SaveState.Saved; i++)
            {
                EngineHost.RunFrame();
            }
            // goto moves the player to x 300; sixty frames later the bed's chunk is no longer
            // loaded.
            Run("goto 300 60 0");
            EngineHost.RunFrames(60);
            Assert.False(game.world.GetChunkByWorldPosition(bed, out _));
            // He dies on the ground: one still falling would fall on at his speed where he respawns.
            for (int i = 0; i < 300 && !game.firstPersonController.isGrounded; i++)
            {
                EngineHost.RunFrame();
            }

            // 100 damage kills him and pauses the game; the health button brings back full health
            // where he died, at x 300, and unpauses.
            game.playerManager.GetDamage(new DamageInfo(100, EWeaponType.Hand, 0f, null));
            Assert.True(game.paused);
            Run("call CDeathMenuPopup.ButtonHealth");
            EngineHost.RunFrames(3);
            Assert.Equal(100, game.playerManager.damageHandler.Health);
            Assert.Equal(300, game.playerTransform.position.x);
            Assert.False(game.paused);

            game.playerManager.GetDamage(new DamageInfo(100, EWeaponType.Hand, 0f, null));
            // A second death and the respawn button put him at the bed, even though its chunk was
            // unloaded.
            Run("call CDeathMenuPopup.ButtonRespawn");

            // one block above the bed (the frame after has begun its fall)
            Assert.InRange(Vector3.Distance(bed.ToVector3() + Vector3.up, game.playerTransform.position), 0f, 0.05f);
            Assert.Equal(100, game.playerManager.damageHandler.Health);
            Assert.False(game.paused);
            NoErrors();
        }

        [Fact]
        public void FenceJoinsItsNeighbourAndTorchLights()
        {
            Start();
            // The wall stone is four cells along -x; the first fence goes next to it at wall + (1,
            // 0, 0), the second at wall + (2, 0, 0).
            CPosition3 wall = Aim(270, 4);
            Hold(EBlockType.FenceOak, 2);
            Run("tap 640 360");
            EngineHost.RunFrames(10);
            Run("tap 640 360");
            CBlock fence = Block(wall + new CPosition3(1, 0, 0));
            // The fence at the wall joins the wall and the other fence.
            Assert.Same(((CObjectFenceData)fence.blockData).TwoSide, fence.gameObjectComponent);
            Assert.Same(((CObjectFenceData)fence.blockData).OneSide, Block(wall + new CPosition3(2, 0, 0)).gameObjectComponent);

            // Active lights are counted before the light block goes in, so the count after one
            // frame must be one higher.
            int lights = EngineHost.LiveComponents<Light>().Count(l => l.gameObject.activeInHierarchy);
            Aim(0, 3);
            Hold(EBlockType.LightBlock, 1);
            Run("tap 640 360");
            EngineHost.RunFrame();

            Assert.Equal(lights + 1, EngineHost.LiveComponents<Light>().Count(l => l.gameObject.activeInHierarchy));
            NoErrors();
        }

        [Fact]
        public void ChestTakesItemsAndGivesThemBackAndKeepsThemWithTheWorld()
        {
            Start();
            // The chest goes one cell before the stone; the first tap places it and the second
            // opens its menu.
            CPosition3 chest = Aim(0, 3) + new CPosition3(0, 0, -1);
            inventory.AddItem(EBlockType.Sand, 4, false);
            Hold(EBlockType.Chest, 1);
            Run("tap 640 360");
            Run("tap 640 360");
            Assert.True(game.NonPauseMenuManager.IsInChestMenu);
            Assert.Same(game.world.GetChest(chest), game.world.currentChest);

            // Each Choose of the sand moves all four: into the chest, back out, and into the chest
            // again before saving.
            Choose("ItemSand");
            Assert.Equal(0, inventory.GetItemAmount(EBlockType.Sand));
            Choose("ItemSand");
            Assert.Equal(4, inventory.GetItemAmount(EBlockType.Sand));
            Choose("ItemSand");
            Run("call CChestMenuManager.Close");
            Assert.False(game.NonPauseMenuManager.IsInNotPausedMenu);
            // The world is saved and loaded again, and the chest's four sand must come back with
            // it.
            CCraftingDead.Instance.storage.SaveGame(false, false);
            CCraftingDead.Instance.LoadGame("MyWorld");
            CCraftingDead.Instance.LoadGameScene();
            PlayUntilGenerated();

            Assert.Equal(4, game.world.GetChest(chest).GetItem(EBlockType.Sand).amount);
            NoErrors();
        }

        [Fact]
        public void FoodInHandIsEatenOnATap()
        {
            Start();
            game.playerManager.UpdateFood(50, false);
            Hold(EBlockType.Bread, 2);

            Run("tap 640 360");

            Assert.Equal(60, game.playerManager.damageHandler.Food);
            Assert.Equal(1, inventory.GetItemAmount(EBlockType.Bread));
            NoErrors();
        }

        [Fact]
        public void SwordAndArrowsHurtAnNpc()
        {
            Start();
            // Looks 10 down toward the zombie placed 1.5 ahead of the feet.
            Run("look 0 10");
            CNpcBase zombie = game.npcManager.GenerateNPC(ENpcType.Zombie, game.playerTransform.position + new Vector3(0, 0, 1.5f), false, false, false, true);
            Hold(EBlockType.GoldSword, 1);
            Run("tap 640 360");
            // The sword hit does 12 × 115 / 125 = 11 in integer division, leaving 9; the arrow
            // later does 15 × 115 / 125 = 13, leaving 7.
            EngineHost.RunFrames(15);
            // A zombie has 20 health and armor 10, which lets 115/125 of a hit through.
            Assert.Equal(20 - 12 * 115 / 125, zombie.damageHandler.Health);

            // The hit zombie steps aside; a second one takes the arrow.
            zombie.GetComponent<Rigidbody>().position = zombie.transform.position += new Vector3(4, 0, 0);
            // The first zombie's transform and rigidbody were both moved 4 along x, and a new
            // zombie stands where it was.
            zombie = game.npcManager.GenerateNPC(ENpcType.Zombie, game.playerTransform.position + new Vector3(0, 0, 1.5f), false, false, false, true);
            Hold(EBlockType.GoldBow, 1);
            inventory.AddItem(EBlockType.GoldArrow, 2, false);
            // Tapping with the bow draws one of the two arrows at once; Shoot then fires it.
            Run("tap 640 360");
            Assert.Equal(1, inventory.GetItemAmount(EBlockType.GoldArrow));
            Run("call CHandPicker.Shoot 0,0");
            EngineHost.RunFrames(10);

            Assert.Equal(20 - 15 * 115 / 125, zombie.damageHandler.Health);
            NoErrors();
        }

        [Fact]
        public void ArrowThatCannotHurtWhatItHitsComesBackAsItsOwnKind()
        {
            Start();
            // A brick block one cell ahead of the eyes along +z takes the arrow.
            game.world.CreateBlock(EBlockType.BrickBlock, eye + new CPosition3(0, 0, 1), SDirectionInfo.defaultDirection, ESource.PlayerGod);
            Hold(EBlockType.GoldBow, 1);
            inventory.AddItem(EBlockType.GoldArrow, 1, false);

            Run("tap 640 360");
            Run("call CHandPicker.Shoot 0,0");

            Assert.Equal(1, inventory.GetItemAmount(EBlockType.GoldArrow));
            Assert.Equal(0, inventory.GetItemAmount(EBlockType.StoneArrow));
            NoErrors();
        }

        [Fact]
        public void CrossMenuSwitchesTabsAndListsTheInventoryByCategory()
        {
            Start();
            // The list shows only active items, in the order Dirt then Bread.
            inventory.AddItem(EBlockType.Dirt, 3, false);
            inventory.AddItem(EBlockType.Bread, 1, false);

            Run("call CBottomBar.ItemInventoryClick");
            Assert.True(game.NonPauseMenuManager.IsInCrossMenu);
            Assert.True(inventory.inventoryMenuScript.isActiveAndEnabled);
            Assert.Equal(new[] { EBlockType.Dirt, EBlockType.Bread }, inventory.inventoryMenuScript.inventoryItemList.Where(i => i.gameObject.activeSelf).Select(i => i.type));
            Assert.Equal(EBlockType.Bread, inventory.GetItemsByCategory(EBlockCategory.Food).Single().Key);
            Run("call CCrossMenuManager.ArmorClick");
            Assert.True(game.crossMenu.GetArmorManager().isActiveAndEnabled);
            Assert.False(inventory.inventoryMenuScript.isActiveAndEnabled);
            Run("call CCrossMenuManager.MeltingClick");
            Assert.True(game.crossMenu.GetMeltingManager().isActiveAndEnabled);
            Run("call CCrossMenuManager.CraftClick");
            Assert.True(game.crossMenu.GetCraftManager().isActiveAndEnabled);
            Run("call CCrossMenuManager.BlockClick");
            Run("call CCrossMenuManager.ButtonBackToGameAction");

            Assert.False(game.NonPauseMenuManager.IsInNotPausedMenu);
            NoErrors();
        }

        [Fact]
        public void WornArmorLowersTheDamageThePlayerTakes()
        {
            Start();
            inventory.AddItem(EBlockType.IronArmorFace, 1, false);
            inventory.AddItem(EBlockType.GoldArmorTorso, 1, false);
            Run("call CBottomBar.ItemInventoryClick");
            Run("call CCrossMenuManager.ArmorClick");
            // The grid items are named by the type (an aliased one by either of its names).
            Choose("ItemA" + EBlockType.IronArmorFace, "CArmorItemComponent");
            Choose("ItemA" + EBlockType.GoldArmorTorso, "CArmorItemComponent");
            // slots is a deferred LINQ query, so the check after RemoveItem reads the slots
            // afresh.
            var slots = Find<CArmorItemComponent>(game.crossMenu.GetArmorManager()).Where(a => a.IsEquiped);
            Assert.Equal(new[] { EBlockType.IronArmorFace, EBlockType.GoldArmorTorso, EBlockType.None, EBlockType.None }, slots.Select(s => s.Type));
            // Iron face 10 plus gold torso 15 gives 25; a 50 hit then costs 50 × 100 / 125 = 40,
            // leaving 60.
            Assert.Equal(10 + 15, game.playerManager.damageHandler.Armor);
            game.playerManager.GetDamage(new DamageInfo(50, EWeaponType.Hand, 0f, null));
            Assert.Equal(100 - 50 * (125 - 25) / 125, game.playerManager.damageHandler.Health);

            // Slot1 is the second slot, the gold torso; taking it off leaves the helmet's 10.
            Choose("Slot1", "CArmorItemComponent");

            Assert.Equal(10, game.playerManager.damageHandler.Armor);
            // The worn helmet, the last of its kind, leaves the inventory and its slot.
            game.playerManager.RemoveItem(EBlockType.IronArmorFace, 1);
            Assert.Equal(EBlockType.None, slots.First().Type);
            Assert.Equal(0, game.playerManager.damageHandler.Armor);
            NoErrors();
        }

        [Fact]
        public void FurnaceMeltsWhatTheInventoryPaysForInTurn()
        {
            Start();
            Aim(0, 3);
            // One sand and six grain make Glass and Bread the only active recipes; the three coal
            // pay for the runs.
            inventory.AddItem(EBlockType.Sand, 1, false);
            inventory.AddItem(EBlockType.Grain, 6, false);
            inventory.AddItem(EBlockType.Coal, 3, false);
            Hold(EBlockType.Furnace, 1);
            Run("tap 640 360");
            Run("tap 640 360");
            var melting = game.crossMenu.GetMeltingManager();
            Assert.True(melting.isActiveAndEnabled);
            var recipes = Find<CMeltingItemComponent>(melting).Where(r => r.IsActive).Select(r => r.Type);
            Assert.Equal(new[] { EBlockType.Glass, EBlockType.Bread }, recipes);

            // Glass takes the sand and one coal at once.
            Melt(EBlockType.Glass);
            Assert.Equal(0, inventory.GetItemAmount(EBlockType.Sand));
            Assert.Equal(2, inventory.GetItemAmount(EBlockType.Coal));
            Melt(EBlockType.Bread);
            // The bread run is taken back with the wait click, which returns its grain and coal.
            Run("call CMeltingManager.MeltingItemWaitClick 1");
            Assert.Equal(6, inventory.GetItemAmount(EBlockType.Grain));
            Assert.Equal(2, inventory.GetItemAmount(EBlockType.Coal));
            // A second run of bread stacks, with its own coal.
            Melt(EBlockType.Bread);
            Melt(EBlockType.Bread);
            Run("seconds 6");
            Assert.Equal(1, inventory.GetItemAmount(EBlockType.Glass));
            // The glass burnt its coal (8 energy for its 2).
            Assert.Equal(0, inventory.GetItemAmount(EBlockType.Coal));
            // The bread moved up and melts: its progress bar fills.
            var progress = Find<RectTransform>(Find<CMeltingItemWaiting>(melting).First()).Single(t => t.name == "progressBar");
            Assert.InRange(progress.localScale.x, 0.05f, 0.2f);
            // Sixteen more seconds finish both bread runs.
            Run("seconds 16");

            Assert.Equal(2, inventory.GetItemAmount(EBlockType.Bread));
            // Two runs of bread took 4 energy: the second coal comes back.
            Assert.Equal(1, inventory.GetItemAmount(EBlockType.Coal));
            NoErrors();
        }

        [Fact]
        public void CraftingTabTradesTheIngredientsForAPickaxe()
        {
            Start();
            inventory.AddItem(EBlockType.Stone, 4, false);
            inventory.AddItem(EBlockType.StickWooden, 3, false);
            Run("call CBottomBar.ItemInventoryClick");
            Run("call CCrossMenuManager.CraftClick");
            Choose("Item" + EBlockType.StonePickAxe, "CCraftingItemComponent");

            // Three stones and four sticks: a stick is missing.
            Run("call CCraftingManager.CraftingButtonClick");
            Assert.Equal(0, inventory.GetItemAmount(EBlockType.StonePickAxe));
            inventory.AddItem(EBlockType.StickWooden, 1, false);
            // With the fourth stick, the craft takes 3 of the 4 stones and all 4 sticks.
            Run("call CCraftingManager.CraftingButtonClick");

            Assert.Equal(1, inventory.GetItemAmount(EBlockType.StonePickAxe));
            Assert.Equal(1, inventory.GetItemAmount(EBlockType.Stone));
            Assert.Equal(0, inventory.GetItemAmount(EBlockType.StickWooden));
            NoErrors();
        }

        /// <summary>
        /// Chooses the recipe and coal on the melting tab's lists and starts it.
        /// </summary>
        private void Melt(EBlockType pRecipe)
        {
            Choose("Item" + pRecipe, "CMeltingItemComponent");
            Run("call CMeltingManager.MeltingMenuClick 1");
            Choose("ItemCoal", "CMeltingItemComponent");
            Run("call CMeltingManager.MeltingMenuClick 0");
            Run("call CMeltingManager.MeltingButtonClick");
        }
    }
}
