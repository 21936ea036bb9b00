/*
 * Defines the shared per-type description of a block: its health, collider and transparency flags,
 * lazily loaded texture, icon and sprite, and the virtual face builders that subclasses override
 * to add geometry. CBlock reads these flags and calls the FaceData methods once for each visible
 * face. Textures come from one atlas divided into a 16 by 16 grid; FaceUVs turns a face's grid
 * cell from TexturePosition into four UV corners, and the half and quarter helpers cut smaller
 * rectangles from that same cell. The nested SBlockInfo is a chainable settings struct whose
 * setters return the changed copy.
 */
using UnityEngine;
using System;
using SolvoTix;

namespace CraftingDead
{
    public abstract class CBlockDataBase
    {
        public EBlockType type;
        public EBlockCategory category;
        public short maxHealth;
        /// <summary>
        /// Blocks with empty spaces never hide their neighbours' faces and always emit all of their
        /// own faces, diagonals included.
        /// </summary>
        public bool hasEmptySpaces;
        public bool hasBoxCollider;
        public bool hasMeshCollider;
        /// <summary>
        /// When true, each visual face call also builds its collider; when false, CBlock calls the
        /// separate Collider face methods.
        /// </summary>
        public bool hasSameColliderGeometry = true;
        public bool containsAlpha;
        public bool rebuildable;
        /// <summary>
        /// Defaults to 9 unless a subclass or config sets another value.
        /// </summary>
        public float range = 9;

        #region cache
        /// <summary>
        /// Asset caches filled on first access by the properties below and emptied by ClearCache.
        /// </summary>
        protected Texture _texture;
        protected Texture _textureIcon;
        protected Sprite _sprite;
        #endregion

        public Texture texture
        {
            get
            {
                // On failure the error is logged and the field stays null, so the next access
                // tries the lookup again.
                if (_texture == null)
                {
                    try
                    {
                        _texture = CGameController.Instance.spriteCache.GetTexture(texRect);
                    }
                    catch (Exception e)
                    {
                        // The log line names the block type and the exception message.
                        CDebug.LogError(type + " ma zle definovanu texturu (" + e.Message + ")");
                    }
                }
                return _texture;
            }
        }

        public Texture textureIcon
        {
            get
            {
                if (_textureIcon == null)
                {
                    try
                    {
                        _textureIcon = CGameController.Instance.spriteCache.GetTexture(spriteRect, true);
                    }
                    catch (Exception e)
                    {
                        CDebug.LogError(type + " ma zle definovanu texturu icon (" + e.Message + ")");
                    }
                }
                return _textureIcon;
            }
        }

        public Sprite sprite
        {
            get
            {
                if (_sprite == null)
                {
                    try
                    {
                        _sprite = CGameController.Instance.spriteCache.GetSprite(spriteRect, SpriteMeshType.FullRect);
                    }
                    catch (Exception e)
                    {
                        CDebug.LogError(type + " ma zle definovany sprite (" + e.Message + ")");
                    }
                }
                return _sprite;
            }
        }

        /// <summary>
        /// Nulling the caches makes the next texture, icon or sprite access fetch a new asset from
        /// the sprite cache.
        /// </summary>
        public void ClearCache()
        {
            _texture = null;
            _textureIcon = null;
            _sprite = null;
        }

        public void SetType(EBlockType pType)
        {
            type = pType;
            // The category always follows the type through the block config; CBlock uses it to
            // treat weapons differently.
            category = CConfigBlocks.GetBlockCategory(pType);
        }

        /// <summary>
        /// Subclasses supply the atlas rectangles for the block texture and the icon or sprite,
        /// plus the grid cell for each face direction.
        /// </summary>
        protected abstract Rect texRect { get; }
        protected abstract Rect spriteRect { get; }
        protected abstract CPosition2 TexturePosition(EDirection pDirection);

