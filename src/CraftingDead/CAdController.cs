using System;
using System.Collections;
using UnityEngine;
using SolvoTix;
using GoogleMobileAds.Api;

namespace CraftingDead {
	
	/// <summary>
	/// Drives ad display through a small state machine: an initial wait, then interstitials or a
	/// promo spaced by minimalSecondsBetweenAds, pausing while one is on screen.
	/// </summary>
	public class CAdController : MonoBehaviour {

		private enum EState {
			Disabled,
			InitialWaiting,
			WaitingBetweenAds,
			WaitingForAdToClose
		}

		private	CAdMob adMob;
		private	AdColonyAds adColony;
		private	EState state;
		/// <summary>
		/// time counts seconds in the current state. lastAdTime is the saved progress of the
		/// first-run wait, or -1 once that wait has finished.
		/// </summary>
		private	float time, lastAdTime;
		private int adShownCnt;
		private bool alreadyInGame;

		public AdSize BannerSizeDp {
			get {
				return adMob.BannerSizeDp;
			}
		}

		public Vector2 BannerSizePx {
			get {
				return adMob.BannerSizePx;
			}
		}

		public bool canShowAds {
			get {
				return CSingleton<CCraftingDead>.Instance.settings.adsEnabled 
					&& Application.internetReachability != NetworkReachability.NotReachable
					&& !CScriptableSingleton<CConfigDebug>.Instance.noShowAds;
			}
		}

		private bool currentAdState { get { return state != EState.Disabled; } }

		public bool isAdForRewardVideoRdy { get { return adMob.isLoadedRewardedVideo && Application.internetReachability != NetworkReachability.NotReachable; } }

		public void Awake () {
			// Restores how far the initial wait had got before the last exit, so restarting the
			// game does not reset it.
			lastAdTime = CPlayerPrefsX.GetFloat("lastAdTime", 0);
			adColony = new AdColonyAds();
			adMob = new CAdMob();
			adMob.RequestRewardBasedVideo();
			adMob.CreateInterstitialAd();
		}

		private void Start () {
			SetAdsState(CSingleton<CCraftingDead>.Instance.settings.adsEnabled && alreadyInGame);
			CSingleton<CCraftingDead>.Instance.RefreshOnlineSettings(() => SetAdsState(CSingleton<CCraftingDead>.Instance.settings.adsEnabled && alreadyInGame));

			/* Update ve vsech sceenach je pomalejsi a vetsinou nepotrebuju takovou rychlost, proto updatuju 
                 * mene casty casem */
			this.Timer(() => {
				// Checked every 5 seconds so a rewarded video is requested again after a failed or
				// used load.
				if (!isAdForRewardVideoRdy) {
					adMob.RequestRewardBasedVideo();
				}
				// Pokud byla reklama nactena a je zobrazena, ale nema se podle nastaveni hry zobrazovat, tak se schova
				// pokud nebyla reklama nactena nebo je skryta, ale ma se podle nastaveni hry zobrazovat, tak se zobrazi
				if ((adMob.isLoaded && adMob.isShowingBanner) == canShowAds) return;
				var newAdState = (!adMob.isLoaded || !adMob.isShowingBanner) && canShowAds && alreadyInGame;
				if (currentAdState != newAdState) {
					SetAdsState(newAdState);
				}
			}, 0f, 5f);
		}

		private void OnDestroy () {
			DestroyBanner();
		}

		public void SetAdsState (bool pState) {
			if (pState) {
				StartDisplayingAds();
			} else {
				StopDisplayingAds();
			}
		}

		public void SetInGame () {
			alreadyInGame = true;
			StartDisplayingAds();
		}

		public void StartDisplayingAds () {
			if (!canShowAds) return;
			// Pokud lastAdTime je vetsi roven nule, pak jeste inicializacni cekani neresetovalo lastAdTime na -1f, coz se udela az po prvnim zapnuti reklam.
			// Pokud jsou zapnuty reklamy, cas od zapnuti hry je 0 a hra se spusti poprve, pote se lastAdTime nastavi na -1f
			if (lastAdTime == -1f) {
				state = EState.WaitingBetweenAds;
			} else if (state == EState.Disabled) {
				state = EState.InitialWaiting;
			}
			ShowBanner();
			adMob.CreateInterstitialAd();
		}

		public void StopDisplayingAds () {
			// Resets the saved wait progress. It also clears the -1 marker, so turning ads back on
			// starts the initial wait again. Ads that never ran (Start) keep what Awake loaded.
			if (state != EState.Disabled) lastAdTime = 0;
			state = EState.Disabled;
			HideBanner();
		}

