/*
 * Base for the game's sound clip assets. It ties every clip to the game's sound manager singleton
 * and reports the serialized ECustomCurveId choice as the custom curve id.
 */
using SolvoTix;
using UnityEngine;
using UnityEngine.Audio;
using SolvoTix.Audio;

namespace CraftingDead {

    public abstract class CAudioClip : CAudioClipBase {

        [SerializeField]
        private ECustomCurveId id;

        protected CAudioClip() {
        }

        protected override CSoundManagerBase GetManager() {
            return CSingleton<CCraftingDead>.Instance.soundManager;
        }

        protected override int GetCustomCurveId() {
            return (int)id;
        }
    }
}
