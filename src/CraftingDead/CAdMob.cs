/*
 * Wraps the Google Mobile Ads SDK for an interstitial, a rewarded video and a banner. SDK events
 * only flip private flags for loaded, showing and rewarded. Callers either read those flags or run
 * coroutines that yield each frame until one clears. Interstitials are shown by a coroutine hosted
 * on the game's ad controller: it waits for the load, shows the ad, waits for the close, then
 * preloads the next ad. Banner load and close events reach the HUD on the main thread.
 */
using UnityEngine;
using System.Collections;
using GoogleMobileAds.Api;
using System;
using SolvoTix;

namespace CraftingDead {

    public class CAdMob : IInterstitialService, IBannerService {

		private const string bannerAdUnitId = "YOUR_ADMOB_BANNER_AD_UNIT_ID";
        private const string interstitialAdUnitId = "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID";
        private const string rewardedVideoAdUnitId = "YOUR_ADMOB_REWARDED_VIDEO_AD_UNIT_ID";

        private RewardBasedVideoAd rewardBasedVideo;
        private BannerView banner;
        private InterstitialAd interstitial;

        private bool isInterstitialLoaded;
		private bool isRewardVideoLoaded;

		private readonly AdSize adMobBannerSize;
        private readonly float dpi;
        private bool isRewardBasedVideoSet;

        public CAdMob() {
            // The dpi must be set before CalculateAdSize divides by it. The clamp turns a reported
            // dpi of 0 into 25, so no division here or in BannerSizePx is by zero.
            dpi = Mathf.Clamp(Screen.dpi, 25f, 1000f);
            giveReward = false;
            isRewardBasedVideoSet = false;
            isShowingRewardedVideo = false;
            isShowingAd = false;
            isShowingBanner = false;
            isInterstitialLoaded = false;
            isRewardVideoLoaded = false;
            adMobBannerSize = CalculateAdSize();
        }

        #region Interface

        public bool isLoaded {
            get { return isInterstitialLoaded; }
        }

        public bool isLoadedRewardedVideo {
            get { return isRewardVideoLoaded; }
        }

        /// <summary>
        /// Set by the reward event and never cleared again by this class, so it stays true until a
        /// caller resets it.
        /// </summary>
        public bool giveReward {
            get; set;
        }

        public Action onCloseRewardedAction {
			get; set;
		}

        public Action onShownRewardedAction {
			get; set;
		}

        public bool isShowingRewardedVideo {
            get; private set;
        }

        public bool isShowingAd {
            get; private set;
        }

        public bool isShowingBanner {
            get; private set;
        }

        public AdSize BannerSizeDp {
            get { return adMobBannerSize; }
        }

        /// <summary>
        /// Converts dp to pixels at 160 dp per inch; 360 dp at 480 dpi gives 360 * 480 / 160 = 1080
        /// px.
        /// </summary>
        public Vector2 BannerSizePx {
            get { return new Vector2(adMobBannerSize.Width * dpi / 160f, adMobBannerSize.Height * dpi / 160f); }
        }

        public void RequestRewardBasedVideo() {
            // Handlers go on the shared SDK instance only once, so repeated requests do not fire
            // them several times; each call still starts a new load.
            if (!isRewardBasedVideoSet) {
                rewardBasedVideo = RewardBasedVideoAd.Instance;
                rewardBasedVideo.OnAdLoaded += OnRewardedAdLoaded;
                rewardBasedVideo.OnAdFailedToLoad += OnRewardedAdFailLoaded;
				rewardBasedVideo.OnAdRewarded += OnRewardAction;
				rewardBasedVideo.OnAdClosed += OnRewardVideoClosed;
				// Leaving the app also counts as a close, so WaitForRewardedVideoPlayed still
				// finishes.
				rewardBasedVideo.OnAdLeavingApplication += OnRewardVideoClosed;
                isRewardBasedVideoSet = true;
            }
            var request = CreateAdRequest();
            this.rewardBasedVideo.LoadAd(request, rewardedVideoAdUnitId);
        }

        /// <summary>
        /// Ends at once if no video was started, because the flag is only set by a
        /// ShowRewardedVideoAd that found a loaded ad.
        /// </summary>
        public IEnumerator WaitForRewardedVideoPlayed() {
            while (isShowingRewardedVideo) {
                yield return null;
            }
        }

