using UnityEngine;

namespace CraftingDead
{
    /// <summary>
    /// Two quads crossed along the cell's diagonals, like a plant, with one texture. Each quad is
    /// drawn from both sides, which makes the four diagonal faces; the six cube faces stay empty.
    /// Corners go bottom left, top left, top right, bottom right as seen from the face's side.
    /// </summary>
    public class C1DiagonalTexturesBlockData : CBlockDataBase
    {
        private CPosition2 texPos;
        private CPosition2 spritePos;

        public C1DiagonalTexturesBlockData(CPosition2 pTexPos, CPosition2 pSpritePos, SBlockInfo pBlockInfo) : base ()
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
        /// The side of the quad from back left to front right that faces front left.
        /// </summary>
        public override void FaceDataLeftFrontDiagonal(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders, float light)
        {
            AddFace(EDirection.LeftFrontDiag, pos + CUtility.Rotate(-0.5f, -0.5f, +0.5f, ref pDirections), pos + CUtility.Rotate(-0.5f, +0.5f, +0.5f, ref pDirections),
                pos + CUtility.Rotate(+0.5f, +0.5f, -0.5f, ref pDirections), pos + CUtility.Rotate(+0.5f, -0.5f, -0.5f, ref pDirections),
                pMeshData, pGenerateColliders, light);
        }

        /// <summary>
        /// The other side of the quad that FaceDataLeftFrontDiagonal draws.
        /// </summary>
        public override void FaceDataRightBackDiagonal(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders, float light)
        {
            AddFace(EDirection.RightBackDiag, pos + CUtility.Rotate(+0.5f, -0.5f, -0.5f, ref pDirections), pos + CUtility.Rotate(+0.5f, +0.5f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, +0.5f, +0.5f, ref pDirections), pos + CUtility.Rotate(-0.5f, -0.5f, +0.5f, ref pDirections),
                pMeshData, pGenerateColliders, light);
        }

        /// <summary>
        /// The side of the quad from front left to back right that faces back left.
        /// </summary>
        public override void FaceDataLeftBackDiagonal(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders, float light)
        {
            AddFace(EDirection.LeftBackDiag, pos + CUtility.Rotate(+0.5f, -0.5f, +0.5f, ref pDirections), pos + CUtility.Rotate(+0.5f, +0.5f, +0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, +0.5f, -0.5f, ref pDirections), pos + CUtility.Rotate(-0.5f, -0.5f, -0.5f, ref pDirections),
                pMeshData, pGenerateColliders, light);
        }

        /// <summary>
        /// The other side of the quad that FaceDataLeftBackDiagonal draws.
        /// </summary>
        public override void FaceDataRightFrontDiagonal(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders, float light)
        {
            AddFace(EDirection.RightFrontDiag, pos + CUtility.Rotate(-0.5f, -0.5f, -0.5f, ref pDirections), pos + CUtility.Rotate(-0.5f, +0.5f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(+0.5f, +0.5f, +0.5f, ref pDirections), pos + CUtility.Rotate(+0.5f, -0.5f, +0.5f, ref pDirections),
                pMeshData, pGenerateColliders, light);
        }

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
