// Stand-in for GoogleMobileAds.Api.InterstitialAd (Google Mobile Ads SDK): a full-screen ad.
// LoadAd loads at the end of the frame; Show shows nothing and raises OnAdClosed at the end of the
// frame; after Show it is no longer loaded. Destroy drops its pending events.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class InterstitialAd
	{
		private readonly string adUnitId;
		private bool loaded;
		private bool destroyed;

		public InterstitialAd(string adUnitId)
		{
			this.adUnitId = adUnitId;
		}

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdClosed;

		public void LoadAd(AdRequest request)
		{
			MobileAdsStandIn.AtFrameEnd(() =>
			{
				if (destroyed)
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

		public void Show()
		{
			if (!loaded || destroyed)
			{
				Debug.LogWarning("InterstitialAd.Show: the interstitial is not loaded.");
				return;
			}
			loaded = false;
			MobileAdsStandIn.Shown.Add(adUnitId);
			MobileAdsStandIn.AtFrameEnd(() =>
			{
				if (!destroyed)
				{
					OnAdClosed?.Invoke(this, EventArgs.Empty);
				}
			});
		}

		public void Destroy()
		{
			destroyed = true;
			loaded = false;
		}
	}
}