        /// <summary>
        /// Each setter changes this struct and returns a copy, so calls chain: new SBlockInfo(100,
        /// true).Range(5f).Transparent(true) yields maxHealth 100, a mesh collider, range 5 and
        /// transparency.
        /// </summary>
        public struct SBlockInfo
        {
            public short maxHealth;
            public bool hasBoxCollider;
            public bool hasMeshCollider;
            public bool hasSameColliderGeometry;
            public bool transparent;
            public bool rebuildable;
            public bool containsAlpha;
            public float range;

            public SBlockInfo(short pMaxHealth, bool pHasMeshCollider, bool pHasSameColliderGeometry = true, bool pHasBoxCollider = false, bool pTransparent = false, bool pRebuildable = false, float pRange = 9f, bool pContainsAlpha = false)
            {
                maxHealth = pMaxHealth;
                hasMeshCollider = pHasMeshCollider;
                hasSameColliderGeometry = pHasSameColliderGeometry;
                hasBoxCollider = pHasBoxCollider;
                transparent = pTransparent;
                rebuildable = pRebuildable;
                containsAlpha = pContainsAlpha;
                range = pRange;
            }

            public SBlockInfo Health(short pMaxHealth)
            {
                maxHealth = pMaxHealth;
                return this;
            }

            public SBlockInfo HasMeshCollider(bool pHasMeshCollider)
            {
                hasMeshCollider = pHasMeshCollider;
                return this;
            }

            public SBlockInfo HasSameColliderGeometry(bool pHasSameColliderGeometryCollider)
            {
                hasSameColliderGeometry = pHasSameColliderGeometryCollider;
                return this;
            }

            public SBlockInfo HasBoxCollider(bool pHasBoxCollider)
            {
                hasBoxCollider = pHasBoxCollider;
                return this;
            }

            public SBlockInfo Transparent(bool pTransparent)
            {
                transparent = pTransparent;
                return this;
            }

            public SBlockInfo Range(float pRange)
            {
                range = pRange;
                return this;
            }

            public SBlockInfo ContainsAlpha(bool pContainsAlpha)
            {
                containsAlpha = pContainsAlpha;
                return this;
            }
        }

        /// <summary>
        /// Empty by default; a subclass overrides the faces it draws and appends vertices,
        /// triangles and UVs to pMeshData, adding collider data when pGenerateColliders is true.
        /// </summary>
        public virtual void FaceDataUp(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders, float light = 1f) { }
        public virtual void FaceDataDown(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders, float light = 1f) { }
        public virtual void FaceDataNorth(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders, float light = 1f) { }
        public virtual void FaceDataSouth(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders, float light = 1f) { }
        public virtual void FaceDataEast(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders, float light = 1f) { }
        public virtual void FaceDataWest(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders, float light = 1f) { }
        public virtual void FaceDataLeftFrontDiagonal(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders, float light = 1f) { }
        public virtual void FaceDataLeftBackDiagonal(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders, float light = 1f) { }
        public virtual void FaceDataRightFrontDiagonal(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders, float light = 1f) { }
        public virtual void FaceDataRightBackDiagonal(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders, float light = 1f) { }
        /// <summary>
        /// Called only when hasSameColliderGeometry is false, to add collider geometry that differs
        /// from the visual face.
        /// </summary>
        public virtual void FaceDataUpCollider(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders) { }
        public virtual void FaceDataDownCollider(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders) { }
        public virtual void FaceDataNorthCollider(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders) { }
        public virtual void FaceDataSouthCollider(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders) { }
        public virtual void FaceDataEastCollider(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders) { }
        public virtual void FaceDataWestCollider(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders) { }

