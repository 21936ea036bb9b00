/*
 * Block type using four atlas cells: top, bottom, front, and one shared by the remaining sides.
 * TexturePosition maps each direction to its cell, and texRect represents the block by its front
 * cell. The usual block properties are copied from SBlockInfo.
 */
using UnityEngine;

namespace CraftingDead
{
    public sealed class C4TexturesBlockData : CFullBlockData
    {
        private CPosition2 upTex;
        private CPosition2 downTex;
        private CPosition2 frontTex;
        private CPosition2 sideTex;
        private CPosition2 spritePos;

        public C4TexturesBlockData(CPosition2 pUpTex, CPosition2 pDownText, CPosition2 pFrontTex, CPosition2 pSideTex, CPosition2 pSpritePos, SBlockInfo pBlockInfo) : base ()
        {
            upTex = pUpTex;
            downTex = pDownText;
            frontTex = pFrontTex;
            sideTex = pSideTex;
            spritePos = pSpritePos;

            //  Doplnit vlastnosti podle info
            maxHealth = pBlockInfo.maxHealth;
            hasBoxCollider = pBlockInfo.hasBoxCollider;
            hasMeshCollider = pBlockInfo.hasMeshCollider;
            hasSameColliderGeometry = pBlockInfo.hasSameColliderGeometry;
            hasEmptySpaces = pBlockInfo.transparent;
            containsAlpha = pBlockInfo.containsAlpha;
            range = pBlockInfo.range;
        }

        protected override Rect texRect
        {
            get
            {
                // Front cell (4, 0) gives a Rect with origin (0.25, 0) and side 0.0625.
                Vector2 origin = new Vector2((float)frontTex.x * 1.0f / 16.0f, (float)frontTex.y * 1.0f / 16.0f);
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
            // Directions without a case, such as Back, Left and Right, fall through to sideTex.
            switch(pDirection)
            {
                case EDirection.Up:
                    return upTex;
                case EDirection.Down:
                    return downTex;
                case EDirection.Front:
                    return frontTex;
            }
            return sideTex;
        }
    }
}
