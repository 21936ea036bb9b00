// Stand-in for UnityEngine.Physics (Unity engine): ray and overlap queries against the live, enabled
// colliders, by their exact shapes and the layer mask (bit 1 << gameObject.layer). Triggers are hit
// unless QueryTriggerInteraction.Ignore is given. The fixed step is in Physics.Step.cs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = ~0;

		/// <summary>The acceleration of every body with useGravity, Unity's default.</summary>
		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity,
			int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			RaycastHit hit;
			return RaycastCore(origin, direction, maxDistance, layerMask, queryTriggerInteraction, null, out hit);
		}

		/// <summary>The nearest hit along the ray.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
			int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return RaycastCore(origin, direction, maxDistance, layerMask, queryTriggerInteraction, null, out hitInfo);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
			int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return RaycastCore(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction, null, out hitInfo);
		}

		/// <summary>One hit per collider along the ray, in no particular order.</summary>
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity,
			int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			var hits = new List<RaycastHit>();
			RaycastHit nearest;
			RaycastCore(origin, direction, maxDistance, layerMask, queryTriggerInteraction, hits, out nearest);
			return hits.ToArray();
		}

		/// <summary>Fills results with one hit per collider (nearest first) and returns how many it wrote.</summary>
		public static int RaycastNonAlloc(Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance = float.PositiveInfinity,
			int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			var hits = new List<RaycastHit>();
			RaycastHit nearest;
			RaycastCore(origin, direction, maxDistance, layerMask, queryTriggerInteraction, hits, out nearest);
			// Sorted nearest first here. Unity's RaycastNonAlloc promises no order, so code that
			// counts on this order matches only this stub.
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			int count = Math.Min(hits.Count, results == null ? 0 : results.Length);
			for (int i = 0; i < count; i++)
			{
				results[i] = hits[i];
			}
			return count;
		}

		/// <summary>Colliders overlapping the oriented box.</summary>
		public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = AllLayers,
			QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return OverlapShape(PhysShape.Box(center, orientation, halfExtents), layerMask, queryTriggerInteraction);
		}

		/// <summary>Colliders overlapping the sphere.</summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers,
			QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return OverlapShape(PhysShape.Sphere(position, radius), layerMask, queryTriggerInteraction);
		}

		/// <summary>Whether a query with this mask and trigger setting sees the collider.</summary>
		private static bool Accepts(Collider c, int layerMask, QueryTriggerInteraction qti)
		{
			if (c == null || !c.enabled)
			{
				return false;
			}
			// UseGlobal always acts as Collide here. Unity consults Physics.queriesHitTriggers
			// instead, which is true by default.
			if (c.isTrigger && qti == QueryTriggerInteraction.Ignore)
			{
				return false;
			}
			int layer = c.gameObject.layer;
			return layer >= 0 && layer < 32 && (layerMask & (1 << layer)) != 0;
		}

		private static bool RaycastCore(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction qti,
			List<RaycastHit> all, out RaycastHit nearest)
		{
			nearest = default(RaycastHit);
			Vector3 d = PhysGeom.Norm(direction);
			if (PhysGeom.Len2(d) == 0f || !(maxDistance >= 0f))
			{
				return false;
			}
			bool found = false;
			float best = maxDistance;
			foreach (Collider c in EngineHost.LiveComponents<Collider>())
			{
				PhysShape shape;
				if (!Accepts(c, layerMask, qti) || !c.TryGetShape(out shape))
				{
					continue;
				}
				float t;
				Vector3 n;
				if (!PhysGeom.Ray(shape, origin, d, all != null ? maxDistance : best, out t, out n))
				{
					continue;
				}
				var hit = new RaycastHit(c, origin + d * t, n, t);
				if (all != null)
				{
					all.Add(hit);
				}
				if (!found || t < best)
				{
					found = true;
					best = t;
					nearest = hit;
				}
			}
			return found;
		}

		private static Collider[] OverlapShape(PhysShape query, int layerMask, QueryTriggerInteraction qti)
		{
			var result = new List<Collider>();
			foreach (Collider c in EngineHost.LiveComponents<Collider>())
			{
				PhysShape shape;
				if (!Accepts(c, layerMask, qti) || !c.TryGetShape(out shape))
				{
					continue;
				}
				if (PhysGeom.Overlap(query, shape))
				{
					result.Add(c);
				}
			}
			return result.ToArray();
		}
	}
}
