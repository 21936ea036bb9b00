/*
 * Builds the mesh faces of a slab that fills either the lower or the upper half of a block cell
 * and uses one texture cell for every face. The constructor fixes the slab's bottom and top
 * heights from pLowerHalf and copies the block's properties from the info struct. Each FaceData
 * method turns its four corners about the cell centre with CUtility.Rotate and the direction info,
 * moves them to pos and adds them to the mesh data with their UVs. The top and bottom faces take
 * whole-cell UVs from FaceUVs. The four sides go through AddSide, which takes half-cell UVs from
 * FaceHalfVerticalUVs, using the same half as the slab.
 */
using UnityEngine;

namespace CraftingDead
{
    /// <summary>
    /// A half-high block (slab) with one texture: the lower half of the cell, or the upper half.
    /// The top and bottom are whole quads and the sides take the matching half of the cell, so
    /// the texture is not squeezed. Faces are turned by the block's direction info.
    /// </summary>
    public sealed class C1HalfTextureBlockData : CBlockDataBase
    {
        /// <summary>
        /// Cell coordinates in a 16-by-16 texture atlas; texRect and spriteRect turn them into UV
        /// rectangles.
        /// </summary>
        private CPosition2 texPos;
        private CPosition2 spritePos;
        /// <summary>
        /// y of the slab's bottom and top, relative to the cell centre.
        /// </summary>
        private float bottom;
        private float top;
        private bool lowerHalf;

        /// <summary>
        /// pLowerHalf true puts the slab on the floor of the cell (y -0.5 to 0), false under its
        /// ceiling (y 0 to 0.5).
        /// </summary>
        public C1HalfTextureBlockData(CPosition2 pTexPos, CPosition2 pSpritePos, SBlockInfo pBlockInfo, bool pLowerHalf) : base ()
        {
            texPos = pTexPos;
            spritePos = pSpritePos;
            lowerHalf = pLowerHalf;
            // A lower slab spans y -0.5 to 0 and an upper slab spans 0 to 0.5, so both are half a
            // cell thick.
            bottom = pLowerHalf ? -0.5f : 0f;
            top = pLowerHalf ? 0f : 0.5f;

            //  Doplnit vlastnosti podle info
            maxHealth = pBlockInfo.maxHealth;
            hasBoxCollider = pBlockInfo.hasBoxCollider;
            hasMeshCollider = pBlockInfo.hasMeshCollider;
            hasSameColliderGeometry = pBlockInfo.hasSameColliderGeometry;
            // The info's transparent flag is what marks the block as having empty spaces.
            hasEmptySpaces = pBlockInfo.transparent;
            containsAlpha = pBlockInfo.containsAlpha;
            rebuildable = pBlockInfo.rebuildable;
            range = pBlockInfo.range;
        }

        protected override Rect texRect
        {
            get
            {
                // texPos (3,5) gives an origin of (0.1875, 0.3125) and a size of 0.0625, which is
                // one atlas cell.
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
            // Every direction returns the same cell, so the UV helpers sample one texture whatever
            // the face.
            return texPos;
        }

        public override void FaceDataUp(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders, float light)
        {
            Vector2 uv1;
            Vector2 uv2;
            Vector2 uv3;
            Vector2 uv4;
            FaceUVs(EDirection.Up, out uv1, out uv2, out uv3, out uv4);
            // The top face lies at height top. The corners are turned about the cell centre before
            // pos is added, so rotation never moves the slab out of its cell.
            pMeshData.AddFace(pos + CUtility.Rotate(-0.5f, top, +0.5f, ref pDirections), pos + CUtility.Rotate(+0.5f, top, +0.5f, ref pDirections),
                pos + CUtility.Rotate(+0.5f, top, -0.5f, ref pDirections), pos + CUtility.Rotate(-0.5f, top, -0.5f, ref pDirections),
                pGenerateColliders, containsAlpha, uv1, uv2, uv3, uv4, light);
        }

        public override void FaceDataDown(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders, float light)
        {
            Vector2 uv1;
            Vector2 uv2;
            Vector2 uv3;
            Vector2 uv4;
            FaceUVs(EDirection.Down, out uv1, out uv2, out uv3, out uv4);
            // The bottom face lies at height bottom, with its corners running from -z to +z, the
            // reverse of the top face's order.
            pMeshData.AddFace(pos + CUtility.Rotate(-0.5f, bottom, -0.5f, ref pDirections), pos + CUtility.Rotate(+0.5f, bottom, -0.5f, ref pDirections),
                pos + CUtility.Rotate(+0.5f, bottom, +0.5f, ref pDirections), pos + CUtility.Rotate(-0.5f, bottom, +0.5f, ref pDirections),
                pGenerateColliders, containsAlpha, uv1, uv2, uv3, uv4, light);
        }

        public override void FaceDataNorth(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders, float light)
        {
            // Each side's corners run bottom, top, top, bottom, from the slab's bottom height to
            // its top height, so the sides are only as tall as the slab.
            AddSide(EDirection.Front, pos + CUtility.Rotate(-0.5f, bottom, -0.5f, ref pDirections), pos + CUtility.Rotate(-0.5f, top, -0.5f, ref pDirections),
                pos + CUtility.Rotate(+0.5f, top, -0.5f, ref pDirections), pos + CUtility.Rotate(+0.5f, bottom, -0.5f, ref pDirections),
                pMeshData, pGenerateColliders, light);
        }

        public override void FaceDataSouth(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders, float light)
        {
            AddSide(EDirection.Back, pos + CUtility.Rotate(+0.5f, bottom, +0.5f, ref pDirections), pos + CUtility.Rotate(+0.5f, top, +0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, top, +0.5f, ref pDirections), pos + CUtility.Rotate(-0.5f, bottom, +0.5f, ref pDirections),
                pMeshData, pGenerateColliders, light);
        }

        public override void FaceDataEast(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders, float light)
        {
            AddSide(EDirection.Right, pos + CUtility.Rotate(+0.5f, bottom, -0.5f, ref pDirections), pos + CUtility.Rotate(+0.5f, top, -0.5f, ref pDirections),
                pos + CUtility.Rotate(+0.5f, top, +0.5f, ref pDirections), pos + CUtility.Rotate(+0.5f, bottom, +0.5f, ref pDirections),
                pMeshData, pGenerateColliders, light);
        }

        public override void FaceDataWest(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders, float light)
        {
            AddSide(EDirection.Left, pos + CUtility.Rotate(-0.5f, bottom, +0.5f, ref pDirections), pos + CUtility.Rotate(-0.5f, top, +0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, top, -0.5f, ref pDirections), pos + CUtility.Rotate(-0.5f, bottom, -0.5f, ref pDirections),
                pMeshData, pGenerateColliders, light);
        }

        /// <summary>
        /// A side takes the half of the cell that lies where the slab lies.
        /// </summary>
        private void AddSide(EDirection pDirection, Vector3 pVertex1, Vector3 pVertex2, Vector3 pVertex3, Vector3 pVertex4, CMeshData pMeshData, bool pGenerateColliders, float pLight)
        {
            Vector2 uv1;
            Vector2 uv2;
            Vector2 uv3;
            Vector2 uv4;
            // lowerHalf selects the half of the texture cell that matches the slab's half, so the
            // side texture keeps its proportions.
            FaceHalfVerticalUVs(pDirection, out uv1, out uv2, out uv3, out uv4, lowerHalf);
            pMeshData.AddFace(pVertex1, pVertex2, pVertex3, pVertex4, pGenerateColliders, containsAlpha, uv1, uv2, uv3, uv4, pLight);
        }
    }
}
