/*
 * Marks an NPC collider part, flagging whether it is the head.
 */
namespace CraftingDead
{
    using UnityEngine;


    public class CNpcCollider : CMonoBehaviour
    {
        public bool IsHead;
    }


    
}
