using System.Linq;
using SolvoTix;
using CraftingDeadHost;
using UnityEngine;
using Xunit;

namespace CraftingDead.Tests
{
    /// <summary>
    /// NPCs in a small survival world (two chunks' render distance) whose clock stands still by day;
    /// most tests put the player and the NPCs on a stone floor high above the ground.
    /// </summary>
    public class NpcTests : EngineTest
    {
        private const int FloorY = 46;

        private static CNpcManager npcManager
        {
            get { return CGameController.Instance.npcManager; }
        }

        private static CPlayerManager player
        {
            get { return CGameController.Instance.playerManager; }
        }

        /// <summary>
        /// Starts a new world as StartNewWorld does, with the settings asked for before its scene loads; pNpcs
        /// false: the world places no NPCs of its own.
        /// </summary>
        private void StartWorld(bool pNpcs, int pDay = 1, bool pGenerate = true)
        {
            Game.Start(dataDir);
            CCraftingDead.Instance.settings.RenderDistance = 20;
            CConfigDebug.Instance.noGenerateEnemies = !pNpcs;
            CConfigDebug.Instance.dayNight.enabled = true;
            CConfigDebug.Instance.dayNight.nonstopDay = true;
            CConfigDebug.Instance.dayNight.dayCount = pDay;
            CCraftingDead.Instance.SetNewGame(CCraftingDead.EGameMode.SurvivalMode, "MyWorld");
            CCraftingDead.Instance.LoadGameScene();
            if (pGenerate)
            {
                PlayUntilGenerated();
            }
        }

        /// <summary>
        /// A world without NPCs of its own and a 17 x 17 stone floor at FloorY, the player standing on it at x, z.
        /// </summary>
        private void StartOnFloor(float x = 0, float z = 0)
        {
            StartWorld(false);
            for (int i = -8; i <= 8; i++)
            {
                for (int j = -8; j <= 8; j++)
                {
                    world.CreateBlock(EBlockType.Stone, i, FloorY, j, SDirectionInfo.defaultDirection, ESource.PlayerOrNPC);
                }
            }
            player.transform.position = new Vector3(x, FloorY + 0.5f, z);
            Settle();
        }

        /// <summary>
        /// Runs frames until the chunks that changed have their new meshes and colliders.
        /// </summary>
        private static void Settle()
        {
            for (int i = 0; i < 100 && world.chunksToUpdate.Count > 0; i++)
            {
                EngineHost.RunFrame();
            }
        }

        /// <summary>
        /// A wall of pHeight blocks on the floor along x from x0 to x1 at z.
        /// </summary>
        private static void Wall(EBlockType pType, int x0, int x1, int z, int pHeight)
        {
            for (int x = x0; x <= x1; x++)
            {
                for (int y = 1; y <= pHeight; y++)
                {
                    world.CreateBlock(pType, x, FloorY + y, z, SDirectionInfo.defaultDirection, ESource.PlayerOrNPC);
                }
            }
        }

        /// <summary>
        /// An NPC of pType standing on the floor at x, z and facing pLookAt, as the manager places one whatever the
        /// debug switch says.
        /// </summary>
        private static T Spawn<T>(ENpcType pType, float x, float z, Vector3 pLookAt) where T : CNpcBase
        {
            var npc = (T)npcManager.GenerateNPC(pType, new Vector3(x, FloorY + 0.5f, z), false, false, false, true);
            npc.SetLookingDirection(pLookAt);
            return npc;
        }

        private static DamageInfo PlayerHit(int pDamage, EWeaponType pWeapon)
        {
            return new DamageInfo(pDamage, pWeapon, 0.2f, new DamageSource(player.transform, player));
        }

        /// <summary>
        /// Nightfall or dawn as the day controller brings them (dawn counts a new day first).
        /// </summary>
        private static void SetDay(bool pDay)
        {
            var day = CGameController.Instance.dayController;
            day.Init(day.seconds, pDay, pDay ? day.dayCount + 1 : day.dayCount, day.plannedActions);
            if (pDay)
            {
                npcManager.OnDayStart();
            }
            else
            {
                npcManager.OnNightStart();
            }
        }

        private static bool Seen(CNpcBase pNpc)
        {
            return npcManager.GetNpcsByType<CNpcBase>(false).Contains(pNpc);
        }

