using SolvoTix;
using System;
using UnityEngine;

namespace CraftingDead {
    /// <summary>
    /// Triedy reprezentujuce nepriatelske postavy
    /// </summary>
    public class CEnemyNpc : CNpcBase {
        /// <summary>
        /// Maximalny cas, po ktorom NPC zacne konat, pokial je stuck atd
        /// </summary>
        protected static float MAX_STUCK_TIME = 9f;
        /// <summary>
        /// Maxmimalna vzdialenost, na ktoru NPC za MAX_STUCK_TIME moze prejst, aby mala jeho akcia effect
        /// </summary>
        protected static float MAX_STUCK_DISTANCE = 3f;
        /// <summary>
        /// Minimalna vertikalna vzdalenost, ktoru musi NPC mat, aby vedel utocit na hraca
        /// </summary>
        protected const float MIN_VERTICAL_DISTANCE = 0.25f;

        /// <summary>
        /// Na jakou vzdalenost NPC upozorni na sebe zvukove
        /// </summary>
        [SerializeField, Tooltip("Na jakou vzdalenost NPC upozorni na sebe zvukove")]
        private float shoutDistance = 5f;
        [SerializeField, Tooltip("Na jakou vzdalenost NPC se moznost upozorneni resetuje")]
        private float shoutDistanceReset = 10f;
        
        /// <summary>
        /// Rychlost v noci
        /// </summary>
        [SerializeField, Tooltip("Rychlost v noci")]
        protected float nightSpeedRate;
        /// <summary>
        /// Ako daleko bude vidiet (cez den)
        /// </summary>
        [SerializeField, Tooltip("Ako daleko bude vidiet (cez den)")]
        protected float visibilityRange;
        /// <summary>
        /// Ako daleko bude vidiet (v noci)
        /// </summary>
        [SerializeField, Tooltip("Ako daleko bude vidiet (v noci)")]
        protected float visibilityIncreaseAtNight;
        /// <summary>
        /// Ake velke je zorne pole NPC cez den (v noci je to 360°)
        /// </summary>
        [SerializeField, Tooltip("Ake velke je zorne pole NPC cez den (v noci je to 360°)")]
        protected float visibilityAngle;
        
        /// <summary>
        /// Pocet sekund medzi animaciami utoku
        /// </summary>
        [SerializeField, Tooltip("Pocet sekund medzi animaciami utoku")]
        protected float damagePause;
        [SerializeField, Tooltip("Kolko pockat po spusteni animacie poskodenia")]
        protected float damageDelay;
        /// <summary>
        /// Ako daleko robi damage
        /// </summary>
        [SerializeField, Tooltip("Ako daleko robi damage")]
        protected float damageRange;
        /// <summary>
        /// Ako vysoko robi damage
        /// </summary>
        [SerializeField, Tooltip("Ako vysoko robi damage")]
        protected float damageHeight;

        /// <summary>
        /// Po kolkych dnoch sa zacne generovat
        /// </summary>
        [SerializeField, Tooltip("Po kolkych dnoch sa zacne generovat")]
        protected int minDayCount = 0;

        [SerializeField]
        protected DamageInfo damageInfo;
        /// <summary>
        /// Relativna pozicia originu raycastov
        /// </summary>
        [SerializeField, Tooltip("Relativna pozicia originu raycastov")]
        protected Vector3 playerRayOffset;
        /// <summary>
        /// Menadzer dna
        /// </summary>
        protected CDayController dayController;
        /// <summary>
        /// Manazer hraca
        /// </summary>
        protected CPlayerManager playerManager;
        /// <summary>
        /// Transform hraca
        /// </summary>
        protected Transform playerTransform;
        private bool enabledToShout = true;

        /// <summary>
        /// Prave cielene misto, na ktore sa NPC pozera pri vyhybani
        /// </summary>
        protected Vector3? followingTarget;
        /// <summary>
        /// Stara pozicia pri kontrole, ci NPC neuviazol
        /// </summary>
        protected Vector3? oldPosition;
        /// <summary>
        /// Na co prave utoci
        /// </summary>
        protected IDamageable attackingTarget;
        /// <summary>
        /// Timer na zastaveni (ukazuje, kolko frame za sebou sa nehybe)
        /// </summary>
        protected float stuckTimer;
        /// <summary>
        /// Jestli  utoci na prekazku
        /// </summary>
        protected bool isDamagingBlock;

