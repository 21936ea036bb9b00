using UnityEngine;

namespace SolvoTix.Audio
{
    /// <summary>
    /// Where the game is heard from (e.g. the player's camera): while it is enabled, the sound
    /// manager's listener follows it, so the listener outlives the scenes the observers are in.
    /// </summary>
    public abstract class CAudioObserverBase : MonoBehaviour
    {
        /// <summary>
        /// The manager it registered with; kept so that disabling does not look the manager up
        /// again while the game shuts down.
        /// </summary>
        private CSoundManagerBase manager;

        protected abstract CSoundManagerBase GetManager();

        private void OnEnable()
        {
            manager = GetManager();
            if (manager != null)
            {
                manager.SetObserver(this);
            }
        }

        private void OnDisable()
        {
            if (manager != null)
            {
                manager.RemoveObserver(this);
                manager = null;
            }
        }
    }
}
