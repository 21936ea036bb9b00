/*
 * Describes a single-texture stair block. It builds the render mesh face by face inside a unit
 * cube centred on pos, with a full-height half on the positive-z side and a half-height step on
 * the negative-z side. It also adds separate collider faces. Each FaceData method adds one or more
 * quads to the CMeshData and, right after each quad, that quad's four UVs, so face and UV calls
 * must stay paired in that order. Every corner goes through CUtility.Rotate with the same
 * pDirections, so one set of local coordinates serves every facing. All faces take their atlas
 * cell from texPos.
 */
using UnityEngine;

namespace CraftingDead
{
    public sealed class C1StairTextureBlockData : CBlockDataBase
    {
        /// <summary>
        /// Atlas cell of the block texture in whole cells; texRect scales it by 1/16 and
        /// TexturePosition returns it unchanged for every direction.
        /// </summary>
        private CPosition2 texPos;
        /// <summary>
        /// Atlas cell of the inventory sprite, read only by spriteRect.
        /// </summary>
        private CPosition2 spritePos;

        public C1StairTextureBlockData(CPosition2 pTexPos, CPosition2 pSpritePos,  SBlockInfo pBlockInfo) : base ()
        {
            texPos = pTexPos;
            spritePos = pSpritePos;

            //  Doplnit vlastnosti podle info
            maxHealth = pBlockInfo.maxHealth;
            hasBoxCollider = pBlockInfo.hasBoxCollider;
            hasMeshCollider = pBlockInfo.hasMeshCollider;
            hasSameColliderGeometry = pBlockInfo.hasSameColliderGeometry;
            // The info's transparent flag is stored as hasEmptySpaces.
            hasEmptySpaces = pBlockInfo.transparent;
            containsAlpha = pBlockInfo.containsAlpha;
            range = pBlockInfo.range;

        }

        protected override Rect texRect
        {
            get
            {
                // Cell indices are divided by 16: cell (3, 5) gives origin (0.1875, 0.3125) and a
                // square of side 0.0625.
                Vector2 origin = new Vector2((float)texPos.x * 1.0f / 16.0f, (float)texPos.y * 1.0f / 16.0f);
                return new Rect(origin, Vector2.one * 1.0f / 16.0f);
            }
        }

        protected override Rect spriteRect
        {
            get
            {
                // Same mapping as texRect but from spritePos, so the icon and the block texture
                // can sit in different cells.
                Vector2 origin = new Vector2((float)spritePos.x * 1.0f / 16.0f, (float)spritePos.y * 1.0f / 16.0f);
                return new Rect(origin, Vector2.one * 1.0f / 16.0f);
            }
        }       

        /// <summary>
        /// Direction is ignored: every face of the stair shares texPos.
        /// </summary>
        protected override CPosition2 TexturePosition(EDirection pDirection)
        {
            return texPos;
        }

