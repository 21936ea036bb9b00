/*
 * Wires its object's Button to a UI sound. Awake hooks PlaySound to the click, and subclasses
 * supply the manager through GetSoundManager. The manager is asked for again on every click, not
 * cached.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SolvoTix.Audio
{
    /// <summary>
    /// Plays a sound, without position, whenever the Button on its object is clicked.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public abstract class CUISoundBase : MonoBehaviour
    {
        [Tooltip("Required. Sound of the click")]
        [SerializeField]
        private CAudioClipBase sound;

        protected abstract CSoundManagerBase GetSoundManager();

        private void Awake()
        {
            CAssert.AutoCheck(this);
            Button button = GetComponent<Button>();
            if (button != null)
            {
                button.onClick.AddListener(PlaySound);
            }
            else
            {
                CDebug.LogWarning("No Button to sound on " + name + ".", this);
            }
        }

        private void PlaySound()
        {
            CSoundManagerBase manager = GetSoundManager();
            // A missing manager skips the sound silently.
            if (manager != null)
            {
                manager.PlayUISound(sound);
            }
        }
    }
}
