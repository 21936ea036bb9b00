// Stand-in for UnityEngine.Mesh (Unity engine): keeps the geometry it is given and draws nothing.
// Array getters return copies, as Unity's do; setters store copies. The stored arrays are never
// changed in place, so a copy of a Mesh (see CopyFrom) may share them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		private Vector3[] vertexArray = Array.Empty<Vector3>();
		private Vector3[] normalArray = Array.Empty<Vector3>();
		private Color[] colorArray = Array.Empty<Color>();
		// UV channels 0..7 (uv, uv2, ...); null means empty.
		private Vector2[][] uvChannels = new Vector2[8][];
		// Triangle indices of each submesh.
		private int[][] subMeshes = { Array.Empty<int>() };
		private Bounds meshBounds;

		// Set when MeshFilter.mesh made this mesh as its own copy (not copied by Instantiate).
		internal MeshFilter instanceOwner;

		/// <summary>Grows on every change of vertices or triangles (PHYSICS can cache by it).</summary>
		internal int version;

		public Mesh()
		{
		}

		public Vector3[] vertices
		{
			get { return (Vector3[])vertexArray.Clone(); }
			set { vertexArray = Copy(value); version++; }
		}

		public Vector3[] normals
		{
			get { return (Vector3[])normalArray.Clone(); }
			set { normalArray = Copy(value); }
		}

		public Color[] colors
		{
			get { return (Color[])colorArray.Clone(); }
			set { colorArray = Copy(value); }
		}

		public Vector2[] uv
		{
			get { return GetChannel(0); }
			set { uvChannels[0] = Copy(value); }
		}

		public Vector2[] uv2
		{
			get { return GetChannel(1); }
			set { uvChannels[1] = Copy(value); }
		}

		/// <summary>All submeshes' triangle indices one after another, as Unity returns them.</summary>
		public int[] triangles
		{
			get { return AllTriangles(); }
			set
			{
				subMeshes = new[] { Copy(value) };
				version++;
			}
		}

		public int vertexCount
		{
			get { return vertexArray.Length; }
		}

		public int subMeshCount
		{
			get { return subMeshes.Length; }
			set
			{
				int count = Math.Max(1, value);
				var resized = new int[count][];
				for (int i = 0; i < count; i++)
				{
					resized[i] = i < subMeshes.Length ? subMeshes[i] : Array.Empty<int>();
				}
				subMeshes = resized;
				version++;
			}
		}

		public Bounds bounds
		{
			get { return meshBounds; }
			set { meshBounds = value; }
		}

		public void Clear()
		{
			vertexArray = Array.Empty<Vector3>();
			normalArray = Array.Empty<Vector3>();
			colorArray = Array.Empty<Color>();
			uvChannels = new Vector2[8][];
			subMeshes = new[] { Array.Empty<int>() };
			meshBounds = default(Bounds);
			version++;
		}

		public void SetVertices(List<Vector3> inVertices)
		{
			vertexArray = inVertices == null ? Array.Empty<Vector3>() : inVertices.ToArray();
			version++;
		}

		public void SetUVs(int channel, List<Vector2> uvs)
		{
			if (channel < 0 || channel >= uvChannels.Length)
			{
				throw new ArgumentOutOfRangeException(nameof(channel));
			}
			uvChannels[channel] = uvs == null ? null : uvs.ToArray();
		}

		public void SetTriangles(List<int> inTriangles, int submesh)
		{
			SetTriangles(inTriangles == null ? null : inTriangles.ToArray(), submesh);
		}

		public void SetTriangles(int[] inTriangles, int submesh)
		{
			if (submesh < 0)
			{
				throw new ArgumentOutOfRangeException(nameof(submesh));
			}
			if (submesh >= subMeshes.Length)
			{
				subMeshCount = submesh + 1;
			}
			subMeshes[submesh] = inTriangles == null ? Array.Empty<int>() : (int[])inTriangles.Clone();
			version++;
		}

		/// <summary>Averages the face normals around each vertex.</summary>
		public void RecalculateNormals()
		{
			var v = vertexArray;
			var n = new Vector3[v.Length];
			var tris = AllTriangles();
			for (int i = 0; i + 2 < tris.Length; i += 3)
			{
				int a = tris[i], b = tris[i + 1], c = tris[i + 2];
				if (a >= v.Length || b >= v.Length || c >= v.Length)
				{
					continue;
				}
				float ux = v[b].x - v[a].x, uy = v[b].y - v[a].y, uz = v[b].z - v[a].z;
				float wx = v[c].x - v[a].x, wy = v[c].y - v[a].y, wz = v[c].z - v[a].z;
				float nx = uy * wz - uz * wy, ny = uz * wx - ux * wz, nz = ux * wy - uy * wx;
				AddTo(n, a, nx, ny, nz);
				AddTo(n, b, nx, ny, nz);
				AddTo(n, c, nx, ny, nz);
			}
			for (int i = 0; i < n.Length; i++)
			{
				float len = (float)Math.Sqrt(n[i].x * n[i].x + n[i].y * n[i].y + n[i].z * n[i].z);
				if (len > 1e-12f)
				{
					n[i].x /= len;
					n[i].y /= len;
					n[i].z /= len;
				}
			}
			normalArray = n;
		}

		/// <summary>Sets bounds to the box around the vertices.</summary>
		public void RecalculateBounds()
		{
			var v = vertexArray;
			if (v.Length == 0)
			{
				meshBounds = default(Bounds);
				return;
			}
			float minX = v[0].x, minY = v[0].y, minZ = v[0].z;
			float maxX = minX, maxY = minY, maxZ = minZ;
			for (int i = 1; i < v.Length; i++)
			{
				minX = Math.Min(minX, v[i].x); maxX = Math.Max(maxX, v[i].x);
				minY = Math.Min(minY, v[i].y); maxY = Math.Max(maxY, v[i].y);
				minZ = Math.Min(minZ, v[i].z); maxZ = Math.Max(maxZ, v[i].z);
			}
			meshBounds = new Bounds(
				new Vector3((minX + maxX) * 0.5f, (minY + maxY) * 0.5f, (minZ + maxZ) * 0.5f),
				new Vector3(maxX - minX, maxY - minY, maxZ - minZ));
		}

		/// <summary>A rendering hint in Unity; nothing here.</summary>
		public void MarkDynamic()
		{
		}

		/// <summary>The stored vertices without a copy, for the engine's own readers (do not change them).</summary>
		internal Vector3[] SharedVertices
		{
			get { return vertexArray; }
		}

		/// <summary>All triangle indices (a fresh array when there are several submeshes; do not change it).</summary>
		internal int[] SharedTriangles
		{
			get { return subMeshes.Length == 1 ? subMeshes[0] : AllTriangles(); }
		}

		/// <summary>Makes this mesh hold the same geometry as pSource (the arrays are shared, never changed in place).</summary>
		internal void CopyFrom(Mesh pSource)
		{
			vertexArray = pSource.vertexArray;
			normalArray = pSource.normalArray;
			colorArray = pSource.colorArray;
			uvChannels = (Vector2[][])pSource.uvChannels.Clone();
			subMeshes = (int[][])pSource.subMeshes.Clone();
			meshBounds = pSource.meshBounds;
			version++;
		}

		private Vector2[] GetChannel(int channel)
		{
			var data = uvChannels[channel];
			return data == null ? Array.Empty<Vector2>() : (Vector2[])data.Clone();
		}

		private int[] AllTriangles()
		{
			if (subMeshes.Length == 1)
			{
				return (int[])subMeshes[0].Clone();
			}
			int total = 0;
			foreach (var s in subMeshes)
			{
				total += s.Length;
			}
			var all = new int[total];
			int at = 0;
			foreach (var s in subMeshes)
			{
				Array.Copy(s, 0, all, at, s.Length);
				at += s.Length;
			}
			return all;
		}

		private static T[] Copy<T>(T[] source)
		{
			return source == null || source.Length == 0 ? Array.Empty<T>() : (T[])source.Clone();
		}

		private static void AddTo(Vector3[] n, int i, float x, float y, float z)
		{
			n[i].x += x;
			n[i].y += y;
			n[i].z += z;
		}
	}
}