        public virtual void FaceUVs(EDirection pDirection, out Vector2 pUV1, out Vector2 pUV2, out Vector2 pUV3, out Vector2 pUV4)
        {
            CPosition2 tPos = TexturePosition(pDirection);
            // One cell is 0.0625 of the atlas on each axis; cell (3,2) gives corners
            // (0.1875,0.125), (0.1875,0.1875), (0.25,0.1875) and (0.25,0.125), in the order
            // bottom-left, top-left, top-right, bottom-right.
            float x = 0.0625f * tPos.x;
            float y = 0.0625f * tPos.y;
            pUV1 = new Vector2() { x = x, y = y };
            pUV2 = new Vector2() { x = x, y = y + 0.0625f };
            pUV3 = new Vector2() { x = x + 0.0625f, y = y + 0.0625f };
            pUV4 = new Vector2() { x = x + 0.0625f, y = y };
        }

        /// <summary>
        /// The left or right half of the face's cell (full height), for a quad half as wide as a
        /// face. The corners keep FaceUVs' order.
        /// </summary>
        protected void FaceHalfHorizontalUVs(EDirection pDirection, out Vector2 pUV1, out Vector2 pUV2, out Vector2 pUV3, out Vector2 pUV4, bool pRightHalf)
        {
            FacePartUVs(pDirection, pRightHalf ? 0.5f : 0f, pRightHalf ? 1f : 0.5f, 0f, 1f, out pUV1, out pUV2, out pUV3, out pUV4);
        }

        /// <summary>
        /// The bottom or top half of the face's cell (full width), for a quad half as high as a
        /// face. The corners keep FaceUVs' order.
        /// </summary>
        protected void FaceHalfVerticalUVs(EDirection pDirection, out Vector2 pUV1, out Vector2 pUV2, out Vector2 pUV3, out Vector2 pUV4, bool pBottomHalf)
        {
            FacePartUVs(pDirection, 0f, 1f, pBottomHalf ? 0f : 0.5f, pBottomHalf ? 0.5f : 1f, out pUV1, out pUV2, out pUV3, out pUV4);
        }

        /// <summary>
        /// One quarter of the face's cell: the left or right half crossed with the bottom or top
        /// half.
        /// </summary>
        protected void FaceQuarterUVs(EDirection pDirection, out Vector2 pUV1, out Vector2 pUV2, out Vector2 pUV3, out Vector2 pUV4, bool pRightHalf, bool pBottomHalf)
        {
            FacePartUVs(pDirection, pRightHalf ? 0.5f : 0f, pRightHalf ? 1f : 0.5f, pBottomHalf ? 0f : 0.5f, pBottomHalf ? 0.5f : 1f, out pUV1, out pUV2, out pUV3, out pUV4);
        }

        /// <summary>
        /// Cuts the part from pFromU to pToU and pFromV to pToV (0 to 1 within the cell) out of the
        /// cell FaceUVs gives, so the subclasses' cached UVs are used too.
        /// </summary>
        private void FacePartUVs(EDirection pDirection, float pFromU, float pToU, float pFromV, float pToV, out Vector2 pUV1, out Vector2 pUV2, out Vector2 pUV3, out Vector2 pUV4)
        {
            Vector2 bottomLeft;
            Vector2 topLeft;
            Vector2 topRight;
            Vector2 bottomRight;
            // Going through the virtual FaceUVs means an override's cell corners are the base that
            // is cut.
            FaceUVs(pDirection, out bottomLeft, out topLeft, out topRight, out bottomRight);
            // Width and height come from opposite corners, so the cut works for any cell size an
            // override returns.
            float width = topRight.x - bottomLeft.x;
            float height = topRight.y - bottomLeft.y;
            // For the right half of cell (3,2), left is 0.1875 + 0.0625 × 0.5 = 0.21875 and right
            // is 0.25, while the height stays 0.125 to 0.1875.
            float left = bottomLeft.x + width * pFromU;
            float right = bottomLeft.x + width * pToU;
            float bottom = bottomLeft.y + height * pFromV;
            float top = bottomLeft.y + height * pToV;
            pUV1 = new Vector2() { x = left, y = bottom };
            pUV2 = new Vector2() { x = left, y = top };
            pUV3 = new Vector2() { x = right, y = top };
            pUV4 = new Vector2() { x = right, y = bottom };
        }
    }
}
