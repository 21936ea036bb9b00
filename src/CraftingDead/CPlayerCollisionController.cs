/*
 * Makes an enemy NPC whose collider enters this trigger turn to look at this object's position.
 */
using UnityEngine;

namespace CraftingDead
{
    public class CPlayerCollisionController : CMonoBehaviour
    {
        private void OnTriggerEnter(Collider pCollider)
        {
            CEnemyNpc npc = pCollider.GetComponent<CEnemyNpc>();
            if (npc)
            {
                npc.SetLookingDirection(transform.position);
            }
        }
    }
}
