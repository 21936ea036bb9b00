/*
 * Audio observer that uses the game's sound manager singleton as its manager.
 */
using SolvoTix;
using SolvoTix.Audio;

namespace CraftingDead {

    public class CAudioObserver : CAudioObserverBase {

        public CAudioObserver() {
        }

        protected override CSoundManagerBase GetManager() {
            return CSingleton<CCraftingDead>.Instance.soundManager;
        }
    }
}
