using System;
using System.Collections;
using SolvoTix;
using UnityEngine;
using Random = UnityEngine.Random;

namespace CraftingDead
{
    /// <summary>
    /// The game scene's hub: the scene wires its parts here and the scripts reach them through the
    /// instance. It also knows whether the game is paused, how long it runs, and the actions the
    /// day controller plans through the day.
    /// </summary>
    public class CGameController : CSingleton<CGameController>
    {
        /// <summary>
        /// Actions planned on the day clock. The values are saved with the world, so the order must
        /// stay.
        /// </summary>
        public enum EDayAction
        {
            ShowHelpPack,
            DecreaseFoodHealth,
            RegenerationHealth
        }

        /// <summary>
        /// Food lost at each food decrease (every 40 game minutes; food runs 0..100).
        /// </summary>
        private const int FOOD_DECREASE = 1;

        /// <summary>
        /// Health lost instead of food when the player has no food left.
        /// </summary>
        private const int STARVING_DAMAGE = 5;

        /// <summary>
        /// Health regained at each regeneration (every game minute).
        /// </summary>
        private const int REGENERATION = 1;

        /// <summary>
        /// Health regenerates only while food is at least this.
        /// </summary>
        private const int REGENERATION_MIN_FOOD = 50;

        #region Scene parts
        [SerializeField, Tooltip("Povinne. Svet s chunky")]
        public CWorld world;

        [SerializeField, Tooltip("Povinne. Recyklace chunku kolem hrace")]
        public CChunkRecycler chunkRecycler;

        [SerializeField, Tooltip("Povinne. Generator levelu")]
        public CLevelGenerator levelGenerator;

        [SerializeField, Tooltip("Povinne. Sprava NPC")]
        public CNpcManager npcManager;

        [SerializeField, Tooltip("Povinne. Den a noc")]
        public CDayController dayController;

        [SerializeField, Tooltip("Povinne. Pocasi")]
        public CWeatherController weatherController;

        [SerializeField, Tooltip("Povinne. Hrac")]
        public CPlayerManager playerManager;

        [SerializeField, Tooltip("Povinne. Ovladani pohybu hrace")]
        public CFirstPersonController firstPersonController;

        [SerializeField, Tooltip("Povinne. Staveni a boreni")]
        public CHandPicker handPicker;

        [SerializeField, Tooltip("Povinne. Zbran v ruce")]
        public CHandItemController handItemController;

        [SerializeField, Tooltip("Povinne. Textury bloku")]
        public CSpriteCache spriteCache;

        [SerializeField, Tooltip("Povinne. Tooltipy")]
        public CTooltipController tooltipController;

        [SerializeField, Tooltip("Povinne. Nahravaci obrazovka")]
        public CLoadingScreen loadingScreen;

        [SerializeField, Tooltip("Povinne. HUD")]
        public CUIHud hudMenu;

        [SerializeField, Tooltip("Povinne. Spodni lista")]
        public CBottomBar bottomBar;

        [SerializeField, Tooltip("Povinne. Oznameni o sebranych predmetech")]
        public CUIItemPickedManager uItemPickedManager;

        [SerializeField, Tooltip("Povinne. Menu truhly")]
        public CChestMenuManager chestMenu;

        [SerializeField, Tooltip("Povinne. Krizove menu (inventar, crafting, brneni, taveni)")]
        public CCrossMenuManager crossMenu;

        [SerializeField, Tooltip("Povinne. Menu, ktera pozastavi hru")]
        public CInGameMenuManager menuManager;

        [SerializeField, Tooltip("Povinne. Menu, ktera hru nepozastavi")]
        public CNonPauseMenuManagerCD NonPauseMenuManager;

        [SerializeField, Tooltip("Povinne. Odpocet pred reklamou")]
        public CCommercialBreakScreen commercialBreakScreen;
        #endregion

        [SerializeField, Tooltip("Predmety v balicku pomoci; kazdy padne se svou pravdepodobnosti")]
        private SReward[] helpPack = new SReward[0];

        /// <summary>
        /// Set while a pausing menu is open; the scripts stand still meanwhile.
        /// </summary>
        [NonSerialized]
        public bool paused;

        /// <summary>
        /// Real seconds since the game scene started, pauses included.
        /// </summary>
        public float gameTime { get; private set; }

        /// <summary>
        /// The mode of the game being played, kept by CCraftingDead across scenes.
        /// </summary>
        public CCraftingDead.EGameMode gameMode
        {
            get { return CCraftingDead.Instance.gameMode; }
        }

        /// <summary>
        /// The player's body.
        /// </summary>
        public Transform playerTransform
        {
            get { return playerManager.transform; }
        }

        protected override void Awake()
        {
            base.Awake();
            CAssert.AutoCheck(this);
        }

