using UnityEngine;

namespace CraftingDead
{
    /// <summary>
    /// Marks an NPC prefab that CNpcManager takes from its pool with Get&lt;CNpcPoolId&gt;; the prefab is
    /// listed in the pool under the int value of its ENpcType and carries its CNpcBase.
    /// </summary>
    public class CNpcPoolId : MonoBehaviour
    {
    }
}
