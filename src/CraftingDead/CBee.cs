/*
 * Drives a flying enemy NPC. With gravity off, its velocity is always its forward direction times
 * speed, so every turn also sets its climb or descent. While moving forward, a climb above
 * maxHeight, measured by GetHeight as the drop to the first block below, is mirrored into a
 * descent. When following the player, it flies on if HaveSpace reports room; otherwise it attacks
 * what blocks it or looks for another way. Random day and night decisions pick turns, walks and
 * stops from narrow bands of one random number.
 */
namespace CraftingDead
{
	using SolvoTix;
	using UnityEngine;



    public sealed class CBee : CEnemyNpc
    {
        [Tooltip("Collider, ktery nekoliduje s hracem pri smrti NPC.")]
        [SerializeField]
        private Collider deathCollider = null;

        [Tooltip("Maximalni vyska, do ktere muze vcela litat. Musi byt vetsi nez 0.")]
        [SerializeField]
        private float maxHeight = 0;


        private void Awake()
        {
            base.Awake();
        }

        /// <summary>
        /// Restores what DeathAnimation changes, so an object enabled again starts with the main
        /// collider on, deathCollider off and no gravity.
        /// </summary>
        private void OnEnable()
        {
            base.OnEnable();
            this.body.useGravity = false;
            ((Collider)mainCollider).enabled = true;
            this.deathCollider.enabled = false;
        }

        /// <summary>
        /// Returns true when the bee flies on toward the player, and false when it handled an
        /// obstacle instead. HaveSpace and FindRaycastHit look at the same span, 0 to size.y - 1.
        /// </summary>
        protected override bool OnPlayerOutOfDamageWhileFollowing()
        {
            if (HaveSpace(0, this.size.y - 1))
            {
                if (!this.isPathFindingActive)
                {
                    LookAtPlayer(false);
                }

                RecomputeVelocity();
                return true;
            }
            else
            {
                RaycastHit? hit = FindRaycastHit(0, this.size.y - 1, true);
                var damageInfo = CUtility.GetDamagedObjectInfo(hit, CGameController.Instance.world);

                // Another enemy in the way is never attacked, only flown around. Anything else
                // becomes the attack target, flagged when it is a block.
                if (damageInfo.damageable is CEnemyNpc)
                {
                    FindOtherWay();
                }
                else
                {
                    SetAttackingTarget(damageInfo.damageable, damageInfo.damageable is CBlock);
                }
                return false;
            }
        }


        /// <summary>
        /// Steps down one unit at a time in the column of the rounded x and z and returns the drop
        /// to the first block. Example: at y 10.4 with a block at 7, y runs 10.4, 9.4, 8.4, 7.4,
        /// which truncates to 7, so 3 is returned. With no block found, the whole y is returned.
        /// </summary>
        public float GetHeight()
        {
            CWorld world = CGameController.Instance.world;
            Vector3 pos = this.transform.position;
            CPosition3 ipos = new CPosition3((int) System.Math.Round(pos.x), 0, (int) System.Math.Round(pos.z));

            for (var y = pos.y; y >= 0; y--)
            {
                ipos.y = (int)y;

                if (world.GetBlock(ipos, true) != null)
                {
                    return pos.y - y;
                }
            }
            return pos.y;
        }

        protected override void ProcessMovingForward()
        {
            CastHeightRays();


            // Past maxHeight while climbing, it goes on descending.
            if (velocity.y > 0 && GetHeight() > this.maxHeight)
            {
                // Only y changes sign, so the horizontal speed is kept. A descent is never flipped
                // back, because the test needs velocity.y > 0.
                this.velocity = new Vector3(velocity.x, -velocity.y, velocity.z);
            }
        }


        public override void SetLookingDirection(Vector3 pLookAtVec)
        {
            transform.LookAt(pLookAtVec);

            // While moving, the velocity follows the new facing at once, vertical tilt included.
            if (isInMove)
            {
                RecomputeVelocity();
            }
        }


        protected override void DeathAnimation()
        {
            ((Collider) mainCollider).enabled = false;
            this.deathCollider.enabled = true;
            base.DeathAnimation();
        }


        /// <summary>
        /// The full forward vector is used, so a pitched bee climbs or sinks at speed * forward.y.
        /// </summary>
        protected override void RecomputeVelocity()
        {
            this.velocity = this.transform.forward * this.speed;
        }


        /// <summary>
        /// A forced call draws below 0.004, so one branch always runs. An unforced one acts only
        /// about once in 250 calls. Below 0.001, a standing bee turns and a walking one stops. From
        /// 0.001 to 0.002 it turns and walks, and from 0.002 to 0.004 it walks after
        /// SetRandomLookingDirection(true).
        /// </summary>
        protected override void MakeRandomDecisionInDay(bool pForced)
        {
            float rnd = pForced ? Random.Range(0, 0.004f) : Random.value;

            if (rnd < 0.001f)
            {
                switch (movingState)
                {
                    case EMovingState.Standing:
                        SetRandomLookingDirection(true);
                        break;

                    case EMovingState.Walking:
                        SetIdle();
                        break;
                }
            }
            else if (rnd < 0.002f)
            {
                SetRandomLookingDirection();
                SetMovingState(EMovingState.Walking);
            }
            else if (rnd < 0.004f)
            {
                SetRandomLookingDirection(true);
                SetMovingState(EMovingState.Walking);
            }
        }

        /// <summary>
        /// Forced draws lie below 0.012, and each state reads its own bands. Example: a forced
        /// 0.007 leaves a standing or walking bee unchanged but sets any other state walking in a
        /// random direction.
        /// </summary>
        protected override void MakeRandomDecisionAtNight(bool pForced)
        {
            float rnd = pForced ? Random.Range(0, 0.012f) : Random.value;

            switch (movingState)
            {
                case EMovingState.Standing:
                    if (rnd < 0.003f)
                    {
                        SetRandomLookingDirection();
                        SetMovingState(EMovingState.Walking);
                    }
                    else if (rnd < 0.006f)
                    {
                        LookAtPlayer(false);
                        SetMovingState(EMovingState.Walking);
                    }
                    break;

                case EMovingState.Walking:
                    if (rnd < 0.002f)
                    {
                        SetIdle();
                    }
                    else if (rnd < 0.004f)
                    {
                        SetRandomLookingDirection();
                    }
                    else if (rnd < 0.006f)
                    {
                        LookAtPlayer(false);
                    }
                    break;

                default:
                    if (rnd < 0.008f)
                    {
                        SetRandomLookingDirection();
                        SetMovingState(EMovingState.Walking);
                    }
                    else if (rnd < 0.012f)
                    {
                        SetRandomLookingDirection(true);
                        SetMovingState(EMovingState.Walking);
                    }
                    break;
            }
        }
    }



}
