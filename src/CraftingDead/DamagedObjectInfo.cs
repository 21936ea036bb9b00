/*
 * Bundles what was hit: the damageable, its GameObject and its damage handler; it converts to true
 * when any of them is set.
 */
using UnityEngine;

namespace CraftingDead
{
    public struct DamagedObjectInfo
    {
        public IDamageable damageable;
        public GameObject gameObject;
        public CDamageHandlerBase damageHandler;

        public static readonly DamagedObjectInfo none = new DamagedObjectInfo {damageable = null, gameObject = null, damageHandler = null};

        public static implicit operator bool(DamagedObjectInfo pInfo)
        {
            return pInfo.damageable != null || pInfo.damageHandler != null || pInfo.gameObject.IsNotNull();
        }

        public override string ToString()
        {
            // Concatenation turns a null damageable into empty text instead of throwing.
            return damageable + "";
        }
    }
}