        /// <summary>
        /// Builds the stair's upper surfaces as three quads: the top of the tall half at y = +0.5
        /// spanning z from +0.5 to 0, the vertical riser at z = 0 from y = +0.5 down to 0, and the
        /// step top at y = 0 spanning z from 0 to -0.5.
        /// </summary>
        public override void FaceDataUp(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders, float light)
        {
            pMeshData.AddFace(pos + CUtility.Rotate(-0.5f, +0.5f, +0.5f, ref pDirections),
                pos + CUtility.Rotate(+0.5f, +0.5f, +0.5f, ref pDirections), pos + CUtility.Rotate(+0.5f, +0.5f, -0, ref pDirections),
                pos + CUtility.Rotate(-0.5f, +0.5f, -0, ref pDirections), pGenerateColliders, containsAlpha);


            Vector2 uv1;
            Vector2 uv2;
            Vector2 uv3;
            Vector2 uv4;

            // The high top takes half-horizontal UVs chosen with EDirection.Down and the flag
            // false, while the riser and step below use pDirections.textureDirection.
            FaceHalfHorizontalUVs(EDirection.Down, out uv1, out uv2, out uv3, out uv4, false);

            pMeshData.AddUVs(uv1,
                uv2, uv3, uv4, containsAlpha, light);

            pMeshData.AddFace(pos + CUtility.Rotate(-0.5f, 0.5f, 0, ref pDirections), pos + CUtility.Rotate(0.5f, 0.5f, 0, ref pDirections),
                pos + CUtility.Rotate(0.5f, 0, 0, ref pDirections), pos + CUtility.Rotate(-0.5f, 0, 0, ref pDirections), pGenerateColliders,
                containsAlpha);

            // Riser and step top both use FaceHalfHorizontalUVs with the same direction and differ
            // only in the final flag, true here and false for the step.
            FaceHalfHorizontalUVs(pDirections.textureDirection, out uv1, out uv2, out uv3, out uv4, true);
            pMeshData.AddUVs(uv1, uv2, uv3, uv4, containsAlpha, light);

            pMeshData.AddFace(pos + CUtility.Rotate(-0.5f, 0, 0, ref pDirections), pos + CUtility.Rotate(0.5f, 0, 0, ref pDirections),
                pos + CUtility.Rotate(0.5f, 0,- 0.5f, ref pDirections), pos + CUtility.Rotate(-0.5f, 0,- 0.5f, ref pDirections), pGenerateColliders,
                containsAlpha);

            FaceHalfHorizontalUVs(pDirections.textureDirection, out uv1, out uv2, out uv3, out uv4, false);
            pMeshData.AddUVs(uv1, uv2, uv3, uv4, containsAlpha, light);

        }

