/*
 * Music clip asset whose music id is the serialized EMusic value.
 */
using UnityEngine;
using UnityEngine.Audio;
using SolvoTix.Audio;

namespace CraftingDead {

    [CreateAssetMenu(menuName = "Audio/Music")]
    public class CAudioMusicClip : CAudioMusicClipBase {
        [SerializeField]
        private EMusic music;

        public CAudioMusicClip() {
        }

        public override int GetMusicId() {
            return (int)music;
        }
    }
}
