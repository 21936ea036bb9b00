// The game's scenes, built in code from the project's own components, as the Unity editor's scene files hold
// them: MainMenu and MainGame, whose game controller is handed every part of the game scene.
using System;
using CraftingDead;
using SolvoTix;
using UnityEngine;
using UnityEngine.UI;

namespace CraftingDeadHost
{
    public static class Scenes
    {
        public static void Register()
        {
            Prefabs.Register();
            EngineHost.RegisterScene(CCraftingDead.mainMenuSceneName, MainMenu);
            EngineHost.RegisterScene(CCraftingDead.mainGameSceneName, MainGame);
        }

        private static void MainMenu()
        {
            var menu = Parts.Add<CMainMenuController>("MainMenuController");
            // The hour bonus button: locked with its countdown until the bonus is due.
            var hourBonus = Parts.Add<CHourBonusButton>("HourBonusButton", menu.transform);
            hourBonus.gameObject.AddComponent<CScaleAnimationComponent>();
            Parts.Set(hourBonus, "thisButton", hourBonus.GetComponent<Button>());
            Parts.Set(hourBonus, "finalTextId", "MainMenu.HourBonus");
            Parts.Fill(menu.gameObject);
        }

        private static void MainGame()
        {
            var scene = new GameObject("GameController");
            var game = scene.AddComponent<CGameController>();
            Parts.Set(scene.AddComponent<CAutosaveController>(), "autoSaveTimer", 60f);
            // The day's help pack (offered at 09:00): food for sure, torches by chance.
            Parts.Set(game, "helpPack", new[] { new SReward { type = EBlockType.Bread, amount = 3, probability = 1f }, new SReward { type = EBlockType.Torch, amount = 5, probability = 0.5f } });

            // The player: a body on the Player layer, its camera at eye height.
            game.playerManager = Parts.Add<CPlayerManager>("Player", scene.transform);
            var player = game.playerManager.gameObject;
            player.tag = "Player";
            player.layer = Layer.Player;
            var body = player.AddComponent<CapsuleCollider>();
            body.height = 1.8f;
            body.center = new Vector3(0, 0.9f, 0);
            game.firstPersonController = player.AddComponent<CFirstPersonController>();
            var camera = Parts.Add<Camera>("Main Camera", player.transform);
            camera.gameObject.tag = "MainCamera";
            camera.transform.localPosition = new Vector3(0, 1.6f, 0);
            Parts.Set(game.playerManager, "bodyCollider", body);
            Parts.Set(game.playerManager, "cameraTransform", camera.transform);

            // The world before the chunk recycler: the recycler's generators read the world's limits.
            game.world = Parts.Add<CWorld>("World", scene.transform);
            Parts.Set(game.world, "chunkPrefabGO", Resources.Load<GameObject>(Prefabs.Chunk));
            Parts.Set(game.world, "poolManager", Pool("Lights", game.world.transform, 68, Resources.Load<GameObject>(Prefabs.Light)));
            game.chunkRecycler = Parts.Add<CChunkRecycler>("ChunkRecycler", scene.transform);
            // It runs once the world is generated (OnDynamicWorldGenerated).
            game.chunkRecycler.enabled = false;
            game.levelGenerator = Parts.Add<CLevelGenerator>("LevelGenerator", scene.transform);
            var helpers = Parts.Add<Transform>("EditorHelpers", game.levelGenerator.transform);
            Parts.Objects("Axis", 3, helpers);
            helpers.gameObject.SetActive(false);
            Parts.Set(game.levelGenerator, "editorHelpers", helpers.gameObject);
            foreach (var wall in new[] { "northCollider", "southCollider", "eastCollider", "westCollider" })
            {
                var collider = Parts.Add<BoxCollider>(wall, game.levelGenerator.transform);
                collider.size = new Vector3(1, 1000, 1);
                Parts.Set(game.levelGenerator, wall, collider);
            }

            game.npcManager = Parts.Add<CNpcManager>("NpcManager", scene.transform);
            var npcs = Parts.Add<CPoolControllerBase>("NpcPool", game.npcManager.transform);
            foreach (var type in CConfigNPC.npcGeneratorData.Keys)
            {
                AddToPool(npcs, (int)type, Resources.Load<GameObject>(Prefabs.Npc + type));
            }
            Parts.Set(game.npcManager, "poolManager", npcs);
            Parts.Set(game.npcManager, "spawningTimer", 10f);
            Parts.Set(game.npcManager, "spawningBlocks", new[] { EBlockType.Grass, EBlockType.Ground, EBlockType.Sand, EBlockType.SnowGround, EBlockType.Snow });

            game.dayController = Parts.Add<CDayController>("DayController", scene.transform);
            // The sun and the sky's light, bright by day, dim at night; the weather around the player.
            game.dayController.sun = Parts.Add<CSun>("Sun", scene.transform);
            Parts.Set(game.dayController.sun, "sunLight", game.dayController.sun.gameObject.AddComponent<Light>());
            Parts.Set(game.dayController, "ambientDayIntensity", 1f);
            Parts.Set(game.dayController, "ambientNightIntensity", 0.2f);
            game.weatherController = Parts.Add<CWeatherController>("Weather", player.transform);
            Parts.Set(game.weatherController, "rainParticles", Parts.Add<ParticleSystem>("Rain", game.weatherController.transform));
            Parts.Set(game.weatherController, "snowParticles", Parts.Add<ParticleSystem>("Snow", game.weatherController.transform));
            Parts.Set(game.weatherController, "timeBetweenWeather", 120);
            Parts.Set(game.weatherController, "weatherDurationMin", 60);
            Parts.Set(game.weatherController, "weatherDurationMax", 180);
            game.spriteCache = Parts.Add<CSpriteCache>("SpriteCache", scene.transform);
            game.handItemController = Parts.Add<CHandItemController>("HandItem", camera.transform);
            game.handPicker = Parts.Add<CHandPicker>("HandPicker", camera.transform);
            Parts.Set(game.handPicker, "cameraTransform", camera.transform);
            Parts.Set(game.handPicker, "blockParticleSystem", Parts.Add<ParticleSystem>("BlockParticles", scene.transform).gameObject);
            // The item in the hand: a block's mesh, or an object's model under it.
            var handChunk = Parts.Add<MeshFilter>("HandChunk", camera.transform).gameObject;
            handChunk.AddComponent<MeshRenderer>();
            Parts.Set(game.handPicker, "handChunk", handChunk.AddComponent<CInHandChunk>());
            Parts.Set(game.handItemController, "cameraPos", camera.transform);
            Parts.Set(game.handItemController, "arrowPrefab", Resources.Load<GameObject>(Prefabs.Arrow));
            Parts.Set(game.handItemController, "arrowForce", 30);
            // The hand's weapon slots (CHandItemController.indexTable: sword ... bow) play on the hand's
            // animator, whose events reach the hand picker on its object.
            var weapons = Parts.Many<CWeaponController>("Weapon", 8, game.handItemController.transform);
            var handAnimator = HandAnimator(game.handPicker.gameObject);
            foreach (var weapon in weapons)
            {
                Parts.Set(weapon, "animator", handAnimator);
                weapon.gameObject.SetActive(false);
            }
            Parts.Set(game.handItemController, "weapons", Array.ConvertAll(weapons, w => w.gameObject));
            Parts.Set(game.handItemController, "weaponsControllers", weapons);

            // The user interface: HUD, bottom bar, menus and screens on one canvas.
            var canvas = Parts.Add<RectTransform>("Canvas", scene.transform);
            canvas.sizeDelta = new Vector2(Screen.width, Screen.height);
            game.hudMenu = Parts.Add<CUIHud>("Hud", canvas);
            Parts.Set(game.hudMenu, "canvasRectTransform", canvas);
            game.bottomBar = Parts.Add<CBottomBar>("BottomBar", canvas);
            Parts.Set(game.bottomBar, "slotIcons", Parts.Many<Image>("Icon", CBottomBar.SLOT_COUNT, game.bottomBar.transform));
            Parts.Set(game.bottomBar, "slotFrames", Parts.Many<Image>("Frame", CBottomBar.SLOT_COUNT, game.bottomBar.transform));
            game.tooltipController = Parts.Add<CTooltipController>("Tooltips", canvas);
            game.uItemPickedManager = Parts.Add<CUIItemPickedManager>("ItemPicked", canvas);
            // The menus are closed at the start; the inventory sits on its tab (it lays its grid out
            // whenever the tab shows) and takes items while closed too.
            game.crossMenu = Parts.Add<CCrossMenuManager>("CrossMenu", canvas);
            var inventory = Parts.Add<CInventoryMenuScript>("Inventory", game.crossMenu.transform);
            var inventoryManager = inventory.gameObject.AddComponent<CInventoryManager>();
            Parts.Set(game.crossMenu, "inventoryManager", inventoryManager);
            Parts.Set(inventory, "inventoryItemPrefab", Resources.Load<GameObject>(Prefabs.InventoryItem));
            Parts.Set(inventoryManager, "inventoryMenuScript", inventory);
            var crafting = UiPanel<CCraftingManager>("Crafting", game.crossMenu.transform);
            Parts.Set(crafting, "craftingItemPrefab", Resources.Load<GameObject>(Prefabs.CraftingItem));
            Parts.Set(crafting, "craftingTableTransform", Table("Items", crafting.transform));
            // The combination's cells, ECraftingCombo._00 to _22.
            Parts.Set(crafting, "comboCells", Parts.Many<CItemSource>("Cell", 9, crafting.transform));
            var armor = UiPanel<CArmorManager>("Armor", game.crossMenu.transform);
            Parts.Set(armor, "armorItemPrefab", Resources.Load<GameObject>(Prefabs.ArmorItem));
            // The worn pieces' slots, in CConfigArmor.EArmorType order, and the grid of the others.
            var armorSlots = Parts.Many<CArmorItemComponent>("Slot", Enum.GetValues(typeof(CConfigArmor.EArmorType)).Length, armor.transform);
            foreach (var slot in armorSlots)
            {
                slot.IsEquiped = true;
                Parts.Set(slot, "armorManager", armor);
            }
            Parts.Set(armor, "playerArmor", armorSlots);
            Parts.Set(armor, "itemsTableTransform", Table("Items", armor.transform));
            var melting = UiPanel<CMeltingManager>("Melting", game.crossMenu.transform);
            Parts.Set(melting, "meltingItemPrefab", Resources.Load<GameObject>(Prefabs.MeltingItem));
            Parts.Set(melting, "meltingTableTransform", Table("Items", melting.transform));
            // The resource and energy tabs (EMeltingTab), their frames (inactive, active), the queue.
            Parts.Set(melting, "tabs", Parts.Many<Image>("Tab", 2, melting.transform));
            Parts.Set(melting, "tabsIcon", Parts.Many<Image>("TabIcon", 2, melting.transform));
            foreach (var sprites in new[] { "tabsFrame", "tabsIconSelected", "tabsIconNonSelected" })
            {
                Parts.Set(melting, sprites, new[] { Resources.Load<Sprite>(sprites), Resources.Load<Sprite>(sprites) });
            }
            Parts.Set(melting, "productList", Array.ConvertAll(Parts.Many<CMeltingItemWaiting>("Waiting", 6, melting.transform), w => w.gameObject));
            foreach (var source in new[] { "sourceGO", "energyGO", "productGO" })
            {
                Parts.Set(melting, source, Parts.Add<CItemSource>(source, melting.transform).gameObject);
            }
            var tabs = Parts.Add<CBookmarks>("Tabs", game.crossMenu.transform);
            Parts.Set(tabs, "bookmarks", new[] { armor.gameObject, crafting.gameObject, inventory.gameObject, melting.gameObject });
            Parts.Set(game.crossMenu, "tabsManager", tabs);
            game.crossMenu.gameObject.SetActive(false);
            game.chestMenu = Parts.Add<CChestMenuManager>("ChestMenu", canvas);
            foreach (var list in new[] { typeof(CChestChestMenuScript), typeof(CInventoryChestMenuScript) })
            {
                Parts.Set(Parts.Add(list, list.Name, game.chestMenu.transform), "inventoryItemPrefab", Resources.Load<GameObject>(Prefabs.InventoryItem));
            }
            game.chestMenu.gameObject.SetActive(false);
            game.menuManager = Parts.Add<CInGameMenuManager>("Menus", canvas);
            // The pausing menus in the order of CInGameMenuManager.EMenu, closed at the start.
            var promoMenu = Parts.Add<CPromoMenu>("PromoMenu", game.menuManager.transform).gameObject;
            var rateMenu = Parts.Add<CRateMenuPopup>("RateMenu", game.menuManager.transform);
            Parts.Set(rateMenu, "Id", EGameMenuId.RateUs);
            var deathMenu = Parts.Add<CDeathMenuPopup>("DeathMenu", game.menuManager.transform);
            Parts.Set(deathMenu, "Id", EGameMenuId.Death);
            Parts.Set(game.menuManager, "menus", new[] { promoMenu, rateMenu.gameObject, deathMenu.gameObject });
            promoMenu.SetActive(false);
            rateMenu.gameObject.SetActive(false);
            deathMenu.gameObject.SetActive(false);
            game.NonPauseMenuManager = Parts.Add<CNonPauseMenuManagerCD>("NonPauseMenus", canvas);
            Parts.Set(game.NonPauseMenuManager, "menus", new[] { game.chestMenu.gameObject, game.crossMenu.gameObject });
            game.commercialBreakScreen = Parts.Add<CCommercialBreakScreen>("CommercialBreak", canvas);
            game.commercialBreakScreen.gameObject.SetActive(false);
            // The clock on the HUD, the "night begins" text (shown at dusk) and the water filter over the view.
            Parts.Set(game.dayController, "uiText", Parts.Add<Text>("DayTime", game.hudMenu.transform));
            var nightBegins = Parts.Add<CFadeImageComponent>("NightBegins", canvas);
            Parts.Set(nightBegins, "graphics", new Graphic[] { Parts.Add<Text>("Text", nightBegins.transform) });
            nightBegins.gameObject.SetActive(false);
            Parts.Set(game.dayController, "nightBeginsFadeComponent", nightBegins);
            var filters = Parts.Add<CFilterController>("Filters", canvas);
            var waterFilter = Parts.Add<Image>("WaterFilter", canvas);
            waterFilter.color = new Color(1f, 1f, 1f, 0f);
            Parts.Set(filters, "filter", waterFilter);
            Parts.Set(filters, "cam", camera);
            game.loadingScreen = Parts.Add<CLoadingScreen>("LoadingScreen", canvas);

            Parts.Fill(scene);
        }

