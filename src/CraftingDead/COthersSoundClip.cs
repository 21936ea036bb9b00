/*
 * Other sound clip asset whose id is the chosen EOthersSound value and whose category is 6,
 * matching what CAudioHandle passes for these sounds.
 */
using UnityEngine;
using UnityEngine.Audio;
using SolvoTix;
using SolvoTix.Audio;

namespace CraftingDead {
    [CreateAssetMenu(menuName = "Audio/Other sound")]
    public class COthersSoundClip : CAudioClip {

        [SerializeField]
        private EOthersSound soundType;

        public COthersSoundClip() {
        }

        public override int GetId() {
            return (int)soundType;
        }

        public override int GetCategory() {
            return 6;
        }
    }
}
