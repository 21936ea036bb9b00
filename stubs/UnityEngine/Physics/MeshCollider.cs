// Stand-in for UnityEngine.MeshCollider (Unity engine): a collider made of its sharedMesh's triangles
// (both faces hit). The triangles are "cooked" into a bounding-volume tree in local space, again
// whenever the mesh is reassigned or its vertices/triangles change.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MeshCollider : Collider
	{
		private Mesh m_sharedMesh;

		// Cooked copy of the mesh: the mesh and version it was cooked from, its arrays (never changed
		// in place by Mesh), local bounds of the triangles, and the tree (built on first use).
		private Mesh cookedMesh;
		private int cookedVersion = -1;
		internal Vector3[] cookVerts;
		internal int[] cookTris;
		internal Vector3 cookMin;
		internal Vector3 cookMax;
		internal bool cookHasTriangles;
		// Tree nodes: 6 floats of bounds each; nodeFirst/nodeCount: a leaf's triangle range in
		// treeTris (count > 0), or an inner node's first child (count == 0, children first, first + 1).
		private float[] nodeBounds;
		private int[] nodeFirst;
		private int[] nodeCount;
		private int[] treeTris;

		protected MeshCollider()
		{
		}

		public Mesh sharedMesh
		{
			get { return m_sharedMesh; }
			set
			{
				m_sharedMesh = value;
				cookedMesh = null;
				cookedVersion = -1;
				ShapeChanged();
			}
		}

		internal override bool ContentChanged()
		{
			Mesh mesh = m_sharedMesh;
			// This stub cooks again whenever the assigned mesh's version changes. Unity keeps a
			// MeshCollider's cooked data until sharedMesh is assigned again.
			return !ReferenceEquals(mesh, cookedMesh) || (!ReferenceEquals(mesh, null) && mesh.version != cookedVersion);
		}

		internal override bool BuildShape(in PhysPose pose, out PhysShape shape)
		{
			shape = default(PhysShape);
			if (pose.Degenerate || !Cook())
			{
				return false;
			}
			shape.kind = PhysShapeKind.Mesh;
			shape.mesh = this;
			shape.pose = pose;
			shape.center = pose.ToWorld((cookMin + cookMax) * 0.5f);
			shape.bounds = pose.BoundsOf((cookMin + cookMax) * 0.5f, (cookMax - cookMin) * 0.5f);
			return true;
		}

		/// <summary>Brings the cooked copy up to date with the mesh; false when there are no triangles.</summary>
		private bool Cook()
		{
			Mesh mesh = m_sharedMesh;
			if (mesh == null)
			{
				cookedMesh = null;
				cookHasTriangles = false;
				return false;
			}
			if (!ReferenceEquals(mesh, cookedMesh) || mesh.version != cookedVersion)
			{
				cookedMesh = mesh;
				cookedVersion = mesh.version;
				cookVerts = mesh.SharedVertices;
				int[] tris = mesh.SharedTriangles;
				// Triangles with an index outside the vertices are dropped.
				int valid = 0;
				var kept = new int[tris.Length - tris.Length % 3];
				var min = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
				var max = -min;
				for (int i = 0; i + 2 < tris.Length; i += 3)
				{
					int a = tris[i], b = tris[i + 1], c = tris[i + 2];
					if ((uint)a >= (uint)cookVerts.Length || (uint)b >= (uint)cookVerts.Length || (uint)c >= (uint)cookVerts.Length)
					{
						continue;
					}
					kept[valid++] = a;
					kept[valid++] = b;
					kept[valid++] = c;
					min = PhysGeom.Min(min, PhysGeom.Min(cookVerts[a], PhysGeom.Min(cookVerts[b], cookVerts[c])));
					max = PhysGeom.Max(max, PhysGeom.Max(cookVerts[a], PhysGeom.Max(cookVerts[b], cookVerts[c])));
				}
				if (valid != kept.Length)
				{
					Array.Resize(ref kept, valid);
				}
				cookTris = kept;
				cookMin = min;
				cookMax = max;
				cookHasTriangles = valid > 0;
				nodeBounds = null;
				nodeFirst = null;
				nodeCount = null;
				treeTris = null;
			}
			return cookHasTriangles;
		}

		// ---- tree ----

		private void BuildTree()
		{
			int n = cookTris.Length / 3;
			treeTris = new int[n];
			var cx = new float[n];
			var cy = new float[n];
			var cz = new float[n];
			for (int i = 0; i < n; i++)
			{
				treeTris[i] = i;
				Vector3 a = cookVerts[cookTris[i * 3]], b = cookVerts[cookTris[i * 3 + 1]], c = cookVerts[cookTris[i * 3 + 2]];
				cx[i] = a.x + b.x + c.x;
				cy[i] = a.y + b.y + c.y;
				cz[i] = a.z + b.z + c.z;
			}
			int maxNodes = Math.Max(1, 2 * n);
			nodeBounds = new float[maxNodes * 6];
			nodeFirst = new int[maxNodes];
			nodeCount = new int[maxNodes];
			int used = 1;
			var keys = new float[n];
			BuildNode(0, 0, n, ref used, cx, cy, cz, keys);
		}

		private void BuildNode(int node, int begin, int end, ref int used, float[] cx, float[] cy, float[] cz, float[] keys)
		{
			// Bounds of the node's triangles and of their centroids.
			float bx0 = float.PositiveInfinity, by0 = bx0, bz0 = bx0, bx1 = float.NegativeInfinity, by1 = bx1, bz1 = bx1;
			float qx0 = float.PositiveInfinity, qy0 = qx0, qz0 = qx0, qx1 = float.NegativeInfinity, qy1 = qx1, qz1 = qx1;
			for (int i = begin; i < end; i++)
			{
				int t = treeTris[i];
				for (int k = 0; k < 3; k++)
				{
					Vector3 v = cookVerts[cookTris[t * 3 + k]];
					if (v.x < bx0) bx0 = v.x;
					if (v.y < by0) by0 = v.y;
					if (v.z < bz0) bz0 = v.z;
					if (v.x > bx1) bx1 = v.x;
					if (v.y > by1) by1 = v.y;
					if (v.z > bz1) bz1 = v.z;
				}
				qx0 = Math.Min(qx0, cx[t]); qx1 = Math.Max(qx1, cx[t]);
				qy0 = Math.Min(qy0, cy[t]); qy1 = Math.Max(qy1, cy[t]);
				qz0 = Math.Min(qz0, cz[t]); qz1 = Math.Max(qz1, cz[t]);
			}
			int o = node * 6;
			nodeBounds[o] = bx0;
			nodeBounds[o + 1] = by0;
			nodeBounds[o + 2] = bz0;
			nodeBounds[o + 3] = bx1;
			nodeBounds[o + 4] = by1;
			nodeBounds[o + 5] = bz1;
			float ex = qx1 - qx0, ey = qy1 - qy0, ez = qz1 - qz0;
			if (end - begin <= 4 || (ex <= 0f && ey <= 0f && ez <= 0f))
			{
				nodeFirst[node] = begin;
				nodeCount[node] = end - begin;
				return;
			}
			// Split at the median centroid along the longest axis.
			float[] axis = ex >= ey && ex >= ez ? cx : ey >= ez ? cy : cz;
			for (int i = begin; i < end; i++)
			{
				keys[i] = axis[treeTris[i]];
			}
			Array.Sort(keys, treeTris, begin, end - begin);
			int mid = (begin + end) / 2;
			int left = used;
			used += 2;
			nodeFirst[node] = left;
			nodeCount[node] = 0;
			BuildNode(left, begin, mid, ref used, cx, cy, cz, keys);
			BuildNode(left + 1, mid, end, ref used, cx, cy, cz, keys);
		}

		private void EnsureTree()
		{
			if (nodeFirst == null)
			{
				BuildTree();
			}
		}

		/// <summary>Nearest triangle hit by the local ray o + d*t (both faces), t in [0, maxT].</summary>
		internal bool RaycastLocal(Vector3 o, Vector3 d, float maxT, out float tBest, out int triBest)
		{
			tBest = maxT;
			triBest = -1;
			if (!cookHasTriangles)
			{
				return false;
			}
			EnsureTree();
			var stack = new int[64];
			int sp = 0;
			stack[sp++] = 0;
			while (sp > 0)
			{
				int node = stack[--sp];
				float tn;
				if (!RayNode(node, o, d, tBest, out tn))
				{
					continue;
				}
				int count = nodeCount[node];
				if (count > 0)
				{
					int first = nodeFirst[node];
					for (int i = first; i < first + count; i++)
					{
						int t = treeTris[i];
						float th;
						if (RayTriangle(o, d, cookVerts[cookTris[t * 3]], cookVerts[cookTris[t * 3 + 1]], cookVerts[cookTris[t * 3 + 2]], out th)
							&& th <= tBest)
						{
							tBest = th;
							triBest = t;
						}
					}
				}
				else if (sp + 2 <= stack.Length)
				{
					stack[sp++] = nodeFirst[node] + 1;
					stack[sp++] = nodeFirst[node];
				}
			}
			return triBest >= 0;
		}

		private bool RayNode(int node, Vector3 o, Vector3 d, float maxT, out float tEnter)
		{
			int b = node * 6;
			PhysAabb box;
			box.min = new Vector3(nodeBounds[b], nodeBounds[b + 1], nodeBounds[b + 2]);
			box.max = new Vector3(nodeBounds[b + 3], nodeBounds[b + 4], nodeBounds[b + 5]);
			return box.Ray(o, d, maxT, out tEnter);
		}

		/// <summary>Möller–Trumbore, both faces.</summary>
		private static bool RayTriangle(Vector3 o, Vector3 d, Vector3 v0, Vector3 v1, Vector3 v2, out float t)
		{
			// Both faces count here. Unity's raycasts skip the back faces of mesh colliders unless
			// Physics.queriesHitBackfaces is set.
			t = 0f;
			Vector3 e1 = v1 - v0, e2 = v2 - v0;
			Vector3 p = PhysGeom.Cross(d, e2);
			float det = PhysGeom.Dot(e1, p);
			if (Math.Abs(det) < 1e-12f)
			{
				return false;
			}
			float inv = 1f / det;
			Vector3 s = o - v0;
			float u = PhysGeom.Dot(s, p) * inv;
			if (u < 0f || u > 1f)
			{
				return false;
			}
			Vector3 q = PhysGeom.Cross(s, e1);
			float v = PhysGeom.Dot(d, q) * inv;
			if (v < 0f || u + v > 1f)
			{
				return false;
			}
			t = PhysGeom.Dot(e2, q) * inv;
			return t >= 0f;
		}

		/// <summary>Adds the triangles whose local bounds touch the local box.</summary>
		internal void CollectTriangles(PhysAabb box, List<int> result)
		{
			if (!cookHasTriangles)
			{
				return;
			}
			EnsureTree();
			var stack = new int[64];
			int sp = 0;
			stack[sp++] = 0;
			while (sp > 0)
			{
				int node = stack[--sp];
				if (!NodeBox(node).Overlaps(box))
				{
					continue;
				}
				int count = nodeCount[node];
				if (count > 0)
				{
					int first = nodeFirst[node];
					for (int i = first; i < first + count; i++)
					{
						if (TriangleBox(treeTris[i]).Overlaps(box))
						{
							result.Add(treeTris[i]);
						}
					}
				}
				else if (sp + 2 <= stack.Length)
				{
					stack[sp++] = nodeFirst[node] + 1;
					stack[sp++] = nodeFirst[node];
				}
			}
		}

		/// <summary>Adds the triangles whose local bounds the local box meets while moving by dir*t, t in [0, maxT].</summary>
		internal void CollectTrianglesSwept(PhysAabb box, Vector3 dir, float maxT, List<int> result)
		{
			if (!cookHasTriangles)
			{
				return;
			}
			EnsureTree();
			var stack = new int[64];
			int sp = 0;
			stack[sp++] = 0;
			float t0, t1;
			while (sp > 0)
			{
				int node = stack[--sp];
				if (!box.Sweep(dir, NodeBox(node), maxT, out t0, out t1))
				{
					continue;
				}
				int count = nodeCount[node];
				if (count > 0)
				{
					int first = nodeFirst[node];
					for (int i = first; i < first + count; i++)
					{
						if (box.Sweep(dir, TriangleBox(treeTris[i]), maxT, out t0, out t1))
						{
							result.Add(treeTris[i]);
						}
					}
				}
				else if (sp + 2 <= stack.Length)
				{
					stack[sp++] = nodeFirst[node] + 1;
					stack[sp++] = nodeFirst[node];
				}
			}
		}

		private PhysAabb NodeBox(int node)
		{
			int b = node * 6;
			PhysAabb box;
			box.min = new Vector3(nodeBounds[b], nodeBounds[b + 1], nodeBounds[b + 2]);
			box.max = new Vector3(nodeBounds[b + 3], nodeBounds[b + 4], nodeBounds[b + 5]);
			return box;
		}

		private PhysAabb TriangleBox(int t)
		{
			Vector3 a = cookVerts[cookTris[t * 3]], b = cookVerts[cookTris[t * 3 + 1]], c = cookVerts[cookTris[t * 3 + 2]];
			PhysAabb box;
			box.min = PhysGeom.Min(a, PhysGeom.Min(b, c));
			box.max = PhysGeom.Max(a, PhysGeom.Max(b, c));
			return box;
		}

		/// <summary>Triangle t in world space.</summary>
		internal void WorldTriangle(in PhysPose pose, int t, out Vector3 a, out Vector3 b, out Vector3 c)
		{
			a = pose.ToWorld(cookVerts[cookTris[t * 3]]);
			b = pose.ToWorld(cookVerts[cookTris[t * 3 + 1]]);
			c = pose.ToWorld(cookVerts[cookTris[t * 3 + 2]]);
		}
	}
}
