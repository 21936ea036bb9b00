/*
 * Component that reports its serialized ECustomCurveId choice to the audio base class as an
 * integer curve id.
 */
using UnityEngine;
using SolvoTix;
using SolvoTix.Audio;

namespace CraftingDead {

    public class CCustomAudioCurveId : CCustomAudioCurveIdBase {

        [SerializeField]
        private ECustomCurveId id;

        public CCustomAudioCurveId() {
        }

        public override int GetCurveId() {
            return (int)id;
        }
    }
}
