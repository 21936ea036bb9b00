using SolvoTix;

namespace CraftingDead
{
    /// <summary>
    /// The main menu scene's controller.
    /// </summary>
    public class CMainMenuController : CSingleton<CMainMenuController>
    {
        /// <summary>
        /// The game's singleton lives across the scenes; the main menu, the first scene, brings it up
        /// and reports its screen to analytics.
        /// </summary>
        protected override void Init()
        {
            CSingleton<CCraftingDead>.Instance.ga.SendScreenHit(CCraftingDead.mainMenuSceneName);
        }

        /// <summary>
        /// The player bought "no ads" (the purchase is already stored in the prefs): ads stop at
        /// once, without waiting for the settings to be read again.
        /// </summary>
        public void DisableAdsForPurchase()
        {
            CCraftingDead game = CSingleton<CCraftingDead>.Instance;
            game.settings.adsEnabled = false;
            if (game.adController != null)
            {
                game.adController.SetAdsState(false);
            }
        }
    }
}