        [Fact]
        public void ChunksPlaceNpcsOfTheirBiomeAndTheSpawningLoopAddsMoreUpToTheCapWhileNpcsWaitForTheirChunk()
        {
            StartWorld(true, 1, false);
            CConfigDebug.Instance.biome = EBiomeType.Tundra;
            EngineHost.RunFrame();
            Parts.Set(npcManager, "spawningTimer", 0.2f);
            PlayUntilGenerated();
            var placed = npcManager.GetNpcsByType<CNpcBase>(false).ToList();
            Assert.NotEmpty(placed);
            // The tundra's animals are chickens: no bees.
            Assert.DoesNotContain(placed, npc => npc.typeOfNpc == ENpcType.Bee);

            // One in a chunk not shown yet waits for it, inactive, and comes with it.
            var waiting = npcManager.GenerateNPC(ENpcType.Chicken, new Vector3(45, 60, 5), false, false, false, true);
            Assert.False(waiting.gameObject.activeSelf);
            player.transform.position = new Vector3(25, 60, 5);
            for (int i = 0; i < 300 && !waiting.gameObject.activeSelf; i++)
            {
                EngineHost.RunFrame();
            }
            Assert.True(waiting.gameObject.activeSelf);

            int cap = (int)System.Math.Round(0.7f * CGameController.Instance.levelGenerator.totalChunksCount);
            for (int i = 0; i < 60 && npcManager.GetNpcsByType<CNpcBase>(false).Count() < cap; i++)
            {
                EngineHost.RunSeconds(0.5f);
            }
            Assert.Equal(cap, npcManager.GetNpcsByType<CNpcBase>(false).Count());
            // One may leave the world meanwhile (the loop makes up for it): never one past the cap.
            for (int i = 0; i < 30; i++)
            {
                EngineHost.RunFrame();
                Assert.True(npcManager.GetNpcsByType<CNpcBase>(false).Count() <= cap);
            }
            var all = npcManager.GetNpcsByType<CNpcBase>(false).ToList();
            Assert.DoesNotContain(all, npc => npc.typeOfNpc == ENpcType.Bee);
            Assert.Equal(0, EngineHost.ExceptionCount + EngineHost.ErrorCount);
        }

        [Fact]
        public void EnemiesAndAnimalsWalkRunAndTurnAwayFromTheBlocksInTheirWay()
        {
            StartOnFloor(-7, -7);
            Wall(EBlockType.Stone, 2, 8, 5, 3);
            Wall(EBlockType.Stone, -6, 0, 5, 2);
            Settle();
            var zombie = Spawn<CEnemyNpc>(ENpcType.Zombie, 5, 1, new Vector3(5, 0, 9));
            var chicken = Spawn<CChicken>(ENpcType.Chicken, -3, 1, new Vector3(-3, 0, 9));
            // Their turns are random draws, and how many draws the world's start took depends on how many frames
            // its generation thread took: the walk draws from a fixed seed.
            Random.InitState(12345);
            zombie.SetMovingState(EMovingState.Walking);
            chicken.SetMovingState(EMovingState.Running);

            var npcs = new CNpcBase[] { zombie, chicken };
            var deepest = new float[2];
            var turned = new bool[2];
            for (int i = 0; i < 60; i++)
            {
                EngineHost.RunSeconds(0.1f);
                for (int j = 0; j < 2; j++)
                {
                    if (!turned[j])
                    {
                        deepest[j] = Mathf.Max(deepest[j], npcs[j].transform.position.z + npcs[j].mainCollider.size.z / 2);
                    }
                    turned[j] |= npcs[j].transform.forward.z < 0.5f;
                }
            }
            // Both came up to the wall, went not into it, and turned from it. Where they go after the turn is a random
            // draw, and the weather's draws by the machine's clock come between: a chicken may then run through the
            // walls' gap or round their end.
            Assert.All(deepest, z => Assert.InRange(z, 3.5f, 4.5f));
            Assert.All(turned, Assert.True);
            Assert.Equal(0, EngineHost.ExceptionCount + EngineHost.ErrorCount);
        }