		private void OnRewardedAdLoaded(object sender, EventArgs eventArgs) {
			isRewardVideoLoaded = true;
		}

		private void OnRewardedAdFailLoaded(object sender, EventArgs eventArgs) {
			isRewardVideoLoaded = false;
		}

		private void OnRewardVideoClosed(object sender, EventArgs eventArgs) {
			isShowingRewardedVideo = false;
		}

		private void OnRewardAction(object sender, EventArgs eventArgs) {
			giveReward = true;
		}

		/// <summary>
		/// Requires an earlier RequestRewardBasedVideo, which assigns rewardBasedVideo. If nothing
		/// is loaded, the call does nothing and isShowingRewardedVideo stays false.
		/// </summary>
		public void ShowRewardedVideoAd() {
			if (rewardBasedVideo.IsLoaded()) {
				isShowingRewardedVideo = true;
				isRewardVideoLoaded = false;
                rewardBasedVideo.Show();
			}
		}

        public void ShowAd() {
            ShowAd(null);
        }

        /// <summary>
        /// With pFailIfNotReady set and no interstitial loaded, pOnAdShown runs at once and no ad
        /// is shown.
        /// </summary>
        public void ShowAd(Action pOnAdShown, bool pFailIfNotReady = false) {
            CSingleton<CCraftingDead>.Instance.adController.StartCoroutine(ShowAdCoroutine(pOnAdShown, pFailIfNotReady));
        }

        private IEnumerator ShowAdCoroutine(Action pOnAdShown, bool pFailIfNotReady) {
            if (pFailIfNotReady && !isInterstitialLoaded) {
                if (pOnAdShown != null) {
                    pOnAdShown();
                }
                yield break;
            }
            isShowingAd = true;
            if (interstitial == null) {
                CreateInterstitialAd();
            }
            // Shown once loaded; a failed load ends isShowingAd, and a new ad is asked for below.
            while (isShowingAd && !isInterstitialLoaded) {
                yield return null;
            }
            interstitial.Show();
            while (isShowingAd) {
                yield return null;
            }
            // Replaces the shown ad with a new one that starts loading now, so the next ShowAd
            // often finds it ready.
            CreateInterstitialAd();
            CSingleton<CCraftingDead>.Instance.adController.AnalyticsSendAdEvent("AdMob");
            if (pOnAdShown != null) {
                pOnAdShown();
            }
        }

        public IEnumerator WaitForClose() {
            if (interstitial == null) {
                yield break;
            }
            while (isShowingAd) {
                yield return null;
            }
        }

        public void CreateInterstitialAd() {

            // Detaching before Destroy keeps late events from the old ad off the flags that now
            // track the new one.
            if (interstitial != null) {
                interstitial.OnAdLoaded -= OnAdLoaded;
                interstitial.OnAdFailedToLoad -= OnAdFailedToLoad;
                interstitial.OnAdClosed -= OnAdClosed;
                interstitial.Destroy();
            }

            // Reset before loading so ShowAdCoroutine waits for this ad, not the previous one's
            // state.
            isInterstitialLoaded = false;
            interstitial = new InterstitialAd(interstitialAdUnitId);
            interstitial.OnAdLoaded += OnAdLoaded;
            interstitial.OnAdFailedToLoad += OnAdFailedToLoad;
			interstitial.OnAdClosed += OnAdClosed;
            var request = CreateAdRequest();

            interstitial.LoadAd(request);
        }

        /// <summary>
        /// Shared by all three ad kinds: the simulator and this device's unique identifier are
        /// registered as test devices, and the keyword "game" is added.
        /// </summary>
        private AdRequest CreateAdRequest() {
            return new AdRequest.Builder()
                .AddTestDevice(AdRequest.TestDeviceSimulator)
                .AddTestDevice(SystemInfo.deviceUniqueIdentifier)
                .AddKeyword("game")
                .Build();
        }

		/// <summary>
		/// Clearing isShowingAd ends the waits in ShowAdCoroutine and WaitForClose.
		/// </summary>
		private void OnAdClosed(object sender, EventArgs e) {
			isShowingAd = false;
            if (onCloseRewardedAction != null) {
                onCloseRewardedAction();
            }
		}