        /// <summary>
        /// 0 - ziadny state
        /// 1 - natocit o -45
        /// 2 - natocit o -45
        /// 3 - natocit o -45
        /// 4 - natocit o -45, ale tym sa vyberie dalsi smer
        /// 5 - ziadny state, po tomto priamo pojdem na watrget
        /// 
        /// 10 - prepocitat velocity
        /// 11 - natocit o +45 a nastavit state na 1
        /// 
        /// to iste, len naopak
        /// -1, -2, -3, -4, -5, -10, -11
        /// </summary>
		protected int pathfindingState = 0;
        /// <summary>
        /// Posledny smer (pozitivny/negativny), kade sa vybral NPC pri path-findingu
        /// 0 - nic sa nerobilo, cize sa moze rotovat hocikde
        /// </summary>
		protected int lastPathfindingState = 0;
		/// <summary>
		/// Vrami path-finding momentalne bezi
		/// </summary>
		protected bool isPathFindingActive {get {return pathfindingState != 0;}}

		/// <summary>
		/// Rychlost pocas utoku (v nocy je to daleko rychlejsie)
		/// </summary>
		public override float speed {
            get {
                return dayController.isDay ? base.speed : base.speed * nightSpeedRate;
            }
        }

        /// <summary>
        /// Rychlost animacie pocas utoku (v nocy je to daleko rychlejsie)
        /// </summary>
        public override float animSpeed {
            get {
                return dayController.isDay ? base.animSpeed : base.animSpeed * nightSpeedRate;
            }
        }

        /// <summary>
        /// Ako daleko vidi pocas utoku
        /// </summary>
        protected float visibilityDistance {
            get {
                return GetVisibilityDistance(dayController.isDay, dayController.dayCount);
            }
        }

        /// <summary>
        /// Zisti, ci NPC ma priamy luc na hraca
        /// </summary>
        protected bool HaveDirectRayToPlayer(float maxAngle, float maxDistance) {
            RaycastHit hit;
            return HaveDirectRayToPlayer(maxAngle, maxDistance, out hit);
        }

        /// <summary>
        /// Zisti, ci NPC ma priamy luc na hraca a vrati informaciu o zasiahnutom objekte
        /// </summary>
        protected bool HaveDirectRayToPlayer(float maxAngle, float maxDistance, out DamagedObjectInfo obstacle) {
            RaycastHit hit;
            if(HaveDirectRayToPlayer(maxAngle, maxDistance, out hit)) {
                obstacle = CUtility.GetDamagedObjectInfo(ref hit, CSingleton<CGameController>.Instance.world);
                return true;
            }

            obstacle = DamagedObjectInfo.none;
            return false;
        }

        /// <summary>
        /// Zisti, ci NPC ma priamy luc na hraca (dva luce vedla seba)
        /// </summary>
        protected bool HaveDirectRayToPlayer(float maxAngle, float maxDistance, out RaycastHit hit) {
            Vector3 direction = GetPlayerDirection(false);
            Vector3 origin = centerPosition + playerRayOffset;
            Vector3 sideOffset = transform.right * 0.05f;
            Vector3 displacement = playerManager.bottomPosition - transform.position;

            // Skeletons skip this height window; others only see the player when his feet are at
            // most 1.5 below and no higher than the NPC's own height above its feet.
            if(npcType != ENpcType.Skeleton && (displacement.y < -1.5f || displacement.y > size.y)) {
                hit = CUtility.emptyHit;
            } else if(Vector3.Angle(transform.forward, displacement) < maxAngle) {
                // Two rays spaced 0.1 apart mean one thin edge cannot hide the player. The right
                // ray's hit is kept in hit unless only the left one struck.
                bool rightHit = Physics.Raycast(origin + sideOffset, direction, out hit, maxDistance, LayerMasks.Collidable, QueryTriggerInteraction.Ignore);
                if(rightHit && hit.IsPlayer())
                    return true;

                RaycastHit leftRay;
                bool leftHit = Physics.Raycast(origin - sideOffset, direction, out leftRay, maxDistance, LayerMasks.Collidable, QueryTriggerInteraction.Ignore);
                if(leftHit && leftRay.IsPlayer()) {
                    hit = leftRay;
                    return true;
                }

                // When neither ray reaches the player, hit reports the first obstacle, so the
                // caller can start chewing through it.
                if(!rightHit && leftHit)
                    hit = leftRay;
            } else
                hit = CUtility.emptyHit;

            return false;
        }

