// Stand-in for UnityEngine.SceneManagement.SceneManager (Unity engine): LoadScene loads a scene
// that the host registered (EngineHost.RegisterScene) at the start of the next frame, as Unity
// does: everything not DontDestroyOnLoad is destroyed, then the scene is built.
namespace UnityEngine.SceneManagement
{
	public class SceneManager
	{
		/// <summary>The scene loaded last ("" before the first load).</summary>
		public static Scene GetActiveScene()
		{
			return new Scene(EngineHost.activeSceneName);
		}

		public static void LoadScene(string sceneName)
		{
			if (sceneName == null || !EngineHost.IsSceneRegistered(sceneName))
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.\n"
					+ "To add a scene to the build settings use the menu File->Build Settings...");
				return;
			}
			EngineHost.RequestSceneLoad(sceneName);
		}
	}
}
