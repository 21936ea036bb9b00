/*
 * Ambient sound clip asset whose id is the chosen EAmbientSound value and whose category is 3,
 * matching what CAudioHandle passes for ambient sounds.
 */
using UnityEngine;
using UnityEngine.Audio;
using SolvoTix;
using SolvoTix.Audio;

namespace CraftingDead {
    [CreateAssetMenu(menuName = "Audio/Ambient sound")]
    public class CAmbientSoundClip : CAudioClip {

        [SerializeField]
        private EAmbientSound soundType;

        public CAmbientSoundClip() {
        }

        public override int GetId() {
            return (int)soundType;
        }

        public override int GetCategory() {
            return 3;
        }
    }
}
