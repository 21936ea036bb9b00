/*
 * Drives a passive animal: random state changes while standing, walking, running or eating,
 * fleeing when hit, and grazing that turns the grass under it to soil. GetDamage sets runningAway
 * and starts a timer that calls StopRunningAway; while the flag is set, UpdateBehavior makes no
 * random decisions, so the flight is not interrupted. Eat stores the block under the feet in
 * eatingBlock and enters Eating; CompleteEat, picked later by MakeRandomDecision, converts that
 * block. A non-null eatingBlock means a grazing is still pending, and Eat refuses to start
 * another.
 */
using System;
using SolvoTix;
using UnityEngine;

namespace CraftingDead {
    public class CFriendlyNpc : CNpcBase {
        [SerializeField, Tooltip("Ci moze zrat travu")]
        protected bool eatsGrass;

        /// <summary>
        /// Within this distance the animal flees straight away from the attacker; beyond it, it
        /// only picks a random direction.
        /// </summary>
        private const float MAX_DISTANCE_TO_RUN = 5f;    // jestli je sipka dalej, nech pokracuje
        private const float RUNNING_AWAY_TIME = 5f;    // kolko sekund bude utekat

        CBlock eatingBlock;
        bool runningAway;
			
        public override bool GetDamage(DamageInfo pDamageInfo, bool pInstantKill = false) {
            // check: a corpse takes no more hits (nor gives its rewards again)
            if (dead) return true;
            base.GetDamage(pDamageInfo, pInstantKill);

            if(damageHandler.Dead) {
                OnNpcDied(pDamageInfo);
                return true;
            }

            if(pDamageInfo.source) {
                // move, if there is space in front of me
                runningAway = true;
                // After RUNNING_AWAY_TIME seconds StopRunningAway clears runningAway, and random
                // decisions resume.
                this.Timer(StopRunningAway, RUNNING_AWAY_TIME, true);
                Vector3 source = pDamageInfo.source.attacker.position;
                // Eating cut short leaves nothing eaten, so the animal can eat again.
                if(movingState == EMovingState.Eating) eatingBlock = null;
                this.SetMovingState(EMovingState.Running);

                if(CVector3.Distance3D(transform.position, source) < MAX_DISTANCE_TO_RUN)
                    this.SetLookingDirection(2 * transform.position - source);
                else
                    SetRandomLookingDirection();
            }

            return false;
        }

        protected override void OnNpcDied(DamageInfo pDamageInfo) {
            // Clears runningAway before death. The pending timer can still fire afterwards, and
            // StopRunningAway only sets idle while alive.
            StopRunningAway();
            base.OnNpcDied(pDamageInfo);
        }

        protected override void UpdateBehavior() {
            if(!runningAway)
                MakeRandomDecision();
        }
			
        void StopRunningAway() {
            runningAway = false;

            if(this.alive)
                SetIdle();
        }

        protected override void ProcessMovingForward() {
            jumping = false;
            CastHeightRays();

            if(!HaveSpace(1, size.y - 1)) {
                SetRandomLookingDirection();
                return;
            }

            if(!IsColliderInFront()) {
                if(this.frontObjectCounter >= 10)
                    SetIdle();
                else
                    SetRandomLookingDirection();
			
                return;
            }
			
            // A collider ahead with room above it makes the animal jump. Without that room it
            // turns instead.
            if(HitCollider(0, SLOW_UPDATE_TIMER, false)) {
                if(HaveSpace(1, SLOW_UPDATE_TIMER, size.y))
                    jumping = true;
                else
                    SetRandomLookingDirection();
            }
        }
			
        protected void Eat() {
            if(this.eatsGrass && this.eatingBlock == null) {
                Vector3 position = transform.position;
                // The block the animal stands on: the cell half a block under its feet.
                eatingBlock = CSingleton<CGameController>.Instance.world.GetBlock(new CPosition3(position + CVector3.down * 0.5f), true);
                // Only grass can be eaten. Any other block, or none, clears eatingBlock so a later
                // Eat can try again.
                if(eatingBlock == null || eatingBlock.type != EBlockType.Grass) {
                    eatingBlock = null;
                    return;
                }

                SetMovingState(EMovingState.Eating);
            }
        }

        protected void MoveForward(bool pRunning) {
            SetMovingState(pRunning ? EMovingState.Running : EMovingState.Walking);
        }
			
        protected override void MakeRandomDecision(bool pForced = false) {
            // A forced call draws below .004, so in Standing, Walking and Running one branch
            // always fires. Example: 0.0025 while Standing runs MoveForward(true). Unforced, each
            // branch has a 0.001 chance, so about 99.6% of calls change nothing. In Eating, a
            // forced call ends the meal only for draws below .001.
            float randomValue = pForced ? UnityEngine.Random.Range(0, .004f) : UnityEngine.Random.value;
            switch(movingState) {
                // STANDING
                case EMovingState.Standing:
                    if(randomValue < .001f)
                        SetRandomLookingDirection();
                    else if(randomValue < .002f)
                        Eat();
                    else if(randomValue < .003f)
                        MoveForward(true);
                    else if(randomValue < .004f) {
                        SetRandomLookingDirection();
                        MoveForward(false);
                    }

                    break;
                    // WALKING
                case EMovingState.Walking:
                    if(randomValue < .001f)
                        SetIdle();
                    else if(randomValue < .002f)
                        MoveForward(true);
                    else if(randomValue < .003f)
                        Eat();
                    else if(randomValue < .004f)
                        SetRandomLookingDirection();

                    break;
                    // RUNNING
                case EMovingState.Running:
                    if(randomValue < .002f)
                        SetIdle();
                    else if(randomValue < .004f)
                        MoveForward(false);

                    break;
                // EATING
                case EMovingState.Eating:
                    if(randomValue < .001f) {
                        CompleteEat();
                        SetRandomLookingDirection();
                        MoveForward(false);
                    }

                    break;
            }
        }
			
        protected void CompleteEat() {
            // Grass turns to soil and regrows after 10 s. The chunk owns the timer, so regrowth
            // happens even when this animal dies or is disabled. Eating loaded from a save has no
            // block: it ends with nothing eaten.
            if (this.eatingBlock == null) return;
            // The chunk is told to update so the soil shows at once.
            this.eatingBlock.SetBlock(EBlockType.Soil);
            this.eatingBlock.chunk.UpdateNext();
            // The callback reads the eatingBlock field when it fires, ten seconds later. Until
            // then the field stays set, so this animal cannot start eating again. Grass returns
            // only if the block is still soil, so a block changed in the meantime is kept.
            this.eatingBlock.chunk.Timer(delegate() {
                if (this.eatingBlock.type == EBlockType.Soil) this.eatingBlock.SetBlock(EBlockType.Grass);
                this.eatingBlock.chunk.UpdateNext();
                this.eatingBlock = null;
            }, 10f, true);
        }

        protected override void ResetAnimations() {
            anim.ResetTrigger(Animations.Idle);
            anim.ResetTrigger(Animations.Walk);
            // The Eat trigger is reset here because this animal has an eating animation.
            anim.ResetTrigger(Animations.Eat);
            anim.ResetTrigger(Animations.Run);
        }
    }
}
