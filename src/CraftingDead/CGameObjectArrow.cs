using SolvoTix;
using UnityEngine;

namespace CraftingDead
{
    /// <summary>
    /// A pooled arrow. Shoot launches it along its forward axis with its Rigidbody's velocity. Every
    /// physics step it looks ahead along the way the step will move it, so it cannot pass through a
    /// thin collider; a contact that the look-ahead missed (something moving into it) comes as
    /// OnCollisionEnter. The first thing it meets that its shooter is not part of goes to
    /// OnCollisionArrowEnter, which deals the damage of the arrow type's WeaponInfo.
    /// </summary>
    [RequireComponent(typeof(Rigidbody))]
    public class CGameObjectArrow : CMonoBehaviour
    {
        [Tooltip("Required. Mesh of the arrow; its UVs are shifted to the texture of the arrow type")]
        public MeshFilter meshFilter;

        [Tooltip("Distance after which an arrow that hit nothing is put away")]
        [SerializeField]
        private float range = 100f;

        private Rigidbody body;
        private bool flying;
        private float flownDistance;
        /// <summary>
        /// Position before the last physics step, from where OnCollisionEnter looks for the hit.
        /// </summary>
        private Vector3 lastPosition;
        private EBlockType arrowType;
        private Transform shooter;

        /// <summary>
        /// Pool of blood particles shown where the arrow hits an NPC; none shows no blood.
        /// </summary>
        public CBloodParticleManager BloodParticleManager { get; set; }

        /// <summary>
        /// UV offset that the mesh currently carries, so the next shot shifts only by the difference.
        /// </summary>
        public Vector2 offsetUV { get; set; }

        private void Awake()
        {
            CAssert.AutoCheck(this, EObjectsToCheck.References, EPublicFieldsSettings.All);
            body = GetComponent<Rigidbody>();
        }

        private void OnDisable()
        {
            Stop();
        }

        public void SetActive(bool pActive)
        {
            gameObject.SetActive(pActive);
        }

        /// <summary>
        /// Launches the arrow from where it stands along its forward axis; pForce is its speed in
        /// units a second. pShooter is not hit by it and is the attacker of the damage.
        /// </summary>
        public void Shoot(int pForce, Transform pShooter, EBlockType pArrowType)
        {
            shooter = pShooter;
            arrowType = pArrowType;
            flying = true;
            flownDistance = 0f;
            lastPosition = transform.position;

            body.isKinematic = false;
            body.velocity = transform.forward * pForce;
        }

        private void FixedUpdate()
        {
            if (!flying)
            {
                return;
            }

            Vector3 velocity = body.velocity;
            float step = velocity.magnitude * Time.fixedDeltaTime;
            lastPosition = transform.position;
            if (step <= 0f)
            {
                return;
            }

            RaycastHit hit;
            if (FindHit(lastPosition, velocity, step, null, out hit))
            {
                transform.position = hit.point;
                OnCollisionArrowEnter(hit, arrowType, shooter);
                return;
            }

            flownDistance += step;
            if (flownDistance > range)
            {
                SetActive(false);
                return;
            }

            // The arrow points where it flies (it turns when the engine's gravity bends its way).
            transform.rotation = Quaternion.LookRotation(velocity);
        }

        private void OnCollisionEnter(Collision pCollision)
        {
            if (!flying || IsPartOf(pCollision.transform, shooter))
            {
                return;
            }

            // The hit is where the last step's way crosses the collider; a contact from the side
            // is looked for from the arrow towards the collider's centre.
            Vector3 position = transform.position;
            RaycastHit hit;
            bool found = FindHit(lastPosition, position - lastPosition, Vector3.Distance(lastPosition, position) + 0.5f,
                pCollision.collider, out hit);
            if (!found)
            {
                Vector3 toCollider = pCollision.collider.bounds.center - position;
                found = FindHit(position, toCollider, toCollider.magnitude, pCollision.collider, out hit);
            }

            if (found)
            {
                OnCollisionArrowEnter(hit, arrowType, shooter);
            }
        }

