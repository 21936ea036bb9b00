using UnityEngine;
using UnityEngine.Audio;
using SolvoTix;
using SolvoTix.Audio;

namespace CraftingDead {
    /// <summary>
    /// NPC sound clip asset whose id is the chosen ENpcType value and whose category is 2, matching
    /// what CAudioHandle passes for NPC sounds.
    /// </summary>
    [CreateAssetMenu(menuName = "Audio/NPC sound")]
    public class CNpcSoundClip : CAudioClip {

        [SerializeField]
        private ENpcType soundType;

        public CNpcSoundClip() {
        }

        public override int GetId() {
            return (int)soundType;
        }

        public override int GetCategory() {
            return 2;
        }
    }
}
