/*
 * Block data for blocks drawn by a prefab rather than by generated faces. The constructor loads
 * the prefab by name from Resources and keeps its CGameObjectComponent. It also records which
 * cells of a multi-cell object the block covers, with one of them as the main cell. The sprite
 * cell serves as the texture for every direction, and the texture property fetches it lazily from
 * the sprite cache.
 */
using System;
using UnityEngine;
using SolvoTix;

namespace CraftingDead
{
    public class CObjectBlockData : CBlockDataBase
    {
        /// <summary>
        /// Offsets in whole atlas cells; GetUVOffset scales them by 1/16 on each read.
        /// </summary>
        private Vector2[]  UVOffsets;
        private CPosition2 spritePos;

        /// <summary>
        /// Cells the object occupies; mainBlockPosition is one entry of this array, chosen by
        /// index.
        /// </summary>
        public  readonly CPosition3[] blockPositions;
        public  readonly CPosition3   mainBlockPosition;

        public CObjectBlockData(CPosition2 pSpritePos, Vector2[] pUvOffsets, string pPrefabName, SBlockInfo pBlockInfo, CPosition3[] pBbockPositions, int pMainBlockIndex = 0):
            base ()
        {
            spritePos = pSpritePos;


            UVOffsets = pUvOffsets;

            // Resources.Load returns null when no prefab exists at that path, and then gameObject
            // and gameObjectComponent both stay null.
            gameObject = Resources.Load<GameObject>("Prefabs/" + pPrefabName);

            if (gameObject != null)
            {
              gameObjectComponent = gameObject.GetComponent<CGameObjectComponent>();
            }

            //  Doplnit vlastnosti podle info
            maxHealth = pBlockInfo.maxHealth;
            hasBoxCollider = pBlockInfo.hasBoxCollider;
            hasMeshCollider = pBlockInfo.hasMeshCollider;
            hasSameColliderGeometry = pBlockInfo.hasSameColliderGeometry;
            hasEmptySpaces = pBlockInfo.transparent;
            range = pBlockInfo.range;

            blockPositions = pBbockPositions;
            // pMainBlockIndex must lie inside pBbockPositions or indexing throws during
            // construction; the default 0 needs at least one entry.
            mainBlockPosition = blockPositions[pMainBlockIndex];
        }

        /// <summary>
        /// Single-cell form: the object occupies only the origin, which is also its main cell.
        /// </summary>
        public CObjectBlockData(CPosition2 pSpritePos, Vector2[] pUvOffsets,  string pPrefabName, SBlockInfo pBlockInfo) : this( 
            pSpritePos,  pUvOffsets,  pPrefabName, pBlockInfo, new CPosition3[ 1 ] { CPosition3.zero }, 0 ) { }

        public Vector2 GetUVOffset(int pIndex)
        {
            // Out-of-range indices log a warning and return Vector2.zero instead of throwing. For
            // example, stored offset (2, 3) is returned as (0.125, 0.1875).
            if( pIndex >= 0 && pIndex < UVOffsets.Length )
            {
                Vector2 origin = UVOffsets[ pIndex ];
                return new Vector2(origin.x * 1.0f / 16.0f, origin.y * 1.0f / 16.0f);
            }
            Debug.LogWarning("Index je mimo rozsah nactenych uv!");
            return Vector2.zero;
        }

        public GameObject gameObject { get; private set; }
        public CGameObjectComponent gameObjectComponent { get; private set; }


        protected sealed override Rect texRect
        {
            get
            {
                // texRect and spriteRect both come from spritePos, so the object's texture is its
                // sprite cell.
                Vector2 origin = new Vector2((float)spritePos.x * 1.0f / 16.0f, (float)spritePos.y * 1.0f / 16.0f);
                return new Rect(origin, Vector2.one * 1.0f / 16.0f);
            }
        }

        protected sealed override Rect spriteRect
        {
            get
            {
                Vector2 origin = new Vector2((float)spritePos.x * 1.0f / 16.0f, (float)spritePos.y * 1.0f / 16.0f);
                return new Rect( origin, Vector2.one * 1.0f / 16.0f );
            }
        }


        public Texture texture
        {
            get
            {
                // The texture is loaded on first access and then kept. If the cache throws, the
                // error is logged with the block type and _texture stays null, so the next access
                // tries again.
                if (_texture == null)
                {
                    try
                    {
                        _texture = CSingleton<CGameController>.Instance.spriteCache.GetTexture(texRect, false);
                    }
                    catch (System.Exception pEx)
                    {
                        CDebug.LogError(type + " ma zle definovanu texturu (" + pEx.Message + ")");
                    }
                }
                return _texture;
            }
        }


        protected sealed override CPosition2 TexturePosition(EDirection pDirection)
        {
            // Every direction maps to the sprite cell.
            return spritePos;
        }
    }
}
