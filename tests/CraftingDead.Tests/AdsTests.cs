using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using GoogleMobileAds.Api;
using SolvoTix;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace CraftingDead.Tests
{
    /// <summary>
    /// The promo server's answer and the frames a test plays, shared by the ad, promo and analytics tests.
    /// </summary>
    internal static class Online
    {
        /// <summary>
        /// Serves the shipped answer from the test's folder with other online settings (and apps), through the
        /// PromoServerUrl setting; call it before the game starts.
        /// </summary>
        public static void Serve(string pDataDir, string pFile, string pSettings, string pApps = null)
        {
            string shipped = Path.Combine(AppContext.BaseDirectory, "PromoServer");
            string answer = File.ReadAllText(Path.Combine(shipped, "promo.xml"));
            answer = Regex.Replace(answer, "<settings>.*</settings>", "<settings>" + pSettings + "</settings>");
            if (pApps != null)
            {
                answer = Regex.Replace(answer, "<list>.*</list>", "<list>" + pApps + "</list>", RegexOptions.Singleline);
            }
            File.WriteAllText(Path.Combine(pDataDir, pFile), answer);
            // Copied once: the game may still be reading the image of the last answer.
            if (!File.Exists(Path.Combine(pDataDir, "promo.png")))
            {
                File.Copy(Path.Combine(shipped, "promo.png"), Path.Combine(pDataDir, "promo.png"));
            }
            PlayerPrefs.SetString("PromoServerUrl", Path.Combine(pDataDir, pFile));
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Plays frames until pDone, for at most pSeconds of game time.
        /// </summary>
        public static bool PlayUntil(Func<bool> pDone, float pSeconds)
        {
            for (float played = 0; !pDone(); played += EngineHost.FrameTime)
            {
                if (played > pSeconds)
                {
                    return false;
                }
                EngineHost.RunFrame();
            }
            return true;
        }

        /// <summary>
        /// The part T under pOwner (the one named pName).
        /// </summary>
        public static T Part<T>(Component pOwner, string pName = null) where T : Component
        {
            return pOwner.gameObject.GetComponentsInChildren(typeof(T), true).OfType<T>().First(c => pName == null || c.name == pName);
        }

        /// <summary>
        /// Plays frames until pDone, for at most 5 seconds of the machine's time: the promo server answers off
        /// the main thread.
        /// </summary>
        public static bool PlayUntilAnswered(Func<bool> pDone)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (!pDone())
            {
                if (clock.Elapsed.TotalSeconds > 5)
                {
                    return false;
                }
                EngineHost.RunFrame();
            }
            return true;
        }

        /// <summary>
        /// The game reads its online settings again and the test waits for them.
        /// </summary>
        public static void Refresh()
        {
            bool refreshed = false;
            CCraftingDead.Instance.RefreshOnlineSettings(() => refreshed = true);
            Assert.True(PlayUntilAnswered(() => refreshed));
        }

        public static string[] Events(string pCategory)
        {
            return CGoogleAnalytics.Instance.GetComponent<GoogleAnalyticsV4>().events
                .Where(e => e.GetEventCategory() == pCategory).Select(e => e.GetEventAction() + "/" + e.GetEventLabel()).ToArray();
        }
    }

    public class AdsTests : EngineTest
    {
        private const string Interstitial = "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID";

        [Fact]
        public void InGameTheSavedWaitEndsThenAnInterstitialAndThePromoTakeTurns()
        {
            // the last run had waited 100 of the 101 seconds before the first ad
            CPlayerPrefsX.SetFloat("lastAdTime", 100f);
            Online.Serve(dataDir, "promo.xml", "{\"startAfterTime\": 101, \"minimalSecondsBetweenAds\": 1, \"promoShowAfterAdd\": 1}");
            StartNewWorld();
            var game = CGameController.Instance;
            var screen = game.commercialBreakScreen;
            var seconds = Online.Part<Text>(screen);
            var hudPanel = Online.Part<RectTransform>(game.hudMenu, "hudRectTransform");

            Assert.True(Online.PlayUntil(() => screen.gameObject.activeSelf, 3f));
            Assert.Equal(-1f, CPlayerPrefsX.GetFloat("lastAdTime", 0f));
            // the banner has loaded: the HUD sits below it
            Assert.True(hudPanel.offsetMax.y < 0);
            Assert.Equal("2", seconds.text);
            Assert.True(Online.PlayUntil(() => seconds.text == "1", 1.1f));
            Assert.DoesNotContain(Interstitial, MobileAdsStandIn.Shown);
            Assert.True(Online.PlayUntil(() => !screen.gameObject.activeSelf, 1.2f));
            Assert.Contains(Interstitial, MobileAdsStandIn.Shown);
            Assert.Contains("AdMob/", Online.Events("AdImpression"));

            // the next turn is the promo's: the banner goes, the game pauses
            Assert.True(Online.PlayUntil(() => game.menuManager.IsInPromoMenu, 1.2f));
            Assert.True(game.paused);
            Assert.Equal(0f, hudPanel.offsetMax.y);
            Online.Part<CPromoMenu>(game.menuManager).ButtonBack();

            // and after it the ads go on
            Assert.True(Online.PlayUntil(() => screen.gameObject.activeSelf, 1.5f));
            Assert.True(hudPanel.offsetMax.y < 0);
            Assert.True(Online.PlayUntil(() => !screen.gameObject.activeSelf, 2.2f));

            // the promo's next turn comes while the inventory, a menu that does not pause, is open: it is skipped
            game.bottomBar.ItemInventoryClick();
            Assert.True(game.NonPauseMenuManager.IsInNotPausedMenu);
            Assert.False(Online.PlayUntil(() => game.menuManager.IsInPromoMenu || screen.gameObject.activeSelf, 1.5f));
            // once it is closed the ads go on
            game.bottomBar.ItemInventoryClick();
            Assert.True(Online.PlayUntil(() => screen.gameObject.activeSelf, 1.5f));
            Assert.Equal(0, EngineHost.ExceptionCount + EngineHost.ErrorCount);
        }

        [Fact]
        public void AdMobShownBeforeTheLoadFailsAtOnceWhenAskedOrShowsOnceLoaded()
        {
            CraftingDeadHost.Game.Start(dataDir);
            var adMob = new CAdMob();
            adMob.CreateInterstitialAd();
            bool failed = false, shown = false;

            // asked to fail when not ready, it gives the turn back at once and is not left showing
            adMob.ShowAd(() => failed = true, true);
            Assert.True(failed);
            Assert.False(adMob.WaitForClose().MoveNext());

            // asked to show before the load, it waits for the load, shows the interstitial and hears it close
            adMob.ShowAd(() => shown = true);
            Assert.True(Online.PlayUntil(() => shown, 0.2f));
            Assert.Contains(Interstitial, MobileAdsStandIn.Shown);
            Assert.Equal(0, EngineHost.ExceptionCount + EngineHost.ErrorCount);
        }

        [Fact]
        public void NoAdShowsOfflineWithNoShowAdsOrWithAdsDisabled()
        {
            CraftingDeadHost.Game.Start(dataDir);
            EngineHost.RunFrame();
            var ads = CCraftingDead.Instance.adController;
            try
            {
                EngineHost.InternetReachability = NetworkReachability.NotReachable;
                Assert.False(ads.TryShowInterstitial());
            }
            finally
            {
                EngineHost.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            }
            CConfigDebug.Instance.noShowAds = true;
            Assert.False(ads.TryShowInterstitial());
            CConfigDebug.Instance.noShowAds = false;

            CPlayerPrefsX.SetBool("AdsDisabled", true);
            Online.Refresh();
            Assert.False(ads.TryShowInterstitial());
            Assert.Empty(MobileAdsStandIn.Shown);

            CPlayerPrefsX.SetBool("AdsDisabled", false);
            Online.Refresh();
            Assert.True(ads.TryShowInterstitial());
            EngineHost.RunFrame();
            Assert.Contains(Interstitial, MobileAdsStandIn.Shown);
        }

        [Fact]
        public void RewardComesOnlyAfterAVideoWatchedToItsEnd()
        {
            CraftingDeadHost.Game.Start(dataDir);
            var ads = CCraftingDead.Instance.adController;
            int health = 0, helpPack = 0;

            ads.ShowAdForHealth(() => health++);
            // the network has no next video
            MobileAdsStandIn.LoadsFail = true;
            Assert.Equal(0, health);
            EngineHost.RunFrames(2);
            Assert.Equal(1, health);

            ads.ShowAdForHelpPack(() => helpPack++);
            EngineHost.RunFrames(3);
            Assert.Equal(0, helpPack);
            Assert.Equal(1, health);
        }

        [Fact]
        public void NoAdsPurchaseFailsUnpaidAndOncePaidStopsTheAds()
        {
            CraftingDeadHost.Game.Start(dataDir);
            var ads = CCraftingDead.Instance.adController;
            // the host's commands cannot make the store pay
            var host = new CraftingDeadHost.Commands();
            host.Run("call EngineHost.SetStorePaidForTest True");
            host.Run("call CGooglePlayInAppBilling.BuyNoAds");
            EngineHost.RunFrame();
            Assert.False(CPlayerPrefsX.GetBool("AdsDisabled"));
            Assert.True(ads.canShowAds);

            EngineHost.SetStorePaidForTest(true);
            CCraftingDead.Instance.inAppBilling.BuyNoAds();
            EngineHost.RunFrame();
            Assert.True(CPlayerPrefsX.GetBool("AdsDisabled"));
            Assert.False(ads.TryShowInterstitial());
            Assert.False(new CGameSettings().adsEnabled);
        }

        [Fact]
        public void UnityAdsShowsAnAdAndTellsWhenItClosed()
        {
            CraftingDeadHost.Game.Start(dataDir);
            var unityAds = new CUnityAds();
            bool closed = false;
            unityAds.onCloseAction = () => closed = true;

            ((IInterstitialService)unityAds).ShowAd();
            // it waits for the network to get ready, shows the ad and hears it close
            EngineHost.RunFrame();
            Assert.False(closed);
            Assert.True(Online.PlayUntil(() => closed, 0.2f));
            Assert.False(((IInterstitialService)unityAds).WaitForClose().MoveNext());
            Assert.Equal(0, EngineHost.ErrorCount);
        }
    }
}
