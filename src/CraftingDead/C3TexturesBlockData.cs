/*
 * Block type textured from three atlas cells: one for the top, one for the bottom and one shared
 * by all sides. The constructor precomputes the four UV corners of each cell into one twelve-entry
 * array. FaceUVs copies out the group for the requested direction, so no per-face arithmetic is
 * done. TexturePosition makes the same choice in cell positions but logs a warning on each call,
 * and texRect uses the side cell.
 */
using UnityEngine;

namespace CraftingDead
{
    public sealed class C3TexturesBlockData : CFullBlockData
    {
        private CPosition2 upTex;
        private CPosition2 sideTex;
        private CPosition2 downTex;
        private CPosition2 spritePos;

        //  Performance
        private Vector2[]  cachedTexPos;

        public C3TexturesBlockData(CPosition2 pUpTex, CPosition2 pSideTex, CPosition2 pDownTex, CPosition2 pSpritePos, SBlockInfo pBlockInfo) : base ()
        {
            upTex = pUpTex;
            sideTex = pSideTex;
            downTex = pDownTex;
            spritePos = pSpritePos;

            //  Doplnit vlastnosti podle info
            maxHealth = pBlockInfo.maxHealth;
            hasBoxCollider = pBlockInfo.hasBoxCollider;
            hasMeshCollider = pBlockInfo.hasMeshCollider;
            hasSameColliderGeometry = pBlockInfo.hasSameColliderGeometry;
            hasEmptySpaces = pBlockInfo.transparent;
            containsAlpha = pBlockInfo.containsAlpha;
            range = pBlockInfo.range;

            // Groups must be filled at the offsets FaceUVs reads; moving a group of four would
            // swap textures between faces.
            cachedTexPos = new Vector2[12];
            Vector2 tempOrigin;
            // Example: upTex (0, 15) gives origin (0, 0.9375), and the top-right corner reaches
            // (0.0625, 1).
            tempOrigin = pUpTex.ToVector2();
            tempOrigin *= 1.0f / 16.0f;
            cachedTexPos[0] = tempOrigin;
            cachedTexPos[1] = new Vector2() { x = tempOrigin.x, y = tempOrigin.y + 1.0f / 16.0f };
            cachedTexPos[2] = new Vector2() { x = tempOrigin.x + 1.0f / 16.0f, y = tempOrigin.y + 1.0f / 16.0f };
            cachedTexPos[3] = new Vector2() { x = tempOrigin.x + 1.0f / 16.0f, y = tempOrigin.y };

            tempOrigin = pSideTex.ToVector2();
            tempOrigin *= 1.0f / 16.0f;
            cachedTexPos[4] = tempOrigin;
            cachedTexPos[5] = new Vector2() { x = tempOrigin.x, y = tempOrigin.y + 1.0f / 16.0f };
            cachedTexPos[6] = new Vector2() { x = tempOrigin.x + 1.0f / 16.0f, y = tempOrigin.y + 1.0f / 16.0f };
            cachedTexPos[7] = new Vector2() { x = tempOrigin.x + 1.0f / 16.0f, y = tempOrigin.y };

            tempOrigin = pDownTex.ToVector2();
            tempOrigin *= 1.0f / 16.0f;
            cachedTexPos[8] = tempOrigin;
            cachedTexPos[9] = new Vector2() { x = tempOrigin.x, y = tempOrigin.y + 1.0f / 16.0f };
            cachedTexPos[10] = new Vector2() { x = tempOrigin.x + 1.0f / 16.0f, y = tempOrigin.y + 1.0f / 16.0f };
            cachedTexPos[11] = new Vector2() { x = tempOrigin.x + 1.0f / 16.0f, y = tempOrigin.y };
        }

        protected override Rect texRect
        {
            get
            {
                // The side cell, not the top or bottom cell, represents the block in texRect.
                Vector2 origin = new Vector2((float)sideTex.x * 1.0f / 16.0f, (float)sideTex.y * 1.0f / 16.0f);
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

        protected override CPosition2 TexturePosition(EDirection pDirection)
        {
            Debug.LogWarning("Using non-optimized TexturePosition()");
            // Up and Down have their own cells; any other direction returns sideTex.
            switch (pDirection)
            {
                case EDirection.Up:
                    return upTex;
                case EDirection.Down:
                    return downTex;
            }
            return sideTex;
        }

        public override void FaceUVs(EDirection pDirection, out Vector2 pUV1, out Vector2 pUV2, out Vector2 pUV3, out Vector2 pUV4)
        {
            // Each branch assigns all four out parameters from one group of the cache; default
            // covers every direction except Up and Down.
            switch (pDirection)
            {
                case EDirection.Up:
                    pUV1 = cachedTexPos[0];
                    pUV2 = cachedTexPos[1];
                    pUV3 = cachedTexPos[2];
                    pUV4 = cachedTexPos[3];
                    break;
                case EDirection.Down:
                    pUV1 = cachedTexPos[8];
                    pUV2 = cachedTexPos[9];
                    pUV3 = cachedTexPos[10];
                    pUV4 = cachedTexPos[11];
                    break;
                default:
                    pUV1 = cachedTexPos[4];
                    pUV2 = cachedTexPos[5];
                    pUV3 = cachedTexPos[6];
                    pUV4 = cachedTexPos[7];
                    break;
            }
        }

    }
}