        /// <summary>
        /// Zisti, na ktorej strane pred NPC je volne miesto
        /// </summary>
        protected ECompositeDirection IsSpaceRightOrLeft() {
            // Diagonal probes at about 55° from forward (forward 0.7, side 1), each reaching 1.25.
            Vector3 forward = transform.forward * 0.7f;
            Vector3 right = transform.right;
            Vector3 center = centerPosition;
            bool blockedRight = body.Raycast(center, forward + right, 1.25f, LayerMasks.Collidable, QueryTriggerInteraction.Ignore, 0.01f);
            bool blockedLeft = body.Raycast(center, forward - right, 1.25f, LayerMasks.Collidable, QueryTriggerInteraction.Ignore, 0.01f);

            // Both diagonals blocked means no way around, only through; a blocked right side sends
            // the NPC left and the reverse.
            if(blockedRight && blockedLeft)
                return ECompositeDirection.Front;
            if(blockedRight)
                return ECompositeDirection.Left;
            if(blockedLeft)
                return ECompositeDirection.Right;

            return ECompositeDirection.Left | ECompositeDirection.Right;
        }

        public bool canAttackAtPlayer = true;

		/// <summary>
		/// Inicializacia
		/// </summary>
		protected new void Awake() {
			base.Awake();

			this.dayController = CSingleton<CGameController>.Instance.dayController;
			this.playerManager = CSingleton<CGameController>.Instance.playerManager;
			this.playerTransform = this.playerManager.transform;
			// The pivot's z offset is added once, so damageRange counts from the raycast origin
			// instead of the body centre; running Awake a second time would add it again.
			this.damageRange += this.raycastPivot.z;
			this.damageInfo.source = new DamageSource(this.transform, this);
		    // From here on visibilityAngle holds half the cone, for comparison with Vector3.Angle,
		    // which is never above 180.
		    this.visibilityAngle /= 2;
		}

		protected new void OnEnable() {
			base.OnEnable();

			// A pooled NPC that is enabled again starts with no pathfinding, stuck or attack state
			// from its last life.
			pathfindingState = 0;
			lastPathfindingState = 0;
		    this.followingTarget = null;
		    this.oldPosition = null;
		    this.stuckTimer = 0;
            this.canAttackAtPlayer = true;
		}

        /// <summary>
        /// Metoda, ktora spusti animaciu strielania NPC
        /// </summary>
        protected void Shoot() {
            if(attackingTarget == null || attackingTarget.dead) {
                StopAttacking(true);
                return;
            }

			// Arrows aimed at a block are fired without a line-of-sight check, because the block
			// itself is what stands between NPC and player.
			if (this.isDamagingBlock)
                ShootArrow();
            else {
                // if i am close, dont move until i kill him
                RaycastHit ray;
                bool hit = HaveDirectRayToPlayer(60, damageRange, out ray);
                if(hit)
                    ShootArrow();
                else
                    OnPlayerGotAwayForShoot();
            }
        }

        /// <summary>
        /// Strielanie sipu
        /// </summary>
        private void ShootArrow() {
            // calculate starting position 
            Vector3 from = transform.position + transform.forward;
            from.y += damageHeight;

            Quaternion rotation = Quaternion.LookRotation(playerTransform.position - from);
            // Up to 1.9° of random yaw and -2..18° of pitch spread; the range leans upward, which
            // likely makes up for the arrow's drop.
            rotation *= Quaternion.Euler(CVector3.up * UnityEngine.Random.Range(-1.9f, 1.9f));
            rotation *= Quaternion.Euler(CVector3.left * UnityEngine.Random.Range(-2f, 18f));

            CSingleton<CGameController>.Instance.handItemController.ShootArrow(this.transform, from, rotation, new Vector2());
            this.audioHandle.PlaySound(EWeaponType.BOW, false, false);
        }

        /// <summary>
        /// Metoda, ktora sa zavola na konci animacie udelenia damage;
        /// </summary>
        protected virtual void OnAttackAnimation() {
            if(attackingTarget == null || attackingTarget.dead) {
                StopAttacking(true);
                return;
            }

            if (this.isDamagingBlock) {
                // GetDamage returns true once the target is destroyed, and that ends the attack.
                if (attackingTarget.GetDamage(this.damageInfo))
                    StopAttacking(true);
            } else {
                DamagedObjectInfo obstacle;
                bool hit = HaveDirectRayToPlayer(60, damageRange, out obstacle);

                if (hit) {
                    if (attackingTarget.GetDamage(this.damageInfo))
                        StopAttacking(true);
                } else {
                    // if i am close, dont move until i kill him
                    OnPlayerGotAwayForAttack(obstacle);
                }
            }
        }