        [Fact]
        public void BeeClimbingPastItsHeightLimitFliesOnDownwards()
        {
            StartOnFloor(-7, -7);
            var bee = (CBee)npcManager.GenerateNPC(ENpcType.Bee, new Vector3(0, FloorY + 4f, -4), false, false, false, true);
            bee.SetLookingDirection(new Vector3(0, FloorY + 5f, -2));
            bee.SetMovingState(EMovingState.Walking);

            float highest = 0;
            for (int i = 0; i < 20; i++)
            {
                EngineHost.RunSeconds(0.1f);
                highest = Mathf.Max(highest, bee.GetHeight());
            }
            // Its height counts whole blocks down to the ground: it turns at the first above 4.
            Assert.InRange(highest, 4.5f, 5.5f);
            Assert.True(bee.velocity.y < 0);
            Assert.True(bee.transform.position.z > -2f);
        }

        [Fact]
        public void NpcOnTheEdgeOfAChunkGoesWithTheChunk()
        {
            StartOnFloor();
            var chicken = Spawn<CChicken>(ENpcType.Chicken, 5, 0, new Vector3(5, 0, 9));
            player.transform.position = new Vector3(100, 60, 0);
            for (int i = 0; i < 300 && Seen(chicken) && chicken.transform.position.y > FloorY; i++)
            {
                EngineHost.RunFrame();
            }
            // It went with its chunk, not through the world when the chunk went.
            Assert.False(Seen(chicken));
        }

        [Fact]
        public void BeeMadeWhereItsColumnIsLoadedStaysActive()
        {
            StartWorld(false);
            // Far from the start, where its chunk indices taken for block coordinates are no loaded column.
            player.transform.position = new Vector3(300, 60, 0);
            for (int i = 0; i < 300 && world.GetHighestBlockHeight(312, 0) < 0; i++)
            {
                EngineHost.RunFrame();
            }
            var bee = npcManager.GenerateNPC(ENpcType.Bee, new Vector3(312, world.GetHighestBlockHeight(312, 0) + 2, 0), false, false, false, true);
            EngineHost.RunSeconds(1f);
            Assert.True(bee.gameObject.activeSelf);
            Assert.True(Seen(bee));
        }

        [Fact]
        public void ZombieFollowsThePlayerItSeesBreaksTheBlockInItsWayAndHitsHimThroughHisArmor()
        {
            StartOnFloor(0, -6);
            Wall(EBlockType.Hive, -2, 2, 0, 2);
            Settle();
            player.UpdateArmor(50);
            var zombie = Spawn<CEnemyNpc>(ENpcType.Zombie, 0, 3, player.transform.position);

            for (int i = 0; i < 150 && player.damageHandler.Health == 100; i++)
            {
                EngineHost.RunSeconds(0.2f);
            }
            // Through the wall it broke: 10 to the player, of which 50 armor blocks 50/125.
            Assert.Equal(94, player.damageHandler.Health);
            Assert.True(world.GetBlock(new CPosition3(0, FloorY + 1, 0)) == null || world.GetBlock(new CPosition3(0, FloorY + 2, 0)) == null);
            Assert.Equal(EMovingState.Attacking, zombie.movingState);
            Assert.Equal(0, EngineHost.ExceptionCount + EngineHost.ErrorCount);
        }

        [Fact]
        public void ZombieDoesNotSeeThePlayerBehindItByDay()
        {
            StartOnFloor();
            var zombie = Spawn<CEnemyNpc>(ENpcType.Zombie, 0, 1.2f, new Vector3(0, 0, 9));

            EngineHost.RunSeconds(2f);
            Assert.NotEqual(EMovingState.Attacking, zombie.movingState);
            Assert.NotEqual(EMovingState.Following, zombie.movingState);
            Assert.Equal(100, player.damageHandler.Health);
        }

        [Fact]
        public void SkeletonShootsArrowsThatHurtThePlayer()
        {
            StartOnFloor(0, -4);
            // The player's bow gives the arrows their speed.
            Parts.Set(CGameController.Instance.handItemController, "arrowForce", 30);
            var skeleton = Spawn<CShootingEnemy>(ENpcType.Skeleton, 0, 4, player.transform.position);

            for (int i = 0; i < 50 && player.damageHandler.Health == 100; i++)
            {
                EngineHost.RunSeconds(0.2f);
            }
            // A stone arrow's 5.
            Assert.Equal(95, player.damageHandler.Health);
            Assert.Equal(EMovingState.Attacking, skeleton.movingState);
            Assert.Equal(0, EngineHost.ExceptionCount + EngineHost.ErrorCount);
        }

