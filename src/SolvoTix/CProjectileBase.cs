/*
 * Moves a projectile by hand each fixed step and fades its trail. BaseInit resets the state for a
 * new shot. UpdateMove then advances the projectile and raycasts the segment just covered in both
 * directions, handing hits to the subclass's DoHit; a true result ends hit checks. The trail's
 * material copy is tinted in past showTraceRange and cut away over lenght units once past range or
 * after a hit. When the cut reaches zero, DestroyProjectile is called.
 */
namespace SolvoTix
{
    using System.Collections.Generic;
    using UnityEngine;

    public abstract class CProjectileBase<T> : CExtendedMonoBehaviour
        where T : Component
    {
        [SerializeField]
        [Tooltip("Renderer trasírky")]
        private Renderer trail;

        [SerializeField]
        [Tooltip("Po jaké vzdálenosti se začne projektil zobrazovat")]
        private float showTraceRange = 6;

        [SerializeField]
        [Tooltip("Čím více tím pomalejší")]
        private float showingSpeed = 2;

        [SerializeField]
        [Tooltip("Délka projektilu")]
        private float lenght = 2f;

        private bool isActive = false;
        private bool doDestroy = false;
        private bool handleVisibility = false;

        private float speed = 100;
        protected float damage;
        protected float initialDamage;
        protected float? impactForce = 20f;

        private Vector3 startingPosition;
        private Vector3 currentPosition;
        private Vector3 previousPosition;
        protected Vector3 direction;

        /// <summary>
        /// Shared buffer for RaycastNonAlloc, so at most 20 hits per cast are seen.
        /// </summary>
        private RaycastHit[] tempHitsArray = new RaycastHit[20];

        protected T shooter;
        private int layerMask = 0;

        private float roughlyDistance;
        private float destroyDistance;
        private float range;
        private float trailTintWeight;
        private float trailCuttout;

        private Material material;
        private int colorTintWeight;
        private int alphaCutout;

        protected abstract void DestroyProjectile();

        protected abstract bool DoHit(RaycastHit pHit, bool pFrontHit);

        private void Awake()
        {
            colorTintWeight = Shader.PropertyToID("_TintWeight");
            alphaCutout = Shader.PropertyToID("_FillAmount");
            // Remembers the shared material so each shot's instance can be swapped back for it.
            material = trail.sharedMaterial;
        }

        private void FixedUpdate()
        {
            UpdateMove();
        }

        private void Update()
        {
            // Distance is refreshed only on even frames, so it can lag by a frame; it drives both
            // tint and fade.
            if (Time.frameCount % 2 == 0)
            {
                roughlyDistance = Vector3.Distance(currentPosition, startingPosition);
            }
            UpdateVisibility();
        }

        public void BaseInit(
            Vector3 pStartPosition,
            Vector3 pDir,
            float pDamage,
            float pSpeed,
            float? pImpactForce,
            T pShooter,
            float pRange,
            int pLayerMask)
        {
            // Reset reads range, so destroyDistance takes this shot's range.
            range = pRange;
            Reset();
            impactForce = pImpactForce;

            trans.position = currentPosition = previousPosition = startingPosition = pStartPosition;
            trans.forward = direction = pDir.normalized;

            speed = pSpeed;
            shooter = pShooter;
            damage = initialDamage = pDamage;
            layerMask = pLayerMask;

            Debug.DrawRay(pStartPosition, pDir * 1000f, Color.cyan, 10f);
        }

        private void UpdateVisibility()
        {
            if (roughlyDistance > range || doDestroy)
            {
                // Example: destroyDistance 100 and lenght 2 give alpha 0.5 at distance 101 and 0
                // at 102, where DestroyProjectile is called. After a hit, destroyDistance is the
                // hit distance and the projectile keeps moving while the trail fades.
                var alpha = 1 - ((roughlyDistance - destroyDistance) / lenght);
                trailCuttout = Mathf.Clamp(alpha, 0f, 1f);

                if (trailCuttout <= 0f)
                {
                    DestroyProjectile();
                }

                trail.material.SetFloat(alphaCutout, trailCuttout);
            }
            else if (handleVisibility && roughlyDistance > showTraceRange)
            {
                // Rises by deltaTime / showingSpeed, so with showingSpeed 2 the tint is full about
                // two seconds after passing showTraceRange.
                trailTintWeight = Mathf.Clamp(trailTintWeight + Time.deltaTime / showingSpeed, 0f, 1f);
                if (trailTintWeight >= 1f)
                {
                    // Fully tinted, so the shared material is used again (its copy destroyed) and
                    // fading stops.
                    Destroy(trail.sharedMaterial);
                    trail.sharedMaterial = material;
                    handleVisibility = false;
                }
                else
                {
                    trail.material.SetFloat(colorTintWeight, trailTintWeight);
                }
            }
        }

        private void UpdateMove()
        {
            var deltaPos = Vector3.Distance(previousPosition, currentPosition);
            if (isActive)
            {
                // The segment from the last step is cast forward, then, if still active, backward,
                // which catches surfaces the forward cast misses because a Physics raycast does
                // not report a collider it starts inside.
                var hits = Physics.RaycastNonAlloc(previousPosition, currentPosition - previousPosition, tempHitsArray,
                        deltaPos, layerMask);
                ProcessHits(hits, true);
            }

            // Checked again because a forward hit may have disabled the projectile.
            if (isActive)
            {
                var hits = Physics.RaycastNonAlloc(currentPosition, previousPosition - currentPosition, tempHitsArray,
                        deltaPos, layerMask);
                ProcessHits(hits, false);
            }

            // Movement comes after the casts, so each cast covers the step taken in the previous
            // FixedUpdate; right after BaseInit the segment has zero length.
            previousPosition = currentPosition;
            currentPosition += Time.deltaTime * direction * speed;
            trans.position = currentPosition;
        }

        private void ProcessHits(int pHits, bool pFrontHit)
        {
            if (pHits > 0)
            {
                // The buffer's hits are copied out and sorted with an ObjectDistanceComparer given
                // the shot's start point before DoHit sees them.
                var hitsList = new List<RaycastHit>(pHits);
                for (var i = 0; i < pHits; i++)
                {
                    hitsList.Add(tempHitsArray[i]);
                }

                var comparer = new ObjectDistanceComparer(startingPosition);
                hitsList.Sort(comparer);

                for (var i = 0; i < hitsList.Count; i++)
                {
                    // Any collider under the same root as the shooter is passed over, so the
                    // projectile never hits its owner's hierarchy.
                    if (hitsList[i].transform.root == shooter.transform.root)
                    {
                        continue;
                    }

                    if (DoHit(hitsList[i], pFrontHit))
                    {
                        DisableProjectile();
                        return;
                    }
                }
            }
        }

        protected void DisableProjectile()
        {
            doDestroy = true;
            isActive = false;
            // Fade-out starts from the distance reached at the moment of the hit.
            destroyDistance = roughlyDistance;
        }

        private void Reset()
        {
            isActive = true;
            trailTintWeight = 0;
            roughlyDistance = 0;
            trailCuttout = 1;
            doDestroy = false;

            handleVisibility = true;
            // The last shot's copy of the material is destroyed before a new one is made.
            if (trail.sharedMaterial != material)
            {
                Destroy(trail.sharedMaterial);
            }
            trail.sharedMaterial = material;
            // Reading trail.material gives the renderer its own material instance; these values
            // start the tint at 0 and the cutout at full.
            trail.material.SetFloat(colorTintWeight, 0);
            trail.material.SetFloat(alphaCutout, 1);

            destroyDistance = range;
        }
    }
}
