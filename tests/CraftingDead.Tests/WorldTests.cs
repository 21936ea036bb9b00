/*
 * Drives whole game runs through CraftingDeadHost to check the world: start-up, generation around
 * the player, chunks streaming out and back, region generators, unreadable chunk files, weighted
 * POI draws, save ordering, autosave and reload, old save formats, seeds, editor maps and POIs,
 * and the rate popup on return. Column turns a block column into text so that two moments can be
 * compared exactly. Goto teleports through the console command and then plays frames so streaming
 * can settle. StopSaveThread parks the async save thread behind the work already queued, which
 * lets tests order saves, removals and loads exactly. Restart runs the host again on the same data
 * and waits until the saved world has been generated.
 */
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

namespace CraftingDead.Tests
{
    public class WorldTests : EngineTest
    {
        private static Transform player
        {
            // Read fresh on every use, because a restart builds a new controller.
            get { return CGameController.Instance.playerTransform; }
        }

        [Fact]
        public void StartBringsUpTheGameFromItsPrefab()
        {
            CraftingDeadHost.Game.Start(dataDir);

            var game = CCraftingDead.Instance;
            // The instance keeps its prefab's name, with the leading '#'.
            Assert.Equal("#CCraftingDead", game.name);
            Assert.NotNull(game.adController);
            Assert.NotNull(game.inAppBilling);
            Assert.NotNull(game.threadManager);
            Assert.NotNull(game.soundManager);
            Assert.NotNull(game.storage);
            // The host counts exceptions and logged errors over the run, so zero means start-up
            // reported none.
            Assert.Equal(0, EngineHost.ExceptionCount + EngineHost.ErrorCount);
        }

        [Fact]
        public void NewWorldIsGeneratedAroundThePlayerStandingOnTheGround()
        {
            StartNewWorld();

            // Blocks are centred on whole numbers: the feet stand on the top of the ground block.
            var ground = new CPosition3(player.position - new Vector3(0, 0.5f, 0));
            Assert.NotNull(world.GetBlock(ground, true));
            // The level above the ground must be empty, so the player is standing on the ground
            // and not inside it.
            Assert.Null(world.GetBlock(ground + CPosition3.up, true));
            Assert.True(world.currentChunks.Count > 9);
            Assert.True(CGameController.Instance.chunkRecycler.enabled);
            // The new world's folder must hold its "ok" file once it has been set up.
            Assert.True(File.Exists(Path.Combine(CStorage.saveFolderName, "MyWorld", "ok")));
            Assert.Equal(0, EngineHost.ExceptionCount + EngineHost.ErrorCount);
        }

        /// <summary>
        /// The block types of the column at x, z, bottom up to its highest block.
        /// </summary>
        private static string Column(int x, int z)
        {
            // The range covers 0 up to the highest height inclusive, so there is one entry per
            // level. Empty levels give empty entries through ?., and an unloaded column, whose
            // height is -1, gives "".
            return string.Join(",", Enumerable.Range(0, world.GetHighestBlockHeight(x, z) + 1)
                .Select(y => world.GetBlock(new CPosition3(x, y, z), true)?.type.ToString()));
        }

        private static void Goto(int x, int z)
        {
            // The y of 60 is fixed; 150 frames let chunks load around the new point and unload the
            // old ones.
            new CraftingDeadHost.Commands().Run("goto " + x + " 60 " + z);
            EngineHost.RunFrames(150);
        }

        [Fact]
        public void ChunksStreamAroundThePlayerAndComeBackTheSame()
        {
            StartNewWorld();
            string home = Column(3, 3);

            Goto(100, 0);
            Assert.True(world.GetHighestBlockHeight(100, 0) > 0);
            Assert.True(world.GetHighestBlockHeight(110, 10) > 0);
            // -1 shows that the home column was unloaded once the player had moved 100 units away.
            Assert.Equal(-1, world.GetHighestBlockHeight(3, 3));
            // The unloaded home chunk was written to its own file, named by its chunk position.
            Assert.True(File.Exists(Path.Combine(CStorage.saveFolderName, "MyWorld", "chunk_0,0,0")));

            Goto(0, 0);
            // Coming back reads the saved chunk, and it must give the same column text as before.
            Assert.Equal(home, Column(3, 3));
            Assert.Equal(0, EngineHost.ExceptionCount + EngineHost.ErrorCount);
        }