        /// <summary>
        /// Metoda, ktora skonci utok na blok (ked hraca zabije alebo skonci utok na enemy)
        /// </summary>
        /// <param name="pChangeBehaviour">Jestli po zkoceni utoku zmeni movingState</param>
        public void StopAttacking(bool pChangeBehaviour = true) {
            // The stuck check begins again at the current position, so time spent standing still
            // while attacking does not count as being stuck.
            ResetStuckState();

            this.attackingTarget = null;
			if(pChangeBehaviour) {
				// Once a block is broken the NPC goes back to chasing; if the player died or was
				// lost it goes back to wandering.
				if(isDamagingBlock)
					StartFollowPlayer();
				else
					MakeRandomDecision(true);
			}
        }

        /// <summary>
        /// Metoda, ktora resetuje detekovanie zasekania (mame mieto, kde sme neboli daco, co sme uz skontrolovali)
        /// </summary>
        private void ResetStuckState() {
            this.oldPosition = transform.position;
            this.stuckTimer = 0;
        }

        /// <summary>
        /// Callback, na zavolanie, ked strati NPC zo zorneho pola
        /// </summary>
        protected void OnPlayerGotAwayForAttack(DamagedObjectInfo obstacle) {
            ResetStuckState();
            // Only terrain (objects tagged "Chunk") gets chewed through. Skeletons never break
            // blocks, and anything else makes the NPC chase again.
            if (npcType != ENpcType.Skeleton && obstacle && obstacle.gameObject.CompareTag("Chunk"))
                SetAttackingTarget(obstacle.damageable, true);
            else {
                StopAttacking(false);
                StartFollowPlayer();
            }
        }

        /// <summary>
        /// Callback, na zavolanie, ked strati NPC zo zorneho pola
        /// </summary>
        protected void OnPlayerGotAwayForShoot() {
            ResetStuckState();

            // Sets the target field directly rather than calling StopAttacking, so no random
            // decision cuts in before the chase resumes.
            attackingTarget = null;
			StartFollowPlayer();
        }

        /// <summary>
        /// Nastavi NPC, aby sa prestal hnat za hracom
        /// </summary>
        public void StopFollowingPlayer() {
            this.StopPathfinding(true);
            this.ResetStuckState();

            MakeRandomDecision(true);
        }

		/// <summary>
		/// Spusti utok na niecom
		/// </summary>
		/// <param name="pDamageableObject">Vec, na ktoru ma utocit</param>
		/// <param name="pIsBlock">Ci sa jedna o utok na blok (utok na hraca je false)</param>
		protected void SetAttackingTarget(IDamageable pDamageableObject, bool pIsBlock) {
            SetMovingState(EMovingState.Attacking);
			this.isDamagingBlock = pIsBlock;
			// A block attack keeps the pathfinding state so the detour can go on after the block
			// breaks; a player attack drops it.
			if(!pIsBlock)
				this.StopPathfinding(true);
			attackingTarget = pDamageableObject;
        }

        /// <summary>
        /// Spusti nasledovanie hraca
        /// </summary>
        public void StartFollowPlayer() {
            // A running detour keeps the heading it has set, and facing the player now would undo
            // its 45° turns.
            if(!isPathFindingActive)
                LookAtPlayer();
            // The rays are cast anew: while it attacked (not moving) they were left as they were.
            CastHeightRays();

            SetMovingState(EMovingState.Following);
        }

		public override bool GetDamage(DamageInfo pDamageInfo, bool pInstantKill = false) {
			// check: a corpse takes no more hits (nor gives its rewards again)
			if (dead) return true;
			base.GetDamage(pDamageInfo, pInstantKill);

            if (damageHandler.Dead) {
                base.OnNpcDied(pDamageInfo);
                return true;
            }

            // move a little
            if (pDamageInfo.source) {
                Vector3 direction = (transform.position - pDamageInfo.source.attacker.position).normalized;
                direction.x *= pDamageInfo.force;
                // MEDIUM_UPDATE_TIMER is used as the upward part of the knockback, whatever the
                // strength of the hit.
                direction.y = MEDIUM_UPDATE_TIMER;
                direction.z *= pDamageInfo.force;
                // externalForce with state Standing lets the knockback velocity act in place of
                // the NPC's own walking.
                this.externalForce = true;
                this.SetMovingState(EMovingState.Standing);
                this.velocity = direction;

                // switch to following and look at player
                if (pDamageInfo.source.damageable is CPlayerManager) {
                    this.canAttackAtPlayer = true;
                    this.StartFollowPlayer();
                }
            }
            else {
                this.externalForce = true;
                this.SetMovingState(EMovingState.Standing);
                // A hit with no source pushes the NPC straight backward.
                this.velocity = -transform.forward * FAST_MOVE_UPDATE_TIMER;
            }

            return false;
        }

