// Stand-in for Unity's physics simulation step (not Unity API): in each fixed step every non-kinematic
// Rigidbody moves by its velocity (see Rigidbody.Integrate), then every new overlap of a rigidbody's collider with another
// collider, and every collider a body's move stopped at, sends OnTriggerEnter (either is a trigger) or OnCollisionEnter to
// both GameObjects.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static partial class Physics
	{
		// Collider pairs (instance ids) that overlapped in the previous step.
		private static HashSet<long> overlappingPairs = new HashSet<long>();

		/// <summary>Number of the current step (a Rigidbody tells by it whether it took part in the last one).</summary>
		internal static int stepCount;

		static Physics()
		{
			EngineHost.PhysicsStep += Step;
			EngineHost.Resetting += Reset;
		}

		/// <summary>Runs the static constructor (so the step is subscribed) when the assembly loads.</summary>
		[ModuleInitializer]
		internal static void EnsureStarted()
		{
			RuntimeHelpers.RunClassConstructor(typeof(Physics).TypeHandle);
		}

		private static void Reset()
		{
			overlappingPairs = new HashSet<long>();
			stepCount = 0;
		}

		private struct LiveCollider
		{
			public Collider collider;
			public Rigidbody body;
			public PhysShape shape;
		}

		private static void Step()
		{
			stepCount++;
			var bodies = new List<Rigidbody>();
			foreach (Rigidbody body in EngineHost.LiveComponents<Rigidbody>())
			{
				if (body != null)
				{
					bodies.Add(body);
				}
			}
			if (bodies.Count == 0)
			{
				overlappingPairs.Clear();
				return;
			}
			float dt = EngineHost.FixedStep;
			var bodyOf = new Dictionary<Transform, Rigidbody>(ReferenceEqualityComparer.Instance);
			foreach (Rigidbody body in bodies)
			{
				body.Integrate(dt);
				bodyOf[body.transform] = body;
			}

			// Every live, enabled collider with its shape now and the body it belongs to.
			var live = new List<LiveCollider>();
			foreach (Collider c in EngineHost.LiveComponents<Collider>())
			{
				LiveCollider entry;
				if (c == null || !c.enabled || !c.TryGetShape(out entry.shape))
				{
					continue;
				}
				entry.collider = c;
				entry.body = null;
				for (Transform t = c.transform; t != null; t = t.parent)
				{
					Rigidbody found;
					if (bodyOf.TryGetValue(t, out found))
					{
						entry.body = found;
						break;
					}
				}
				live.Add(entry);
			}

			// Pairs with at least one rigidbody collider, not of the same body.
			var now = new HashSet<long>();
			var entered = new List<KeyValuePair<LiveCollider, LiveCollider>>();
			for (int i = 0; i < live.Count; i++)
			{
				LiveCollider a = live[i];
				if (a.body == null)
				{
					continue;
				}
				for (int j = 0; j < live.Count; j++)
				{
					LiveCollider b = live[j];
					if (i == j || ReferenceEquals(a.body, b.body) || (b.body != null && j < i))
					{
						continue;
					}
					if (!a.shape.bounds.Overlaps(b.shape.bounds) || !PhysGeom.Overlap(a.shape, b.shape))
					{
						continue;
					}
					long key = PairKey(a.collider.GetInstanceID(), b.collider.GetInstanceID());
					if (now.Add(key) && !overlappingPairs.Contains(key))
					{
						entered.Add(new KeyValuePair<LiveCollider, LiveCollider>(a, b));
					}
				}
			}
			overlappingPairs = now;

			// A body whose move stopped at a collider touches it: a contact that begins, as an overlap does.
			foreach (Rigidbody body in bodies)
			{
				Collider own = body.touched == null ? null : body.GetComponent<Collider>();
				if (own != null && now.Add(PairKey(own.GetInstanceID(), body.touched.GetInstanceID())))
				{
					entered.Add(new KeyValuePair<LiveCollider, LiveCollider>(new LiveCollider { collider = own, body = body },
						new LiveCollider { collider = body.touched, body = body.touched.attachedRigidbody }));
				}
			}

			foreach (var pair in entered)
			{
				Collider a = pair.Key.collider, b = pair.Value.collider;
				// An earlier message may have destroyed or disabled one of them.
				if (a == null || b == null)
				{
					continue;
				}
				if (a.isTrigger || b.isTrigger)
				{
					Send(pair.Key, "OnTriggerEnter", b);
					Send(pair.Value, "OnTriggerEnter", a);
				}
				else
				{
					Send(pair.Key, "OnCollisionEnter", new Collision(b));
					Send(pair.Value, "OnCollisionEnter", new Collision(a));
				}
			}
		}

		private static long PairKey(int a, int b)
		{
			int lo = Math.Min(a, b), hi = Math.Max(a, b);
			return ((long)lo << 32) | (uint)hi;
		}

		/// <summary>Sends the message to the collider's GameObject and, when it differs, its rigidbody's.</summary>
		private static void Send(LiveCollider self, string message, object arg)
		{
			if (self.collider == null)
			{
				return;
			}
			GameObject go = self.collider.gameObject;
			if (go != null && go.activeInHierarchy)
			{
				go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			}
			if (self.body != null)
			{
				GameObject bodyObject = self.body.gameObject;
				if (bodyObject != null && !ReferenceEquals(bodyObject, go) && bodyObject.activeInHierarchy)
				{
					bodyObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}
}
