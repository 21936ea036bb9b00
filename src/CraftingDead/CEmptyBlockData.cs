/*
 * Block data for empty space: it marks the block as having empty spaces and answers every texture
 * query with a fixed rect or the zero cell.
 */
using UnityEngine;

namespace CraftingDead
{
    public sealed class CEmptyBlockData : CBlockDataBase
    {
        /// <summary>
        /// One static rect shared by all instances, returned for both texRect and spriteRect.
        /// </summary>
        private static Rect EmptyRect = new Rect(0.0f, 0.0f, 0.1f, 0.1f);

        public CEmptyBlockData() : base()
        {
            hasEmptySpaces = true;
        }

        protected override Rect texRect
        { 
            get 
            { 
                return EmptyRect;
            } 
        }

        protected override Rect spriteRect
        {
            get
            {
                return EmptyRect;
            }
        }

        protected override CPosition2 TexturePosition(EDirection pDirection)
        {
            return CPosition2.zero;
        }
    }
}
