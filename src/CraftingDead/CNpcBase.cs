/*
 * Base behaviour for non-player characters: it holds health through a CDamageEnemyHandler, moves
 * its Rigidbody each physics step, and throttles AI work to an interval set by the current moving
 * state. Spawn creates the damage handler and sets the first state, so it has to run before
 * Update, which reads the handler directly. SetMovingState is the one entry point for state
 * changes: it picks the AI interval, fires the animation trigger and sets velocity. Subclasses
 * fill in UpdateBehavior, CheckNpcReactions and ProcessMovingForward, which Update calls in that
 * order. They also fill raycastHits through CastHeightRays before reading it with the HaveSpace,
 * HitCollider and FindRaycastHit queries.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SolvoTix;
using UnityEngine;

/**
 * This class describes a non-player character in the world.
 */

namespace CraftingDead
{
    public abstract class CNpcBase : CMonoBehaviour, IDamageable
    {
        /// <summary>
        /// Gates spike damage in OnCollisionEnter. OnEnable sets it from the game mode, and
        /// TryToGetDamage clears it for one second after a spike hit.
        /// </summary>
        private bool canGetDamage = true;

        // **** CONSTANTS **** //
        // ******************* //
        protected const float SLOW_UPDATE_TIMER = 0.3f; // used when npc is standing or eating
        protected const float MEDIUM_UPDATE_TIMER = 0.2f; // used when npc is seeking a spot to have a rest or walking
        protected const float FAST_MOVE_UPDATE_TIMER = 0.1f; // used when attacking or running
        /// <summary>
        /// Length of every forward ray cast by CastHeightRays and CastRays.
        /// </summary>
        private const float RAY_LENGTH = 1.0f;
        /// <summary>
        /// Seconds the alpha fade in DeathAnimation takes before Remove is scheduled.
        /// </summary>
        private const float DEATH_FADE_TIME = 3f;
        protected const int FRONT_OBJECT_COUNTER_MAX = 10; // how long time it takes to forget an object in front of a bush, and be able to go through bushes

        // **** ATTRIBUTES - GENERAL **** //
        // ***************************** //
        #pragma warning disable 649

        [SerializeField, Tooltip("Maximalny zivot")]
        protected short maxHealth;
        [SerializeField, Tooltip("Brnenie")]
        protected short armor;
        /// <summary>
        /// Awake multiplies this by baseSpeedAnim once to get finalWalkSpeed, so changing it after
        /// Awake has no effect on movement.
        /// </summary>
        [SerializeField, Tooltip("O kolik se NPC pohne ve svete pri chuzi")]
        protected float walkMovement;
        [SerializeField, Tooltip("O kolik se NPC pohne ve svete pri behani")]
        protected float runMovement;
        [SerializeField, Tooltip("Zakladna rychlost vsech animaci krome behu")]
        protected float baseSpeedAnim;
        [SerializeField, Tooltip("Rychlost animace behu")]
        protected float runningSpeedAnim;
        /// <summary>
        /// Awake turns this into jumpVec, which FixedUpdate adds to the position for one physics
        /// step when jumping is set.
        /// </summary>
        [SerializeField, Tooltip("Rychlost skoku")]
        protected float jumpSpeed;

        [SerializeField, Tooltip("Typ npc")]
        protected ENpcType npcType;
        [SerializeField, Tooltip("Typ pohybu")]
        protected EMovingType movingType;
        /// <summary>
        /// When maxValue is above zero, OnEnable picks one random interval in this range and
        /// schedules PlayIdleSound with it.
        /// </summary>
        [SerializeField, MinMaxRange(0, 120f)]
        RangedFloat soundTimer;
        /// <summary>
        /// GetRewards rolls each entry independently against its own probability.
        /// </summary>
        [SerializeField]
        protected SReward[] rewards;
        /// <summary>
        /// z is the forward distance and y is the absolute height offset used by the front probe
        /// positions below.
        /// </summary>
        [SerializeField, Tooltip("Pivot raycastov")]
        public Vector3 raycastPivot;
        /// <summary>
        /// x selects the lateral ray pattern in CastHeightRays and CastRays, where 1, 2 or 3 gives
        /// 2, 3 or 4 rays. y is the highest row index, so the grid is (x+1) by (y+1).
        /// </summary>
        [SerializeField]
        public CPosition3 size;

        #pragma warning restore 649

        // **** REFERENCIES **** //
        // ********************* //
        protected Rigidbody body;
        protected Animator anim;

        // **** FIELDS **** //
        // **** ******* **** //
        protected bool jumping = false;
        protected bool externalForce = false;
        protected int frontObjectCounter;

        protected Vector3 jumpVec;
        protected Vector3 halfHeightVec;

        /// <summary>
        /// Indexed [column, row]. Column 0 is the ray furthest to the right, and row i starts i
        /// units above frontRayPosition.
        /// </summary>
        protected RaycastHit[,] raycastHits;

