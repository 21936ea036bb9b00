/*
 * Player sound clip asset whose id is the chosen EPlayerSound value and whose category is 1,
 * matching what CAudioHandle passes for player sounds.
 */
using UnityEngine;
using UnityEngine.Audio;
using SolvoTix;
using SolvoTix.Audio;

namespace CraftingDead {
    [CreateAssetMenu(menuName = "Audio/Player sound")]
    public class CPlayerSoundClip : CAudioClip {

        [SerializeField]
        private EPlayerSound soundType;

        public CPlayerSoundClip() {
        }

        public override int GetId() {
            return (int)soundType;
        }

        public override int GetCategory() {
            return 1;
        }
    }
}