        /// <summary>
        /// The arrow hit something: it stops, and what it hit takes the damage of pArrowType's
        /// WeaponInfo, with pShooter as the attacker. It sticks in an NPC (and goes with it) or a
        /// block that survive; it is put away when it hits nothing it can hurt (no damageable, a hard
        /// or immortal one, its own shooter) and when the target dies or is the player.
        /// </summary>
        public void OnCollisionArrowEnter(RaycastHit pHit, EBlockType pArrowType, Transform pShooter)
        {
            Stop();
            arrowType = pArrowType;
            shooter = pShooter;

            CGameController game = CGameController.Instance;
            DamagedObjectInfo target = CUtility.GetDamagedObjectInfo(ref pHit, game.world);
            IDamageable attacker = GetAttacker(pShooter, game);
            if (target.damageable == null || target.damageable.dead || target.damageable == attacker
                || target.damageHandler is CDamageHardHandler || target.damageHandler is CDamageImmortalHandler)
            {
                SetActive(false);
                return;
            }

            // GetArrowType gives None for a weapon that has no arrow (e.g. an NPC shooting while the
            // player holds no bow); such an arrow hurts as the plain stone arrow.
            EBlockType type = pArrowType == EBlockType.None ? EBlockType.StoneArrow : pArrowType;
            DamageInfo damageInfo = CConfigWeapons.GetWeaponInfo(type).CreateDamageInfo(pShooter, transform, attacker);
            bool killed = target.damageable.GetDamage(damageInfo);

            CNpcBase npc = target.damageable as CNpcBase;
            if (npc != null)
            {
                // The blood runs as a live coroutine, so putting the arrow away does not cut it off.
                if (BloodParticleManager)
                {
                    StartCoroutine(BloodParticleManager.ShowBloodParticle(pHit.point, transform.forward, true), true);
                }

                if (!killed)
                {
                    // The NPC puts its arrows away when it dies or is removed.
                    transform.SetParent(pHit.transform, true);
                    npc.AddArrow(transform);
                    return;
                }
            }
            else if (!killed && target.damageable is CBlock)
            {
                return;
            }

            SetActive(false);
        }

        /// <summary>
        /// The nearest hit within pDistance along pDirection that is neither the arrow nor part of
        /// its shooter; with pOnly set, only a hit on that collider.
        /// </summary>
        private bool FindHit(Vector3 pOrigin, Vector3 pDirection, float pDistance, Collider pOnly, out RaycastHit pHit)
        {
            pHit = CUtility.emptyHit;
            bool found = false;
            RaycastHit[] hits = Physics.RaycastAll(pOrigin, pDirection, pDistance, LayerMasks.ProjectileCollision,
                QueryTriggerInteraction.Ignore);
            for (int i = 0; i < hits.Length; i++)
            {
                RaycastHit hit = hits[i];
                if ((found && hit.distance >= pHit.distance) || (pOnly != null && hit.collider != pOnly)
                    || IsPartOf(hit.collider.transform, transform) || IsPartOf(hit.transform, shooter))
                {
                    continue;
                }
                pHit = hit;
                found = true;
            }
            return found;
        }

        /// <summary>
        /// True when pPart is pOwner or lies under it.
        /// </summary>
        private static bool IsPartOf(Transform pPart, Transform pOwner)
        {
            if (pOwner == null)
            {
                return false;
            }
            for (Transform current = pPart; current != null; current = current.parent)
            {
                if (current == pOwner)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The shooter as a damageable: the player manager for the player, else the shooter's own
        /// component (an NPC).
        /// </summary>
        private static IDamageable GetAttacker(Transform pShooter, CGameController pGame)
        {
            if (pShooter == null)
            {
                return null;
            }
            if (pShooter == pGame.playerTransform)
            {
                return pGame.playerManager;
            }
            return pShooter.GetComponent<IDamageable>();
        }

        private void Stop()
        {
            flying = false;
            if (body != null)
            {
                body.velocity = Vector3.zero;
                body.isKinematic = true;
            }
        }
    }
}
