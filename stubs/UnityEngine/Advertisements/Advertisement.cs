// Stand-in for UnityEngine.Advertisements.Advertisement (Unity Ads): an ad network that shows no
// ads. Initialize makes it initialized at once and ready from the next frame; Show shows "an ad"
// that closes at the end of the frame it was shown in. Cleared on EngineHost.Resetting.
namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		private static bool initialized;
		private static bool ready;
		private static bool showing;

		static Advertisement()
		{
			EngineHost.FrameEnded += OnFrameEnded;
			EngineHost.Resetting += () =>
			{
				initialized = false;
				ready = false;
				showing = false;
			};
		}

		public static bool isSupported
		{
			get { return true; }
		}

		public static bool isInitialized
		{
			get { return initialized; }
		}

		public static bool isShowing
		{
			get { return showing; }
		}

		public static void Initialize(string gameId, bool testMode)
		{
			initialized = true;
		}

		/// <summary>True from the frame after Initialize, except while an ad shows.</summary>
		public static bool IsReady()
		{
			return ready && !showing;
		}

		/// <summary>Shows an ad when one is ready; otherwise logs an error, as Unity Ads does.</summary>
		public static void Show()
		{
			if (!IsReady())
			{
				Debug.LogError("Advertisement.Show: no ad is ready.");
				return;
			}
			showing = true;
		}

		private static void OnFrameEnded()
		{
			// An ad shown in this frame closes now; one initialized in this frame is ready next frame.
			showing = false;
			ready = initialized;
		}
	}
}