        private void OnAdLoaded(object sender, EventArgs eventArgs) {
            isInterstitialLoaded = true;
        }
        
		private void OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e) {
			isShowingAd = false;
			isInterstitialLoaded = false;
			CDebug.LogError("Ad Failed To Load: " + e.Message);
            if (onCloseRewardedAction != null) {
                onCloseRewardedAction();
            }
        }

		/// <summary>
		/// The width is the full screen width in dp. For 1080 x 1920 at 480 dpi, 1080 * 160 / 480 =
		/// 360 dp wide and 1920 * 18 / 480 = 72 dp high.
		/// </summary>
		private AdSize CalculateAdSize() {
			int adWidth = (int)(Screen.width * 160 / dpi);
			int adHeight = (int)(Screen.height * 18f / dpi);
			return new AdSize(adWidth, adHeight);
		}

        /// <summary>
        /// Calls while the banner is showing are ignored; otherwise the existing view is reused
        /// with a new load.
        /// </summary>
        public void ShowBanner() {
            if (isShowingBanner) {
                return; 
            }
            CreateBanner(adMobBannerSize);
            isShowingBanner = true;
            banner.Show();
        }

		public void HideBanner() {
            isShowingBanner = false;
			if (banner != null) {
                Debug.Log("XXX - Banererererere");
				banner.Hide();
                OnBannerClosed();
            }
		}

        public void DestroyBanner() {
            isShowingBanner = false;
            if (banner != null) {
                banner.OnAdFailedToLoad -= OnBannerFailedToLoad;
				banner.OnAdLoaded -= OnBannerLoaded;
				banner.OnAdLeavingApplication -= OnBannerClosed;
                banner.Destroy();
                banner = null;
            }
        }

        /// <summary>
        /// The view sits at (0, 0). Handlers are attached only when it is built, so later calls
        /// just reload it.
        /// </summary>
        public void CreateBanner(AdSize pSize) {
            if (banner == null) {
                banner = new BannerView(bannerAdUnitId, pSize, 0, 0);
                banner.OnAdFailedToLoad += OnBannerFailedToLoad;
				banner.OnAdLoaded += OnBannerLoaded;
				banner.OnAdLeavingApplication += OnBannerClosed;
            }
            var request = CreateAdRequest();
            banner.LoadAd(request);
        }

		/// <summary>
		/// The HUD call is queued through threadManager.InvokeMain. Both singletons are checked, so
		/// a late callback after teardown does nothing.
		/// </summary>
		private void OnBannerClosed() {
            isShowingBanner = false;
            if (CSingleton<CCraftingDead>.IsNull) {
                return;
            }
			CSingleton<CCraftingDead>.Instance.threadManager.InvokeMain(() => {
                if (!CSingleton<CGameController>.IsNull) {
				    CSingleton<CGameController>.Instance.hudMenu.OnBannerClosed();
                }
			});
		}

		/// <summary>
		/// The pixel size is read before queuing, so the main-thread callback gets a fixed value.
		/// </summary>
		private void OnBannerLoaded(object sender, EventArgs e) {
            if (CSingleton<CCraftingDead>.IsNull) {
                return;
            }
			Vector2 bannerSize = CSingleton<CCraftingDead>.Instance.adController.BannerSizePx;
			CSingleton<CCraftingDead>.Instance.threadManager.InvokeMain(() => {
                if (!CSingleton<CGameController>.IsNull) {
				    CSingleton<CGameController>.Instance.hudMenu.OnBannerLoaded(bannerSize);
                }
			});
		}

		private void OnBannerClosed(object sender, EventArgs e) {
            isShowingBanner = false;
            if (CSingleton<CCraftingDead>.IsNull) {
                return;
            }
			CSingleton<CCraftingDead>.Instance.threadManager.InvokeMain(() => {
                if (!CSingleton<CGameController>.IsNull) {
				    CSingleton<CGameController>.Instance.hudMenu.OnBannerClosed();
                }
			});
		}

		private void OnBannerFailedToLoad(object sender, AdFailedToLoadEventArgs e) {
            isShowingBanner = false;
			CDebug.LogError("Banner Failed To Load: " + e.Message);
		}

        #endregion
    }
}
