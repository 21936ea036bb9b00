using System.Collections;
using UnityEngine;

namespace CraftingDead
{
    /// <summary>
    /// Base of the game's components.
    /// </summary>
    public class CMonoBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Board that runs the coroutines not bound to any object.
        /// </summary>
        private static CLiveCoroutines liveCoroutines;

        /// <summary>
        /// Starts a coroutine on this object, or with pLive on the CLiveCoroutines board, where it
        /// keeps running when this object is disabled or destroyed.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator pRoutine, bool pLive)
        {
            if (!pLive)
            {
                return StartCoroutine(pRoutine);
            }
            if (liveCoroutines == null)
            {
                liveCoroutines = FindObjectOfType<CLiveCoroutines>();
                if (liveCoroutines == null)
                {
                    liveCoroutines = new GameObject("#CLiveCoroutines").AddComponent<CLiveCoroutines>();
                    DontDestroyOnLoad(liveCoroutines.gameObject);
                }
            }
            return liveCoroutines.StartCoroutine(pRoutine);
        }
    }
}
