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
		// UV channels 0..7 (uv, uv2, ...); null means empty.
		private Vector2[][] uvChannels = new Vector2[8][];
		// Triangle indices of each submesh.
		private int[][] subMeshes = { Array.Empty<int>() };

		// Set when MeshFilter.mesh made this mesh as its own copy (not copied by Instantiate).
		internal MeshFilter instanceOwner;

		/// <summary>Grows on every change of vertices or triangles (PHYSICS can cache by it).</summary>
		internal int version;

		public Vector3[] vertices
		{
			get { return (Vector3[])vertexArray.Clone(); }
			set { vertexArray = Copy(value); version++; }
		}

		public Vector2[] uv
		{
			get { return GetChannel(0); }
			set { uvChannels[0] = Copy(value); }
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

		public void Clear()
		{
			vertexArray = Array.Empty<Vector3>();
			uvChannels = new Vector2[8][];
			subMeshes = new[] { Array.Empty<int>() };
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

		/// <summary>Nothing reads normals here.</summary>
		public void RecalculateNormals()
		{
		}

		/// <summary>Nothing reads bounds here.</summary>
		public void RecalculateBounds()
		{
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
			uvChannels = (Vector2[][])pSource.uvChannels.Clone();
			subMeshes = (int[][])pSource.subMeshes.Clone();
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
	}
}
