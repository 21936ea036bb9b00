using UnityEngine;

namespace CraftingDead
{
    /// <summary>
    /// A whole cube. Each face is one quad turned by the block's direction info and textured
    /// through FaceUVs; the chunk (CBlock) decides which faces are hidden and calls only the
    /// others. Corners go bottom left, top left, top right, bottom right as seen from outside,
    /// the order FaceUVs hands out the UVs in.
    /// </summary>
    public abstract class CFullBlockData : CBlockDataBase
    {
        public override void FaceDataUp(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders, float light)
        {
            AddFace(EDirection.Up, pos + CUtility.Rotate(-0.5f, +0.5f, +0.5f, ref pDirections), pos + CUtility.Rotate(+0.5f, +0.5f, +0.5f, ref pDirections),
                pos + CUtility.Rotate(+0.5f, +0.5f, -0.5f, ref pDirections), pos + CUtility.Rotate(-0.5f, +0.5f, -0.5f, ref pDirections),
                pMeshData, pGenerateColliders, light);
        }

        public override void FaceDataDown(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders, float light)
        {
            AddFace(EDirection.Down, pos + CUtility.Rotate(-0.5f, -0.5f, -0.5f, ref pDirections), pos + CUtility.Rotate(+0.5f, -0.5f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(+0.5f, -0.5f, +0.5f, ref pDirections), pos + CUtility.Rotate(-0.5f, -0.5f, +0.5f, ref pDirections),
                pMeshData, pGenerateColliders, light);
        }

        /// <summary>
        /// The north face (z = -0.5) is the block's front.
        /// </summary>
        public override void FaceDataNorth(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders, float light)
        {
            AddFace(EDirection.Front, pos + CUtility.Rotate(-0.5f, -0.5f, -0.5f, ref pDirections), pos + CUtility.Rotate(-0.5f, +0.5f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(+0.5f, +0.5f, -0.5f, ref pDirections), pos + CUtility.Rotate(+0.5f, -0.5f, -0.5f, ref pDirections),
                pMeshData, pGenerateColliders, light);
        }

        public override void FaceDataSouth(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders, float light)
        {
            AddFace(EDirection.Back, pos + CUtility.Rotate(+0.5f, -0.5f, +0.5f, ref pDirections), pos + CUtility.Rotate(+0.5f, +0.5f, +0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, +0.5f, +0.5f, ref pDirections), pos + CUtility.Rotate(-0.5f, -0.5f, +0.5f, ref pDirections),
                pMeshData, pGenerateColliders, light);
        }

        public override void FaceDataEast(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders, float light)
        {
            AddFace(EDirection.Right, pos + CUtility.Rotate(+0.5f, -0.5f, -0.5f, ref pDirections), pos + CUtility.Rotate(+0.5f, +0.5f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(+0.5f, +0.5f, +0.5f, ref pDirections), pos + CUtility.Rotate(+0.5f, -0.5f, +0.5f, ref pDirections),
                pMeshData, pGenerateColliders, light);
        }

        public override void FaceDataWest(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders, float light)
        {
            AddFace(EDirection.Left, pos + CUtility.Rotate(-0.5f, -0.5f, +0.5f, ref pDirections), pos + CUtility.Rotate(-0.5f, +0.5f, +0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, +0.5f, -0.5f, ref pDirections), pos + CUtility.Rotate(-0.5f, -0.5f, -0.5f, ref pDirections),
                pMeshData, pGenerateColliders, light);
        }

        /// <summary>
        /// Blocks with alpha go to the transparent stream; the face is also a collider face when
        /// pGenerateColliders is set.
        /// </summary>
        private void AddFace(EDirection pDirection, Vector3 pVertex1, Vector3 pVertex2, Vector3 pVertex3, Vector3 pVertex4, CMeshData pMeshData, bool pGenerateColliders, float pLight)
        {
            Vector2 uv1;
            Vector2 uv2;
            Vector2 uv3;
            Vector2 uv4;
            FaceUVs(pDirection, out uv1, out uv2, out uv3, out uv4);
            pMeshData.AddFace(pVertex1, pVertex2, pVertex3, pVertex4, pGenerateColliders, containsAlpha, uv1, uv2, uv3, uv4, pLight);
        }
    }
}