        /// <summary>
        /// The bottom is the full square at y = -0.5, textured with the whole cell for
        /// EDirection.Down.
        /// </summary>
        public override void FaceDataDown(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders, float light)
        {
            pMeshData.AddFace(pos + CUtility.Rotate(-0.5f, -0.5f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(+0.5f, -0.5f, -0.5f, ref pDirections), pos + CUtility.Rotate(+0.5f, -0.5f, +0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, -0.5f, +0.5f, ref pDirections), pGenerateColliders, containsAlpha);

            Vector2 uv1;
            Vector2 uv2;
            Vector2 uv3;
            Vector2 uv4;

            FaceUVs(EDirection.Down, out uv1, out uv2, out uv3, out uv4);

            pMeshData.AddUVs(uv1,
                uv2, uv3, uv4, containsAlpha, light);
        }

        /// <summary>
        /// The front at z = -0.5 covers only the lower half, y from -0.5 to 0, because the area
        /// above it is set back to the riser that FaceDataUp adds at z = 0.
        /// </summary>
        public override void FaceDataNorth(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders, float light)
        {
            pMeshData.AddFace(pos + CUtility.Rotate(-0.5f, -0.5f, -0.5f, ref pDirections), pos + CUtility.Rotate(-0.5f, 0, -0.5f, ref pDirections),
                pos + CUtility.Rotate(+0.5f, 0, -0.5f, ref pDirections),
                pos + CUtility.Rotate(+0.5f, -0.5f, -0.5f, ref pDirections), pGenerateColliders, containsAlpha);
            
            Vector2 uv1;
            Vector2 uv2;
            Vector2 uv3;
            Vector2 uv4;
            FaceHalfVerticalUVs(pDirections.textureDirection, out uv1, out uv2, out uv3, out uv4, true);
            pMeshData.AddUVs(uv1, uv2, uv3, uv4, containsAlpha, light);
            
        }

        /// <summary>
        /// The east side at x = +0.5 is an L shape made of two quads: a full-height strip over z 0
        /// to +0.5 and the lower quarter over z -0.5 to 0 under the step.
        /// </summary>
        public override void FaceDataEast(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders, float light)
        {
            pMeshData.AddFace(pos + CUtility.Rotate(+0.5f, -0.5f, 0, ref pDirections), pos + CUtility.Rotate(+0.5f, +0.5f, 0, ref pDirections),
                pos + CUtility.Rotate(+0.5f, +0.5f , +0.5f, ref pDirections),
                pos + CUtility.Rotate(+0.5f, -0.5f, +0.5f, ref pDirections), pGenerateColliders, containsAlpha);

            Vector2 uv1;
            Vector2 uv2;
            Vector2 uv3;
            Vector2 uv4;
            FaceHalfHorizontalUVs(pDirections.textureDirection, out uv1, out uv2, out uv3, out uv4, true);
            pMeshData.AddUVs(uv1, uv2, uv3, uv4, containsAlpha, light);


            pMeshData.AddFace(pos + CUtility.Rotate(+0.5f, -0.5f, -0.5f, ref pDirections), pos + CUtility.Rotate(+0.5f, 0f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(+0.5f, 0, 0, ref pDirections),
                pos + CUtility.Rotate(+0.5f, -0.5f, 0, ref pDirections), pGenerateColliders, containsAlpha);

            // The lower quarter takes quarter-cell UVs, with the same two flags (false, true) that
            // the west side passes.
            FaceQuarterUVs(pDirections.textureDirection, out uv1, out uv2, out uv3, out uv4, false, true);
            pMeshData.AddUVs(uv1, uv2, uv3, uv4, containsAlpha, light);
        }

        /// <summary>
        /// The back face at z = +0.5 is the full square and gets whole-cell UVs.
        /// </summary>
        public override void FaceDataSouth(Vector3 pos, CMeshData pMeshData , ref SDirectionInfo pDirections, bool pGenerateColliders, float light)
        {
            pMeshData.AddFace(pos + CUtility.Rotate(+0.5f, -0.5f, +0.5f, ref pDirections), pos + CUtility.Rotate(+0.5f, +0.5f, +0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, +0.5f, +0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, -0.5f, +0.5f, ref pDirections), pGenerateColliders, containsAlpha);


            Vector2 uv1;
            Vector2 uv2;
            Vector2 uv3;
            Vector2 uv4;
            FaceUVs(pDirections.textureDirection, out uv1, out uv2, out uv3, out uv4);
            pMeshData.AddUVs(uv1, uv2, uv3, uv4, containsAlpha, light);
        }

        /// <summary>
        /// Mirrors FaceDataEast at x = -0.5: a full-height strip over z 0 to +0.5, then the quarter
        /// under the step over z -0.5 to 0.
        /// </summary>
        public override void FaceDataWest(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders, float light)
        {
                pMeshData.AddFace(pos + CUtility.Rotate(-0.5f, +0.5f, 0.0f, ref pDirections), pos + CUtility.Rotate(-0.5f, -0.5f, 0.0f , ref pDirections),
                    pos + CUtility.Rotate(-0.5f, -0.5f, +0.5f , ref pDirections),
                    pos + CUtility.Rotate(-0.5f, 0.5f, +0.5f , ref pDirections), pGenerateColliders, containsAlpha);


                Vector2 uv1;
                Vector2 uv2;
                Vector2 uv3;
                Vector2 uv4;
                // The tall strip passes false as the half flag here, where FaceDataEast passes
                // true.
                FaceHalfHorizontalUVs(pDirections.textureDirection, out uv1, out uv2, out uv3, out uv4, false);
                pMeshData.AddUVs(uv1, uv2, uv3, uv4, containsAlpha, light);



                pMeshData.AddFace(pos + CUtility.Rotate(-0.5f, +0f, -0.5f, ref pDirections), pos + CUtility.Rotate(-0.5f, -0.5f, -0.5f , ref pDirections),
                    pos + CUtility.Rotate(-0.5f, -0.5f, 0.0f , ref pDirections),
                    pos + CUtility.Rotate(-0.5f, 0f, 0.0f , ref pDirections), pGenerateColliders, containsAlpha);

            FaceQuarterUVs(pDirections.textureDirection, out uv1, out uv2, out uv3, out uv4, false,  true);
            pMeshData.AddUVs(uv1, uv2, uv3, uv4, containsAlpha, light);
        }

      

        //  Colliders
        public override void FaceDataUpCollider(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders)
        {
            // Collider faces are added only when pGenerateColliders is true; the render quads
            // instead pass the flag on to AddFace.
            if( pGenerateColliders == false )
                return;

            // Instead of the stepped surface, the collider uses one sloped quad from the top back
            // edge (y = +0.5, z = +0.5) down to the bottom front edge (y = -0.5, z = -0.5), a
            // single ramp surface.
            pMeshData.AddColliderFace(pos + CUtility.Rotate(+0.5f, +0.5f, +0.5f, ref pDirections), pos + CUtility.Rotate(+0.5f, -0.5f, -0.5f, ref pDirections), 
                pos + CUtility.Rotate(-0.5f, -0.5f, -0.5f, ref pDirections), pos + CUtility.Rotate(-0.5f, +0.5f, +0.5f, ref pDirections));



        }


        public override void FaceDataDownCollider(Vector3 pos, CMeshData pMeshData,ref SDirectionInfo pDirections, bool pGenerateColliders)
        {
            if (pGenerateColliders == false)
                return;

            // The collider bottom matches the render bottom face corner for corner.
            pMeshData.AddColliderFace(pos + CUtility.Rotate(-0.5f, -0.5f, -0.5f, ref pDirections), pos + CUtility.Rotate(+0.5f, -0.5f, -0.5f, ref pDirections),
            pos + CUtility.Rotate(+0.5f, -0.5f, +0.5f, ref pDirections), pos + CUtility.Rotate(-0.5f, -0.5f, +0.5f, ref pDirections));

        }

        public override void FaceDataSouthCollider(Vector3 pos, CMeshData pMeshData,  ref SDirectionInfo pDirections, bool pGenerateColliders)
        {
            if (pGenerateColliders == false)
                return;

            // The back collider is the full square at z = +0.5, with the same corners as the
            // render face.
            pMeshData.AddColliderFace(pos + CUtility.Rotate(+0.5f, -0.5f, +0.5f, ref pDirections), pos + CUtility.Rotate(+0.5f, +0.5f, +0.5f, ref pDirections),
             pos + CUtility.Rotate(-0.5f, +0.5f, +0.5f, ref pDirections), pos + CUtility.Rotate(-0.5f, -0.5f, +0.5f, ref pDirections));
        }

        public override void FaceDataEastCollider(Vector3 pos, CMeshData pMeshData,  ref SDirectionInfo pDirections, bool pGenerateColliders)
        {
            if (pGenerateColliders == false)
                return;
            // The side collider is a triangle with three corners, (+0.5,-0.5,+0.5),
            // (+0.5,-0.5,-0.5) and (+0.5,+0.5,+0.5), filling the area under the sloped top
            // collider.
            pMeshData.AddColliderFace(pos + CUtility.Rotate(+0.5f, -0.5f, +0.5f, ref pDirections), pos + CUtility.Rotate(+0.5f, -0.5f, -0.5f, ref pDirections),
             pos + CUtility.Rotate(+0.5f, +0.5f, +0.5f, ref pDirections));
        }

        public override void FaceDataWestCollider(Vector3 pos, CMeshData pMeshData,  ref SDirectionInfo pDirections, bool pGenerateColliders)
        {
            if (pGenerateColliders == false)
                return;
            // The same three local corners moved to x = -0.5 give the west triangle under the
            // slope.
            pMeshData.AddColliderFace(pos + CUtility.Rotate(-0.5f, +0.5f, +0.5f, ref pDirections), pos + CUtility.Rotate(-0.5f, -0.5f, -0.5f, ref pDirections), 
                pos + CUtility.Rotate(-0.5f, -0.5f, +0.5f, ref pDirections));
        }
    }
}
