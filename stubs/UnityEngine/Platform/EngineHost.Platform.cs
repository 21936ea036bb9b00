// Stand-in for the Unity player's device settings: not part of Unity's API. The host and the tests
// set the data folder, the screen size, the platform and the network state here. These settings
// survive EngineHost.Reset (set them again if a test needs others).
using System.IO;

namespace UnityEngine
{
	public static partial class EngineHost
	{
		/// <summary>Application.platform; LinuxPlayer by default.</summary>
		public static RuntimePlatform Platform = RuntimePlatform.LinuxPlayer;

		/// <summary>Application.internetReachability; reachable by default (the promo server is local).</summary>
		public static NetworkReachability InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

		/// <summary>Sets Application.persistentDataPath and dataPath to folder (created if missing); null restores the default temp folder. PlayerPrefs then read that folder's file.</summary>
		public static void SetDataPath(string folder)
		{
			if (folder == null)
			{
				Application.dataFolder = null;
				return;
			}
			string full = Path.GetFullPath(folder);
			Directory.CreateDirectory(full);
			Application.dataFolder = full;
		}

		/// <summary>Sets Screen.width and Screen.height in pixels (1280x720 by default).</summary>
		public static void SetScreen(int width, int height)
		{
			Screen.screenWidth = width;
			Screen.screenHeight = height;
		}
	}
}