        /// <summary>
        /// Rozhodne, aku akciu vykonat NPC pokial neutoci ani nehonie
        /// </summary>
        protected virtual void NormalBehaviour() {
            Vector3 displacement = this.GetPlayerDirection(true);
            float distance = displacement.magnitude;

            // if i see the player close in front of me, attack it
            if (canAttackAtPlayer && playerManager.alive && distance < this.visibilityDistance) {
                RaycastHit ray;
                bool hit = this.HaveDirectRayToPlayer(60, damageRange, out ray);
                if(hit) this.SetAttackingTarget(playerManager, false);
                else if(lastDamageWasFromPlayer || dayController.isNight || Vector3.Angle(displacement, transform.forward) < visibilityAngle)
					this.StartFollowPlayer();
			} else if(!HaveSpace(2, size.y)) {
                FindOtherWay(ECompositeDirection.None);
                return;
            }
            
            // unstuck
            if(this.stuckTimer >= MAX_STUCK_TIME) {
                RaycastHit hit;
                bool danger = body.SweepTest(transform.forward, out hit, 0.5f, QueryTriggerInteraction.Ignore);
                if (danger && hit.IsBlock())
                    SetLookingDirection(2 * transform.position - hit.point);
            } else
                MakeRandomDecision();
        }


        /// <summary>
        /// Ak NPC hryza na bloku a stratil hraca z oci, nech ho zas pushne za nim
        /// </summary>
        protected virtual void AttackingBehaviour() {
            ResetStuckState();
            
            if(isDamagingBlock) {
                Vector3 displacement = this.GetPlayerDirection(true);
                float distance = displacement.magnitude;

                // if i see the player close in front of me, attack it
                if(canAttackAtPlayer && playerManager.alive && distance < this.visibilityDistance && HaveDirectRayToPlayer(180, this.visibilityDistance))
                    SetAttackingTarget(playerManager, false);
                else if(HaveSpace(2, size.y) || IsSpaceRightOrLeft() != ECompositeDirection.Front)
                    this.StartFollowPlayer();
            } else
                this.LookAtPlayer();
        }

        /// <summary>
        /// Sprava vsetky nahodne akcie, ked sa momentalne hybe smerom k hracovi
        /// </summary>
        protected virtual void FollowingBehaviour() {
            // No new decisions mid-jump, so the jump arc is not cut off.
            if(jumping)
                return;

            Vector3 displacement = this.GetPlayerDirection(true);
            float distance = displacement.magnitude;
            

            // zmiz, ak hrac bola prilis daleko
            if(playerManager.dead || distance > visibilityDistance) {
                this.StopFollowingPlayer();
                return;
            }
            
            // Both branches return early when they have set a new action, and then the pathfinding
            // step below is skipped.
            if(distance > damageRange) {
                // if i see a block before me, destroy it
                if(!OnPlayerOutOfDamageWhileFollowing()) return;
            } else if(PlayerIsCloseWhileFollowing())
                return;
                        
            // States 10/-10 mean the detour already re-aimed at the player: the detour ends but
            // its side is kept, so a new detour next time turns the same way. Any other active
            // state jumps to ±10, which re-aims on the next FindOtherWay.
            if(pathfindingState == 10 || pathfindingState == -10)
                StopPathfinding(false);   // dont clear last state, so NPC finishes pathfinding
            else if(isPathFindingActive)
                pathfindingState = System.Math.Sign(pathfindingState) * 10;
        }

        protected void CheckForStuck() {
            // if i am for at least 3 meters, i am OK
            if(oldPosition.HasValue) {
                // Moving more than MAX_STUCK_DISTANCE resets the reference point. Nothing happens
                // until oldPosition is set by ResetStuckState.
                if(CVector3.Distance3D(transform.position, oldPosition.Value) > MAX_STUCK_DISTANCE) {
                    oldPosition = transform.position;
                    stuckTimer = 0;
                }  else
                    stuckTimer++;
            }
        }

        /// <summary>
        /// Rozhoduje, co spravit v situacii, ked hever uteka ziva pred NPC
        /// </summary>
        protected virtual bool OnPlayerOutOfDamageWhileFollowing() {
            // there is some stuck point, which is checked by timer for being stuck
            CheckForStuck();

            // When stuck too long the NPC breaks through rather than keep steering round.
            if(stuckTimer >= MAX_STUCK_TIME)
                if (CheckDestroyingBlock()) return true;

            // if there is something that blocks our way
            if(SomethingInFront(1, size.y)) {
                switch(IsSpaceRightOrLeft()) {
                    case ECompositeDirection.Front:
                        // The stuck case above already tried to break a block, so this avoids a
                        // second try.
                        if (stuckTimer < MAX_STUCK_TIME)
                            if (CheckDestroyingBlock()) return true;
                        
                        FindOtherWay();
                        // False tells FollowingBehaviour that steering was handled, so the
                        // pathfinding state is left alone.
                        return false;
                    case ECompositeDirection.Left:
                        FindOtherWay(ECompositeDirection.Left);
                        return false;
                    case ECompositeDirection.Right:
                        FindOtherWay(ECompositeDirection.Right);
                        return false;
                    default:
                        FindOtherWay(ECompositeDirection.Left | ECompositeDirection.Right);
                        return false;
                }
            } 
            else {
                if (isPathFindingActive)
                    return true;
                else {
                    LookAtPlayer();
                    RecomputeVelocity();
                }
            }

            return true;
        }

