/*
 * Fence variant of the object block. Besides the base prefab, it loads six prefab variants and
 * exposes the CGameObjectComponent of each as NoSide, OneSide, TwoSide, ThreeSide, FourSide and
 * TwoSide90. The base constructor already loads pNoSide as the main prefab, so that prefab is
 * loaded in both places.
 */
using UnityEngine;
using SolvoTix;

namespace CraftingDead
{
    public sealed class CObjectFenceData : CObjectBlockData
    {
        public CObjectFenceData(CPosition2 pSpritePos, Vector2[] pUvOffsets, string pNoSide, string pOneSide, string pTwoSides, string pThreeSides, string pFourSides, string pTwoSides90, SBlockInfo pBlockInfo, CPosition3[] pBbockPositions, int pMainBlockIndex = 0) : base(pSpritePos, pUvOffsets, pNoSide, pBlockInfo, pBbockPositions, pMainBlockIndex)
        {
            // These loads have no null check: if a name has no prefab under Prefabs/,
            // Resources.Load returns null and the GetComponent call throws. All six names must
            // therefore resolve.
            NoSide = Resources.Load<GameObject>("Prefabs/" + pNoSide).GetComponent<CGameObjectComponent>();
            OneSide = Resources.Load<GameObject>("Prefabs/" + pOneSide).GetComponent<CGameObjectComponent>();
            TwoSide = Resources.Load<GameObject>("Prefabs/" + pTwoSides).GetComponent<CGameObjectComponent>();
            ThreeSide = Resources.Load<GameObject>("Prefabs/" + pThreeSides).GetComponent<CGameObjectComponent>();
            FourSide = Resources.Load<GameObject>("Prefabs/" + pFourSides).GetComponent<CGameObjectComponent>();
            TwoSide90 = Resources.Load<GameObject>("Prefabs/" + pTwoSides90).GetComponent<CGameObjectComponent>();

        }

        /// <summary>
        /// Single-cell form: the fence occupies only the origin, which is also its main cell.
        /// </summary>
        public CObjectFenceData(CPosition2 pSpritePos, Vector2[] pUvOffsets, string pNoSide, string pOneSide, string pTwoSides, string pThreeSides, string pFourSides, string pTwoSides90, SBlockInfo pBlockInfo) : this(pSpritePos, pUvOffsets,pNoSide, pOneSide, pTwoSides,
            pThreeSides,pFourSides, pTwoSides90, pBlockInfo, new CPosition3[1] { CPosition3.zero }, 0) { }

        public CGameObjectComponent NoSide { get; private set; }
        public CGameObjectComponent OneSide { get; private set; }
        public CGameObjectComponent  TwoSide { get; private set; }
        public CGameObjectComponent  ThreeSide { get; private set; }
        public CGameObjectComponent  FourSide { get; private set; }
        public CGameObjectComponent  TwoSide90 { get; private set; }

    }
}
