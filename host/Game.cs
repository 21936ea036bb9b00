// Registers the game's scenes and prefabs with the stand-in engine and loads the first scene, as the Unity player does.
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CraftingDeadHost
{
    public static class Game
    {
        public const string FirstScene = "MainMenu";

        /// <summary>
        /// Resets the engine, points the data folder at pDataDir, registers the scenes and loads the first one.
        /// </summary>
        public static void Start(string pDataDir)
        {
            EngineHost.Reset();
            EngineHost.SetDataPath(pDataDir);
            Scenes.Register();
            if (EngineHost.IsSceneRegistered(FirstScene))
            {
                SceneManager.LoadScene(FirstScene);
            }
            else
            {
                System.Console.WriteLine("scene " + FirstScene + " is not registered");
            }
            EngineHost.RunFrame();
        }

        public static void Quit()
        {
            EngineHost.Quit();
        }
    }
}
