using UnityEngine;

namespace SolvoTix
{
    public static class CExtensionTransform
    {
        /// <summary>
        /// The transform as a RectTransform (UI objects have one in place of a plain Transform);
        /// null for a plain Transform.
        /// </summary>
        public static RectTransform rectTransform(this Transform pTransform)
        {
            return pTransform as RectTransform;
        }
    }
}
