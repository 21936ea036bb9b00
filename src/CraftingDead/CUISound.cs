/*
 * UI sound component that uses the game's sound manager singleton.
 */
using SolvoTix;
using SolvoTix.Audio;

namespace CraftingDead {

    public class CUISound : CUISoundBase {

        public CUISound() {
        }

        protected override CSoundManagerBase GetSoundManager() {
            return CSingleton<CCraftingDead>.Instance.soundManager;
        }

    }

}
