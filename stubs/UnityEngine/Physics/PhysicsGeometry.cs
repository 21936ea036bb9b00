// Stand-in support for Unity's physics engine (not Unity API): world-space shapes of the colliders and
// the exact geometric tests behind Physics queries, Rigidbody.SweepTest and the trigger/collision step.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Position, rotation and lossy scale of a transform, taken once per query.</summary>
	internal struct PhysPose
	{
		public Vector3 pos;
		public Quaternion rot;
		public Vector3 scale;

		public Vector3 ToWorld(Vector3 local)
		{
			return pos + PhysGeom.Rotate(rot, PhysGeom.Mul(scale, local));
		}

		public Vector3 ToLocal(Vector3 world)
		{
			return PhysGeom.Div(PhysGeom.InvRotate(rot, world - pos), scale);
		}

		/// <summary>A world direction in local units: a local ray with it keeps world distances as its parameter.</summary>
		public Vector3 DirToLocal(Vector3 world)
		{
			return PhysGeom.Div(PhysGeom.InvRotate(rot, world), scale);
		}

		/// <summary>World box around a local box (center, half extents).</summary>
		public PhysAabb BoundsOf(Vector3 localCenter, Vector3 localHalf)
		{
			Vector3 h = PhysGeom.Abs(PhysGeom.Mul(scale, localHalf));
			return PhysAabb.AroundBox(ToWorld(localCenter), PhysGeom.Rotate(rot, new Vector3(1f, 0f, 0f)),
				PhysGeom.Rotate(rot, new Vector3(0f, 1f, 0f)), PhysGeom.Rotate(rot, new Vector3(0f, 0f, 1f)), h);
		}

		/// <summary>Local box around a world box (conservative, from its 8 corners).</summary>
		public PhysAabb ToLocalBounds(PhysAabb world)
		{
			PhysAabb r = PhysAabb.Empty;
			for (int i = 0; i < 8; i++)
			{
				var c = new Vector3((i & 1) == 0 ? world.min.x : world.max.x, (i & 2) == 0 ? world.min.y : world.max.y,
					(i & 4) == 0 ? world.min.z : world.max.z);
				r.Add(ToLocal(c));
			}
			return r;
		}

		public bool Degenerate
		{
			get { return Math.Abs(scale.x) < 1e-9f || Math.Abs(scale.y) < 1e-9f || Math.Abs(scale.z) < 1e-9f; }
		}
	}

	/// <summary>Axis-aligned box.</summary>
	internal struct PhysAabb
	{
		public Vector3 min;
		public Vector3 max;

		public static PhysAabb Empty
		{
			get
			{
				PhysAabb b;
				b.min = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
				b.max = new Vector3(float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity);
				return b;
			}
		}

		public static PhysAabb FromCenterHalf(Vector3 c, Vector3 h)
		{
			PhysAabb b;
			b.min = c - h;
			b.max = c + h;
			return b;
		}

		public static PhysAabb AroundBox(Vector3 c, Vector3 ax, Vector3 ay, Vector3 az, Vector3 h)
		{
			Vector3 e = PhysGeom.Abs(ax) * h.x + PhysGeom.Abs(ay) * h.y + PhysGeom.Abs(az) * h.z;
			return FromCenterHalf(c, e);
		}

		public void Add(Vector3 p)
		{
			min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
			max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
		}

		public bool Overlaps(PhysAabb o)
		{
			return min.x <= o.max.x && max.x >= o.min.x && min.y <= o.max.y && max.y >= o.min.y
				&& min.z <= o.max.z && max.z >= o.min.z;
		}

		public Vector3 Center
		{
			get { return (min + max) * 0.5f; }
		}

		public Vector3 Size
		{
			get { return max - min; }
		}

		public PhysAabb Translated(Vector3 d)
		{
			PhysAabb b;
			b.min = min + d;
			b.max = max + d;
			return b;
		}

		/// <summary>Ray against the box: the entry distance within [0, maxT] (0 when the origin is inside).</summary>
		public bool Ray(Vector3 o, Vector3 d, float maxT, out float tEnter)
		{
			float t0 = 0f, t1 = maxT;
			tEnter = 0f;
			if (!Slab(o.x, d.x, min.x, max.x, ref t0, ref t1)) return false;
			if (!Slab(o.y, d.y, min.y, max.y, ref t0, ref t1)) return false;
			if (!Slab(o.z, d.z, min.z, max.z, ref t0, ref t1)) return false;
			tEnter = t0;
			return true;
		}

		private static bool Slab(float o, float d, float lo, float hi, ref float t0, ref float t1)
		{
			if (d == 0f)
			{
				return o >= lo && o <= hi;
			}
			float inv = 1f / d;
			float a = (lo - o) * inv, b = (hi - o) * inv;
			if (a > b)
			{
				float s = a; a = b; b = s;
			}
			if (a > t0) t0 = a;
			if (b < t1) t1 = b;
			return t0 <= t1;
		}

		/// <summary>This box moving by vel*t against a still box: the times [tEnter, tExit] they touch, within [0, maxT].</summary>
		public bool Sweep(Vector3 vel, PhysAabb other, float maxT, out float tEnter, out float tExit)
		{
			tEnter = 0f;
			tExit = maxT;
			if (!SweepAxis(min.x, max.x, vel.x, other.min.x, other.max.x, ref tEnter, ref tExit)) return false;
			if (!SweepAxis(min.y, max.y, vel.y, other.min.y, other.max.y, ref tEnter, ref tExit)) return false;
			if (!SweepAxis(min.z, max.z, vel.z, other.min.z, other.max.z, ref tEnter, ref tExit)) return false;
			return true;
		}

		private static bool SweepAxis(float a0, float a1, float v, float b0, float b1, ref float t0, ref float t1)
		{
			if (v == 0f)
			{
				return a1 >= b0 && b1 >= a0;
			}
			float lo = (b0 - a1) / v, hi = (b1 - a0) / v;
			if (lo > hi)
			{
				float s = lo; lo = hi; hi = s;
			}
			if (lo > t0) t0 = lo;
			if (hi < t1) t1 = hi;
			return t0 <= t1;
		}
	}

	internal enum PhysShapeKind
	{
		None,
		Box,
		Sphere,
		Capsule,
		Mesh,
	}

	/// <summary>A collider's shape in world space (or a query's shape).</summary>
	internal struct PhysShape
	{
		public PhysShapeKind kind;
		// Box: center, unit axes, half extents. Sphere: center, radius. Capsule: segment p0-p1, radius.
		public Vector3 center;
		public Vector3 ax, ay, az;
		public Vector3 half;
		public float radius;
		public Vector3 p0, p1;
		// Mesh: the collider (its cooked triangles and tree, in local space) and its pose.
		public MeshCollider mesh;
		public PhysPose pose;
		public PhysAabb bounds;

		public static PhysShape Box(Vector3 c, Quaternion rot, Vector3 halfExtents)
		{
			PhysShape s = default(PhysShape);
			s.kind = PhysShapeKind.Box;
			s.center = c;
			s.ax = PhysGeom.Rotate(rot, new Vector3(1f, 0f, 0f));
			s.ay = PhysGeom.Rotate(rot, new Vector3(0f, 1f, 0f));
			s.az = PhysGeom.Rotate(rot, new Vector3(0f, 0f, 1f));
			s.half = PhysGeom.Abs(halfExtents);
			s.bounds = PhysAabb.AroundBox(c, s.ax, s.ay, s.az, s.half);
			return s;
		}

		public static PhysShape Sphere(Vector3 c, float r)
		{
			PhysShape s = default(PhysShape);
			s.kind = PhysShapeKind.Sphere;
			s.center = c;
			s.radius = Math.Abs(r);
			s.bounds = PhysAabb.FromCenterHalf(c, new Vector3(s.radius, s.radius, s.radius));
			return s;
		}

		public static PhysShape Capsule(Vector3 a, Vector3 b, float r)
		{
			PhysShape s = default(PhysShape);
			s.kind = PhysShapeKind.Capsule;
			s.p0 = a;
			s.p1 = b;
			s.center = (a + b) * 0.5f;
			s.radius = Math.Abs(r);
			var rv = new Vector3(s.radius, s.radius, s.radius);
			s.bounds.min = PhysGeom.Min(a, b) - rv;
			s.bounds.max = PhysGeom.Max(a, b) + rv;
			return s;
		}

		/// <summary>The same shape moved by d.</summary>
		public PhysShape Translated(Vector3 d)
		{
			PhysShape s = this;
			s.center = center + d;
			s.p0 = p0 + d;
			s.p1 = p1 + d;
			s.pose.pos = pose.pos + d;
			s.bounds = bounds.Translated(d);
			return s;
		}

		/// <summary>Smallest half thickness (how far it may step in a sweep without jumping over anything).</summary>
		public float MinExtent
		{
			get
			{
				switch (kind)
				{
					case PhysShapeKind.Box: return Math.Min(half.x, Math.Min(half.y, half.z));
					case PhysShapeKind.Sphere:
					case PhysShapeKind.Capsule: return radius;
					default:
						Vector3 e = bounds.Size * 0.5f;
						return Math.Min(e.x, Math.Min(e.y, e.z));
				}
			}
		}

		/// <summary>A moving mesh collider is swept as the oriented box of its local bounds.</summary>
		public PhysShape AsConvex()
		{
			if (kind != PhysShapeKind.Mesh)
			{
				return this;
			}
			Vector3 c = (mesh.cookMin + mesh.cookMax) * 0.5f;
			Vector3 h = (mesh.cookMax - mesh.cookMin) * 0.5f;
			return Box(pose.ToWorld(c), pose.rot, PhysGeom.Mul(pose.scale, h));
		}
	}

	/// <summary>Vector helpers and the exact tests.</summary>
	internal static class PhysGeom
	{
		/// <summary>Penetration below this counts as touching, not overlapping (overlaps and sweeps).</summary>
		public const float Eps = 1e-4f;

		private static readonly List<int> triScratch = new List<int>();
		private static readonly Vector3[] vertsA = new Vector3[8];
		private static readonly Vector3[] vertsB = new Vector3[8];
		private static readonly Vector3[] axesA = new Vector3[3];
		private static readonly Vector3[] axesB = new Vector3[3];

		// ---- vectors ----

		public static float Dot(Vector3 a, Vector3 b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z;
		}

		public static Vector3 Cross(Vector3 a, Vector3 b)
		{
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		public static Vector3 Mul(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		}

		public static Vector3 Div(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x / b.x, a.y / b.y, a.z / b.z);
		}

		public static Vector3 Abs(Vector3 a)
		{
			return new Vector3(Math.Abs(a.x), Math.Abs(a.y), Math.Abs(a.z));
		}

		public static Vector3 Min(Vector3 a, Vector3 b)
		{
			return new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z));
		}

		public static Vector3 Max(Vector3 a, Vector3 b)
		{
			return new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z));
		}

		public static float Len2(Vector3 a)
		{
			return a.x * a.x + a.y * a.y + a.z * a.z;
		}

		/// <summary>Unit vector, or zero for a (near) zero vector.</summary>
		public static Vector3 Norm(Vector3 a)
		{
			float l = (float)Math.Sqrt(Len2(a));
			return l > 1e-12f ? a / l : new Vector3(0f, 0f, 0f);
		}

		public static Vector3 Rotate(Quaternion q, Vector3 v)
		{
			var u = new Vector3(q.x, q.y, q.z);
			Vector3 t = Cross(u, v) * 2f;
			return v + t * q.w + Cross(u, t);
		}

		public static Vector3 InvRotate(Quaternion q, Vector3 v)
		{
			var u = new Vector3(-q.x, -q.y, -q.z);
			Vector3 t = Cross(u, v) * 2f;
			return v + t * q.w + Cross(u, t);
		}

		// ---- closest points ----

		public static Vector3 ClosestOnSegment(Vector3 a, Vector3 b, Vector3 p)
		{
			Vector3 ab = b - a;
			float l2 = Len2(ab);
			if (l2 < 1e-20f)
			{
				return a;
			}
			float t = Math.Clamp(Dot(p - a, ab) / l2, 0f, 1f);
			return a + ab * t;
		}

		public static Vector3 ClosestOnBox(in PhysShape box, Vector3 p)
		{
			Vector3 d = p - box.center;
			float x = Math.Clamp(Dot(d, box.ax), -box.half.x, box.half.x);
			float y = Math.Clamp(Dot(d, box.ay), -box.half.y, box.half.y);
			float z = Math.Clamp(Dot(d, box.az), -box.half.z, box.half.z);
			return box.center + box.ax * x + box.ay * y + box.az * z;
		}

		/// <summary>Closest point of triangle abc to p (regions of the triangle, as in Ericson's Real-Time Collision Detection).</summary>
		public static Vector3 ClosestOnTriangle(Vector3 a, Vector3 b, Vector3 c, Vector3 p)
		{
			Vector3 ab = b - a, ac = c - a, ap = p - a;
			float d1 = Dot(ab, ap), d2 = Dot(ac, ap);
			if (d1 <= 0f && d2 <= 0f) return a;
			Vector3 bp = p - b;
			float d3 = Dot(ab, bp), d4 = Dot(ac, bp);
			if (d3 >= 0f && d4 <= d3) return b;
			float vc = d1 * d4 - d3 * d2;
			if (vc <= 0f && d1 >= 0f && d3 <= 0f)
			{
				return a + ab * (d1 / (d1 - d3));
			}
			Vector3 cp = p - c;
			float d5 = Dot(ab, cp), d6 = Dot(ac, cp);
			if (d6 >= 0f && d5 <= d6) return c;
			float vb = d5 * d2 - d1 * d6;
			if (vb <= 0f && d2 >= 0f && d6 <= 0f)
			{
				return a + ac * (d2 / (d2 - d6));
			}
			float va = d3 * d6 - d5 * d4;
			if (va <= 0f && (d4 - d3) >= 0f && (d5 - d6) >= 0f)
			{
				return b + (c - b) * ((d4 - d3) / ((d4 - d3) + (d5 - d6)));
			}
			float denom = 1f / (va + vb + vc);
			return a + ab * (vb * denom) + ac * (vc * denom);
		}

		/// <summary>Squared distance between segments p1-q1 and p2-q2.</summary>
		public static float SegmentSegmentDist2(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2)
		{
			Vector3 d1 = q1 - p1, d2 = q2 - p2, r = p1 - p2;
			float a = Len2(d1), e = Len2(d2), f = Dot(d2, r);
			float s, t;
			if (a <= 1e-12f && e <= 1e-12f)
			{
				return Len2(r);
			}
			if (a <= 1e-12f)
			{
				s = 0f;
				t = Math.Clamp(f / e, 0f, 1f);
			}
			else
			{
				float c = Dot(d1, r);
				if (e <= 1e-12f)
				{
					t = 0f;
					s = Math.Clamp(-c / a, 0f, 1f);
				}
				else
				{
					float b = Dot(d1, d2);
					float denom = a * e - b * b;
					s = denom != 0f ? Math.Clamp((b * f - c * e) / denom, 0f, 1f) : 0f;
					t = (b * s + f) / e;
					if (t < 0f)
					{
						t = 0f;
						s = Math.Clamp(-c / a, 0f, 1f);
					}
					else if (t > 1f)
					{
						t = 1f;
						s = Math.Clamp((b - c) / a, 0f, 1f);
					}
				}
			}
			return Len2((p1 + d1 * s) - (p2 + d2 * t));
		}

		/// <summary>Least squared distance from segment a-b to a convex set given by its closest-point function
		/// (the distance is convex along the segment, so a golden-section search finds it).</summary>
		private static float SegmentConvexDist2(Vector3 a, Vector3 b, in PhysShape box, bool isBox, Vector3 t0, Vector3 t1, Vector3 t2)
		{
			float lo = 0f, hi = 1f;
			const float g = 0.618034f;
			float x1 = hi - g * (hi - lo), x2 = lo + g * (hi - lo);
			float f1 = PointConvexDist2(a + (b - a) * x1, box, isBox, t0, t1, t2);
			float f2 = PointConvexDist2(a + (b - a) * x2, box, isBox, t0, t1, t2);
			for (int i = 0; i < 40; i++)
			{
				if (f1 < f2)
				{
					hi = x2;
					x2 = x1;
					f2 = f1;
					x1 = hi - g * (hi - lo);
					f1 = PointConvexDist2(a + (b - a) * x1, box, isBox, t0, t1, t2);
				}
				else
				{
					lo = x1;
					x1 = x2;
					f1 = f2;
					x2 = lo + g * (hi - lo);
					f2 = PointConvexDist2(a + (b - a) * x2, box, isBox, t0, t1, t2);
				}
			}
			float best = Math.Min(f1, f2);
			best = Math.Min(best, PointConvexDist2(a, box, isBox, t0, t1, t2));
			return Math.Min(best, PointConvexDist2(b, box, isBox, t0, t1, t2));
		}

		private static float PointConvexDist2(Vector3 p, in PhysShape box, bool isBox, Vector3 t0, Vector3 t1, Vector3 t2)
		{
			return Len2(p - (isBox ? ClosestOnBox(box, p) : ClosestOnTriangle(t0, t1, t2, p)));
		}

		/// <summary>Closest point of a shape to p (p itself when inside; a mesh by its oriented bounds).</summary>
		public static Vector3 ClosestOnShape(in PhysShape s, Vector3 p)
		{
			switch (s.kind)
			{
				case PhysShapeKind.Box:
					return ClosestOnBox(s, p);
				case PhysShapeKind.Sphere:
				{
					Vector3 n = Norm(p - s.center);
					return Len2(p - s.center) <= s.radius * s.radius ? p : s.center + n * s.radius;
				}
				case PhysShapeKind.Capsule:
				{
					Vector3 q = ClosestOnSegment(s.p0, s.p1, p);
					return Len2(p - q) <= s.radius * s.radius ? p : q + Norm(p - q) * s.radius;
				}
				default:
					return ClosestOnBox(s.AsConvex(), p);
			}
		}

		// ---- rays ----

		/// <summary>Ray (unit direction) against a shape. Like Unity, a ray starting inside a box, sphere or capsule does not hit it.</summary>
		public static bool Ray(in PhysShape s, Vector3 o, Vector3 d, float maxT, out float t, out Vector3 n)
		{
			t = 0f;
			n = new Vector3(0f, 0f, 0f);
			float tb;
			if (!s.bounds.Ray(o, d, maxT, out tb))
			{
				return false;
			}
			switch (s.kind)
			{
				case PhysShapeKind.Box: return RayBox(s, o, d, maxT, out t, out n);
				case PhysShapeKind.Sphere: return RaySphere(s.center, s.radius, o, d, maxT, out t, out n);
				case PhysShapeKind.Capsule: return RayCapsule(s, o, d, maxT, out t, out n);
				case PhysShapeKind.Mesh: return RayMesh(s, o, d, maxT, out t, out n);
			}
			return false;
		}

		private static bool RayBox(in PhysShape s, Vector3 o, Vector3 d, float maxT, out float t, out Vector3 n)
		{
			t = 0f;
			n = new Vector3(0f, 0f, 0f);
			Vector3 rel = o - s.center;
			float tEnter = float.NegativeInfinity, tExit = float.PositiveInfinity;
			Vector3 nEnter = n;
			for (int i = 0; i < 3; i++)
			{
				Vector3 axis = i == 0 ? s.ax : i == 1 ? s.ay : s.az;
				float h = i == 0 ? s.half.x : i == 1 ? s.half.y : s.half.z;
				float oo = Dot(rel, axis), dd = Dot(d, axis);
				if (Math.Abs(dd) < 1e-12f)
				{
					if (oo < -h || oo > h)
					{
						return false;
					}
					continue;
				}
				float t0 = (-h - oo) / dd, t1 = (h - oo) / dd;
				Vector3 n0 = -axis;
				if (t0 > t1)
				{
					float sw = t0; t0 = t1; t1 = sw;
					n0 = axis;
				}
				if (t0 > tEnter)
				{
					tEnter = t0;
					nEnter = n0;
				}
				if (t1 < tExit)
				{
					tExit = t1;
				}
				if (tEnter > tExit)
				{
					return false;
				}
			}
			if (tEnter < 0f || tEnter > maxT)
			{
				return false;
			}
			t = tEnter;
			n = nEnter;
			return true;
		}

		private static bool RaySphere(Vector3 c, float r, Vector3 o, Vector3 d, float maxT, out float t, out Vector3 n)
		{
			t = 0f;
			n = new Vector3(0f, 0f, 0f);
			Vector3 m = o - c;
			float b = Dot(m, d);
			float cc = Len2(m) - r * r;
			if (cc < 0f)
			{
				return false;
			}
			float disc = b * b - cc;
			if (disc < 0f || b > 0f)
			{
				return false;
			}
			t = -b - (float)Math.Sqrt(disc);
			if (t < 0f || t > maxT)
			{
				return false;
			}
			n = Norm(o + d * t - c);
			return true;
		}

		private static bool RayCapsule(in PhysShape s, Vector3 o, Vector3 d, float maxT, out float t, out Vector3 n)
		{
			t = 0f;
			n = new Vector3(0f, 0f, 0f);
			float r = s.radius;
			if (Len2(o - ClosestOnSegment(s.p0, s.p1, o)) < r * r)
			{
				return false;
			}
			float best = float.PositiveInfinity;
			float tt;
			Vector3 nn;
			if (RaySphere(s.p0, r, o, d, maxT, out tt, out nn) && tt < best)
			{
				best = tt;
				n = nn;
			}
			if (RaySphere(s.p1, r, o, d, maxT, out tt, out nn) && tt < best)
			{
				best = tt;
				n = nn;
			}
			Vector3 axis = s.p1 - s.p0;
			float len = (float)Math.Sqrt(Len2(axis));
			if (len > 1e-9f)
			{
				Vector3 u = axis / len;
				Vector3 m = o - s.p0;
				Vector3 dp = d - u * Dot(d, u);
				Vector3 mp = m - u * Dot(m, u);
				float a = Len2(dp);
				if (a > 1e-12f)
				{
					float b = Dot(mp, dp);
					float c = Len2(mp) - r * r;
					float disc = b * b - a * c;
					if (disc >= 0f)
					{
						tt = (-b - (float)Math.Sqrt(disc)) / a;
						float along = Dot(m + d * tt, u);
						if (tt >= 0f && tt <= maxT && along >= 0f && along <= len && tt < best)
						{
							best = tt;
							n = Norm(mp + dp * tt);
						}
					}
				}
			}
			if (float.IsPositiveInfinity(best))
			{
				return false;
			}
			t = best;
			return true;
		}

		private static bool RayMesh(in PhysShape s, Vector3 o, Vector3 d, float maxT, out float t, out Vector3 n)
		{
			n = new Vector3(0f, 0f, 0f);
			int tri;
			if (!s.mesh.RaycastLocal(s.pose.ToLocal(o), s.pose.DirToLocal(d), maxT, out t, out tri))
			{
				return false;
			}
			Vector3 a, b, c;
			s.mesh.WorldTriangle(s.pose, tri, out a, out b, out c);
			n = Norm(Cross(b - a, c - a));
			if (Dot(n, d) > 0f)
			{
				n = -n;
			}
			return true;
		}

		// ---- overlaps ----

		/// <summary>True when the shapes overlap by more than Eps (touching does not count).</summary>
		public static bool Overlap(in PhysShape a, in PhysShape b)
		{
			if (!a.bounds.Overlaps(b.bounds))
			{
				return false;
			}
			// Unity never reports contact between two non-convex mesh colliders. This stub counts
			// any overlap of their world bounds.
			if (a.kind == PhysShapeKind.Mesh && b.kind == PhysShapeKind.Mesh)
			{
				// Two mesh colliders: their world bounds only.
				return true;
			}
			if (a.kind == PhysShapeKind.Mesh)
			{
				return OverlapMesh(b, a);
			}
			if (b.kind == PhysShapeKind.Mesh)
			{
				return OverlapMesh(a, b);
			}
			return OverlapConvex(a, b);
		}

		private static bool OverlapMesh(in PhysShape convex, in PhysShape mesh)
		{
			var tris = triScratch;
			tris.Clear();
			mesh.mesh.CollectTriangles(mesh.pose.ToLocalBounds(convex.bounds), tris);
			for (int i = 0; i < tris.Count; i++)
			{
				Vector3 a, b, c;
				mesh.mesh.WorldTriangle(mesh.pose, tris[i], out a, out b, out c);
				if (OverlapTriangle(convex, a, b, c))
				{
					tris.Clear();
					return true;
				}
			}
			tris.Clear();
			return false;
		}

		private static bool WithinRadius(float dist2, float r)
		{
			float rr = r - Eps;
			return rr > 0f && dist2 < rr * rr;
		}

		/// <summary>Two convex shapes (boxes, spheres, capsules).</summary>
		public static bool OverlapConvex(in PhysShape a, in PhysShape b)
		{
			if (a.kind > b.kind)
			{
				return OverlapConvex(b, a);
			}
			switch (a.kind)
			{
				case PhysShapeKind.Box:
					switch (b.kind)
					{
						case PhysShapeKind.Box:
							FillBox(a, vertsA, axesA);
							FillBox(b, vertsB, axesB);
							return SatOverlap(vertsA, 8, axesA, 3, axesA, 3, vertsB, 8, axesB, 3, axesB, 3);
						case PhysShapeKind.Sphere:
							return WithinRadius(Len2(b.center - ClosestOnBox(a, b.center)), b.radius);
						case PhysShapeKind.Capsule:
							return WithinRadius(SegmentConvexDist2(b.p0, b.p1, a, true, b.p0, b.p0, b.p0), b.radius);
					}
					break;
				case PhysShapeKind.Sphere:
					switch (b.kind)
					{
						case PhysShapeKind.Sphere:
							return WithinRadius(Len2(a.center - b.center), a.radius + b.radius);
						case PhysShapeKind.Capsule:
							return WithinRadius(Len2(a.center - ClosestOnSegment(b.p0, b.p1, a.center)), a.radius + b.radius);
					}
					break;
				case PhysShapeKind.Capsule:
					return WithinRadius(SegmentSegmentDist2(a.p0, a.p1, b.p0, b.p1), a.radius + b.radius);
			}
			return false;
		}

		/// <summary>A convex shape against triangle abc.</summary>
		public static bool OverlapTriangle(in PhysShape s, Vector3 a, Vector3 b, Vector3 c)
		{
			switch (s.kind)
			{
				case PhysShapeKind.Box:
				{
					FillBox(s, vertsA, axesA);
					int nb = FillTriangle(a, b, c, vertsB, axesB);
					if (nb < 0)
					{
						return false;
					}
					return SatOverlap(vertsA, 8, axesA, 3, axesA, 3, vertsB, 3, axesB, 1, edgeScratch, 3);
				}
				case PhysShapeKind.Sphere:
					return WithinRadius(Len2(s.center - ClosestOnTriangle(a, b, c, s.center)), s.radius);
				case PhysShapeKind.Capsule:
					return WithinRadius(SegmentConvexDist2(s.p0, s.p1, s, false, a, b, c), s.radius);
				case PhysShapeKind.Mesh:
					return OverlapTriangle(s.AsConvex(), a, b, c);
			}
			return false;
		}

		private static readonly Vector3[] edgeScratch = new Vector3[3];

		private static void FillBox(in PhysShape s, Vector3[] verts, Vector3[] axes)
		{
			Vector3 x = s.ax * s.half.x, y = s.ay * s.half.y, z = s.az * s.half.z;
			for (int i = 0; i < 8; i++)
			{
				verts[i] = s.center + ((i & 1) == 0 ? -x : x) + ((i & 2) == 0 ? -y : y) + ((i & 4) == 0 ? -z : z);
			}
			axes[0] = s.ax;
			axes[1] = s.ay;
			axes[2] = s.az;
		}

		/// <summary>Triangle verts in verts[0..3), unit normal in axes[0], edges in edgeScratch; -1 for a degenerate triangle.</summary>
		private static int FillTriangle(Vector3 a, Vector3 b, Vector3 c, Vector3[] verts, Vector3[] axes)
		{
			verts[0] = a;
			verts[1] = b;
			verts[2] = c;
			edgeScratch[0] = b - a;
			edgeScratch[1] = c - b;
			edgeScratch[2] = a - c;
			Vector3 n = Norm(Cross(edgeScratch[0], c - a));
			if (Len2(n) == 0f)
			{
				return -1;
			}
			axes[0] = n;
			return 3;
		}

		private static void Project(Vector3 axis, Vector3[] verts, int n, out float lo, out float hi)
		{
			lo = hi = Dot(axis, verts[0]);
			for (int i = 1; i < n; i++)
			{
				float p = Dot(axis, verts[i]);
				if (p < lo) lo = p;
				else if (p > hi) hi = p;
			}
		}

		/// <summary>Separating axis test of two convex polytopes (face normals and edge directions given).</summary>
		private static bool SatOverlap(Vector3[] va, int na, Vector3[] fa, int nfa, Vector3[] ea, int nea,
			Vector3[] vb, int nb, Vector3[] fb, int nfb, Vector3[] eb, int neb)
		{
			for (int i = 0; i < nfa; i++)
			{
				if (Separated(fa[i], va, na, vb, nb)) return false;
			}
			for (int i = 0; i < nfb; i++)
			{
				if (Separated(fb[i], va, na, vb, nb)) return false;
			}
			for (int i = 0; i < nea; i++)
			{
				for (int j = 0; j < neb; j++)
				{
					Vector3 axis = Norm(Cross(ea[i], eb[j]));
					if (Len2(axis) == 0f) continue;
					if (Separated(axis, va, na, vb, nb)) return false;
				}
			}
			return true;
		}

		private static bool Separated(Vector3 axis, Vector3[] va, int na, Vector3[] vb, int nb)
		{
			float a0, a1, b0, b1;
			Project(axis, va, na, out a0, out a1);
			Project(axis, vb, nb, out b0, out b1);
			return a1 - b0 <= Eps || b1 - a0 <= Eps;
		}

		// ---- sweeps ----

		/// <summary>Moving shape a (by dir*t, dir unit) against b: first contact within maxT. Shapes that
		/// already overlap at the start are not hit (nor, for meshes, the triangles a already overlaps).</summary>
		public static bool Sweep(in PhysShape moving, Vector3 dir, float maxT, in PhysShape b, out float t, out Vector3 point, out Vector3 normal)
		{
			t = 0f;
			point = normal = new Vector3(0f, 0f, 0f);
			PhysShape a = moving.AsConvex();
			float tEnter, tExit;
			if (!a.bounds.Sweep(dir, b.bounds, maxT, out tEnter, out tExit))
			{
				return false;
			}
			if (b.kind != PhysShapeKind.Mesh)
			{
				return SweepConvex(a, dir, maxT, b, false, default(Vector3), default(Vector3), default(Vector3), out t, out point, out normal);
			}
			// Mesh: the triangles the swept box passes, each on its own.
			var tris = new List<int>();
			PhysAabb localBox = b.pose.ToLocalBounds(a.bounds);
			Vector3 localDir = b.pose.DirToLocal(dir);
			b.mesh.CollectTrianglesSwept(localBox, localDir, Math.Min(maxT, tExit), tris);
			bool any = false;
			float best = maxT;
			for (int i = 0; i < tris.Count; i++)
			{
				Vector3 v0, v1, v2;
				b.mesh.WorldTriangle(b.pose, tris[i], out v0, out v1, out v2);
				float tt;
				Vector3 pp, nn;
				if (SweepConvex(a, dir, best, b, true, v0, v1, v2, out tt, out pp, out nn) && (!any || tt < best))
				{
					any = true;
					best = tt;
					t = tt;
					point = pp;
					normal = nn;
				}
			}
			return any;
		}

		private static bool SweepConvex(in PhysShape a, Vector3 dir, float maxT, in PhysShape b, bool tri, Vector3 v0, Vector3 v1, Vector3 v2,
			out float t, out Vector3 point, out Vector3 normal)
		{
			t = 0f;
			point = normal = new Vector3(0f, 0f, 0f);
			if (a.kind == PhysShapeKind.Box && (tri || b.kind == PhysShapeKind.Box))
			{
				// Polytopes: exact separating-axis sweep.
				FillBox(a, vertsA, axesA);
				bool hit;
				if (tri)
				{
					if (FillTriangle(v0, v1, v2, vertsB, axesB) < 0)
					{
						return false;
					}
					hit = SatSweep(vertsA, 8, axesA, 3, axesA, 3, vertsB, 3, axesB, 1, edgeScratch, 3, dir, maxT, out t, out normal);
				}
				else
				{
					FillBox(b, vertsB, axesB);
					hit = SatSweep(vertsA, 8, axesA, 3, axesA, 3, vertsB, 8, axesB, 3, axesB, 3, dir, maxT, out t, out normal);
				}
				if (!hit)
				{
					return false;
				}
				Vector3 c = a.center + dir * t;
				point = tri ? ClosestOnTriangle(v0, v1, v2, c) : ClosestOnBox(b, c);
				return true;
			}
			// Round shapes: step along the path (never further than the mover's half thickness), then bisect.
			if (tri ? OverlapTriangle(a, v0, v1, v2) : OverlapConvex(a, b))
			{
				return false;
			}
			PhysAabb target = b.bounds;
			if (tri)
			{
				target = PhysAabb.Empty;
				target.Add(v0);
				target.Add(v1);
				target.Add(v2);
			}
			float tEnter, tExit;
			if (!a.bounds.Sweep(dir, target, maxT, out tEnter, out tExit))
			{
				return false;
			}
			float step = Math.Max(0.005f, a.MinExtent * 0.5f);
			if ((tExit - tEnter) / step > 2000f)
			{
				step = (tExit - tEnter) / 2000f;
			}
			float prev = tEnter;
			float cur = tEnter;
			bool found = false;
			while (true)
			{
				PhysShape moved = a.Translated(dir * cur);
				if (tri ? OverlapTriangle(moved, v0, v1, v2) : OverlapConvex(moved, b))
				{
					found = true;
					break;
				}
				if (cur >= tExit)
				{
					break;
				}
				prev = cur;
				cur = Math.Min(tExit, cur + step);
			}
			if (!found)
			{
				return false;
			}
			float lo = prev, hi = cur;
			for (int i = 0; i < 20 && hi - lo > 1e-6f; i++)
			{
				float mid = (lo + hi) * 0.5f;
				PhysShape moved = a.Translated(dir * mid);
				if (tri ? OverlapTriangle(moved, v0, v1, v2) : OverlapConvex(moved, b))
				{
					hi = mid;
				}
				else
				{
					lo = mid;
				}
			}
			t = lo;
			Vector3 center = a.center + dir * t;
			point = tri ? ClosestOnTriangle(v0, v1, v2, center) : ClosestOnShape(b, center);
			normal = Norm(center - point);
			if (Len2(normal) == 0f)
			{
				normal = -dir;
			}
			return true;
		}

		/// <summary>Separating axis sweep: polytope A moving by dir*t against still polytope B.</summary>
		private static bool SatSweep(Vector3[] va, int na, Vector3[] fa, int nfa, Vector3[] ea, int nea,
			Vector3[] vb, int nb, Vector3[] fb, int nfb, Vector3[] eb, int neb, Vector3 dir, float maxT, out float t, out Vector3 normal)
		{
			float tEnter = float.NegativeInfinity, tExit = float.PositiveInfinity;
			Vector3 nEnter = -dir;
			t = 0f;
			normal = nEnter;
			int total = nfa + nfb + nea * neb;
			for (int k = 0; k < total; k++)
			{
				Vector3 axis;
				if (k < nfa) axis = fa[k];
				else if (k < nfa + nfb) axis = fb[k - nfa];
				else
				{
					int e = k - nfa - nfb;
					axis = Norm(Cross(ea[e / neb], eb[e % neb]));
					if (Len2(axis) == 0f) continue;
				}
				float a0, a1, b0, b1;
				Project(axis, va, na, out a0, out a1);
				Project(axis, vb, nb, out b0, out b1);
				// Overlapping on this axis while lo < s*t < hi.
				float lo = b0 + Eps - a1, hi = b1 - Eps - a0;
				if (lo >= hi) return false;
				float s = Dot(dir, axis);
				if (Math.Abs(s) < 1e-9f)
				{
					if (lo < 0f && hi > 0f) continue;
					return false;
				}
				float t0 = lo / s, t1 = hi / s;
				if (t0 > t1)
				{
					float sw = t0; t0 = t1; t1 = sw;
				}
				if (t0 > tEnter)
				{
					tEnter = t0;
					nEnter = s > 0f ? -axis : axis;
				}
				if (t1 < tExit) tExit = t1;
				if (tEnter >= tExit) return false;
			}
			// Already overlapping at the start, or only in the past: no hit.
			if (tEnter < 0f || tEnter > maxT)
			{
				return false;
			}
			t = tEnter;
			normal = nEnter;
			return true;
		}
	}
}
