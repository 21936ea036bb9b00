using UnityEngine;

namespace CraftingDead
{
    /// <summary>
    /// Door model: an open door turns its vertices around the hinge.
    /// </summary>
    public class CGameObjectDoor : CGameObjectComponent
    {
        /// <summary>
        /// Hinge of the door in the mesh's own coordinates.
        /// </summary>
        [Tooltip("Pant dveri v souradnicich meshe")]
        public Vector3 pivot;
    }
}
