/*
 * Shows Unity Ads interstitials and reports their close. The SDK is initialized in test mode on
 * supported platforms. ShowAd runs a coroutine on the game's ad controller that waits until an ad
 * is ready and shows it. If onCloseAction is set, it is called once the ad stops showing.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System.Collections;
using System;
using SolvoTix;

namespace CraftingDead {

    public class CUnityAds : IInterstitialService {

        private const string C_ANDROID_GAME_ID = "YOUR_UNITY_ADS_GAME_ID";

        public CUnityAds() {
            if (Advertisement.isSupported) {
                Advertisement.Initialize(C_ANDROID_GAME_ID, true);
            }
        }
        #region Public interface

        public Action onCloseAction {
            get; set;
        }

        public bool isShowingAd {
			get {
                return Advertisement.isShowing;
            }
		}
        
        public void ShowAd() {
            CSingleton<CCraftingDead>.Instance.adController.StartCoroutine(ShowAdCoroutine());
        }

        /// <summary>
        /// Ends at once when no ad is showing.
        /// </summary>
        public IEnumerator WaitForClose() {
            while (Advertisement.isShowing) {
                yield return null;
            }
        }

        private IEnumerator ShowAdCoroutine() {
            while (!Advertisement.isInitialized || !Advertisement.IsReady()) {
                yield return null;
            }
			Advertisement.Show();
            // Without onCloseAction the coroutine ends right after Show and does not wait for the
            // close.
            if (onCloseAction != null) {
                while (Advertisement.isShowing) {
                    yield return null;
                }
                onCloseAction();
            }
        }

        #endregion
    }
}
