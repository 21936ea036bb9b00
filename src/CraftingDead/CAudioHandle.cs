/*
 * Plays game sounds on a given object through the game's sound manager. Each overload turns a
 * typed sound enum into a category number and an id, then hands both to the base PlaySound. It
 * logs the request first when the manager's Debug flag is on.
 */
using UnityEngine;
using SolvoTix;
using SolvoTix.Audio;

namespace CraftingDead {

    public class CAudioHandle : CAudioHandleBase {

        public CAudioHandle(GameObject pObject) : base(pObject) {
        }

        /// <summary>
        /// Reads the flag from the sound manager, so debug logging is switched in one place for all
        /// handles.
        /// </summary>
        public bool Debug {
            get { return (GetManager() as CSoundManager).Debug; }
        }

        public AudioSource PlaySound(ENpcType pNpcType, bool pLoop = false, bool pIs2D = false) {
            if (Debug) {
                CDebug.Log("Play " + pNpcType, soundSource);
            }
            // The category numbers used by these overloads (player 1, NPC 2, ambient 3, weapon 5,
            // others 6) equal those returned by the matching clip classes' GetCategory.
            return PlaySound(2, (int)pNpcType, pLoop, pIs2D);
        }

        public AudioSource PlaySound(EOthersSound pOthersType, bool pLoop = false, bool pIs2D = false) {
            if (Debug) {
                CDebug.Log("Play " + pOthersType, soundSource);
            }
            return PlaySound(6, (int)pOthersType, pLoop, pIs2D);
        }

        public AudioSource PlaySound(EWeaponType pWeaponType, bool pLoop = false, bool pIs2D = false) {
            if (Debug) {
                CDebug.Log("Play " + pWeaponType, soundSource);
            }
            return PlaySound(5, (int)pWeaponType, pLoop, pIs2D);
        }

        public AudioSource PlaySound(EAmbientSound pAmbientSound, bool pLoop = false, bool pIs2D = false) {
            if (Debug) {
                CDebug.Log("Play " + pAmbientSound, soundSource);
            }
            return PlaySound(3, (int)pAmbientSound, pLoop, pIs2D);
        }

        public AudioSource PlaySound(EPlayerSound pPlayerSound, bool pLoop = false, bool pIs2D = false) {
            if (Debug) {
                CDebug.Log("Play " + pPlayerSound, soundSource);
            }
            return PlaySound(1, (int)pPlayerSound, pLoop, pIs2D);
        }

        protected override CSoundManagerBase GetManager() {
            return CSingleton<CCraftingDead>.Instance.soundManager;
        }
    }
}