        /// <summary>
        /// Looks at the rows from size.y down to 0 for something to break, and the first non-enemy
        /// hit becomes the target. The return value is true when the hit count is not equal to
        /// size.y.
        /// </summary>
        private bool CheckDestroyingBlock() {
            int hitCounter = 0;
            for (int i = size.y; i >= 0; i--) {
                RaycastHit hit = FindRaycastHit(i);
                if (ExtensionForUnityObject.IsNotNull(hit.transform)) {
                    if(npcType != ENpcType.Skeleton) {
                        DamagedObjectInfo obstacle = CUtility.GetDamagedObjectInfo(ref hit, CSingleton<CGameController>.Instance.world);
                        // Other enemies in the way are never attacked, nor what cannot be (a row's
                        // stale hit on a block broken meanwhile).
                        if (obstacle.damageable != null && !(obstacle.damageable is CEnemyNpc)) {
                            SetAttackingTarget(obstacle.damageable, true);
                            return true;
                        }
                    }
                    hitCounter++;
                }
            }

            // For skeletons the result is true when the hit count does not match size.y; with
            // size.y+1 rows that means every row hit, or two or more rows empty.
            return hitCounter != size.y;
        }

        /// <summary>
        /// Rozhoduje, co spravi, ked hrac stoji pred jeho nosom, cize da sa mu blizko
        /// </summary>
        protected bool PlayerIsCloseWhileFollowing() {
            // i am close, don't move, attack
            RaycastHit hit;

            bool directHit = HaveDirectRayToPlayer(60, damageRange, out hit);
			if(directHit) {
				SetAttackingTarget(this.playerManager, false);
				return true;
			}
            
            // A clear way ahead means the NPC keeps walking toward the player, with no steering
            // needed.
            if (CanGoForward(0, 1.5F)) {
                CheckForStuck();
                return true;
            }

            CheckForStuck();
            switch(IsSpaceRightOrLeft()) {
                case ECompositeDirection.Front:
                    if(npcType != ENpcType.Skeleton) {
                        // Skeletons never break blocks, so for them a blocked front always means a
                        // detour.
                        RaycastHit frontHit = FindRaycastHit(0, size.y, true);
                        if (ExtensionForUnityObject.IsNotNull(frontHit.collider)) {
                            DamagedObjectInfo obstacle = CUtility.GetDamagedObjectInfo(ref frontHit, CSingleton<CGameController>.Instance.world);
                            if (!(obstacle.damageable is CEnemyNpc))
                                SetAttackingTarget(obstacle.damageable, true);
                            else
                                FindOtherWay();
                        }
                    }
                    else
                        FindOtherWay();
                    break;
                case ECompositeDirection.Left:
                    FindOtherWay(ECompositeDirection.Left);
                    break;
                case ECompositeDirection.Right:
                    FindOtherWay(ECompositeDirection.Right);
                    break;
                default:
                    FindOtherWay(ECompositeDirection.Left | ECompositeDirection.Right);
                    break;
            }

            return false;
        }