        /// <summary>
        /// Created on the first AddArrow call.
        /// </summary>
        private List<Transform> arrows;
        #region Hit Material
        [SerializeField, Tooltip("Povinne. Reference na mesh renderer NPC")]
        protected Renderer meshRenderer;
        [SerializeField, Tooltip("Povinne. Reference na collider NPC, ktery koliduje se vsim")]
        public BoxCollider mainCollider;

        /// <summary>
        /// One instance that Save overwrites and returns on every call.
        /// </summary>
        private CSerializedNPC serializedNpc;
        [SerializeField, Tooltip("Jaky material se pouzije po zasahu do NPC")]
        private Material hitMaterial;
        [SerializeField, Tooltip("Cas po ktery se bude zobrazovat material zraneneho NPC")]
        private float hitMaterialTime = 0.3f;
        /// <summary>
        /// Copy of the renderer's materials taken in Awake. The hit material is appended to it and
        /// removed again, and the whole list is written back as an array.
        /// </summary>
        private List<Material> materials;
        private bool isHitMaterialShown;
        /// <summary>
        /// Handle of the pending timer that removes the hit material. It is kept so a new hit or a
        /// dead NPC can stop it.
        /// </summary>
        private IEnumerator isHitMaterialShownTimer;
        #endregion

        #region properties
        /// <summary>
        /// Displacement per physics step, not per second. FixedUpdate multiplies it by anim.speed,
        /// so an animator speed of 0 also stops movement.
        /// </summary>
        public Vector3 velocity { get; protected set; }
        
        /// <summary>
        /// The horizontal part of forward is scaled by raycastPivot.z and y is replaced by
        /// raycastPivot.y. With forward (0,0,1) and pivot (0,0.5,0.8), the result is position +
        /// (0,0.5,0.8).
        /// </summary>
        protected Vector3 frontRayPosition { 
            get {
                var transformForward = transform.forward;
                transformForward.x *= raycastPivot.z;
                transformForward.y = raycastPivot.y;
                transformForward.z *= raycastPivot.z;
                return transform.position + transformForward;
            }
        }

        /// <summary>
        /// Same forward offset as frontRayPosition, but at the NPC's foot height.
        /// </summary>
        protected Vector3 frontBottomPosition { 
            get {
                var transformForward = transform.forward;
                transformForward.x *= raycastPivot.z;
                transformForward.y = 0;
                transformForward.z *= raycastPivot.z;
                return transform.position + transformForward;
            }
        }

        /// <summary>
        /// Same forward offset, raised to half the main collider's height.
        /// </summary>
        protected Vector3 frontMidPosition { 
            get {
                var transformForward = transform.forward;
                transformForward.x *= raycastPivot.z;
                transformForward.y = mainCollider.size.y / 2;
                transformForward.z *= raycastPivot.z;
                return transform.position + transformForward;
            }
        }

        public Vector3 centerPosition { 
            get {
                return transform.position + halfHeightVec;
            }
        }

        public EMovingState movingState { get; protected set; }
        public EMovingType typeOfMove { get { return movingType; } }
        public ENpcType typeOfNpc { get { return npcType; } }

        /// <summary>
        /// Remove sets the state to None, so a removed NPC reads as inactive even while its
        /// GameObject is still enabled.
        /// </summary>
        public bool isActive { get { 
            return gameObject.activeSelf && movingState != EMovingState.None; 
        }}

        /// <summary>
        /// Update runs ProcessMovingForward only in these states, and SetRotation and
        /// SetLookingDirection recompute velocity only in these states.
        /// </summary>
        protected bool isInMove {
            get {
                switch(movingState) {
                    case EMovingState.Walking:
                    case EMovingState.Running:
                    case EMovingState.Following:
                        return true;
                    default:
                        return false;
                }
            }
        }

