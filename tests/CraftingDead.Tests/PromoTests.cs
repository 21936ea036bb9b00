/*
 * Checks the path from the promo server to the game. Online.Serve writes a canned answer into the
 * data directory: JSON ad settings plus an app entry. The game then fetches it, applies the
 * settings to CCraftingDead's settings and the app to CPromoManager, and the promo menu, rate
 * popup and analytics act on that state. Online.PlayUntilAnswered runs frames until the
 * asynchronous answer arrives. Online.Events reads back logged analytics as "action/label"
 * strings. Logged captures the console, which is where this host reports each address
 * Application.OpenURL is given.
 */
using System;
using System.IO;
using SolvoTix;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace CraftingDead.Tests
{
    /// <summary>
    /// The promo server and online settings, the promo menu, the rate popup and analytics.
    /// </summary>
    public class PromoTests : EngineTest
    {
        /// <summary>
        /// What pAction wrote to the console (Application.OpenURL logs the address it opens).
        /// </summary>
        private static string Logged(Action pAction)
        {
            // The current writer is kept so it can be put back; otherwise later code in the
            // process would keep writing into a discarded StringWriter.
            TextWriter console = Console.Out;
            var log = new StringWriter();
            Console.SetOut(log);
            try
            {
                pAction();
            }
            finally
            {
                // Restored in finally, so the console is back to its old writer even when pAction
                // throws.
                Console.SetOut(console);
            }
            // Holds everything written while pAction ran, including output from anything it
            // called.
            return log.ToString();
        }

        [Fact]
        public void OnlineSettingsComeFromThePromoServerAtMostOnceAHitPeriod()
        {
            // Served before Start, so the first request made during start-up already gets these
            // three values.
            Online.Serve(dataDir, "promo.xml", "{\"minimalSecondsBetweenAds\": 7, \"promoShowAfterAdd\": 2, \"startAfterTime\": 5}");
            CraftingDeadHost.Game.Start(dataDir);
            // The settings are asserted straight after, so they must already be applied once
            // PromoAppInfo is set.
            Assert.True(Online.PlayUntilAnswered(() => CPromoManager.Instance.PromoAppInfo != null));
            var settings = CCraftingDead.Instance.settings;
            Assert.Equal(7f, settings.minimalSecondsBetweenAds);
            Assert.Equal(2f, settings.promoShowAfterAdd);
            Assert.Equal(5f, settings.startAfterTime);
            Assert.True(settings.adsEnabled);
            // The name comes from the served app entry, not from the JSON settings.
            Assert.Equal("Example Game", CPromoManager.Instance.PromoAppInfo.Name);

            // within the hit period the server is not asked again
            Online.Serve(dataDir, "promo.xml", "{\"minimalSecondsBetweenAds\": 8}");
            // Refresh runs the online check again; the value is still 7, so no new answer was
            // taken while the last hit is recent.
            Online.Refresh();
            Assert.Equal(7f, settings.minimalSecondsBetweenAds);

            // an answer with an app without a bundle id is refused: default settings, nothing to promote
            Online.Serve(dataDir, "nobundle.xml", "{\"minimalSecondsBetweenAds\": 9}", "<app><name>Nameless</name><image>promo.png</image></app>");
            // The extra argument replaces the app entry with one that has a name and image but no
            // bundle id.
            Online.Refresh();
            // 90 is the fallback value, so the 9 carried in the refused answer was not applied
            // either.
            Assert.Equal(90f, settings.minimalSecondsBetweenAds);
            Assert.Null(CPromoManager.Instance.PromoAppInfo);
        }

        [Fact]
        public void PromoMenuOffersTheAppWithItsImageAndOpensItsLink()
        {
            CraftingDeadHost.Game.Start(dataDir);
            CCraftingDead.Instance.LoadGameScene();
            // The scene loads in the next frame, and the promo answer may have come in the main menu's.
            EngineHost.RunFrame();
            // Returns at once if the answer already came in while the main menu was up.
            Assert.True(Online.PlayUntilAnswered(() => CPromoManager.Instance.PromoAppInfo != null));
            var app = CPromoManager.Instance.PromoAppInfo;
            var menus = CGameController.Instance.menuManager;
            var promo = Online.Part<CPromoMenu>(menus);

            menus.OpenMenu(CInGameMenuManager.EMenu.Promo, true, true);
            // The install caption is built from the promoted app's name.
            Assert.Equal("Install Example Game", Online.Part<Text>(promo).text);
            // Assert.Same requires the menu's sprite to wrap the very texture object held by the
            // app info.
            Assert.Same(app.Image, Online.Part<Image>(promo).sprite.texture);
            // ButtonInstall must open the app's MoreGamesUrl, which shows up in the captured
            // console as "OpenURL: " followed by the address.
            Assert.Contains("OpenURL: " + app.MoreGamesUrl, Logged(promo.ButtonInstall));
            // the app the player went to install is not promoted again
            Assert.Null(CPromoManager.Instance.PromoAppInfo);
            // Going back must close the promo menu, so IsInPromoMenu turns false.
            promo.ButtonBack();
            Assert.False(menus.IsInPromoMenu);
        }

        [Fact]
        public void RateGoesToTheStoreAndLaterOrEscapeJustCloses()
        {
            CraftingDeadHost.Game.Start(dataDir);
            CCraftingDead.Instance.LoadGameScene();
            EngineHost.RunFrame();
            var menus = CGameController.Instance.menuManager;
            var rate = Online.Part<CRateMenuPopup>(menus);

            menus.OpenMenu(CInGameMenuManager.EMenu.RateUs, true, true);
            // One press of ButtonRate opens the store page and then closes the popup, which logs
            // two events in that order.
            Assert.Contains("OpenURL: " + CSolvoTix.GetGooglePlayURL(), Logged(rate.ButtonRate));
            Assert.Equal(new[] { "GoStore/RateUs", "Close/RateUs" }, Online.Events("RateUsDialog"));
            // The popup hides itself by deactivating its game object.
            Assert.False(rate.gameObject.activeSelf);

            menus.OpenMenu(CInGameMenuManager.EMenu.RateUs, true, true);
            // Escape is held for exactly one frame and then released, so the popup sees a single
            // press.
            EngineHost.SetKey(KeyCode.Escape, true);
            EngineHost.RunFrame();
            EngineHost.SetKey(KeyCode.Escape, false);
            // Escape logs the same close event as the button, giving a third entry, and it does
            // not go to the store.
            Assert.Equal(new[] { "GoStore/RateUs", "Close/RateUs", "Close/RateUs" }, Online.Events("RateUsDialog"));
            Assert.False(rate.gameObject.activeSelf);
            // Closing the popup must not leave the game paused.
            Assert.False(CGameController.Instance.paused);
        }

        [Fact]
        public void AnalyticsGetTheStartScreensAndAdsButTheWindowsEditorOnlyWhenAllowed()
        {
            CraftingDeadHost.Game.Start(dataDir);
            // One frame lets start-up send its first analytics hits.
            EngineHost.RunFrame();
            var analytics = CGoogleAnalytics.Instance.GetComponent<GoogleAnalyticsV4>();
            // The first hit is logged with an empty label, hence the trailing slash.
            Assert.Equal(new[] { "The first hit/" }, Online.Events("TechnicalFlow"));
            // analytics.screens lists the screen names that were sent; at this point only the main
            // menu scene has been sent.
            Assert.Equal(new[] { CCraftingDead.mainMenuSceneName }, analytics.screens);
            // The SDK must have logged only its activate-app event.
            Assert.Equal(new[] { "fb_mobile_activate_app" }, Facebook.Unity.FB.LoggedEvents);
            CCraftingDead.Instance.adController.TryShowInterstitial();
            // Two frames give the interstitial time to log its impression, which has an empty
            // label.
            EngineHost.RunFrames(2);
            Assert.Equal(new[] { "AdMob/" }, Online.Events("AdImpression"));

            try
            {
                // While the platform reads as WindowsEditor, RateUs events are dropped until
                // allowAnalyticsInEditor is set.
                EngineHost.Platform = RuntimePlatform.WindowsEditor;
                CCraftingDead.Instance.LogRateUsDialogClose("RateUs");
                Assert.Empty(Online.Events("RateUsDialog"));
                CConfigDebug.Instance.allowAnalyticsInEditor = true;
                CCraftingDead.Instance.LogRateUsDialogClose("RateUs");
                Assert.Equal(new[] { "Close/RateUs" }, Online.Events("RateUsDialog"));
            }
            finally
            {
                // The platform is host-wide state, so it is reset in finally for the tests that
                // follow.
                EngineHost.Platform = RuntimePlatform.LinuxPlayer;
            }
        }
    }
}