        [Fact]
        public void GotoOffTheGridLoadsTheChunkColumnHoldingThePointWithItsRegionsGenerator()
        {
            StartNewWorld();
            var recycler = CGameController.Instance.chunkRecycler;
            EBiomeType region = recycler.biomeController.GetBiomeFromPosition(new CPosition2(100, 0));
            // The last generator used is another region's.
            recycler.actualChunkGenerator = CConfigTerrain.chunkGenerators.Values.First(g => g.generatorType != region);

            // No frames are played, so only what the goto loads at once is checked.
            new CraftingDeadHost.Commands().Run("goto 103 60 7");

            // The point 103,7 lies in the column whose chunks sit at 100,0.
            var column = world.currentChunks.Values.Where(c => c.position.x == 100 && c.position.z == 0).ToList();
            Assert.NotEmpty(column);
            Assert.All(column, c => Assert.Equal(region, c.biomeType));
            // Every loaded chunk must sit on the 10-unit grid, so the off-grid point did not
            // create a chunk of its own.
            Assert.All(world.currentChunks.Values, c => Assert.True(c.position.x % 10 == 0 && c.position.z % 10 == 0));
            Assert.Equal(0, EngineHost.ExceptionCount + EngineHost.ErrorCount);
        }

        [Fact]
        public void ChunkFileThatCannotBeReadHoldsUpNoOtherChunk()
        {
            StartNewWorld();
            Goto(100, 0);
            // A tree grows into a saved chunk at home whose file another program holds.
            using (File.Open(Path.Combine(CStorage.saveFolderName, "MyWorld", "chunk_0,0,0"), FileMode.Open, FileAccess.Read, FileShare.None))
            {
                // Leaves at 3,5,3 fall in the unloaded home chunk, whose file cannot be opened.
                world.CreateBlock(EBlockType.Leaves, 3, 5, 3, SDirectionInfo.defaultDirection, ESource.TreeGenerator);

                // Back home, the columns around come back.
                Goto(0, 0);
                // Column 13,3 lies next to the locked chunk and must still come back.
                Assert.True(world.GetHighestBlockHeight(13, 3) > 0);
            }
        }

        [Fact]
        public void PoiIsDrawnByTheWeightsOfItsBiomesPoisAlone()
        {
            // In the desert the field's well and lake are left out; both MiniStone entries weigh 0.0075 of 0.033.
            Random.InitState(1);
            // InitState(1) fixes the random sequence, so the count over 20000 draws is the same on
            // every run.
            int miniStones = Enumerable.Range(0, 20000).Count(_ => CConfigTerrain.GetRandomPoi(EBiomeType.Desert) == "MiniStone");
            // The expected share is 0.0075 / 0.033 ≈ 0.227, with 0.01 allowed either way.
            Assert.InRange(miniStones / 20000f, 0.0075f / 0.033f - 0.01f, 0.0075f / 0.033f + 0.01f);
        }

        /// <summary>
        /// Stops the save thread, once it has done the work queued before, until pGate opens; the result is set when
        /// it stops.
        /// </summary>
        private static ManualResetEventSlim StopSaveThread(ManualResetEventSlim pGate)
        {
            var stopped = new ManualResetEventSlim();
            // The action runs on the save thread in queue order: it sets stopped and then blocks
            // on pGate, holding back all work queued after it.
            CCraftingDead.Instance.threadManager.AddToAsyncThread(_ => { stopped.Set(); pGate.Wait(); }, null);
            return stopped;
        }