        /// <summary>
        /// Rozhodne, aby NPC hladal lepsi smer, kade by mal isit
        /// </summary>
        protected void FindOtherWay(ECompositeDirection pSuggestedDirection = ECompositeDirection.None) {
			// A detour already running keeps its side here; a new one records that side and heads
			// for where the player stands now.
			if (isPathFindingActive)
				lastPathfindingState = pathfindingState;
			else {
				// if last time was something left/right, choose the same side.
				// else see, what is the suggested direction
				if(lastPathfindingState != 0) {
					switch(pSuggestedDirection) {
						case ECompositeDirection.Left:
							pathfindingState = 1;
							break;
						case ECompositeDirection.Right:
							pathfindingState = -1;
							break;
						case ECompositeDirection.Left | ECompositeDirection.Right:
							// Both sides free: no preference, so a coin flip.
							pathfindingState = UnityEngine.Random.value < .5f ? -1 : 1;
							break;
						default:
							// A suggestion of None or Front with an earlier side reuses that side.
							pathfindingState = System.Math.Sign(lastPathfindingState);
							break;
					}
				} else {
					// if there is not last state, then go somewhere
					switch(pSuggestedDirection) {
						case ECompositeDirection.Left:
							// The suggested side is taken only after the 45° check agrees,
							// otherwise a coin flip.
							pathfindingState = CanGoForward(45, size.z) ? 1 : (UnityEngine.Random.value < .5f ? -1 : 1);
							break;
						case ECompositeDirection.Right:
							pathfindingState = CanGoForward(-45, size.z) ? -1 : (UnityEngine.Random.value < .5f ? -1 : 1);
							break;
						default:
							if(CanGoForward(45, size.z))
								pathfindingState = 1;
							else if(CanGoForward(-45, size.z))
								pathfindingState = -1;
							else 
								pathfindingState = UnityEngine.Random.value < .5f ? -1 : 1;
							break;

					}
				}

				this.followingTarget = playerTransform.position;
				// The NPC stops while the turning steps run.
				velocity = CVector3.zero;
			}

			// Each call moves one step: states 1–4 turn -45° each time, 4 steps and 180° in all,
			// and state 5 ends the detour. 10 re-aims at the player and 11 turns +45° back and
			// starts again at 1. The negative states mirror this.
			switch(this.pathfindingState) {
			case 1: case 2: case 3: case 4:
				SetRotation(-45);
				this.pathfindingState++;
				break;
			case 5:
				StopPathfinding(true);
				break;
			case 10:
				RecomputeVelocity();
				this.pathfindingState++;
				break;
			case 11:
				SetRotation(45);
				this.pathfindingState = 1;
				break;
				// negative
			case -4: case -3: case -2: case -1:
				SetRotation(45);
				this.pathfindingState--;
				break;
			case -5:
				StopPathfinding(true);
				break;
			case -10:
				RecomputeVelocity();
				this.pathfindingState--;
				break;
			case -11:
				SetRotation(-45);
				this.pathfindingState = -1;
				break;
			default:
				break;
			}
        }

		/// <summary>
		/// Nastavi path-finding state na 0, preto lebo path-finding bol uspesne dokonceny.
		/// </summary>
		protected void StopPathfinding(bool pResetLastState) {
			pathfindingState = 0;
			// pResetLastState=false keeps the chosen side for the next detour.
			if(pResetLastState) lastPathfindingState = 0;
			if(isInMove) RecomputeVelocity();
		}

		protected override void UpdateBehavior() {
			switch (movingState) {
			case EMovingState.None:
			case EMovingState.Dead:
				break;
			case EMovingState.Attacking:
				AttackingBehaviour();
				break;
			case EMovingState.Following:
				FollowingBehaviour();
				break;
			case EMovingState.Standing:
			case EMovingState.Walking:
			case EMovingState.Running:
			case EMovingState.Eating:
				NormalBehaviour();
				break;
			}
		}

		protected override void CheckNpcReactions() {
		    if (this.enabledToShout) {
		        // A shout only happens while attacking. The next one waits until the player is
		        // beyond shoutDistanceReset, and that gap stops repeated shouts.
		        if(this.movingState != EMovingState.Attacking) return;
                if(Physics.OverlapSphere(transform.position, this.shoutDistance, LayerMasks.Player, QueryTriggerInteraction.Collide).Length > 0) {
                    this.audioHandle.PlaySound(this.npcType);
                    this.enabledToShout = false;
                }
            } else {
		        if(Physics.OverlapSphere(transform.position, this.shoutDistanceReset, LayerMasks.Player, QueryTriggerInteraction.Collide).Length == 0) {
                    this.enabledToShout = true;
                }
            }
		}

        protected override void ProcessMovingForward() {
			this.jumping = false;
            CastHeightRays();

			if(!IsColliderInFront()) {
                // 10 or more front objects make the NPC go idle rather than keep turning.
                if (this.frontObjectCounter >= 10)
                    SetIdle();
                else if (isPathFindingActive)
                    this.FindOtherWay();
                else
                    SetRandomLookingDirection();
				
				return;
			}
			
			// A step up to 0.4 high with free headroom above gets a jump.
			if(HitCollider(0, 0.4f, false) && HaveSpace(1, 0.4f, size.y))
				jumping = true;
		}

		protected override void MakeRandomDecision(bool pForced = false) {
            if(dayController.isNight)
                MakeRandomDecisionAtNight(pForced);
            else
                MakeRandomDecisionInDay(pForced);
		}

