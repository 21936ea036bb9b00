/*
 * Block type with a separate atlas cell for each of its six faces, chosen by TexturePosition, plus
 * a sprite cell for the icon. texRect represents the block by its front cell.
 */
using UnityEngine;

namespace CraftingDead
{
    public sealed class C6TexturesBlockData : CFullBlockData
    {
        private CPosition2 upTex;
        private CPosition2 downTex;
        private CPosition2 frontTex;
        private CPosition2 backTex;
        private CPosition2 rightTex;
        private CPosition2 leftTex;

        private CPosition2 spritePos;

        /// <summary>
        /// Arguments run up, down, front, back, left, right, then sprite; left comes before right
        /// here although the fields are declared the other way round, so callers must follow the
        /// parameter list.
        /// </summary>
        public C6TexturesBlockData(CPosition2 pUpTex, CPosition2 pDownText, CPosition2 pFrontTex, CPosition2 pBackTex, CPosition2 pLeftText, CPosition2 pRightTex, CPosition2 pSpriteTex, SBlockInfo pBlockInfo) : base ()
        {
            upTex = pUpTex;
            downTex = pDownText;
            frontTex = pFrontTex;
            backTex = pBackTex;
            leftTex = pLeftText;
            rightTex = pRightTex;
            spritePos = pSpriteTex;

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
                // Cell indices divided by 16: sprite cell (1, 2) gives origin (0.0625, 0.125) and
                // side 0.0625.
                Vector2 origin = new Vector2((float)spritePos.x * 1.0f / 16.0f, (float)spritePos.y * 1.0f / 16.0f);
                return new Rect(origin, Vector2.one * 1.0f / 16.0f);
            }
        }


        protected override CPosition2 TexturePosition(EDirection pDirection)
        {
            // Each of the six directions has its own case; any other EDirection value yields
            // CPosition2.zero rather than a side cell.
            switch(pDirection)
            {
                case EDirection.Up:
                    return upTex;
                case EDirection.Down:
                    return downTex;
                case EDirection.Front:
                    return frontTex;
                case EDirection.Back:
                    return backTex;
                case EDirection.Left:
                    return leftTex;
                case EDirection.Right:
                    return rightTex;
            }
            return CPosition2.zero;
        }
    }
}