        protected bool isFollowingOrAttacking {
            get {
                switch(movingState) {
                    case EMovingState.Following:
                    case EMovingState.Attacking:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Fetched with the same GetComponent call as body. GetDamage uses it to add the knockback
        /// force.
        /// </summary>
        private Rigidbody rigidbody;

        /// <summary>
        /// Fixed in Awake as movement times animation speed. speed picks between these two values.
        /// </summary>
        private float finalWalkSpeed;
        private float finalRunSpeed;

        /// <summary>
        /// Following counts as running here. With walkMovement 0.05 and baseSpeedAnim 2, walking
        /// gives 0.1.
        /// </summary>
        public virtual float speed { 
            get {
                return movingState == EMovingState.Running || movingState == EMovingState.Following ? finalRunSpeed : finalWalkSpeed; 
            }
        }
        public virtual float animSpeed {
            get {
                return movingState == EMovingState.Running || movingState == EMovingState.Following ? runningSpeedAnim : baseSpeedAnim;
            }
        }

        public CDamageEnemyHandler damageHandler { get; private set; }
        /// <summary>
        /// One point of Hand damage that TryToGetDamage deals back to a spike block. Its source is
        /// set in Awake.
        /// </summary>
        private DamageInfo damageInfoToSpikes = new DamageInfo(1, EWeaponType.Hand);
        
        /// <summary>
        /// Before Spawn creates the handler, dead reads true and alive reads false.
        /// </summary>
        public bool dead { get { 
            return damageHandler == null ? true : damageHandler.Dead; 
        }}

        public bool alive { get { 
            return damageHandler == null ? false : damageHandler.Alive; 
        }}

        /// <summary>
        /// True only when the handler's last damage source exists and its damageable is the player
        /// manager.
        /// </summary>
        protected bool lastDamageWasFromPlayer { get { 
            return damageHandler == null ? false : damageHandler.lastDamageSource && damageHandler.lastDamageSource.damageable is CPlayerManager; 
        }}
        #endregion
        #region updates
        /// <summary>
        /// Seconds gathered since the last AI tick and compared with aiUpdateTimer in Update.
        /// </summary>
        private float aiTimer = 0f;
        protected float aiUpdateTimer = MEDIUM_UPDATE_TIMER;
        protected CAudioHandle audioHandle;
        #endregion
        #region behaviours
        /// <summary>
        /// mainCollider, meshRenderer and size have to be assigned in the inspector, because this
        /// method reads them directly.
        /// </summary>
        protected void Awake() {
            CAssert.AutoCheck(this);
            jumpVec = CVector3.up * jumpSpeed;
            halfHeightVec = new Vector3(0, mainCollider.size.y / 2f, 0);
            damageInfoToSpikes.source = new DamageSource(transform, this);
            // One slot per ray: size.x+1 columns and size.y+1 height rows.
            raycastHits = new RaycastHit[(size.x + 1), (size.y + 1)];
            serializedNpc = new CSerializedNPC();
            body = GetComponent<Rigidbody>();
            anim = GetComponent<Animator>();
            jumping = false;
            externalForce = false;
            frontObjectCounter = 0;
            // Both products are computed once here, so later changes to the serialized speeds are
            // ignored.
            finalWalkSpeed = walkMovement * baseSpeedAnim;
            finalRunSpeed = runMovement * runningSpeedAnim;
            audioHandle = new CAudioHandle(this.gameObject);
            // Taken from the renderer's materials array and kept as the base list for hit-material
            // toggling.
            materials = meshRenderer.materials.ToList();
            rigidbody = GetComponent<Rigidbody>();
        }

        /// <summary>
        /// Undoes what death leaves behind: DeathAnimation fades alpha to 0 and tilts the body, and
        /// the Dead state disables the animator, unfreezes rotation and sets the NPCDead layer. A
        /// re-enabled object therefore starts opaque and upright, on the NPC layer.
        /// </summary>
        protected void OnEnable() {
            var color = meshRenderer.material.color;
            color.a = 1;
            meshRenderer.material.color = color;
            // Spike damage is enabled only in Arcade and Creative modes.
            this.canGetDamage = SolvoTix.CSingleton<CGameController>.Instance.gameMode == CCraftingDead.EGameMode.ArcadeMode 
                             || SolvoTix.CSingleton<CGameController>.Instance.gameMode == CCraftingDead.EGameMode.CreativeMode;
            // The rotation resets to identity, so any facing from before is lost until Spawn or a
            // decision turns the NPC.
            transform.rotation = Quaternion.identity;
            anim.enabled = true;
            body.useGravity = true;
            body.freezeRotation = true;
            gameObject.layer = Layer.NPC;
            ReloadAnimations();
            if (this.movingState == EMovingState.Standing) { // jedna pouze na zacatku, aby se ten NPC koukal trosku jinam jak stal
                this.MakeRandomDecision(true);
            }
            // A zero maxValue turns idle sounds off.
            if(this.soundTimer.maxValue > 0) {
                float randTimer = Random.Range(this.soundTimer.minValue, this.soundTimer.maxValue);
                this.Timer(this.PlayIdleSound, randTimer, randTimer, true);
            }
        }
        #endregion
        
        #region CNPCBase methods
        // je volana z npc manageru
        public void Spawn(EMovingState pMovingState, Vector3 pVelocity, short pHealth = 0, short pArmor = 0, bool pClimbing = false) {
            // Both values at zero means fresh stats: full maxHealth and the prefab armor.
            // Otherwise the given values are used as they are, so Spawn(..., 5, 0) gives 5 health
            // and zero armor.
            if (pHealth == 0 && pArmor == 0) {
                damageHandler = new CDamageEnemyHandler(maxHealth, maxHealth, armor);
            } else {
                damageHandler = new CDamageEnemyHandler(pHealth, maxHealth, pArmor);
            }
            jumping = false;
            SetMovingState(pMovingState);
            // Assigned after SetMovingState, so the caller's velocity replaces whatever
            // ReloadAnimations computed. This matters because SetMovingState does nothing when the
            // state is unchanged.
            this.velocity = pVelocity;
            SetData(pClimbing);
        }
        #endregion
        #region virtual methods
        public virtual void OnDayStart() { }
        public virtual void OnNightStart() { }
        protected virtual void SetData(bool pClimbing) { }
        protected virtual void UpdateBehavior() { }
        protected virtual void CheckNpcReactions() { }
        #endregion

        public void PlayIdleSound() {
            this.audioHandle.PlaySound(this.npcType, false, false);
        }

        /// <summary>
        /// AI is skipped while paused, during knockback and after death, so only FixedUpdate moves
        /// the body then.
        /// </summary>
        protected void Update() {
            if(CSingleton<CGameController>.Instance.paused || externalForce || this.damageHandler.Dead) { return; }

            // An NPC that drops below world height 0 is removed instead of ticked.
            if (transform.position.y < 0) {
                Remove();
                return;
            }

            // A tick runs on the frame after aiTimer reaches the interval. With an interval of 0.1
            // and 0.05-second frames, frames one and two add time and frame three runs the AI and
            // resets the timer.
            if(aiTimer < aiUpdateTimer) {
                aiTimer += Time.deltaTime;
            }
            else {
                aiTimer = 0;

                // Behaviour and reactions run first, so any state change they make decides whether
                // this tick also moves forward.
                this.UpdateBehavior();
                this.CheckNpcReactions();

                if (this.isInMove) {
                    this.ProcessMovingForward();
                }
            }
        }

        /// <summary>
        /// Moves by writing body.position directly instead of using Rigidbody velocity, so physics
        /// forces apply on top of this stepping.
        /// </summary>
        private void FixedUpdate()
        {
            if (CSingleton<CGameController>.Instance.paused) { return; }

            // Velocity already contains speed, and anim.speed is set to animSpeed by Animate. With
            // walkMovement 0.05 and baseSpeedAnim 2, each step moves 0.05*2*2 = 0.2 units.
            body.position += this.velocity * this.anim.speed;

            // A jump is a single position offset, and the flag clears in the same step.
            if (jumping) {
                body.position += this.jumpVec;
                jumping = false;
            }

            // During knockback, velocity is multiplied by body.drag each step. With drag 0.5 and
            // magnitude 0.08 it goes 0.04, 0.02, 0.01, and then 0.01 is not above the limit, so it
            // is zeroed and AI resumes.
            if (externalForce)
            {
                if (velocity.magnitude > 0.01f)
                {
                    velocity = velocity * body.drag;
                }
                else
                {
                    velocity = CVector3.zero;
                    externalForce = false;
                    // A dead NPC keeps its Dead state instead of going back to Standing.
                    if (alive)
                    {
                        SetMovingState(EMovingState.Standing);
                    }
                }
            }
        }

        #region detekce kolize
        /// <summary>
        /// An NPC that bumps another NPC outside combat turns away and returns early, which skips
        /// the spike check for that contact. In combat it stays put and tells a friendly NPC it hit
        /// to move.
        /// </summary>
        protected void OnCollisionEnter(Collision collision) {
            if (collision.transform.CompareTag("NPC")) {
                if (!this.isFollowingOrAttacking) { // ak nie som v boji tak sa otoc
                    this.MakeRandomDecision(true);
                    return;
                } else { // ak som v boji tak uhni
                    var friendlyNpc = collision.gameObject.GetComponent<CFriendlyNpc>(); // blok uz nie je v boji - uhni
                    if(friendlyNpc) {
                        friendlyNpc.MakeRandomDecision(true);
                    }
                }
            }

            if(canGetDamage) {
                // Only box colliders are checked. The block position is the collider's local
                // center added to the other object's world position, then converted to CPosition3.
                BoxCollider boxCollider = collision.collider as BoxCollider;
                if(boxCollider) {
                    this.TryToGetDamage(CSingleton<CGameController>.Instance.world.GetBlock((CPosition3)(boxCollider.center + collision.transform.position), true));
                }
            }
        }
        #endregion

        #region animacie
        protected virtual void ResetAnimations() { }
        protected virtual void ProcessMovingForward() { }
        #endregion

        #region raycast
        /// <summary>
        /// For each row from 0 to size.y, this casts size.x+1 parallel forward rays at fixed
        /// lateral offsets. For size.x 2 the offsets are +0.8, 0 and -0.8 along right. For other
        /// size.x values no ray is cast, and the rows keep their earlier results.
        /// </summary>
        protected void CastHeightRays() {
            var transformForward = transform.forward;
            var transformRight = transform.right;
            var currentRayPosition = this.frontRayPosition;

            for (int i = 0; i <= size.y; i++) {
                switch (size.x) {
                case 1:
                    Physics.Raycast(currentRayPosition + (transformRight * 0.25f), transformForward, out raycastHits[0, i], RAY_LENGTH, LayerMasks.NotPlayer, QueryTriggerInteraction.Ignore);
                    Physics.Raycast(currentRayPosition - (transformRight * 0.25f), transformForward, out raycastHits[1, i], RAY_LENGTH, LayerMasks.NotPlayer, QueryTriggerInteraction.Ignore);
                    break;

                case 2:
                    Physics.Raycast(currentRayPosition + (transformRight * 0.8f), transformForward, out raycastHits[0, i], RAY_LENGTH, LayerMasks.NotPlayer, QueryTriggerInteraction.Ignore);
                    Physics.Raycast(currentRayPosition, transformForward, out raycastHits[1, i], RAY_LENGTH, LayerMasks.NotPlayer, QueryTriggerInteraction.Ignore);
                    Physics.Raycast(currentRayPosition - (transformRight * 0.8f), transformForward, out raycastHits[2, i], RAY_LENGTH, LayerMasks.NotPlayer, QueryTriggerInteraction.Ignore);
                    break;

                case 3:
                    Physics.Raycast(currentRayPosition + (transformRight * 1.35f), transformForward, out raycastHits[0, i], RAY_LENGTH, LayerMasks.NotPlayer, QueryTriggerInteraction.Ignore);
                    Physics.Raycast(currentRayPosition + (transformRight * 0.45f), transformForward, out raycastHits[1, i], RAY_LENGTH, LayerMasks.NotPlayer, QueryTriggerInteraction.Ignore);
                    Physics.Raycast(currentRayPosition - (transformRight * 0.45f), transformForward, out raycastHits[2, i], RAY_LENGTH, LayerMasks.NotPlayer, QueryTriggerInteraction.Ignore);
                    Physics.Raycast(currentRayPosition - (transformRight * 1.35f), transformForward, out raycastHits[3, i], RAY_LENGTH, LayerMasks.NotPlayer, QueryTriggerInteraction.Ignore);
                    break;
                }

                // Hits on the NPC's own Rigidbody are replaced with CUtility.emptyHit, so the
                // queries below do not treat the NPC as its own obstacle.
                for(int j = 0; j <= size.x; j++) {
                    if(raycastHits[j, i].rigidbody == body) {
                        raycastHits[j, i] = CUtility.emptyHit;
                    }
                }
                // Each row is one world unit above the previous one.
                ++currentRayPosition.y;
            }
        }

        /// <summary>
        /// Casts downward from the front point, not forward, looking for chunk geometry within
        /// size.y*3. Flying NPCs always report true. frontObjectCounter counts consecutive misses
        /// and resets on a hit.
        /// </summary>
        protected bool IsColliderInFront() {
            if(movingType == EMovingType.Flying) {
                return true;
            }

            var inFront = Physics.Raycast(this.frontRayPosition, CVector3.down, size.y * 3, LayerMasks.Chunk, QueryTriggerInteraction.Ignore);
            if(inFront) {
                this.frontObjectCounter = 0;
            }
            else {
                ++this.frontObjectCounter;
            }
            return inFront;
        }

        /// <summary>
        /// Sweeps the whole Rigidbody along forward, rotated about the vertical axis by pAngle. It
        /// returns true when nothing is hit within pDistance or when the first hit is on the player
        /// layer.
        /// </summary>
        protected bool CanGoForward(float pAngle, float pDistance) {
            var dir = pAngle == 0 ? this.transform.forward : CUtility.RotateVector(this.transform.forward, new Vector3(0, pAngle, 0));
            RaycastHit raycastHit;
            return !this.body.SweepTest(dir, out raycastHit, pDistance, QueryTriggerInteraction.Ignore) || raycastHit.transform.gameObject.layer == Layer.Player;
        }

        protected bool HaveSpace(int minHeight, int maxHeight) {
            return HaveSpace(minHeight, float.PositiveInfinity, maxHeight);
        }

        /// <summary>
        /// Rows minHeight to maxHeight are inclusive. Rows above size.y count as free because
        /// HitCollider returns false for them, and an empty range returns true. The data is
        /// whatever CastHeightRays stored last.
        /// </summary>
        protected bool HaveSpace(int minHeight, float maxDistance, int maxHeight) {
            for(int i = minHeight; i <= maxHeight; ++i) {
                if(HitCollider(i, maxDistance)) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Also counts NPC hits and has no distance limit. An empty range returns false.
        /// </summary>
        protected bool SomethingInFront(int minHeight, int maxHeight) {
            for(int i = minHeight; i <= maxHeight; ++i) {
                if(HitCollider(i)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// pReversed scans from the top row down, so it returns a hit from the highest blocked row.
        /// Otherwise it returns one from the lowest. Returns emptyHit when no row has a hit.
        /// </summary>
        protected RaycastHit FindRaycastHit(int minHeight, int maxHeight, bool pReversed) {
            if(pReversed) {
                for(var i = maxHeight; i >= minHeight; --i) {
                    var hit = FindRaycastHit(i);
                    if(hit.collider.IsNotNull()) {
                        return hit;
                    }
                }
            }
            else {
                for(var i = minHeight; i <= maxHeight; ++i) {
                    var hit = FindRaycastHit(i);
                    if(hit.collider.IsNotNull()) {
                        return hit;
                    }
                }
            }
            return CUtility.emptyHit;
        }

        /// <summary>
        /// Returns the first hit in the row, starting from the rightmost column. Rows above size.y
        /// give emptyHit.
        /// </summary>
        protected RaycastHit FindRaycastHit(int pHeight) {
            if(pHeight > size.y) {
                return CUtility.emptyHit;
            }

            var length = raycastHits.GetLength(0);
            for(int i = 0; i < length; ++i) {
                var hit = raycastHits[i, pHeight];
                if(hit.collider.IsNotNull()) {
                    return hit;
                }
            }
            return CUtility.emptyHit;
        }

        /// <summary>
        /// A hit counts when it has a non-trigger collider within pMaxDistance. For example, with
        /// pMaxDistance 0.5 a hit at 0.7 is ignored.
        /// </summary>
        protected bool HitCollider(int pHeight, float pMaxDistance = float.PositiveInfinity, bool pCanBeNpc = true) {
            if(pHeight > size.y) { return false; }

            var length = raycastHits.GetLength(0);
            for(int i = 0; i < length; ++i) {
                var hit = raycastHits[i, pHeight];
                var isHit = hit.collider.IsNotNull() && !hit.collider.isTrigger && hit.distance <= pMaxDistance;
                // With pCanBeNpc false, hits on the NPC layer are dropped.
                if(isHit && !pCanBeNpc) {
                    isHit = hit.transform.gameObject.layer != Layer.NPC;
                }
                if(isHit) {
                    return true;
                }
            }
            return false;
        }
        #endregion
        #region animate
        /// <summary>
        /// ResetAnimations runs before the new trigger so subclasses can clear earlier triggers.
        /// The speed set here also scales movement in FixedUpdate.
        /// </summary>
        protected void Animate(int pAnimation, float pAnimSpeed = 1f) {
            if(anim == null) { return; }
            ResetAnimations();
            anim.SetTrigger(pAnimation);
            anim.speed = pAnimSpeed;
        }
        #endregion
        #region damage
        /// <summary>
        /// Returns true when the NPC is dead after this call. An already dead NPC only stops its
        /// hit-material timer and takes no further damage.
        /// </summary>
        public virtual bool GetDamage(DamageInfo pDamageInfo, bool pInstantKill = false) {
            if(damageHandler.Dead) {
                if(this.isHitMaterialShownTimer != null) {
                    this.StopTimer(isHitMaterialShownTimer);
                }
                return true;
            }

            // The flash and the knockback both happen only when a hit material is assigned.
            if(hitMaterial != null) {
                SetHitMaterial();

                Vector3 direction;
                if(pDamageInfo.source.attacker != null) {
                    direction = -(pDamageInfo.source.attacker.position - this.transform.position).normalized;
                } else {
                    direction = CVector3.zero;
                }

                // Knockback points away from the attacker and strongly upward. An attacker due
                // east gives (-1,3,0)*43 = (-43,129,0). With no attacker the force is (0,129,0).
                this.rigidbody.AddForce((direction + CVector3.up*3) * 43, ForceMode.Acceleration);

                // Restarting the timer means a quick second hit extends the flash instead of
                // having it cut short by the first hit's timer.
                if(this.isHitMaterialShownTimer != null) {
                    this.StopTimer(isHitMaterialShownTimer);
                }

                isHitMaterialShownTimer = this.Timer(() => {
                    RemoveHitMaterial();
                    isHitMaterialShownTimer = null;
                }, hitMaterialTime);
            }
            // This sound plays on every hit to a living NPC, before the damage is applied.
            this.audioHandle.PlaySound(EPlayerSound.NpcKilled, false, false);
            damageHandler.Damage(pDamageInfo);
            return damageHandler.Dead;
        }

        /// <summary>
        /// The flag stops the hit material from being appended twice while it is already showing.
        /// </summary>
        private void SetHitMaterial() {
            if (!isHitMaterialShown) {
                this.materials.Add(hitMaterial);
                meshRenderer.materials = this.materials.ToArray();
                isHitMaterialShown = true;
            }
        }

        /// <summary>
        /// Removes one occurrence of the hit material and writes the list back as the renderer's
        /// materials.
        /// </summary>
        private void RemoveHitMaterial() {
            this.materials.Remove(hitMaterial);
            meshRenderer.materials = this.materials.ToArray();
            isHitMaterialShown = false;
        }
        #endregion
        #region ostatne
        /// <summary>
        /// Setting the state to None makes isActive false before the npc manager is told.
        /// </summary>
        public void Remove() {
            movingState = EMovingState.None;
            RemoveArrows();
            SolvoTix.CSingleton<CGameController>.Instance.npcManager.OnNpcDied(this);
        }

        public void AddArrow(Transform arrow) {
            if (arrows == null) {
                arrows = new List<Transform>();
            }
            arrows.Add(arrow);
        }

        /// <summary>
        /// Arrows are only deactivated and stay in the list, so later calls deactivate the same
        /// transforms again.
        /// </summary>
        public void RemoveArrows() {
            if (arrows != null) {
                for (int i = arrows.Count - 1; i >= 0; --i) {
                    arrows[i].gameObject.SetActive(false);
                }
            }
        }
        #endregion
        #region smrti
        /// <summary>
        /// The Dead state disables the animator and zeros velocity. Unfreezing rotation lets the
        /// death tween and physics tip the body over, and the NPCDead layer moves it out of the NPC
        /// layer.
        /// </summary>
        protected virtual void OnNpcDied(DamageInfo pDamageInfo) {
            SetMovingState(EMovingState.Dead);
            body.freezeRotation = false;
            gameObject.layer = Layer.NPCDead;
            RemoveArrows();
            DeathAnimation();

            // give reward if player is attacker
            if (pDamageInfo.source && pDamageInfo.source.attacker.CompareTag("Player")) {
                // Rewards are given only when the attacker carries the Player tag. Each reward is
                // rolled separately and added straight to the player's items.
                var rewards = GetRewards();
                for (int i = 0; i < rewards.Count; ++i) {
                    var reward = rewards[i];
                    CSingleton<CGameController>.Instance.playerManager.AddItem(reward.type, reward.amount, true);
                }
            }
        }

        /// <summary>
        /// TwoLegs tips over 90 degrees around the left axis in one second. FourLegs falls forward
        /// or back at random. Flying gets gravity turned back on so it drops.
        /// </summary>
        protected virtual void DeathAnimation() {
            switch (movingType) {
            case EMovingType.TwoLegs: { // zvlada len jednu animaciu
                    LeanTween.rotateLocal(gameObject, transform.localRotation.eulerAngles + (90 * CVector3.left), 1f);
                    break;
                }
            case EMovingType.FourLegs: { // tato animacia je to iste co mame v predoslom pripade plus jedna extra - naval na bok a postupne padanie - pouzite pri smrti sliepky
                    var vec = Random.value < 0.5f ? CVector3.forward : CVector3.back;
                    LeanTween.rotateLocal(gameObject, transform.localRotation.eulerAngles + (90 * vec), 1f);
                    break;
                }
            case EMovingType.Flying: {
                    body.useGravity = true;
                    break;
                }
            }

            // After a 3-second fade to transparent, Remove runs one second later if the object is
            // still active, so it is gone about 4 seconds after death.
            LTDescr ltd = LeanTween.alpha(meshRenderer.gameObject, 0f, DEATH_FADE_TIME);
            ltd.setOnComplete(() => {
                if (gameObject.activeSelf) {
                    this.Timer(Remove, 1f);
                }
            });
        }
        #endregion
        #region AI methods
        /// <summary>
        /// Setting the current state again does nothing, so it neither restarts the animation nor
        /// resets velocity.
        /// </summary>
        public void SetMovingState(EMovingState pState) {
            if (movingState == pState) {
                return;
            }
            movingState = pState;
            SetUpdateTimer();
            ReloadAnimations();
        }

        /// <summary>
        /// Dead and None keep the previous interval.
        /// </summary>
        private void SetUpdateTimer() {
            switch (movingState) {
                case EMovingState.Standing:
                case EMovingState.Eating:
                    aiUpdateTimer = SLOW_UPDATE_TIMER;
                    break;
                case EMovingState.Walking:
                    aiUpdateTimer = MEDIUM_UPDATE_TIMER;
                    break;
                case EMovingState.Attacking:
                case EMovingState.Running:
                case EMovingState.Following:
                    aiUpdateTimer = FAST_MOVE_UPDATE_TIMER;
                    break;
            }
        }

        /// <summary>
        /// Every listed state except Dead sets a trigger and then sets velocity to zero or to a
        /// value from facing. None changes nothing.
        /// </summary>
        private void ReloadAnimations() {
            switch (movingState) {
                case EMovingState.Standing:
                    Animate(Animations.Idle, animSpeed);
                    this.velocity = CVector3.zero;
                    break;
                case EMovingState.Walking:
                    Animate(Animations.Walk, animSpeed);
                    this.RecomputeVelocity();
                    break;
                case EMovingState.Attacking:
                    Animate(Animations.Attack, animSpeed);
                    this.velocity = CVector3.zero;
                    break;
                case EMovingState.Running:
                case EMovingState.Following:
                    Animate(Animations.Run, animSpeed);
                    this.RecomputeVelocity();
                    break;
                case EMovingState.Eating:
                    Animate(Animations.Eat, animSpeed);
                    this.velocity = CVector3.zero;
                    break;
                case EMovingState.Dead:
                    this.anim.enabled = false;
                    this.velocity = CVector3.zero;
                    break;
            }
        }

        protected void SetIdle() {
            SetMovingState(EMovingState.Standing);
        }

        /// <summary>
        /// An optional random pitch of up to 45 degrees either way, then a yaw of exactly 45
        /// degrees left or right.
        /// </summary>
        protected void SetRandomLookingDirection(bool p3D = false) {
            if(p3D) {
                transform.Rotate(CVector3.right, Random.Range(-45f, 45f));
            }
            SetRotation(Random.value < 0.5f ? -45 : 45);
        }

        /// <summary>
        /// The target's height is flattened so the NPC only turns around its vertical axis.
        /// </summary>
        public virtual void SetLookingDirection(Vector3 pLookAtVec) {
            pLookAtVec.y = this.transform.position.y; // vysku nezavisle
            this.transform.LookAt(pLookAtVec);
            if (isInMove) {
                this.RecomputeVelocity();
            }
        }

        // + true = pravo
        // - false = lavo
        public void SetRotation(float pAngle) {
            transform.Rotate(CVector3.up, pAngle);
            if (isInMove) {
                this.RecomputeVelocity();
            }
        }
        #endregion

        /// <summary>
        /// Pausing sets the animator speed to 0, which also stops movement, because FixedUpdate
        /// scales velocity by it. Resuming restores the speed for the current state.
        /// </summary>
        public void Pause(bool pValue) {
            if(this.anim != null) {
                this.anim.speed = pValue ? 0f : animSpeed;
            }
        }
        /// <summary>
        /// Keeps forward's x and z scaled by speed and drops y. Forward (0,0,1) at speed 0.06 gives
        /// (0,0,0.06). If the NPC is pitched, the horizontal part is shorter, so it moves more
        /// slowly.
        /// </summary>
        protected virtual void RecomputeVelocity() {
            var transformForward = this.transform.forward;
            transformForward.x *= this.speed;
            transformForward.y = 0;
            transformForward.z *= this.speed;
            this.velocity = transformForward;
        }

        /// <summary>
        /// Returns false for a null or non-spike block. A spike damages the NPC with the block's
        /// weapon, deals one hand hit back to the block, and blocks further spike damage for one
        /// second.
        /// </summary>
        protected bool TryToGetDamage(CBlock pBlock) {
            if(pBlock != null && pBlock.isSpikes) {
                this.audioHandle.PlaySound(EOthersSound.Spikes, false, false);
                this.GetDamage(pBlock.weaponInfo.CreateDamageInfo());
                pBlock.GetDamage(this.damageInfoToSpikes);
                // The one-second cooldown keeps a single contact from stacking spike hits.
                this.canGetDamage = false;
                this.Timer(() => { this.canGetDamage = true; }, 1f);
                return true;
            }
            return false;
        }

        // if (!pForced) then every npc has it's own random chance to make a decision
        // if (pForced == true) this method MUST do something, not meter how small probability it has...
        protected virtual void MakeRandomDecision(bool pForced = false) { }

        /// <summary>
        /// Random.value is compared with each probability, so a reward with probability 0.25 is
        /// included about one time in four. An empty rewards array gives an empty list.
        /// </summary>
        public List<SReward> GetRewards() {
            var result = new List<SReward>();
            foreach(var reward in rewards) {
                if(Random.value < reward.probability) {
                    result.Add(reward);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the same shared instance each time, so a result kept from an earlier call is
        /// overwritten. It reads damageHandler, so it needs Spawn to have run.
        /// </summary>
        public virtual CSerializedNPC Save() {
            var result = serializedNpc;
            result.velocity = this.velocity;
            result.state = this.movingState;
            result.health = damageHandler.Health;
            result.armor = damageHandler.Armor;
            result.rotation = transform.rotation;
            result.position = transform.position;
            result.type = this.typeOfNpc;
            return result;
        }

        /// <summary>
        /// Uses the same lateral offsets as CastHeightRays, against the Collidable mask, from a
        /// given point and direction. Returns true only when every ray misses.
        /// </summary>
        protected bool CastRays(Vector3 pPosition, Vector3 pDirecton) {
            var transformRight = transform.right;

            switch (size.x) {
                case 1:
                    return !Physics.Raycast(pPosition + (transformRight * 0.25f), pDirecton, RAY_LENGTH, LayerMasks.Collidable, QueryTriggerInteraction.Ignore) && 
                    !Physics.Raycast(pPosition - (transformRight * 0.25f), pDirecton, RAY_LENGTH, LayerMasks.Collidable, QueryTriggerInteraction.Ignore);

                case 2:
                    return !Physics.Raycast(pPosition + (transformRight * 0.8f), pDirecton, RAY_LENGTH, LayerMasks.Collidable, QueryTriggerInteraction.Ignore) && 
                    !Physics.Raycast(pPosition, pDirecton, RAY_LENGTH, LayerMasks.Collidable, QueryTriggerInteraction.Ignore) && 
                    !Physics.Raycast(pPosition - (transformRight * 0.8f), pDirecton, RAY_LENGTH, LayerMasks.Collidable, QueryTriggerInteraction.Ignore);

                case 3:
                    return !Physics.Raycast(pPosition + (transformRight * 1.35f), pDirecton, RAY_LENGTH, LayerMasks.Collidable, QueryTriggerInteraction.Ignore) && 
                    !Physics.Raycast(pPosition + (transformRight * 0.45f), pDirecton, RAY_LENGTH, LayerMasks.Collidable, QueryTriggerInteraction.Ignore) && 
                    !Physics.Raycast(pPosition - (transformRight * 0.45f), pDirecton, RAY_LENGTH, LayerMasks.Collidable, QueryTriggerInteraction.Ignore) && 
                    !Physics.Raycast(pPosition - (transformRight * 1.35f), pDirecton, RAY_LENGTH, LayerMasks.Collidable, QueryTriggerInteraction.Ignore);
            }
            // size.x values other than 1 to 3 report the way as blocked.
            return false;
        }

        public override string ToString() {
            return this.npcType + " " + new CPosition3(transform.position);
        }
    }
}