        /// <summary>
        /// The game's world is loaded from its save, or made anew, and generated around the player
        /// with the loading screen's progress (an editor map waits for CWorld.StartGenerate); then
        /// what waits for a generated world starts, and the player stands on the ground.
        /// </summary>
        private IEnumerator Start()
        {
            CCraftingDead game = CCraftingDead.Instance;
            int visibility = (int)game.settings.RenderDistance / CChunk.blockAxisSize;
            levelGenerator.SetChunkVisibility(visibility);
            chunkRecycler.SetChunkVisibility(visibility);
            // An editor map lives in the maps folder.
            bool isSave = gameMode != CCraftingDead.EGameMode.EditorMap;
            game.storage.SetWorldName(game.worldName, isSave);
            world.SetName(game.worldName, game.gameMode, game.selectedTexturePack);
            spriteCache.SetTexturePack(game.selectedTexturePack);
            if (game.loadAtStartup)
            {
                game.storage.LoadWorld(game.worldName);
                game.storage.LoadPlayer(game.worldName);
            }
            // The other parts' Start runs first (the level generator takes its generator there).
            yield return null;
            while (gameMode == CCraftingDead.EGameMode.EditorMap && !world.EditorCanGenerateMap)
            {
                yield return null;
            }
            // The map's size and blocks (CWorld.SetGeneratorInfo) leave the world without its name.
            world.SetName(game.worldName);
            game.storage.CreateWorldFolder(game.worldName, isSave);
            levelGenerator.ComputeBorders();
            levelGenerator.SetEditorHelpers();
            Vector3 start = playerTransform.position;
            IEnumerator generation = levelGenerator.GenerateLevel((int)start.x, (int)start.z, game.loadAtStartup ? ESource.InitDiskLoader : ESource.InitWorldGenerator);
            while (generation.MoveNext())
            {
                loadingScreen.SetText((int)(float)generation.Current + " %");
                yield return null;
            }
            if (!game.loadAtStartup)
            {
                start.y = world.GetHighestBlockHeight((int)start.x, (int)start.z) + 0.5f;
                playerTransform.position = start;
                if (!isSave)
                {
                    // A map is not streamed: all its chunks are saved with it.
                    world.SaveAllChunks();
                }
                game.storage.OnWorldGenerated(game.worldName, isSave);
            }
            else
            {
                game.storage.LoadNPCs(game.worldName, world.version);
            }
            // Only a dynamic world is streamed around the player.
            if (levelGenerator.generatorType == ETerrainType.Dynamic)
            {
                chunkRecycler.OnDynamicWorldGenerated();
            }
            npcManager.OnWorldGenerated();
            dayController.StartTimer();
            GetComponent<CAutosaveController>().StartTimer();
            game.adController.SetInGame();
            game.ga.SendScreenHit(CCraftingDead.mainGameSceneName);
            // The menus lay out their pages once, with the inventory as loaded.
            StartCoroutine(crossMenu.CacheMenu());
            StartCoroutine(chestMenu.CacheMenu());
            loadingScreen.gameObject.SetActive(false);
            // A player back in a saved world is asked to rate the game, once a run.
            if (game.loadAtStartup && !game.rateUsShown)
            {
                game.rateUsShown = true;
                menuManager.OpenMenu(CInGameMenuManager.EMenu.RateUs, true, true);
            }
        }

        private void Update()
        {
            gameTime += Time.unscaledDeltaTime;
        }

        /// <summary>
        /// A saved world was read: the game goes on in its mode.
        /// </summary>
        public void OnGameLoaded(CCraftingDead.EGameMode pGameMode)
        {
            CCraftingDead.Instance.OnGameLoaded(pGameMode);
        }

        /// <summary>
        /// The action of a saved action type (CDayController.SDayAction.Actiontype).
        /// </summary>
        public Action GetDayAction(int pDayAction)
        {
            return GetDayAction((EDayAction)pDayAction);
        }

        /// <summary>
        /// The action that runs when a planned day action is due. An unknown type does nothing.
        /// </summary>
        public Action GetDayAction(EDayAction pDayAction)
        {
            switch (pDayAction)
            {
                case EDayAction.ShowHelpPack:
                    return ShowHelpPack;
                case EDayAction.DecreaseFoodHealth:
                    return DecreaseFoodHealth;
                case EDayAction.RegenerationHealth:
                    return RegenerateHealth;
            }
            CDebug.LogError("Unknown day action " + (int)pDayAction);
            return () => { };
        }

        /// <summary>
        /// Offers the day's help pack: a rewarded video, after which the player gets the pack.
        /// </summary>
        private void ShowHelpPack()
        {
            if (playerManager.dead || helpPack.Length == 0)
            {
                return;
            }
            CCraftingDead.Instance.adController.ShowAdForHelpPack(GiveHelpPack);
        }

        /// <summary>
        /// Each item of the pack is rolled on its own, as NPC loot is.
        /// </summary>
        private void GiveHelpPack()
        {
            for (int i = 0; i < helpPack.Length; i++)
            {
                if (Random.value < helpPack[i].probability)
                {
                    playerManager.AddItem(helpPack[i].type, helpPack[i].amount, true);
                }
            }
        }

        /// <summary>
        /// The player gets hungry; with no food left, the hunger takes health instead.
        /// </summary>
        private void DecreaseFoodHealth()
        {
            if (playerManager.dead)
            {
                return;
            }
            if (playerManager.damageHandler.Food > 0)
            {
                playerManager.UpdateFood(-FOOD_DECREASE, true);
                handPicker.InfoPlayerManager.PulseFood();
            }
            else
            {
                playerManager.UpdateHealth(-STARVING_DAMAGE, true);
            }
        }

        /// <summary>
        /// A well-fed player heals slowly.
        /// </summary>
        private void RegenerateHealth()
        {
            CDamagePlayerHandler damageHandler = playerManager.damageHandler;
            if (damageHandler.Alive && damageHandler.Food >= REGENERATION_MIN_FOOD && damageHandler.Health < damageHandler.MaxHealth)
            {
                playerManager.UpdateHealth(REGENERATION, true);
            }
        }
    }
}
