using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace CraftingDead.Tests
{
    public class WorldTests : EngineTest
    {
        private static CWorld world
        {
            get { return CGameController.Instance.world; }
        }

        private static Transform player
        {
            get { return CGameController.Instance.playerTransform; }
        }

        [Fact]
        public void StartBringsUpTheGameFromItsPrefab()
        {
            CraftingDeadHost.Game.Start(dataDir);

            var game = CCraftingDead.Instance;
            Assert.Equal("#CCraftingDead", game.name);
            Assert.NotNull(game.adController);
            Assert.NotNull(game.inAppBilling);
            Assert.NotNull(game.threadManager);
            Assert.NotNull(game.soundManager);
            Assert.NotNull(game.storage);
            Assert.Equal(0, EngineHost.ExceptionCount + EngineHost.ErrorCount);
        }

        [Fact]
        public void NewWorldIsGeneratedAroundThePlayerStandingOnTheGround()
        {
            StartNewWorld();

            Vector3 feet = player.position;
            Assert.NotNull(world.GetBlock(new CPosition3((int)feet.x, (int)feet.y - 1, (int)feet.z)));
            Assert.Null(world.GetBlock(new CPosition3((int)feet.x, (int)feet.y, (int)feet.z)));
            Assert.True(world.currentChunks.Count > 9);
            Assert.True(CGameController.Instance.chunkRecycler.enabled);
            Assert.True(File.Exists(Path.Combine(CStorage.saveFolderName, "MyWorld", "ok")));
            Assert.Equal(0, EngineHost.ExceptionCount + EngineHost.ErrorCount);
        }

        /// <summary>
        /// The block types of the column at x, z, bottom up to its highest block.
        /// </summary>
        private static string Column(int x, int z)
        {
            return string.Join(",", Enumerable.Range(0, world.GetHighestBlockHeight(x, z) + 1)
                .Select(y => world.GetBlock(new CPosition3(x, y, z), true)?.type.ToString()));
        }

        private static void Goto(int x, int z)
        {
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
            Assert.Equal(-1, world.GetHighestBlockHeight(3, 3));
            Assert.True(File.Exists(Path.Combine(CStorage.saveFolderName, "MyWorld", "chunk_0,0,0")));

            Goto(0, 0);
            Assert.Equal(home, Column(3, 3));
            Assert.Equal(0, EngineHost.ExceptionCount + EngineHost.ErrorCount);
        }
    }
}
