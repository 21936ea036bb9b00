using UnityEngine;

namespace SolvoTix
{
    /// <summary>
    /// MonoBehaviour with cached accessors of its own object.
    /// </summary>
    public class CExtendedMonoBehaviour : MonoBehaviour
    {
        private GameObject cachedGameObject;
        private Transform cachedTransform;
        private RectTransform cachedRectTransform;

        public GameObject gObject
        {
            get
            {
                if (cachedGameObject == null)
                {
                    cachedGameObject = gameObject;
                }
                return cachedGameObject;
            }
        }

        public Transform trans
        {
            get
            {
                if (cachedTransform == null)
                {
                    cachedTransform = transform;
                }
                return cachedTransform;
            }
        }

        /// <summary>
        /// Null for an object without a RectTransform.
        /// </summary>
        public RectTransform rectTrans
        {
            get
            {
                if (cachedRectTransform == null)
                {
                    cachedRectTransform = GetComponent<RectTransform>();
                }
                return cachedRectTransform;
            }
        }

        /// <summary>
        /// Top of the hierarchy; read each time, since the object may be moved under another parent.
        /// </summary>
        public Transform root
        {
            get { return trans.root; }
        }

        /// <summary>
        /// Unity message; subclasses that save state on quit override it and call the base.
        /// </summary>
        protected virtual void OnApplicationQuit()
        {
        }
    }
}
