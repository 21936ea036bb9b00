/*
 * Singleton front for the GoogleAnalyticsV4 component on its own GameObject. The component is
 * fetched in Init, and each method forwards a screen or event hit to it.
 */
using SolvoTix;

namespace CraftingDead {

    [CSingleton("Singletons/#CraftingDead.CGoogleAnalytics", true)]
    public class CGoogleAnalytics : CSingleton<CGoogleAnalytics> {

        /// <summary>
        /// Assigned only in Init, and every send method needs it.
        /// </summary>
        private GoogleAnalyticsV4 googleAnalytics;

        public CGoogleAnalytics() {
        }

        protected override void Init() {
            googleAnalytics = GetComponent<GoogleAnalyticsV4>();
        }

        public void FirstStartGameHit() {
            googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("TechnicalFlow").SetEventAction("The first hit").SetEventValue(0));
        }

        public void SendScreenHit(string pScreenName) {
            googleAnalytics.LogScreen(pScreenName);
        }

        public void SendLogEvent(EventHitBuilder pEvent) {
            googleAnalytics.LogEvent(pEvent);
        }
    }
}
