/*
 * Block type with one atlas cell for the front face and another for all remaining faces.
 * TexturePosition chooses between them by direction, and texRect represents the block by the front
 * cell.
 */
using UnityEngine;

namespace CraftingDead
{
    public sealed class C2TexturesBlockData : CFullBlockData
    {
        private CPosition2 frontTex;
        private CPosition2 otherTex;
        private CPosition2 spritePos;

        public C2TexturesBlockData(CPosition2 pFrontTex, CPosition2 pOtherTex, CPosition2 pSpritePos, SBlockInfo pBlockInfo) : base ()
        {
            frontTex = pFrontTex;
            otherTex = pOtherTex;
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
            // Only EDirection.Front gets frontTex; Up, Down, Back, Left, Right and any other value
            // fall through to otherTex.
            if (pDirection == EDirection.Front)
                return frontTex;
            return otherTex;
        }
    }
}
