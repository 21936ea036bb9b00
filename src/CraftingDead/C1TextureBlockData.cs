/*
 * Block type that shows one atlas cell on every face. The cell's four UV corners are computed once
 * in the constructor, and FaceUVs hands them out with no further arithmetic. TexturePosition still
 * answers with texPos but logs a warning on every call, marking it as the slower path.
 */
using UnityEngine;

namespace CraftingDead
{
    public sealed class C1TextureBlockData : CFullBlockData
    {
        private CPosition2 texPos;
        private CPosition2 spritePos;
        /// <summary>
        /// The cell's four UV corners in the order FaceUVs returns them: origin, (x, y+s), (x+s,
        /// y+s), (x+s, y), with s = 1/16.
        /// </summary>
        private Vector2[] cachedTexPos;

        public C1TextureBlockData(CPosition2 pTexPos, CPosition2 pSpritePos, SBlockInfo pBlockInfo) : base ()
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
            range = pBlockInfo.range;;

            //  Cachovani hodnot
            Vector2 origin = pTexPos.ToVector2() * 1.0f / 16.0f;
            cachedTexPos = new Vector2[4];
            cachedTexPos[0] = origin;
            cachedTexPos[1] = new Vector2() { x = origin.x, y = origin.y + 1.0f / 16.0f };
            cachedTexPos[2] = new Vector2() { x = origin.x + 1.0f / 16.0f, y = origin.y + 1.0f / 16.0f };
            cachedTexPos[3] = new Vector2() { x = origin.x + 1.0f / 16.0f, y = origin.y };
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

        protected override CPosition2 TexturePosition(EDirection pDirection)
        {
            Debug.LogWarning("Using non-optimized TexturePosition()");
            return texPos;
        }

        /// <summary>
        /// pDirection is ignored; every face receives the same four cached corners.
        /// </summary>
        public override void FaceUVs(EDirection pDirection, out Vector2 pUV1, out Vector2 pUV2, out Vector2 pUV3, out Vector2 pUV4)
        {
            pUV1 = cachedTexPos[0];
            pUV2 = cachedTexPos[1];
            pUV3 = cachedTexPos[2];
            pUV4 = cachedTexPos[3];
        }
    }
}