		private void Update () {
			if (!canShowAds) return;
			
			switch (state) {
				case EState.Disabled:
				case EState.WaitingForAdToClose:
					break;

				case EState.InitialWaiting:
					// Pokud je lastAdTime vetsi roven nule, inicializacni cekani pokracuje
					// Pokud je lastAdTime -1f hodnota, pak se inicializacni cekani vynuluje a pocita od nuly
					var seconds = lastAdTime >= 0 ? (CSingleton<CCraftingDead>.Instance.settings.startAfterTime - lastAdTime) : CSingleton<CCraftingDead>.Instance.settings.minimalSecondsBetweenAds;
					// Unscaled time, so pausing the game (timeScale 0) still advances the
					// countdown.
					time += Time.unscaledDeltaTime;
					if (time >= seconds) {
						time = 0;

						state = EState.WaitingBetweenAds;
						if (lastAdTime >= 0) {
							lastAdTime = -1f;
							CPlayerPrefsX.SetFloat("lastAdTime", lastAdTime);
						}
					} else if (lastAdTime >= 0 && !CSingleton<CGameController>.IsNull) {
						// Saves the progress as stored time plus game time, so a restart resumes
						// from that point.
						CPlayerPrefsX.SetFloat("lastAdTime", lastAdTime + CSingleton<CGameController>.Instance.gameTime);
					}
					break;

				case EState.WaitingBetweenAds:
					time += Time.unscaledDeltaTime;
					if (time >= CSingleton<CCraftingDead>.Instance.settings.minimalSecondsBetweenAds) {
						CDebug.Log(adShownCnt > CSingleton<CCraftingDead>.Instance.settings.promoShowAfterAdd);
						CDebug.Log(CSingleton<CPromoManager>.Instance.PromoAppInfo != null);
						CDebug.Log(adShownCnt);
						// Update stays idle until OnAdShownCoroutine or the promo returns the
						// state to waiting; set first, as a coroutine that ends at once does so.
						state = EState.WaitingForAdToClose;
						time = 0;
						// Every promoShowAfterAdd interstitials, a promo replaces the next ad if
						// one is available. The counter resets after the promo.
						if (adShownCnt >= CSingleton<CCraftingDead>.Instance.settings.promoShowAfterAdd && CSingleton<CPromoManager>.Instance.PromoAppInfo != null) {
							ShowPromo();
							adShownCnt = 0;
						} else {
							ShowAd();
							adShownCnt++;
						}
					}
					break;
			}
		}

		/// Zobrazeni rewarded videa pro help pack
		public void ShowAdForHelpPack (Action onSuccessAction) {
			if (!canShowAds) return;
			adMob.ShowRewardedVideoAd();
			StartCoroutine(ShowAdForRewardPackCoroutine(onSuccessAction));
		}

		IEnumerator ShowAdForRewardPackCoroutine (Action onSuccessAction) {
			var enumerator = adMob.WaitForRewardedVideoPlayed();
			while (enumerator.MoveNext()) yield return null;
			if (onSuccessAction != null && adMob.giveReward) {
				onSuccessAction();
				// Clears the flag so one reward cannot be paid out twice.
				adMob.giveReward = false;
			}
			adMob.RequestRewardBasedVideo();
		}
		/// Zobrazeni rewarded videa pro health pack
		public void ShowAdForHealth (Action onSuccessAction) {
			if (!canShowAds) return;
			adMob.ShowRewardedVideoAd();
			StartCoroutine(ShowAdForRewardPackCoroutine(onSuccessAction));
		}

		public void ShowBanner () {
			if (!canShowAds) return;
			adMob.ShowBanner();
		}

		public void HideBanner () {
			if (adMob == null) return;
			adMob.HideBanner();
		}

		public void DestroyBanner () {
			if (adMob == null) return;
			adMob.DestroyBanner();
		}

		public bool TryShowInterstitial (Action pOnAdShown = null) {
			if (canShowAds) {
				adMob.ShowAd(pOnAdShown, true);
				return true;
			}
			return false;
		}

		private void ShowAd () {
			StartCoroutine(ShowAdCoroutine());
		}

		private void ShowPromo () {
			StartCoroutine(ShowPromoCoroutine());
		}

		IEnumerator ShowAdCoroutine () {
			if (CSingleton<CGameController>.IsNull || !canShowAds) {
				state = EState.WaitingBetweenAds;
				yield break;
			}
			var gm = CSingleton<CGameController>.Instance;
			while (gm.paused || gm.NonPauseMenuManager.IsInNotPausedMenu || !adMob.isLoaded) yield return null;
			var screen = gm.commercialBreakScreen;
			screen.Show();
			var timer = 3f;
			// Post-decrement shows 2, then 1, each for one second, and then the ad plays.
			while (timer-- > 1f) {
				screen.SetText((int) timer);
				yield return new WaitForSeconds(1f);
			}
			adMob.ShowAd(OnAdShown, false);
		}

		IEnumerator ShowPromoCoroutine () {
			var gm = CSingleton<CGameController>.Instance;
			if (gm.paused || gm.NonPauseMenuManager.IsInNotPausedMenu || !canShowAds) {
				state = EState.WaitingBetweenAds;
				yield break;
			}
			HideBanner();
			var inGameManager = gm.menuManager;
			inGameManager.OpenMenu(CInGameMenuManager.EMenu.Promo, true, true);
			while (inGameManager.IsInPromoMenu) yield return null;
			ShowBanner();
			time = 0;
			state = EState.WaitingBetweenAds;
		}

		public void OnAdShown () {
			StartCoroutine(OnAdShownCoroutine());
		}

		IEnumerator OnAdShownCoroutine () {
			var enumerator = adMob.WaitForClose();
			while (enumerator.MoveNext()) yield return null;
			CSingleton<CGameController>.Instance.commercialBreakScreen.Hide();
			// Goes back to the gap between ads. time was already zeroed when the ad was chosen.
			state = EState.WaitingBetweenAds;
		} 

		public void AnalyticsSendAdEvent (string pAdName) {
			CDebug.Log("Show ad: " + pAdName);
			CSingleton<CCraftingDead>.Instance.ga.SendLogEvent(new EventHitBuilder().SetEventCategory("AdImpression").SetEventAction(pAdName).SetEventValue (0));
		}
	}
	
}
