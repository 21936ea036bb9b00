// Stand-in for Facebook.Unity.FB (Facebook SDK for Unity), used only for start-up and app events:
// Init initializes at once and calls onInitComplete; the app events it is sent (ActivateApp) are
// kept in LoggedEvents. No sign-in, nothing is sent anywhere. Cleared on EngineHost.Resetting.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void HideUnityDelegate(bool isUnityShown);

	public static class FB
	{
		/// <summary>Names of the app events sent, in order (not part of the SDK: for the host and the tests).</summary>
		public static readonly List<string> LoggedEvents = new List<string>();

		static FB()
		{
			EngineHost.Resetting += () =>
			{
				IsInitialized = false;
				LoggedEvents.Clear();
			};
		}

		public static bool IsInitialized { get; private set; }

		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
		{
			IsInitialized = true;
			onInitComplete?.Invoke();
		}

		/// <summary>Logs the app-activation event that Facebook's install/usage statistics count.</summary>
		public static void ActivateApp()
		{
			if (!IsInitialized)
			{
				Debug.LogError("FB.ActivateApp: the Facebook SDK is not initialized.");
				return;
			}
			LoggedEvents.Add("fb_mobile_activate_app");
		}
	}
}
