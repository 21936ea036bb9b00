using UnityEngine;

namespace CraftingDead
{
    /// <summary>
    /// Marks a world object prefab (such as the block light) that CWorld takes from its pool with
    /// Get&lt;CObjectsPoolId&gt;; the pool id is the one the prefab is listed under in the pool.
    /// </summary>
    public class CObjectsPoolId : MonoBehaviour
    {
    }
}