        /// <summary>
        /// A menu page with the component T: a UI object, laid out by its RectTransform.
        /// </summary>
        private static T UiPanel<T>(string pName, Transform pParent) where T : Component
        {
            return Parts.Add<RectTransform>(pName, pParent).gameObject.AddComponent<T>();
        }

        /// <summary>
        /// The table a menu page lays its items out in, as wide as the page's scroll view.
        /// </summary>
        private static RectTransform Table(string pName, Transform pParent)
        {
            var table = Parts.Add<RectTransform>(pName, pParent);
            table.sizeDelta = new Vector2(610, 0);
            return table;
        }

        /// <summary>
        /// The hand's animator: each use (Swing, Dig, Attack) hits at its middle and frees the hand at
        /// its end; a bow's StartShoot draws (its arrow leaves through CHandPicker.Shoot), then the
        /// bow is armed again.
        /// </summary>
        private static Animator HandAnimator(GameObject pHand)
        {
            var animator = pHand.AddComponent<Animator>();
            foreach (var use in new[] { "Swing", "Dig", "Attack" })
            {
                animator.DeclareState(use, use, 0.4f);
                animator.DeclareEvent(use, 0.15f, "Attack");
                animator.DeclareEvent(use, 0.4f, "EnableDamage");
            }
            animator.DeclareState("StartShoot", Animations.ShootState, 0.5f);
            animator.DeclareEvent("StartShoot", 0.5f, "ResetBow");
            animator.DeclareEvent("StartShoot", 0.5f, "EnableDamage");
            return animator;
        }

        private static CPoolControllerBase Pool(string pName, Transform pParent, int pId, GameObject pPrefab)
        {
            var pool = Parts.Add<CPoolControllerBase>(pName, pParent);
            AddToPool(pool, pId, pPrefab);
            return pool;
        }

        private static void AddToPool(CPoolControllerBase pPool, int pId, GameObject pPrefab)
        {
            var prefabs = (System.Collections.Generic.List<CPoolControllerBase.SPoolPrefab>)typeof(CPoolControllerBase)
                .GetField("prefabs", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(pPool);
            prefabs.Add(new CPoolControllerBase.SPoolPrefab { id = pId, prefab = pPrefab });
        }
    }
}
