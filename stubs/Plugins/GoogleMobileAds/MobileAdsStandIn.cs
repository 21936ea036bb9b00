// Not part of the Google Mobile Ads SDK: the stand-in's own control for the host and the tests.
// Ad events wait here until the end of the frame (EngineHost.FrameEnded), as the SDK reports
// loads and closes later. LoadsFail makes every load fail; Shown lists the ad unit ids of the
// ads shown. Cleared on EngineHost.Resetting.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public static class MobileAdsStandIn
	{
		/// <summary>When true, every load raises OnAdFailedToLoad ("No fill") instead of OnAdLoaded.</summary>
		public static bool LoadsFail;

		/// <summary>Ad unit ids of the interstitials, rewarded videos and banners shown, in order.</summary>
		public static readonly List<string> Shown = new List<string>();

		private static readonly List<Action> pending = new List<Action>();

		static MobileAdsStandIn()
		{
			EngineHost.FrameEnded += OnFrameEnded;
			EngineHost.Resetting += () =>
			{
				LoadsFail = false;
				Shown.Clear();
				pending.Clear();
			};
		}

		/// <summary>Runs pAction at the next end of a frame.</summary>
		internal static void AtFrameEnd(Action pAction)
		{
			pending.Add(pAction);
		}

		internal static AdFailedToLoadEventArgs NoFill()
		{
			return new AdFailedToLoadEventArgs { Message = "No fill" };
		}

		private static void OnFrameEnded()
		{
			// Events queued by these handlers wait for the next frame.
			Action[] due = pending.ToArray();
			pending.Clear();
			foreach (Action action in due)
			{
				try
				{
					action();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}
	}
}
