// Stand-in for GoogleMobileAds.Api.BannerView (Google Mobile Ads SDK): a banner at a pixel
// position. LoadAd loads at the end of the frame; Show records the banner in
// MobileAdsStandIn.Shown and Hide does nothing (nothing is drawn);
// Destroy drops its pending events.
using System;

namespace GoogleMobileAds.Api
{
	public class BannerView
	{
		private readonly string adUnitId;
		private bool destroyed;

		public BannerView(string adUnitId, AdSize adSize, int x, int y)
		{
			this.adUnitId = adUnitId;
		}

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdLeavingApplication;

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
					OnAdFailedToLoad?.Invoke(this, MobileAdsStandIn.NoFill());
					return;
				}
				OnAdLoaded?.Invoke(this, EventArgs.Empty);
			});
		}

		public void Show()
		{
			if (destroyed)
			{
				return;
			}
			MobileAdsStandIn.Shown.Add(adUnitId);
		}

		public void Hide()
		{
			// Nothing is drawn, so there is nothing to hide.
		}

		public void Destroy()
		{
			destroyed = true;
		}
	}
}