        [Fact]
        public void ChunkIsNotRecycledBeforeItsLastSaveHasEnded()
        {
            StartNewWorld();
            var first = new ManualResetEventSlim();
            var second = new ManualResetEventSlim();
            // The chunk's second save is queued behind its first.
            StopSaveThread(first);
            int y = world.GetHighestBlockHeight(3, 3) + 3;
            // Three above the highest block, so the hive goes into empty air; its chunk's save is
            // queued behind the parked thread.
            world.CreateBlock(EBlockType.Hive, 3, y, 3, SDirectionInfo.defaultDirection, ESource.PlayerOrNPC);
            EngineHost.RunFrame();
            // A second park is queued behind that first save; held is set only once the first save
            // has run.
            var held = StopSaveThread(second);
            world.CreateBlock(EBlockType.Hive, 4, y, 3, SDirectionInfo.defaultDirection, ESource.PlayerOrNPC);
            EngineHost.RunFrame();
            first.Set();
            // When held is set, the first save is done and the thread is parked again, with the
            // second save waiting behind it.
            held.Wait();

            // The chunk is streamed out while its second save is still pending.
            Goto(100, 0);
            second.Set();
            // second is already open, so this only waits until every save queued earlier has run.
            StopSaveThread(second).Wait();
            Goto(0, 0);
            // The second hive is present only if the chunk was not dropped before that pending
            // save ran.
            Assert.Equal(EBlockType.Hive, world.GetBlock(new CPosition3(4, y, 3))?.type);
        }

        [Fact]
        public void LoadedChunkIsNotReadFromItsFileBeforeItsSaveHasEnded()
        {
            StartNewWorld();
            var gate = new ManualResetEventSlim();
            // Leaves of a tree in a column not generated yet, saved.
            world.CreateBlock(EBlockType.Leaves, 33, 80, 3, SDirectionInfo.defaultDirection, ESource.TreeGenerator);
            world.CreateBlock(EBlockType.Leaves, 34, 80, 3, SDirectionInfo.defaultDirection, ESource.TreeGenerator);
            EngineHost.RunFrame();
            // The gate is already open, so this just waits until those saves have been written.
            StopSaveThread(new ManualResetEventSlim(true)).Wait();

            // One goes while the save thread is stopped, and the column is generated.
            StopSaveThread(gate);
            // The removal's save is queued behind the parked thread.
            world.RemoveBlock(new CPosition3(33, 80, 3), ESource.PlayerOrNPC);
            EngineHost.RunFrame();
            // Generating the column now must not load stale blocks from the file while the save
            // holding the removal is still pending.
            CGameController.Instance.chunkRecycler.ActualChunkGenerator.GenerateVerticalChunks(33, 3, ESource.RespawnLoader);
            gate.Set();
            Assert.Null(world.GetBlock(new CPosition3(33, 80, 3)));
            // The untouched leaf at 34 must still come back from the file.
            Assert.NotNull(world.GetBlock(new CPosition3(34, 80, 3)));
        }

        /// <summary>
        /// A new run of the host that loads the saved world pWorld.
        /// </summary>
        private void Restart(string pWorld = "MyWorld")
        {
            CraftingDeadHost.Game.Quit();
            CraftingDeadHost.Game.Start(dataDir);
            // LoadGame chooses the saved world before LoadGameScene loads it.
            CCraftingDead.Instance.LoadGame(pWorld);
            CCraftingDead.Instance.LoadGameScene();
            PlayUntilGenerated();
        }

        [Fact]
        public void AutosavedWorldPlayerAndTimeComeBackInANewRun()
        {
            StartNewWorld();
            var placed = new CPosition3(2, world.GetHighestBlockHeight(2, 2) + 1, 2);
            world.CreateBlock(EBlockType.Stone, placed, SDirectionInfo.defaultDirection, ESource.PlayerOrNPC);
            CGameController.Instance.playerManager.AddItem(EBlockType.Coal, 5, false);
            // Five frames let the block and item settle before the position and clock are read.
            EngineHost.RunFrames(5);
            Vector3 position = player.position;
            float saved = CGameController.Instance.dayController.seconds;
            // 61 seconds of play leave the autosave time to write the world, the player and the
            // clock.
            EngineHost.RunSeconds(61);

            Restart();

            Assert.Equal(EBlockType.Stone, world.GetBlock(placed, true).type);
            // The chunk read from disk is of its region's biome, which NPC spawning asks for.
            CChunk chunk;
            Assert.True(world.GetChunkByWorldPosition(placed, out chunk));
            Assert.NotEqual(EBiomeType.None, chunk.biomeType);
            // Compared as strings, so Vector3.ToString's rounding hides float differences below
            // its precision.
            Assert.Equal(position.ToString(), player.position.ToString());
            Assert.Equal(5, CGameController.Instance.playerManager.GetAmountItem(EBlockType.Coal));
            // The clock must come back 55 to 62 seconds past the earlier read, so it was saved
            // during the 61 s of play, not at the moment of the read.
            Assert.InRange(CGameController.Instance.dayController.seconds, saved + 55, saved + 62);
            Assert.Equal(0, EngineHost.ExceptionCount + EngineHost.ErrorCount);
        }

