using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CraftingDead.Tests
{
    /// <summary>
    /// Each test starts from a reset engine and its own data folder; the engine is one global world.
    /// </summary>
    public abstract class EngineTest : IDisposable
    {
        protected readonly string dataDir;

        protected static CWorld world
        {
            get { return CGameController.Instance.world; }
        }

        protected EngineTest()
        {
            dataDir = Path.Combine(Path.GetTempPath(), "CraftingDeadTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dataDir);
            EngineHost.Reset();
            EngineHost.SetDataPath(dataDir);
            CraftingDeadHost.Scenes.Register();
        }

        /// <summary>
        /// Loads a scene made of one object with the component T and returns that component.
        /// </summary>
        protected static T LoadSceneWith<T>(string pScene) where T : Component
        {
            EngineHost.RegisterScene(pScene, () => new GameObject(typeof(T).Name).AddComponent<T>());
            SceneManager.LoadScene(pScene);
            EngineHost.RunFrame();
            return UnityEngine.Object.FindObjectOfType<T>();
        }

        /// <summary>
        /// Starts the game as the host does, then plays a new world of pMode until it is generated.
        /// </summary>
        protected void StartNewWorld(CCraftingDead.EGameMode pMode = CCraftingDead.EGameMode.SurvivalMode, string pWorld = "MyWorld")
        {
            StartGame(pMode, pWorld);
            PlayUntilGenerated();
        }

        /// <summary>
        /// Starts the game as the host does and loads the game scene for a new world of pMode.
        /// </summary>
        protected void StartGame(CCraftingDead.EGameMode pMode, string pWorld)
        {
            CraftingDeadHost.Game.Start(dataDir);
            CCraftingDead.Instance.SetNewGame(pMode, pWorld);
            CCraftingDead.Instance.LoadGameScene();
        }

        /// <summary>
        /// StartNewWorld (survival) with the debug switches that pDebug sets (as the CConfigDebug asset holds
        /// them) before the game comes up in the engine the constructor has reset.
        /// </summary>
        protected static void StartNewWorld(Action<CConfigDebug> pDebug)
        {
            pDebug(CConfigDebug.Instance);
            SceneManager.LoadScene(CraftingDeadHost.Game.FirstScene);
            EngineHost.RunFrame();
            CCraftingDead.Instance.SetNewGame(CCraftingDead.EGameMode.SurvivalMode, "MyWorld");
            CCraftingDead.Instance.LoadGameScene();
            PlayUntilGenerated();
        }

        /// <summary>
        /// Runs frames until the game scene's world is generated and its loading screen is gone.
        /// </summary>
        protected static void PlayUntilGenerated()
        {
            ReloadBlockModels();
            EngineHost.RunFrame();
            for (int i = 0; i < 2000 && CGameController.Instance.loadingScreen.gameObject.activeSelf; i++)
            {
                EngineHost.RunFrame();
            }
            Assert.False(CGameController.Instance.loadingScreen.gameObject.activeSelf);
        }

        /// <summary>
        /// The block table is static: its object blocks keep the models of the engine that first
        /// loaded them, which the engine reset between tests destroyed. They are loaded again, as
        /// a new process would.
        /// </summary>
        protected static void ReloadBlockModels()
        {
            const BindingFlags fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            var blocks = (IDictionary<EBlockType, CBlockDataBase>)typeof(CConfigBlocks).GetField("blocks", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            foreach (var data in blocks.Values.OfType<CObjectBlockData>())
            {
                for (var type = data.GetType(); type != typeof(CBlockDataBase); type = type.BaseType)
                {
                    foreach (var field in type.GetFields(fields).Where(f => typeof(Object).IsAssignableFrom(f.FieldType)))
                    {
                        var stale = (Object)field.GetValue(data);
                        if (!ReferenceEquals(stale, null) && stale == null)
                        {
                            var model = Resources.Load<GameObject>("Prefabs/" + (stale is Component part ? part.gameObject : stale).name);
                            field.SetValue(data, stale is GameObject ? (object)model : model.GetComponent(stale.GetType()));
                        }
                    }
                }
            }
        }

        public void Dispose()
        {
            // The game quits as the player's does, so its worker ends the saves it has queued: left running, they
            // wrote into the folder deleted below and logged their errors in the next test.
            EngineHost.Quit();
            EngineHost.Reset();
            try
            {
                Directory.Delete(dataDir, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
