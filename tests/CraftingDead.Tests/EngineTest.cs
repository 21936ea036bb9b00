using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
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

        public void Dispose()
        {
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