        protected virtual void MakeRandomDecisionInDay(bool pForced) {
            // A forced decision draws below .002, so an action always fires.
            float randomValue = pForced ? UnityEngine.Random.Range(0, .002f) : UnityEngine.Random.value;
            switch(movingState) {
                // STANDING
                case EMovingState.None:
                case EMovingState.Dead:
                    break;
                case EMovingState.Standing:
                    if(randomValue < .001f)
                        SetRandomLookingDirection();
                    // Not an else: below .001 both branches run.
                    if(randomValue < .002f) {
                        SetRandomLookingDirection();
                        SetMovingState(EMovingState.Walking);
                    }
                    break;
                case EMovingState.Walking:
                    if(randomValue < .001f)
                        SetIdle();
                    else if(randomValue < .002f)
                        SetRandomLookingDirection();
                    break;
                    // MOVING
                default:
                    if(randomValue < .001f) {
                        SetRandomLookingDirection();
                        SetIdle();
                    }
                    if(randomValue < .002f) {
                        SetRandomLookingDirection();
                        SetMovingState(EMovingState.Walking);
                    }
                    break;

            }
        }

        protected virtual void MakeRandomDecisionAtNight(bool pForced) {
            // Night odds are five times the day's, and a forced draw always acts.
            float randomValue = pForced ? UnityEngine.Random.Range(0, .01f) : UnityEngine.Random.value;
            switch(movingState) {
                // STANDING
                case EMovingState.None:
                case EMovingState.Dead:
                    break;
                case EMovingState.Standing:
                    if(randomValue < .005f) {
                        SetRandomLookingDirection();
                        SetMovingState(EMovingState.Walking);
                    }
                    else if(randomValue < .01f) {
                        LookAtPlayer();
                        SetMovingState(EMovingState.Walking);
                    }
                    break;
                case EMovingState.Walking:
                    if(randomValue < .0025f)
                        SetIdle();
                    else if(randomValue < .005f)
                        SetRandomLookingDirection();
                    else if(randomValue < .01f)
                        LookAtPlayer();
                    break;
                    // MOVING
                default:
                    if(randomValue < .005f) {
                        SetRandomLookingDirection();
                        SetIdle();
                    }
                    if(randomValue < .01f) {
                        SetRandomLookingDirection();
                        SetMovingState(EMovingState.Walking);
                    }
                    break;
            }
        }

        /// <summary>
        /// Vrati smer prislusneho NPC k prislusnemu hracovi (napriklad CEnemyBow)
        /// </summary>
        /// <param name="pNpcFront">Jestli NPC ma byt natoceny smerom dopredu (alebo zo stredom tela)</param>
        protected Vector3 GetPlayerDirection(bool pNpcFront) {
            return playerManager.bottomPosition - (pNpcFront ? frontBottomPosition : transform.position);
        }

        /// <summary>
        /// Pozera sa na hraca
        /// </summary>
        public void LookAtPlayer(bool pReverse = false) {
			if(pReverse) {
				Vector3 targetPosition = playerTransform.position;
				// The player mirrored through the NPC (x and z), so it looks away from him.
				targetPosition.x = 2 * transform.position.x - targetPosition.x;
				targetPosition.z = 2 * transform.position.z - targetPosition.z;
				SetLookingDirection(targetPosition);
			} else
				SetLookingDirection(this.playerTransform.position);
        }

        public override void OnDayStart() {
            if(this.movingState == EMovingState.Standing || this.movingState == EMovingState.Walking || this.movingState == EMovingState.Running)
                LookAtPlayer(true);

            this.anim.speed = animSpeed;
        }

        public override void OnNightStart() {
            this.anim.speed = animSpeed;
            LookAtPlayer();

            if(UnityEngine.Random.value < .5f)
                SetMovingState(EMovingState.Walking);
        }

        /// <summary>
        /// Vrati maximalnu vzdialenost pre natocenie sa na hraca
        /// </summary>
        public float GetVisibilityDistance(bool pIsDay, int pDayCount) {
            // The night bonus comes from a five-entry table indexed by (dayCount-1) % 5, so day 6
            // uses the same factor as day 1. A dayCount of 0 gives index -1 and an
            // IndexOutOfRangeException.
            return pIsDay ? visibilityRange : visibilityRange + this.visibilityIncreaseAtNight * CConfigNPC.increaseEnemyVisibilityRangeAtNightPerDay[(pDayCount - 1) % 5];
        }

        protected override void ResetAnimations() {
            anim.ResetTrigger(Animations.Idle);
            anim.ResetTrigger(Animations.Walk);
            anim.ResetTrigger(Animations.Attack);
            anim.ResetTrigger(Animations.Run);
        }
    }
}
