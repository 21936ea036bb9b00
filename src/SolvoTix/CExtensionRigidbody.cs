using UnityEngine;

namespace SolvoTix
{
    /// <summary>
    /// Physics probes made on behalf of a body, which never report the body itself.
    /// </summary>
    public static class CExtensionRigidbody
    {
        /// <summary>
        /// True when a ray from pOrigin along pDirection strikes a collider of pLayerMask within
        /// pDistance. Colliders of the body itself, and contacts closer than pSkin to the origin,
        /// do not count.
        /// </summary>
        public static bool Raycast(this Rigidbody pBody, Vector3 pOrigin, Vector3 pDirection, float pDistance,
            int pLayerMask, QueryTriggerInteraction pTriggerInteraction, float pSkin)
        {
            RaycastHit[] hits = Physics.RaycastAll(pOrigin, pDirection.normalized, pDistance, pLayerMask, pTriggerInteraction);
            for (int i = 0; i < hits.Length; i++)
            {
                if (hits[i].rigidbody != pBody && hits[i].distance >= pSkin)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when the body, moved along pDirection by up to pDistance, would touch a collider;
        /// the hit itself is not wanted.
        /// </summary>
        public static bool SweepTest(this Rigidbody pBody, Vector3 pDirection, float pDistance,
            QueryTriggerInteraction pTriggerInteraction)
        {
            RaycastHit hit;
            return pBody.SweepTest(pDirection, out hit, pDistance, pTriggerInteraction);
        }
    }
}
