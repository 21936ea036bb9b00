/*
 * Positions a set of crosshair parts around their starting points. Init caches each part's base
 * position. UpdatePosition then moves every part along its own right axis by a fixed minimum
 * offset plus the spread value scaled by visualSpreadModificator. Subclasses report a type id that
 * the controller uses as a lookup key.
 */
namespace SolvoTix
{
    using System;
    using UnityEngine;

    public abstract class CCrosshairBase : CExtendedMonoBehaviour
    {
        [SerializeField]
        [Tooltip("Prvky ze kterých se crosshair skládá")]
        private CCrosshairPart[] parts;

        [SerializeField]
        [Tooltip("Vzdálenost rozptylu crosshairu")]
        private float visualSpreadModificator = 5;

        private float min;

        public abstract int GetCrosshairType();
        public abstract Type GetCrosshairEnumType();

        protected CCrosshairBase()
        {
        }

        public void Init()
        {
            for (var i = 0; i < parts.Length; i++)
            {
                parts[i].Init();
            }
        }

        public void UpdatePosition(float pReliativePosition)
        {
            for (var i = 0; i < parts.Length; i++)
            {
                var rect = parts[i].rect;
                rect.localPosition = parts[i].defaultPosition +
                       (parts[i].rect.right * min) +
                       (rect.right * pReliativePosition * visualSpreadModificator);
            }
        }

        public virtual void SetActivaState(bool pState)
        {
            gObject.SetActive(pState);
        }

        public void SetMinSpread(float pMin)
        {
            // Stored pre-scaled by 50, so a minimum of 0.1 pushes every part 5 units out along its
            // right axis.
            min = pMin * 50;
        }

        public float GetSpread()
        {
            return visualSpreadModificator;
        }
    }
}
