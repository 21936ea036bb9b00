// Stand-in for GoogleMobileAds.Api.RewardBasedVideoAd (Google Mobile Ads SDK): the one rewarded
// video. LoadAd loads at the end of the frame; Show plays nothing and at the end of the frame
// raises OnAdRewarded then OnAdClosed; after Show it is no longer loaded. A new instance after
// EngineHost.Resetting.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class RewardBasedVideoAd
	{
		private static RewardBasedVideoAd instance;

		private bool loaded;
		private string adUnitId;

		static RewardBasedVideoAd()
		{
			EngineHost.Resetting += () => instance = null;
		}

		private RewardBasedVideoAd()
		{
		}

		public static RewardBasedVideoAd Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new RewardBasedVideoAd();
				}
				return instance;
			}
		}

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<Reward> OnAdRewarded;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<EventArgs> OnAdLeavingApplication;

		public void LoadAd(AdRequest request, string adUnitId)
		{
			this.adUnitId = adUnitId;
			MobileAdsStandIn.AtFrameEnd(() =>
			{
				if (instance != this)
				{
					return;
				}
				if (MobileAdsStandIn.LoadsFail)
				{
					loaded = false;
					OnAdFailedToLoad?.Invoke(this, MobileAdsStandIn.NoFill());
					return;
				}
				loaded = true;
				OnAdLoaded?.Invoke(this, EventArgs.Empty);
			});
		}

		public bool IsLoaded()
		{
			return loaded;
		}

		public void Show()
		{
			if (!loaded)
			{
				Debug.LogWarning("RewardBasedVideoAd.Show: no video is loaded.");
				return;
			}
			loaded = false;
			MobileAdsStandIn.Shown.Add(adUnitId);
			MobileAdsStandIn.AtFrameEnd(() =>
			{
				if (instance != this)
				{
					return;
				}
				OnAdRewarded?.Invoke(this, new Reward());
				OnAdClosed?.Invoke(this, EventArgs.Empty);
			});
		}
	}
}
