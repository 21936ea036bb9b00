/*
 * Game sound manager that plays EMusic tracks and owns one lazily created audio handle on its own
 * GameObject. It also exposes the mixer's MasterVolume as a linear value.
 */
using SolvoTix;
using System.Collections;
using SolvoTix.Audio;
using UnityEngine;

namespace CraftingDead {
    public class CSoundManager : CSoundManagerBase {

        private CAudioHandle audioHandle;

        public bool Debug;

        public CSoundManager() {
        }

        public CAudioHandle AudioHandle {
            get { return audioHandle ?? (audioHandle = new CAudioHandle(gameObject)); }
        }

        public void PlayMusic(EMusic pMusic) {
            if (Debug) {
                CDebug.Log("Play " + pMusic);
            }
            base.PlayMusic((int)pMusic);
        }

        public float MasterVolume {
            get {
                float value;
                GetVolume("MasterVolume", out value);
                value = DecibelsToLinear(value);
                return value;
            }
			// Writes are deferred one frame by a coroutine, so reading MasterVolume right after
			// setting it can still return the old value.
			set { StartCoroutine(ChangeVolume(value)); }
		}

        private IEnumerator ChangeVolume(float value) {
            yield return null;
            SetVolume("MasterVolume", value);
        }
    }
}
