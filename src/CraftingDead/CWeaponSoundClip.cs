/*
 * Weapon sound clip asset whose id comes from the chosen EWeaponType value and whose category is
 * 5, matching what CAudioHandle passes for weapon sounds.
 */
using UnityEngine;
using UnityEngine.Audio;
using SolvoTix;
using SolvoTix.Audio;

namespace CraftingDead {
    [CreateAssetMenu(menuName = "Audio/Weapon sound")]
    public class CWeaponSoundClip : CAudioClip {

        [SerializeField]
        private EWeaponType soundType;

        public CWeaponSoundClip() {
        }

        public override int GetId() {
            return (byte)soundType;
        }

        public override int GetCategory() {
			return 5;
		}
    }
}