        /// <summary>
        /// A new world's first save is written off the main thread.
        /// </summary>
        private static void WaitForFirstSave()
        {
            // Plays up to 200 frames, stopping as soon as the world, player and NPC files all
            // exist.
            for (int i = 0; i < 200 && !new[] { "world", "player", "NPC" }.All(f => File.Exists(Path.Combine(CStorage.saveFolderName, "MyWorld", f))); i++)
            {
                EngineHost.RunFrame();
            }
        }

        [Fact]
        public void SavedWorldsAreListedRenamedAndDeleted()
        {
            StartNewWorld();
            WaitForFirstSave();
            var storage = CCraftingDead.Instance.storage;
            Assert.Equal(new[] { "MyWorld" }, storage.GetSavedWorlds().Select(w => w.name));

            storage.SetNewWorldName("Renamed");
            // The rename happens off the main thread, so frames are played for up to 100 rounds
            // until the new folder appears.
            for (int i = 0; i < 100 && !Directory.Exists(Path.Combine(CStorage.saveFolderName, "Renamed")); i++)
            {
                EngineHost.RunFrame();
            }
            Assert.Equal(new[] { "Renamed" }, storage.GetSavedWorlds().Select(w => w.name));

            CStorage.DeleteSave("Renamed");
            // After DeleteSave the listing must already be empty.
            Assert.Empty(storage.GetSavedWorlds());
        }

        [Fact]
        public void WorldSavedBeforeVersion11LoadsThroughTheFixer()
        {
            StartNewWorld();
            string home = Column(3, 3);
            WaitForFirstSave();
            // One more save brings the world file up to date before it is rewritten.
            CCraftingDead.Instance.storage.SaveGame(false, false);
            // The same world as version 10 wrote it: one bit a generated chunk of each column.
            string file = Path.Combine(CStorage.saveFolderName, "MyWorld", "world");
            var save = CSerializedWorld.Load(file);
            save.version = 10;
            // Each column's statuses become a bitmask in which level y sets bit y when generated;
            // for example levels 0 and 2 generated give 1 + 4 = 5.
            save.map2D_chunkBitArray = save.map2D_statuses.Select(column => (ulong)column.s
                .Select((status, y) => status == GeneratorStatus.Generated ? 1L << y : 0).Sum()).ToList();
            // With the status lists removed, the loader sees only the bit array.
            save.map2D_statuses = null;
            save.Save(file);

            Restart();

            Assert.Equal(10, world.version);
            // The column loaded from the rewritten save must match the one generated before.
            Assert.Equal(home, Column(3, 3));
            Assert.Equal(0, EngineHost.ExceptionCount + EngineHost.ErrorCount);
        }

        [Fact]
        public void SameSeedGivesTheSameWorld()
        {
            StartNewWorld(CCraftingDead.EGameMode.SurvivalMode, "First");
            string first = Column(3, 3) + Column(-17, 24);
            // A second world under another name must reproduce both columns exactly.
            StartNewWorld(CCraftingDead.EGameMode.SurvivalMode, "Second");
            Assert.Equal(first, Column(3, 3) + Column(-17, 24));
        }

        /// <summary>
        /// One command runner shared by the helper and the tests.
        /// </summary>
        private readonly CraftingDeadHost.Commands commands = new CraftingDeadHost.Commands();

