/*
 * Owns the crosshairs, keyed by the type id each one reports, and animates their spread. Impulses
 * raise targetSize up to maxRecoil. Every fixed step targetSize eases back toward the minimum,
 * currentSize eases toward targetSize, and the result is passed to the active crosshair.
 * EnableCrosshair shows one crosshair by id and hides the previous one, and Init does its work
 * only once however often it is called.
 */
namespace SolvoTix
{
    using System.Collections.Generic;
    using UnityEngine;

    public class CCrosshairController : CExtendedMonoBehaviour
    {
        [SerializeField]
        [Tooltip("Pole objektů crosshairů")]
        private CCrosshairBase[] crosshairs = null;

        [SerializeField]
        [Tooltip("Rychlost zmenšování")]
        protected float decreseSpeed = 3f;

        [SerializeField]
        [Tooltip("Rychlost zvětšování")]
        protected float increaseSpeed = 7f;

        [SerializeField]
        [Tooltip("Maximální povolený rozptyl")]
        protected float maxRecoil = 25;

        private bool isInited = false;
        private float targetSize;
        private float currentSize;
        private float min;

        public CCrosshairBase CurrentActive
        {
            get; private set;
        }

        private Dictionary<int, CCrosshairBase> crosshairsDb = new Dictionary<int, CCrosshairBase>(new IntDictionaryComparer());

        private void Awake()
        {
            if (crosshairs.Length == 0 || crosshairs == null)
            {
                Debug.LogError("Je nunté vyplnit alespon jeden crosshair - CCrosshairDefault.cs");
            }

            Init();
        }


        private void FixedUpdate()
        {
            // Two chained Lerps: the target decays toward min at decreseSpeed while the shown size
            // chases the target at increaseSpeed, so an impulse grows the crosshair smoothly and
            // then shrinks it. Inside FixedUpdate, Time.deltaTime gives the fixed step.
            targetSize = Mathf.Lerp(targetSize, min, Time.deltaTime * decreseSpeed);
            currentSize = Mathf.Lerp(currentSize, targetSize, Time.deltaTime * increaseSpeed);

            if (CurrentActive)
            {
                CurrentActive.UpdatePosition(currentSize);
            }
        }

        public void Init()
        {
            if (isInited)
            {
                return;
            }

            isInited = true;

            for (var i = 0; i < crosshairs.Length; i++)
            {
                crosshairs[i].Init();
                // Dictionary.Add throws on a duplicate key, so each crosshair must report a
                // distinct type id.
                crosshairsDb.Add(crosshairs[i].GetCrosshairType(), crosshairs[i]);
            }
        }

        public void EnableCrosshair(int pCrosshairId)
        {
            Init();
            if (crosshairsDb.TryGetValue(pCrosshairId, out var res))
            {
                if (CurrentActive)
                {
                    CurrentActive.SetActivaState(false);
                }

                CurrentActive = res;
                CurrentActive.SetActivaState(true);
            }
            else if (CurrentActive)
            {
                CurrentActive.SetActivaState(false);
            }

            if (CurrentActive)
            {
                CurrentActive.SetMinSpread(min);
            }
        }

        public float? GetCrosshairSpread(int pCrosshairId)
        {
            if (crosshairsDb.TryGetValue(pCrosshairId, out var res))
            {
                return res.GetSpread();
            }

            return null;
        }

        public float AddImpulse(float pForce)
        {
            // Example: targetSize 20, force 10 and maxRecoil 25 give 25. The returned currentSize
            // is the size before this impulse has been eased in.
            targetSize = Mathf.Clamp(targetSize + pForce, 0, maxRecoil);

            return currentSize;
        }

        public void SetCrossharActive(bool pState)
        {
            if (CurrentActive)
            {
                CurrentActive.SetActivaState(pState);
            }
        }

        public void SetMinimumSpread(float pMin)
        {
            min = pMin;
            if (CurrentActive)
            {
                CurrentActive.SetMinSpread(pMin);
            }
        }

        public CCrosshairBase[] GetCrosshairs()
        {
            return crosshairs;
        }
    }
}
