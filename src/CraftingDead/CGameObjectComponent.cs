using System.Collections.Generic;
using UnityEngine;

namespace CraftingDead
{
    /// <summary>
    /// Model of a block drawn from a prefab: the meshes of the prefab's MeshFilters (its own and
    /// its children's), which CBlock copies into the chunk mesh and CInHandChunk shows in the hand.
    /// </summary>
    public class CGameObjectComponent : MonoBehaviour
    {
        /// <summary>
        /// Found on first use, because Awake does not run on prefab assets loaded from Resources.
        /// </summary>
        private MeshFilter[] meshFilters;

        /// <summary>
        /// Meshes the prefab had before GetMesh made instances, so UV offsets always start from
        /// the model's own UVs.
        /// </summary>
        private Mesh[] originalMeshes;

        private MeshFilter[] MeshFilters
        {
            get
            {
                if (meshFilters == null)
                {
                    List<MeshFilter> found = new List<MeshFilter>();
                    AddMeshFilters(transform, found);
                    meshFilters = found.ToArray();
                    originalMeshes = new Mesh[meshFilters.Length];
                    for (int i = 0; i < meshFilters.Length; i++)
                    {
                        originalMeshes[i] = meshFilters[i].sharedMesh;
                    }
                }
                return meshFilters;
            }
        }

        /// <summary>
        /// MeshFilters of pTransform and all its descendants, depth first, the parent first.
        /// </summary>
        private static void AddMeshFilters(Transform pTransform, List<MeshFilter> pFound)
        {
            MeshFilter meshFilter = pTransform.GetComponent<MeshFilter>();
            if (meshFilter != null)
            {
                pFound.Add(meshFilter);
            }
            for (int i = 0; i < pTransform.childCount; i++)
            {
                AddMeshFilters(pTransform.GetChild(i), pFound);
            }
        }

        public int NumOfMeshes
        {
            get { return MeshFilters.Length; }
        }

        /// <summary>
        /// The model's mesh, shared with every other user of the prefab; it must not be changed.
        /// </summary>
        public Mesh GetSharedMesh(int pIndex)
        {
            return MeshFilters[pIndex].sharedMesh;
        }

        /// <summary>
        /// This object's own copy of the mesh, which may be changed.
        /// </summary>
        public Mesh GetMesh(int pIndex)
        {
            return MeshFilters[pIndex].mesh;
        }

        /// <summary>
        /// Position of the mesh relative to the model's origin.
        /// </summary>
        public Vector3 GetPosOffset(int pIndex)
        {
            return MeshFilters[pIndex].transform.position - transform.position;
        }

        /// <summary>
        /// Moves the UVs of the mesh by pOffset (in atlas UV units) from the model's own UVs, so
        /// the same model shows another cell of the atlas.
        /// </summary>
        public void SetMeshUV(int pIndex, Vector2 pOffset)
        {
            Mesh mesh = GetMesh(pIndex);
            Vector2[] uv = originalMeshes[pIndex] != null ? originalMeshes[pIndex].uv : mesh.uv;
            for (int i = 0; i < uv.Length; i++)
            {
                uv[i] += pOffset;
            }
            mesh.uv = uv;
        }
    }
}
