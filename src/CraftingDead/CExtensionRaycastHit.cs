using UnityEngine;

namespace CraftingDead
{
    /// <summary>
    /// Tells what kind of object a hit struck. An empty hit is neither.
    /// </summary>
    public static class CExtensionRaycastHit
    {
        /// <summary>
        /// The struck body is the player: on the Player layer or tagged "Player".
        /// </summary>
        public static bool IsPlayer(this RaycastHit pHit)
        {
            Transform hitTransform = pHit.transform;
            if (hitTransform == null)
            {
                return false;
            }
            return hitTransform.gameObject.layer == Layer.Player || hitTransform.CompareTag("Player");
        }

        /// <summary>
        /// The struck collider is world terrain: tagged "Chunk" or on the Chunk layer.
        /// </summary>
        public static bool IsBlock(this RaycastHit pHit)
        {
            Collider collider = pHit.collider;
            if (collider == null)
            {
                return false;
            }
            return collider.CompareTag("Chunk") || collider.gameObject.layer == Layer.Chunk;
        }
    }
}