        /// <summary>
        /// Plays the editor map pName until it is generated with the sizes and blocks pInfo, as the editor sets them.
        /// </summary>
        private void GenerateMap(string pName, string pInfo)
        {
            StartGame(CCraftingDead.EGameMode.EditorMap, pName);
            EngineHost.RunFrames(5);
            // The editor map's loading screen stays up until generation is started by command.
            Assert.True(CGameController.Instance.loadingScreen.gameObject.activeSelf);
            // pInfo gives the sizes first, then two block types, in the form the editor uses.
            commands.Run("call CWorld.SetGeneratorInfo " + pInfo);
            commands.Run("call CWorld.StartGenerate True");
            PlayUntilGenerated();
        }

        [Fact]
        public void EditorMapIsSavedUnderMapsAndLoadedBack()
        {
            GenerateMap("map1", "15,3,15 Stone Sand");
            // A y size of 3 gives levels 0 to 2, so the top block is at height 2.
            Assert.Equal(2, world.GetHighestBlockHeight(12, -12));
            // The map is written off the main thread.
            for (int i = 0; i < 100 && !File.Exists(Path.Combine(CStorage.mapFolderName, "map1", "world")); i++)
            {
                EngineHost.RunFrame();
            }

            GenerateMap("map2", "5,1,5 Grass Grass");
            // Loading map1 into map2's world must restore map1's blocks, with Sand on top.
            commands.Run("call CGameController.Instance.world.poiGenerator.LoadMap map1");
            Assert.Equal(EBlockType.Sand, world.GetHighestBlock(12, -12).type);
            Assert.Equal(0, EngineHost.ExceptionCount + EngineHost.ErrorCount);
        }

        [Fact]
        public void EditorMapIsNotStreamedOver()
        {
            GenerateMap("map1", "15,3,15 Stone Sand");
            // 300 frames would be ample for streaming to reach 25,25.
            EngineHost.RunFrames(300);
            // The point stays unloaded because the editor map turns the recycler off.
            Assert.Equal(-1, world.GetHighestBlockHeight(25, 25));
            Assert.False(CGameController.Instance.chunkRecycler.enabled);
        }

        [Fact]
        public void EditorPoiLoadsAPointOfInterestAndSavesOneThatLoadsBackInTheNextRun()
        {
            // The tower is read straight from storage to give the expected blocks.
            var tower = CStorage.LoadPoi("Tower");
            // The tower is loaded and saved as MyPoi; in the next run MyPoi loads as the tower.
            foreach (string poi in new[] { "Tower", "MyPoi" })
            {
                StartNewWorld(CCraftingDead.EGameMode.EditorPoi, "poi");
                world.poiGenerator.LoadPoi(poi);
                for (int i = 2; i < tower._k.Length; i++)
                {
                    // _k holds the positions and _v the entries whose t is the block type that
                    // must be placed there.
                    Assert.Equal(tower._v[i].t, world.GetBlock(tower._k[i], true).type);
                }
                commands.Run("call CGameController.Instance.world.poiGenerator.SavePoi MyPoi");
            }
            // The tower on plain ground: the ground at height 0 is left out, so the tower alone is saved.
            Assert.Equal(21 * tower._k.Length, new FileInfo(Path.Combine(dataDir, "Resources", "POIData", "MyPoi.bytes")).Length);
            Assert.Equal(0, EngineHost.ExceptionCount + EngineHost.ErrorCount);
        }

        private static bool RateShown()
        {
            // The popup counts as shown while its game object is active.
            return Online.Part<CRateMenuPopup>(CGameController.Instance.menuManager).gameObject.activeSelf;
        }

        [Fact]
        public void RatePopupOpensOnceARunWhenThePlayerComesBackToASavedWorld()
        {
            StartNewWorld();
            WaitForFirstSave();
            // Starting a new world does not show the popup.
            Assert.False(RateShown());
            Restart();
            // The first return to the saved world in a run shows it.
            Assert.True(RateShown());
            commands.Run("call CRateMenuPopup.ButtonLater");
            // Later closes the popup and must leave the game unpaused.
            Assert.False(CGameController.Instance.paused);

            // Back to the world once more in the same run.
            CCraftingDead.Instance.LoadGame("MyWorld");
            CCraftingDead.Instance.LoadGameScene();
            PlayUntilGenerated();
            // A second return in the same run must not show it again.
            Assert.False(RateShown());
        }
    }
}
