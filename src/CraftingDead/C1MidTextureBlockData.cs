using UnityEngine;

namespace CraftingDead
{
    /// <summary>
    /// A single sheet with one texture (ladder, carpet): one quad parallel to the block's front,
    /// drawn from the front and from the back. Offset 0 puts it through the middle of the cell,
    /// 0.49 almost against the back side, where the clicked surface is. The block's direction
    /// info turns it, so placed facing Down the sheet lies on the floor.
    /// </summary>
    public sealed class C1MidTextureBlockData : CBlockDataBase
    {
        private CPosition2 texPos;
        private CPosition2 spritePos;
        /// <summary>
        /// z of the sheet, relative to the cell centre.
        /// </summary>
        private float offset;

        public C1MidTextureBlockData(CPosition2 pTexPos, CPosition2 pSpritePos, SBlockInfo pBlockInfo, float pOffset) : base ()
        {
            texPos = pTexPos;
            spritePos = pSpritePos;
            offset = pOffset;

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
        /// Both sides sample the one cell.
        /// </summary>
        protected override CPosition2 TexturePosition(EDirection pDirection)
        {
            return texPos;
        }

        /// <summary>
        /// The side of the sheet that faces the block's front.
        /// </summary>
        public override void FaceDataNorth(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders, float light)
        {
            Vector2 uv1;
            Vector2 uv2;
            Vector2 uv3;
            Vector2 uv4;
            FaceUVs(EDirection.Front, out uv1, out uv2, out uv3, out uv4);
            pMeshData.AddFace(pos + CUtility.Rotate(-0.5f, -0.5f, offset, ref pDirections), pos + CUtility.Rotate(-0.5f, +0.5f, offset, ref pDirections),
                pos + CUtility.Rotate(+0.5f, +0.5f, offset, ref pDirections), pos + CUtility.Rotate(+0.5f, -0.5f, offset, ref pDirections),
                pGenerateColliders, containsAlpha, uv1, uv2, uv3, uv4, light);
        }

        /// <summary>
        /// The same sheet seen from the back.
        /// </summary>
        public override void FaceDataSouth(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders, float light)
        {
            Vector2 uv1;
            Vector2 uv2;
            Vector2 uv3;
            Vector2 uv4;
            FaceUVs(EDirection.Back, out uv1, out uv2, out uv3, out uv4);
            pMeshData.AddFace(pos + CUtility.Rotate(+0.5f, -0.5f, offset, ref pDirections), pos + CUtility.Rotate(+0.5f, +0.5f, offset, ref pDirections),
                pos + CUtility.Rotate(-0.5f, +0.5f, offset, ref pDirections), pos + CUtility.Rotate(-0.5f, -0.5f, offset, ref pDirections),
                pGenerateColliders, containsAlpha, uv1, uv2, uv3, uv4, light);
        }
    }
}
