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
    }
}
