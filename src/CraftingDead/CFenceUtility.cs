using System;

namespace CraftingDead
{
    /// <summary>
    /// Works out which fence model a fence shows and how it is turned. A fence joins the four
    /// neighbours around it (not above or below) that are fences or solid blocks. The result is
    /// the code CBlock.SetFenceDirection takes: 0 no side, 1 one side, 2 two opposite sides,
    /// 3 three sides, 4 four sides, 5 two sides at a corner.
    /// </summary>
    public static class CFenceUtility
    {
        private const int C_NO_SIDE = 0;
        private const int C_ONE_SIDE = 1;
        private const int C_TWO_SIDES = 2;
        private const int C_THREE_SIDES = 3;
        private const int C_FOUR_SIDES = 4;
        private const int C_TWO_SIDES_90 = 5;

        /// <summary>
        /// The four sides clockwise seen from above, at the yaw GetAngleFromDirection gives each
        /// (Front 0, Right 90, Back 180, Left 270), with the neighbour offset at that yaw.
        /// </summary>
        private static readonly EDirection[] sides = { EDirection.Front, EDirection.Right, EDirection.Back, EDirection.Left };
        private static readonly CPosition3[] offsets = { CPosition3.forward, CPosition3.right, CPosition3.back, CPosition3.left };

        /// <summary>
        /// Returns the model code for a fence placed at pPos and turns pDirection to match: the
        /// models are drawn with one joined side at the yaw of textureDirection (one side: that
        /// side; two opposite sides: Front-Back or Right-Left; corner: that side and the next one
        /// clockwise; three sides: the side opposite the open one). Fences around pPos are
        /// re-shaped and their chunks redrawn, since they now join pPos, or, with pIsRemoving, no
        /// longer do; a removed fence itself gets 0.
        /// </summary>
        public static int ComputeFenceDirection(CWorld pWorld, CPosition3 pPos, ref SDirectionInfo pDirection, bool pIsRemoving)
        {
            for (int i = 0; i < offsets.Length; i++)
            {
                UpdateNeighbour(pWorld, pPos + offsets[i], pPos, pIsRemoving);
            }

            if (pIsRemoving)
            {
                return C_NO_SIDE;
            }
            return ComputeShape(pWorld, pPos, pPos, false, ref pDirection);
        }

        /// <summary>
        /// The cell pChangedPos counts as a fence unless pIsRemoving, whatever it holds now: a
        /// fence being placed is not set yet, and one being removed may still be there.
        /// </summary>
        private static int ComputeShape(CWorld pWorld, CPosition3 pPos, CPosition3 pChangedPos, bool pIsRemoving, ref SDirectionInfo pDirection)
        {
            bool[] joined = new bool[sides.Length];
            int count = 0;
            for (int i = 0; i < sides.Length; i++)
            {
                CPosition3 neighbourPos = pPos + offsets[i];
                joined[i] = neighbourPos == pChangedPos ? !pIsRemoving : Joins(pWorld.GetBlock(neighbourPos, true));
                if (joined[i])
                {
                    count++;
                }
            }

            int shape = C_NO_SIDE;
            int facing = 0;
            switch (count)
            {
                case 1:
                    shape = C_ONE_SIDE;
                    facing = Array.IndexOf(joined, true);
                    break;
                case 2:
                    if (joined[0] == joined[2])
                    {
                        shape = C_TWO_SIDES;
                        facing = joined[0] ? 0 : 1;
                    }
                    else
                    {
                        shape = C_TWO_SIDES_90;
                        // The joined side whose clockwise neighbour is joined too.
                        while (!(joined[facing] && joined[(facing + 1) % sides.Length]))
                        {
                            facing++;
                        }
                    }
                    break;
                case 3:
                    shape = C_THREE_SIDES;
                    facing = (Array.IndexOf(joined, false) + 2) % sides.Length;
                    break;
                case 4:
                    shape = C_FOUR_SIDES;
                    break;
            }

            // The fence stands upright and only the texture direction turns the model.
            pDirection.blockDirection = EDirection.Front;
            pDirection.textureDirection = sides[facing];
            pDirection.blockRotationX = ERotation.R0;
            pDirection.blockRotationZ = ERotation.R0;
            return shape;
        }

        /// <summary>
        /// Fences join fences and solid blocks; see-through blocks and model objects do not.
        /// </summary>
        private static bool Joins(CBlock pBlock)
        {
            if (pBlock == null || pBlock.empty)
            {
                return false;
            }
            if (pBlock.type == EBlockType.Fence01)
            {
                return true;
            }
            return pBlock.gameObjectComponent == null && !pBlock.hasEmptySpaces;
        }

        /// <summary>
        /// Gives the fence at pPos, if there is one, the model and turn that fit its neighbours now,
        /// and has its chunk redrawn on the main thread when they changed.
        /// </summary>
        private static void UpdateNeighbour(CWorld pWorld, CPosition3 pPos, CPosition3 pChangedPos, bool pIsRemoving)
        {
            CBlock block = pWorld.GetBlock(pPos, true);
            if (block == null || block.type != EBlockType.Fence01)
            {
                return;
            }
            CObjectFenceData fenceData = block.blockData as CObjectFenceData;
            if (fenceData == null)
            {
                return;
            }

            SDirectionInfo directions = block.directions;
            CGameObjectComponent model = GetModel(fenceData, ComputeShape(pWorld, pPos, pChangedPos, pIsRemoving, ref directions));
            if (model == block.gameObjectComponent && directions.blockDirection == block.directions.blockDirection
                && directions.textureDirection == block.directions.textureDirection)
            {
                return;
            }

            block.gameObjectComponent = model;
            block.directions = directions;
            CChunk chunk = block.chunk;
            CCraftingDead.Instance.threadManager.InvokeMain(() =>
            {
                chunk.UpdateNext();
            });
        }

        /// <summary>
        /// The model for a shape code, as CBlock.SetFenceDirection picks it.
        /// </summary>
        private static CGameObjectComponent GetModel(CObjectFenceData pFenceData, int pShape)
        {
            switch (pShape)
            {
                case C_ONE_SIDE:
                    return pFenceData.OneSide;
                case C_TWO_SIDES:
                    return pFenceData.TwoSide;
                case C_THREE_SIDES:
                    return pFenceData.ThreeSide;
                case C_FOUR_SIDES:
                    return pFenceData.FourSide;
                case C_TWO_SIDES_90:
                    return pFenceData.TwoSide90;
            }
            return pFenceData.NoSide;
        }
    }
}