        [Fact]
        public void SkeletonStandsStillWhileItShootsAndHitsThePlayerAtPointBlank()
        {
            StartOnFloor(0, -4);
            Parts.Set(CGameController.Instance.handItemController, "arrowForce", 30);
            var skeleton = Spawn<CShootingEnemy>(ENpcType.Skeleton, 0, -1, player.transform.position);
            for (int i = 0; i < 50 && skeleton.movingState != EMovingState.Attacking; i++)
            {
                EngineHost.RunFrame();
            }
            Vector3 stand = skeleton.transform.position;

            for (int i = 0; i < 50 && player.damageHandler.Health == 100; i++)
            {
                EngineHost.RunSeconds(0.2f);
            }
            Assert.Equal(95, player.damageHandler.Health);
            Assert.True(Vector3.Distance(stand, skeleton.transform.position) < 0.01f);
        }

        [Fact]
        public void ChickenFleesWhenHitEatsGrassThatGrowsBackAndLaysAnEggAtDawn()
        {
            StartOnFloor();
            var grass = new CPosition3(3, FloorY, 3);
            world.GetBlock(grass).Remove(ESource.PlayerOrNPC);
            world.CreateBlock(EBlockType.Grass, grass, SDirectionInfo.defaultDirection, ESource.PlayerOrNPC);
            Settle();
            var chicken = Spawn<CChicken>(ENpcType.Chicken, 2, 2, new Vector3(0, 0, 9));
            EngineHost.RunFrames(2);

            chicken.GetDamage(PlayerHit(1, EWeaponType.Hand));
            EngineHost.RunSeconds(1f);
            Assert.Equal(EMovingState.Running, chicken.movingState);
            Assert.True(chicken.transform.position.x > 2.5f && chicken.transform.position.z > 2.5f);

            EngineHost.RunSeconds(5f);
            chicken.transform.position = new Vector3(3, FloorY + 0.5f, 3);
            EngineHost.RunFrames(2);
            // Its eating, as its random decisions start and end it.
            chicken.SetMovingState(EMovingState.Standing);
            chicken.gameObject.SendMessage("Eat", SendMessageOptions.RequireReceiver);
            Assert.Equal(EMovingState.Eating, chicken.movingState);
            chicken.gameObject.SendMessage("CompleteEat", SendMessageOptions.RequireReceiver);
            Assert.Equal(EBlockType.Soil, world.GetBlock(grass).type);
            EngineHost.RunSeconds(10.5f);
            Assert.Equal(EBlockType.Grass, world.GetBlock(grass).blockData.type);

            for (int i = 0; i < 10 && world.GetBlock(new CPosition3(3, FloorY + 1, 3)) == null; i++)
            {
                SetDay(false);
                SetDay(true);
            }
            Assert.Equal(EBlockType.Egg, world.GetBlock(new CPosition3(3, FloorY + 1, 3)).type);
            Assert.Equal(0, EngineHost.ExceptionCount + EngineHost.ErrorCount);
        }

        [Fact]
        public void WeaponsArrowsAndSpikesHurtNpcsAndTheDeadGiveRewardsOnceThenGoBackToThePool()
        {
            StartOnFloor(0, -6);
            Parts.Set(CGameController.Instance.handItemController, "arrowForce", 30);
            world.CreateBlock(EBlockType.DiaSpikes, 5, FloorY + 1, 5, SDirectionInfo.defaultDirection, ESource.PlayerOrNPC);
            Settle();
            var spiked = (CEnemyNpc)npcManager.GenerateNPC(ENpcType.Zombie, new Vector3(5, FloorY + 2f, 5), false, false, false, true);
            var zombie = Spawn<CEnemyNpc>(ENpcType.Zombie, 0, -2, new Vector3(0, 0, 9));

            // A sword's 20 less 10 armor (of 125); a stone arrow's 5 less the same.
            zombie.GetDamage(PlayerHit(20, EWeaponType.Sword));
            Assert.Equal(2, zombie.damageHandler.Health);
            EngineHost.RunSeconds(1f);
            Assert.True(spiked.damageHandler.Health < 20);
            var from = player.transform.position + Vector3.up;
            CGameController.Instance.handItemController.ShootArrow(player.transform, from, Quaternion.LookRotation(zombie.centerPosition - from));
            EngineHost.RunSeconds(1f);
            Assert.True(zombie.dead);
            Assert.Equal(EMovingState.Dead, zombie.movingState);
            Assert.Equal(1, player.GetAmountItem(EBlockType.Grain));

            zombie.GetDamage(PlayerHit(20, EWeaponType.Sword));
            Assert.Equal(1, player.GetAmountItem(EBlockType.Grain));
            EngineHost.RunSeconds(4.5f);
            Assert.False(zombie.gameObject.activeSelf);
            Assert.False(Seen(zombie));
            Assert.Equal(0, EngineHost.ExceptionCount + EngineHost.ErrorCount);
        }

