/*
 * Starts the Facebook SDK and logs an app activation. The first Init call initializes the SDK and
 * activates from the callback, while later calls activate at once. Init returns the instance so it
 * can be chained.
 */
using SolvoTix;

namespace CraftingDead {

    public class CFacebook {
        public CFacebook() {
        }

        public CFacebook Init() {
            if (!Facebook.Unity.FB.IsInitialized) {
                Facebook.Unity.FB.Init(InitCallback, null);
            } else {
                Facebook.Unity.FB.ActivateApp();
            }
            return this;
        }

        private void InitCallback() {
            if (Facebook.Unity.FB.IsInitialized) {
                Facebook.Unity.FB.ActivateApp();
            } else {
                CDebug.Log("Failed to Initialize the Facebook SDK");
            }
        }
    }
}
