/*
 * Holds an Inspector-set NPC reference and height, with no behaviour.
 */
namespace CraftingDead
{
    using UnityEngine;


    public class CTestCollider : CMonoBehaviour
    {
        [SerializeField]
        private CNpcBase npc = null;

        [SerializeField]
        private int height = 0;
    }


}