        [Fact]
        public void NightfallSendsTheDaysWaveAtThePlayerAndDawnTurnsItAwayAndRemovesIdleEnemies()
        {
            StartWorld(false, 5);
            CConfigDebug.Instance.noGenerateEnemies = false;
            Vector3 home = player.transform.position;

            SetDay(false);
            var wave = npcManager.GetNpcsByType<CEnemyNpc>(false).ToList();
            Assert.Equal(3, wave.Count);
            foreach (var enemy in wave)
            {
                Assert.InRange(CVector3.Distance2D(enemy.transform.position, home), 14f, 21f);
            }
            EngineHost.RunSeconds(1f);
            Assert.All(wave, enemy => Assert.Equal(EMovingState.Following, enemy.movingState));

            // Idle enemies at 6, 9, 12 and 15 from the player: dawn takes as many as the wave had, farthest first.
            var idle = new[] { 6, 9, 12, 15 }.Select(d => npcManager.GenerateNPC(ENpcType.Zombie,
                new Vector3(home.x + d, world.GetHighestBlockHeight((int)home.x + d, (int)home.z) + 1, home.z), false, true, true, true)).ToList();
            SetDay(true);
            foreach (var enemy in wave)
            {
                Assert.Equal(EMovingState.Walking, enemy.movingState);
                Assert.True(Vector3.Dot(enemy.transform.forward, home - enemy.transform.position) < 0);
            }
            Assert.True(Seen(idle[0]));
            Assert.DoesNotContain(idle.Skip(1), Seen);
            Assert.Equal(0, EngineHost.ExceptionCount + EngineHost.ErrorCount);
        }

        [Fact]
        public void WaveWhoseRingLiesOutsideTheLoadedWorldIsGivenUp()
        {
            StartWorld(false, 5);
            CConfigDebug.Instance.noGenerateEnemies = false;
            player.transform.position = new Vector3(500, 40, 500);

            SetDay(false);
            Assert.Empty(npcManager.GetNpcsByType<CEnemyNpc>(false));
        }

        [Fact]
        public void LivingNpcsAreSavedWithTheWorldAndLoadedBackAsTheyWere()
        {
            StartWorld(true);
            var npcs = npcManager.GetNpcsByType<CNpcBase>(false).ToList();
            npcs[0].GetDamage(PlayerHit(100, EWeaponType.Sword));
            npcs[1].GetDamage(PlayerHit(5, EWeaponType.Sword));
            EngineHost.RunSeconds(1f);
            var living = npcs.Skip(1).Select(npc => npc.Save()).ToList();

            CCraftingDead.Instance.storage.SaveGame(false, false);
            CCraftingDead.Instance.LoadGame("MyWorld");
            CCraftingDead.Instance.LoadGameScene();
            PlayUntilGenerated();
            var loaded = npcManager.GetNpcsByType<CNpcBase>(false).Select(npc => npc.Save()).ToList();
            Assert.Equal(living.Count, loaded.Count);
            foreach (var npc in living)
            {
                Assert.Contains(loaded, other => other.type == npc.type && other.health == npc.health && other.state == npc.state
                    && Vector3.Distance(other.position, npc.position) < 0.1f);
            }
            // A chicken loaded eating finishes with nothing eaten.
            var eating = npcManager.GetNpcsByType<CChicken>(false).First(npc => npc.movingState == EMovingState.Eating);
            eating.gameObject.SendMessage("CompleteEat", SendMessageOptions.RequireReceiver);
            Assert.Equal(0, EngineHost.ExceptionCount + EngineHost.ErrorCount);
        }
    }
}
