using UnityEngine;

namespace CraftingDead
{
    /// <summary>
    /// A wedge (ramp) with one texture: the top is one sloped quad from the bottom front edge to
    /// the top back edge, the same slope as the stair's collider; the bottom and back are whole
    /// quads, the two sides triangles, and the front is only an edge. Faces are turned by the
    /// block's direction info.
    /// </summary>
    public sealed class C1ObliqueTextureBlockData : CBlockDataBase
    {
        private CPosition2 texPos;
        private CPosition2 spritePos;

        public C1ObliqueTextureBlockData(CPosition2 pTexPos, CPosition2 pSpritePos, SBlockInfo pBlockInfo) : base ()
        {
            texPos = pTexPos;
            spritePos = pSpritePos;

            //  Doplnit vlastnosti podle info
            maxHealth = pBlockInfo.maxHealth;
            hasBoxCollider = pBlockInfo.hasBoxCollider;
            hasMeshCollider = pBlockInfo.hasMeshCollider;
            hasSameColliderGeometry = pBlockInfo.hasSameColliderGeometry;
            hasEmptySpaces = pBlockInfo.transparent;
            containsAlpha = pBlockInfo.containsAlpha;
            rebuildable = pBlockInfo.rebuildable;
            range = pBlockInfo.range;
        }

        protected override Rect texRect
        {
            get
            {
                Vector2 origin = new Vector2((float)texPos.x * 1.0f / 16.0f, (float)texPos.y * 1.0f / 16.0f);
                return new Rect(origin, Vector2.one * 1.0f / 16.0f);
            }
        }

        protected override Rect spriteRect
        {
            get
            {
                Vector2 origin = new Vector2((float)spritePos.x * 1.0f / 16.0f, (float)spritePos.y * 1.0f / 16.0f);
                return new Rect(origin, Vector2.one * 1.0f / 16.0f);
            }
        }

        /// <summary>
        /// Every face samples the one cell.
        /// </summary>
        protected override CPosition2 TexturePosition(EDirection pDirection)
        {
            return texPos;
        }

        /// <summary>
        /// The slope, with the whole cell stretched over it.
        /// </summary>
        public override void FaceDataUp(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders, float light)
        {
            Vector2 uv1;
            Vector2 uv2;
            Vector2 uv3;
            Vector2 uv4;
            FaceUVs(EDirection.Up, out uv1, out uv2, out uv3, out uv4);
            pMeshData.AddFace(pos + CUtility.Rotate(-0.5f, -0.5f, -0.5f, ref pDirections), pos + CUtility.Rotate(-0.5f, +0.5f, +0.5f, ref pDirections),
                pos + CUtility.Rotate(+0.5f, +0.5f, +0.5f, ref pDirections), pos + CUtility.Rotate(+0.5f, -0.5f, -0.5f, ref pDirections),
                pGenerateColliders, containsAlpha, uv1, uv2, uv3, uv4, light);
        }

        public override void FaceDataDown(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders, float light)
        {
            Vector2 uv1;
            Vector2 uv2;
            Vector2 uv3;
            Vector2 uv4;
            FaceUVs(EDirection.Down, out uv1, out uv2, out uv3, out uv4);
            pMeshData.AddFace(pos + CUtility.Rotate(-0.5f, -0.5f, -0.5f, ref pDirections), pos + CUtility.Rotate(+0.5f, -0.5f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(+0.5f, -0.5f, +0.5f, ref pDirections), pos + CUtility.Rotate(-0.5f, -0.5f, +0.5f, ref pDirections),
                pGenerateColliders, containsAlpha, uv1, uv2, uv3, uv4, light);
        }

        /// <summary>
        /// The back is the wedge's full-height side.
        /// </summary>
        public override void FaceDataSouth(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders, float light)
        {
            Vector2 uv1;
            Vector2 uv2;
            Vector2 uv3;
            Vector2 uv4;
            FaceUVs(EDirection.Back, out uv1, out uv2, out uv3, out uv4);
            pMeshData.AddFace(pos + CUtility.Rotate(+0.5f, -0.5f, +0.5f, ref pDirections), pos + CUtility.Rotate(+0.5f, +0.5f, +0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, +0.5f, +0.5f, ref pDirections), pos + CUtility.Rotate(-0.5f, -0.5f, +0.5f, ref pDirections),
                pGenerateColliders, containsAlpha, uv1, uv2, uv3, uv4, light);
        }

        /// <summary>
        /// A right triangle: bottom back, bottom front, top back, textured with the matching
        /// triangle of the cell.
        /// </summary>
        public override void FaceDataEast(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders, float light)
        {
            Vector2 uv1;
            Vector2 uv2;
            Vector2 uv3;
            Vector2 uv4;
            FaceUVs(EDirection.Right, out uv1, out uv2, out uv3, out uv4);
            pMeshData.AddFace(pos + CUtility.Rotate(+0.5f, -0.5f, +0.5f, ref pDirections), pos + CUtility.Rotate(+0.5f, -0.5f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(+0.5f, +0.5f, +0.5f, ref pDirections), pGenerateColliders, containsAlpha);
            pMeshData.AddUVs(uv4, uv1, uv3, containsAlpha, light);
        }

        /// <summary>
        /// Mirrors the east triangle: top back, bottom front, bottom back.
        /// </summary>
        public override void FaceDataWest(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders, float light)
        {
            Vector2 uv1;
            Vector2 uv2;
            Vector2 uv3;
            Vector2 uv4;
            FaceUVs(EDirection.Left, out uv1, out uv2, out uv3, out uv4);
            pMeshData.AddFace(pos + CUtility.Rotate(-0.5f, +0.5f, +0.5f, ref pDirections), pos + CUtility.Rotate(-0.5f, -0.5f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, -0.5f, +0.5f, ref pDirections), pGenerateColliders, containsAlpha);
            pMeshData.AddUVs(uv2, uv4, uv1, containsAlpha, light);
        }
    }
}
