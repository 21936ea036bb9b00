using UnityEngine;

namespace CraftingDead
{
    /// <summary>
    /// Wire cube around the block cell the player aims at, where a block is hit or built.
    /// </summary>
    public class COutlineCube : CMonoBehaviour
    {
        /// <summary>
        /// Puts the cube on the cell centred at pPosition and shows it.
        /// </summary>
        public void Show(Vector3 pPosition)
        {
            transform.position = pPosition;
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
