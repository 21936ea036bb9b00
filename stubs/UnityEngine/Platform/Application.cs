// Stand-in for UnityEngine.Application, RuntimePlatform and NetworkReachability (Unity engine):
// the data folders, platform and network state come from host settings (EngineHost.SetDataPath,
// EngineHost.Platform, EngineHost.InternetReachability); OpenURL only logs the address.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		LinuxEditor = 16
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaCarrierDataNetwork = 1,
		ReachableViaLocalAreaNetwork = 2
	}

	public static class Application
	{
		internal static string dataFolder;

		/// <summary>Folder used until the host sets one: a folder under the system temp folder.</summary>
		internal static string DefaultDataFolder
		{
			get { return Path.Combine(Path.GetTempPath(), "UnityStandIn"); }
		}

		/// <summary>Writable folder for saves and prefs (EngineHost.SetDataPath).</summary>
		public static string persistentDataPath
		{
			get { return DataFolder; }
		}

		/// <summary>The game's data folder; the same folder as persistentDataPath here.</summary>
		public static string dataPath
		{
			get { return DataFolder; }
		}

		public static RuntimePlatform platform
		{
			get { return EngineHost.Platform; }
		}

		public static NetworkReachability internetReachability
		{
			get { return EngineHost.InternetReachability; }
		}

		/// <summary>Opens nothing: logs "OpenURL: url".</summary>
		/// <summary>The application's bundle identifier (Unity's default for a new project).</summary>
		public static string identifier = "com.DefaultCompany.CraftingDead";

		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL: " + url);
		}

		private static string DataFolder
		{
			get
			{
				string folder = dataFolder;
				if (folder == null)
				{
					folder = DefaultDataFolder;
					Directory.CreateDirectory(folder);
					dataFolder = folder;
				}
				return folder;
			}
		}
	}
}
