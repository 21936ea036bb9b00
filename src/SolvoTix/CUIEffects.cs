/*
 * Plays an optional Unity particle system and optional pooled UI image particles that fly from one
 * transform to another; CallParticleEffect starts both. Awake creates one pool list per
 * ParticleType, and Start fills each pool up front when tween particles are on. Each call then
 * runs a delayed coroutine per type, which tops the pool up and hands idle particles to Straight.
 * Straight marks them Tweening and clears the flag when their move completes. Overlapping calls
 * therefore share the pools: in-flight particles are skipped and extra copies are instantiated as
 * needed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SolvoTix
{
    public class CUIEffects : CExtendedMonoBehaviour

	{
		[Header("1. Particle system")]
		[Space(10)]

		[SerializeField]
		[Tooltip("Nepovinne! Play particle system - if it is true it will be played - implicit false")]
		private bool playParticleSystem;

		[SerializeField]
		[Tooltip("Nepovinne! Particle system reference")]
		private ParticleSystem particleSystemEffect;

		[Space(10)]
		[SerializeField]
		[Tooltip("Nepovinne! Play particle system - with delay")]
		private float delayParticleSystem;

		[Header("2. Tween Particles")]
		[SerializeField]
		[Tooltip("Nepovinne! Play tween effect - if it is true it will be played - implicit false")]
		private bool playTweenParticles;

		[SerializeField]
		private ParticleType[] particleTypes;

		/// <summary>
		/// none leaves a type idle, tweenStraight moves particles directly, and
		/// tweenExplosionThanStraight scatters them first and then moves them.
		/// </summary>
		private enum Effect
		{
			none,
			tweenStraight,
			tweenExplosionThanStraight
		}

		/// <summary>
		/// Inspector settings for one kind of particle: the image to clone, pool size, holder,
		/// path, effect, duration and start delay, all exposed read-only.
		/// </summary>
		[Serializable]
		private class ParticleType
		{
			[SerializeField]
			[Tooltip("Povinné! One of objects to pool ")]
			private Image sourceImageToPool;

			[Space(10)]
			[SerializeField]
			[Tooltip("Povinné! Size of pool for this particle ")]
			private int localPoolSize;

            [Space(10)]
            [SerializeField]
			[Tooltip("Povinné! Beginning position ")]
            private Transform fromPosition;

            [Space(10)]
            [SerializeField]
			[Tooltip("Povinné! End position ")]
			private Transform toPosition;

			[Space(10)]
			[SerializeField]
			[Tooltip("Povinné! Beginning position offset")]
			private Vector3 beginningOffset = Vector3.zero;

			[Space(10)]
			[SerializeField]
			[Tooltip("Povinné! End position offset")]
			private Vector3 destinationOffset = Vector3.zero;

			[Space(10)]
			[SerializeField]
			[Tooltip("Povinné! Holder")]
			private GameObject particlesHolder;

			[Space(10)]
			[SerializeField]
			[Tooltip("Povinné! - implicit -> Effect.none")]
			private Effect tweenEffect;

			[Space(10)]
			[SerializeField]
			[Tooltip("Povinné! Time of tween - implicit -> 1f")]
			private float tweenTime = 1f;

			[Space(10)]
			[SerializeField]
			[Tooltip("Nepovinne! Play tween particle type - with delay")]
			private float delayTweenParticleType;


			public Image GetSourceImageToPool
			{
				get { return sourceImageToPool; }
			}

			public int GetLocalPoolSize
			{
				get { return localPoolSize; }
			}

			public Transform GetFromPosition
			{
				get { return fromPosition; }
			}

			public Vector3 GetBeginningOffset
			{
				get { return beginningOffset; }
			}

			public Transform GetToPosition
			{
				get { return toPosition; }
			}

			public Vector3 GetDestinationOffset
			{
				get { return destinationOffset; }
			}

			public GameObject GetParticlesHolder
			{
				get { return particlesHolder; }
			}

			public Effect GetTweenEffect
			{
				get { return tweenEffect; }
			}

			public float GetTweenTime
			{
				get { return tweenTime; }
			}

			public float GetDelayTweenParticleType
			{
				get { return delayTweenParticleType; }
			}
		}

		/// <summary>
		/// Runtime state of one pooled clone. The Vector3 offsets are struct copies taken at
		/// creation, while the Transforms stay live references that are read each time a flight
		/// starts.
		/// </summary>
		private class Particle
		{
			private readonly GameObject objectToPool;
			private readonly Transform fromPosition;
			private readonly Transform toPosition;
			private readonly Vector3 beginningOffset;
			private readonly Vector3 destinationOffset;

			/// <summary>
			/// True from launch in Straight until the move's completion callback; both pool scans
			/// skip particles that have it set.
			/// </summary>
			private bool tweening;
			private Transform particleTransform;
			public Particle(GameObject objectToPool, Transform fromPosition, Vector3 beginningOffset, Transform toPosition, Vector3 destinationOffset)
			{
				this.objectToPool = objectToPool;
				this.fromPosition = fromPosition;
				this.toPosition = toPosition;
				this.beginningOffset = beginningOffset;
				this.destinationOffset = destinationOffset;
				particleTransform = this.objectToPool.transform;
			}

			public Transform ParticleTransform
			{
				get { return particleTransform; } 
				set { particleTransform = value; }
			}

			public bool Tweening
			{
				get { return tweening; }
				set { tweening = value; }
			}

			public GameObject ObjectToPool
			{
				get { return objectToPool; }
			}

			public Transform FromPosition
			{
				get { return fromPosition; }
			}

			public Transform ToPosition
			{
				get { return toPosition; }
			}

			public Vector3 BeginningOffset
			{
				get { return beginningOffset; }
			}

			public Vector3 DestinationOffset
			{
				get { return destinationOffset; }
			}
		}

		/// <summary>
		/// Indexed in parallel with particleTypes: entry i holds every clone made for
		/// particleTypes[i].
		/// </summary>
		private List<Particle>[] listForEachParticleType;


		[SerializeField]
		[Tooltip("Nepovinne! Time of particle simulation")]
		private float particleSimulationTime = 1f;


		private void Awake()
		{

			// Pool lists must exist before Start's Init or any CallParticleEffect, because both
			// index into them.
			listForEachParticleType = new List<Particle>[particleTypes.Length];

			for (int i = 0; i < listForEachParticleType.Length; i++)
			{
				listForEachParticleType[i] = new List<Particle>();
			}


			if (playParticleSystem)
			{
				CAssert.IsAssigned(particleSystemEffect);
			}
		}

		//Init() function fills list of each image type at the first time
		private void Start () 
		{
			if (playTweenParticles)
			{
				Init();
			}
		}

		/// <summary>
		/// Hides the particle system object, which stays off until the next delayed play activates
		/// it.
		/// </summary>
		private void OnDisable()
		{
			if (particleSystemEffect != null)
			{
				particleSystemEffect.gameObject.SetActive(false);
			}
		}

		public void CallParticleEffect()
		{
			if (playParticleSystem)
			{
				PlayParticleSimulation();
			}

			if (playTweenParticles)
			{
				PlayTweenParticles();
			}
		}

		#region Tween Particles

		//tween particles
		private void PlayTweenParticles()
		{
			for (int i = 0; i < particleTypes.Length; i++)
			{
				StartCoroutine(PlayTweenParticlesWithDelay(particleTypes[i].GetDelayTweenParticleType, i));
			}
		}

		private IEnumerator PlayTweenParticlesWithDelay(float time, int index)
		{
			yield return new WaitForSeconds(time);
			// Pool growth runs before the switch, so a type set to none still gets its pool filled
			// but nothing moves.
			IncreasePoolIfNeeded(index, particleTypes[index].GetLocalPoolSize);
			switch (particleTypes[index].GetTweenEffect)
			{
				case Effect.none:
					break;
				case Effect.tweenStraight:
					Straight(false, index, particleTypes[index].GetTweenTime, particleTypes[index].GetLocalPoolSize);
					break;
				case Effect.tweenExplosionThanStraight:
					Straight(true, index, particleTypes[index].GetTweenTime, particleTypes[index].GetLocalPoolSize);
					break;
			}
		}

		private void IncreasePoolIfNeeded(int particleTypeIndex, int localPoolSize)
		{
			// Counts idle particles, capped at localPoolSize, and creates only the shortfall.
			// Example: pool size 5 with 5 clones, 3 of them flying, gives 2 idle, so 3 more are
			// made for 8 in total.
			int notTweening = 0;
			foreach (Particle pt in listForEachParticleType[particleTypeIndex])
			{
				if (pt.Tweening)
				{
					continue;
				}
				if (notTweening >= localPoolSize)
				{
					break;
				}
				notTweening++;
			}

			int increasePool = localPoolSize - notTweening;
			if (increasePool <= 0)
			{
				return;
			}

			if (increasePool > 0)
			{
				var tmpType = particleTypes[particleTypeIndex];
				InstantiateParticlesOfType(tmpType, increasePool, particleTypeIndex);
			}
		}

		private void Init()
		{
			for (int i = 0; i < particleTypes.Length; i++)
			{
				var tmpType = particleTypes[i];
				InstantiateParticlesOfType(tmpType, tmpType.GetLocalPoolSize, i);
			}
		}

		private void InstantiateParticlesOfType(ParticleType tmpType, int poolSize, int particleTypeIndex)
		{
			for (int j = 0; j < poolSize; j++)
			{
				// Clones sit under the type's holder and stay inactive until Straight launches
				// them.
				GameObject poolObj = Instantiate<GameObject>(tmpType.GetSourceImageToPool.gameObject, tmpType.GetParticlesHolder.transform);
				poolObj.SetActive(false);
				var particle = new Particle(poolObj, tmpType.GetFromPosition, tmpType.GetBeginningOffset,
					tmpType.GetToPosition, tmpType.GetDestinationOffset);
				listForEachParticleType[particleTypeIndex].Add(particle);
			}
		}

		private void Straight(bool explosion, int particleTypeIndex, float tweenTime, int localPoolSize)
		{
			// Launches at most localPoolSize idle particles; IncreasePoolIfNeeded has just ensured
			// that many exist.
			int pooledUsedCount = 0;
			foreach (Particle pt in listForEachParticleType[particleTypeIndex])
			{
				if (pt.Tweening)
				{
					continue;
				}
				if (pooledUsedCount >= localPoolSize)
				{
					break;
				}

				pooledUsedCount++;

				pt.Tweening = true;
				//set from position
				pt.ParticleTransform.position = pt.FromPosition.position + pt.BeginningOffset;
				// The start point is saved so the completion callback can park the particle back
				// there.
				Vector3 tmpPosition = pt.ParticleTransform.position;
				if (explosion)
				{
					pt.ParticleTransform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
				}
				else
				{
					pt.ParticleTransform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
				}
				pt.ObjectToPool.SetActive(true);
				// Flight time is jittered by up to a fifth either way. Example: tweenTime 1 gives
				// 0.8–1.2 s; at 1.0 the scatter lasts 0.5 s, the shrink and move start at 0.6 s
				// and the move ends at 1.7 s.
				float pleasantTime = tweenTime + GetRandom(-(tweenTime / 5f), tweenTime / 5f);
				float explosionTime = pleasantTime / 2f;
				if (explosion)
				{
					// Scatter phase: the particle grows from 0.1 to 0.7 while drifting up to 100
					// units on x and y.
					LeanTween.scale(pt.ObjectToPool, new Vector3(0.7f, 0.7f, 0.7f), explosionTime);
					LeanTween.move(pt.ObjectToPool,
						new Vector3(pt.ParticleTransform.position.x + GetRandom(-100f, 100f),
							pt.ParticleTransform.position.y + GetRandom(-100f, 100f),
							pt.ParticleTransform.position.z), explosionTime).setEase(LeanTweenType.easeInOutQuad);
				}
				else
				{
					// With no scatter the delay below becomes zero, so the move starts at once at
					// scale 0.7.
					explosionTime = 0;
				}
				LeanTween.scale(pt.ObjectToPool, new Vector3(0.1f, 0.1f, 0.1f), pleasantTime)
					.setDelay(explosionTime * 1.2f).setEase(LeanTweenType.easeInCirc);
				// The target position is read here, so a target that moves during the flight is
				// not followed.
				LeanTween.move(pt.ObjectToPool, pt.ToPosition.position + pt.DestinationOffset, pleasantTime * 1.1f).setEase(
					LeanTweenType.easeInOutQuad)
					.setDelay(explosionTime * 1.2f).setOnComplete(() =>
													{
														// Resets the clone and clears Tweening, which
														// returns it to the idle set for later calls.
														pt.ObjectToPool.SetActive(false);
														pt.ParticleTransform.position = tmpPosition;
														pt.ParticleTransform.rotation = Quaternion.identity;
														pt.Tweening = false;
													});

			}
		}
		#endregion

		#region Particle system
		//particle system
		private void PlayParticleSimulation()
		{
			if (particleSystemEffect != null)
			{
				StartCoroutine(PlayParticleSystemWithDelay(delayParticleSystem));
			}
		}
	
		private IEnumerator PlayParticleSystemWithDelay(float time)
		{
			yield return new WaitForSeconds(time);
			// Activation is needed because OnDisable hides the object; Simulate then advances it
			// by particleSimulationTime seconds.
			particleSystemEffect.gameObject.SetActive(true);
			particleSystemEffect.Simulate(particleSimulationTime);
		}
	
		private void PauseParticleSimulation()
		{
			if (particleSystemEffect != null)
			{
				particleSystemEffect.Pause();
			}
		}
		#endregion

		//return random float value from given interval
		private float GetRandom(float leftInclusive, float rightInclusive)
		{
			// The float overload includes both ends of the range.
			return UnityEngine.Random.Range(leftInclusive, rightInclusive);
		}

	}
}
