/*
 * Keeps a static catalogue of block and item types: for each EBlockType it holds render data (a
 * CBlockDataBase subclass per shape family), an inventory category, a damage type and, for some, a
 * food value. Init, guarded by a flag, stamps each render object with its own key and copies
 * render and damage data into 256-slot arrays indexed by the type value cast to byte, then empties
 * the damage map. GetBlockData and GetBlockSprite call Init themselves; GetDamageType and
 * HasBlockGameobjectModel read only what Init filled, so Init must run first. Category and food
 * lookups read their dictionaries directly, and the other helpers use fixed switch lists.
 */
using SolvoTix;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CraftingDead
{
    /// <summary>
    /// Static, so every field below is built once, in declaration order, when the type is first
    /// touched. An exception in any field initializer, such as a duplicate key in one of the
    /// dictionaries, leaves the whole class unusable. All lookups hand out the instances stored
    /// here, so a change made to a returned CBlockDataBase is seen by every other caller that asks
    /// for the same type.
    /// </summary>
    public static class CConfigBlocks
    {
        /// <summary>
        /// One sixteenth, 0.0625. Every CPosition2 coordinate in the tables below lies between 0
        /// and 15, so sixteen steps of this size span 0 to 1. For example, a coordinate of 3 times
        /// this value gives 0.1875.
        /// </summary>
        public const float C_TILE_SIZE = 1f / 16f;
        /// <summary>
        /// Half of C_TILE_SIZE, 0.03125. Both values are const, so the compiler copies them into
        /// any code that uses them. Changing them means rebuilding that code as well, not only this
        /// class.
        /// </summary>
        public const float C_TILE_HALF_SIZE = C_TILE_SIZE / 2f;

        /// <summary>
        /// Render data for each type, grouped by shape family: one-texture cubes, half blocks,
        /// stairs, obliques, mid blocks, two-, three- and four-texture blocks, billboards, objects
        /// and diagonals, ending with Empty. Most constructors take CPosition2 coordinates and an
        /// SBlockInfo. Object entries add a Vector2 array, a name string and sometimes CPosition3
        /// offsets and a trailing 0. The collection initializer calls Add, so listing a type twice
        /// throws and breaks type initialization. Several entries reuse the same coordinates (Snow
        /// and CementgreyDirt both use 0,15), yet each is its own instance and receives its own key
        /// from SetType in Init.
        /// </summary>
        static readonly Dictionary<EBlockType, CBlockDataBase> blocks = new Dictionary<EBlockType, CBlockDataBase>(default(EBlockTypeComparer))
        {
            // 1 TEXTURE
            {
                EBlockType.Log,
                new C1TextureBlockData
                (
                    new CPosition2(0, 3),
                    new CPosition2(0, 3),
                    new CBlockDataBase.SBlockInfo(20, true, true, false, false, false, 9f, false)
                )
            },{
                EBlockType.PlanksNegro,
                new C1TextureBlockData
                (
                    new CPosition2(7, 5),
                    new CPosition2(7, 5),
                    new CBlockDataBase.SBlockInfo(5, true, true, false, false, false, 9f, false)
                )
            },{
                EBlockType.PlanksGallo,
                new C1TextureBlockData
                (
                    new CPosition2(0, 6),
                    new CPosition2(0, 6),
                    new CBlockDataBase.SBlockInfo(80, true, true, false, false, false, 9f, false)
                )
            },{
                EBlockType.PlanksSteel,
                new C1TextureBlockData
                (
                    new CPosition2(3, 6),
                    new CPosition2(3, 6),
                    new CBlockDataBase.SBlockInfo(120, true, true, false, false, false, 9f, false)
                )
            },{
                EBlockType.PlanksOak,
                new C1TextureBlockData
                (
                    new CPosition2(1, 0),
                    new CPosition2(1, 0),
                    new CBlockDataBase.SBlockInfo(6, true, true, false, false, false, 9f, false)
                )
            },{
                EBlockType.ClayStage1,
                new C1TextureBlockData
                (
                    new CPosition2(8, 5),
                    new CPosition2(7, 10),
                    new CBlockDataBase.SBlockInfo(10, true, true, false, false, false, 9f, false)
                )
            },{
                EBlockType.ClayStage2,
                new C1TextureBlockData
                (
                    new CPosition2(9, 5),
                    new CPosition2(8, 10),
                    new CBlockDataBase.SBlockInfo(10, true, true, false, false, false, 9f, false)
                )
            },{
                EBlockType.ClayStage3,
                new C1TextureBlockData
                (
                    new CPosition2(10, 5),
                    new CPosition2(10, 10),
                    new CBlockDataBase.SBlockInfo(40, true, true, false, false, false, 9f, false)
                )
            },{
                EBlockType.ClayStage4,
                new C1TextureBlockData
                (
                    new CPosition2(11, 5),
                    new CPosition2(11, 10),
                    new CBlockDataBase.SBlockInfo(40, true, true, false, false, false, 9f, false)
                )
            },{
                EBlockType.ClayStage5,
                new C1TextureBlockData
                (
                    new CPosition2(12, 5),
                    new CPosition2(12, 10),
                    new CBlockDataBase.SBlockInfo(40, true, true, false, false, false, 9f, false)
                )
            },{
                EBlockType.ClayStage6,
                new C1TextureBlockData
                (
                    new CPosition2(13, 5),
                    new CPosition2(13, 10),
                    new CBlockDataBase.SBlockInfo(40, true, true, false, false, false, 9f, false)
                )
            },{
                EBlockType.ClayStage7,
                new C1TextureBlockData
                (
                    new CPosition2(14, 5),
                    new CPosition2(14, 10),
                    new CBlockDataBase.SBlockInfo(10, true, true, false, false, false, 9f, false)
                )
            },{
                EBlockType.ClayPot,
                new C1TextureBlockData
                (
                    new CPosition2(15, 5),
                    new CPosition2(9, 10),
                    new CBlockDataBase.SBlockInfo(40, true, true, false, false, false, 9f, false)
                )
            },{
                EBlockType.DoubleTreeTrunk,
                new C1TextureBlockData
                (
                    new CPosition2(8, 6),
                    new CPosition2(14, 2),
                    new CBlockDataBase.SBlockInfo(20, true, true, false, false, false, 9f, false)
                )
            },{
                EBlockType.LiquidWater,
                new C1TextureBlockData
                (
                    new CPosition2(5, 6),
                    new CPosition2(12, 3),
                    new CBlockDataBase.SBlockInfo(20, false, true, true, false, false, 3f, true)
                )
            },{
                EBlockType.BrickBlock,
                new C1TextureBlockData
                (
                    new CPosition2(4, 2),
                    new CPosition2(4, 2),
                    new CBlockDataBase.SBlockInfo(40, true, true, false, false, false, 9f, false)
                )
            },{
                EBlockType.Dirt,
                new C1TextureBlockData
                (
                    new CPosition2(8, 1),
                    new CPosition2(7, 1),
                    new CBlockDataBase.SBlockInfo(1, true, true, false, false, false, 9f, false)
                )
            },{
                EBlockType.GrassDirt,
                new C1TextureBlockData
                (
                    new CPosition2(2, 1),
                    new CPosition2(2, 1),
                    new CBlockDataBase.SBlockInfo(1, true, true, false, true, false, 9f, false)
                )
            },{
                EBlockType.Sand,
                new C1TextureBlockData
                (
                    new CPosition2(3, 1),
                    new CPosition2(3, 1),
                    new CBlockDataBase.SBlockInfo(1, true, true, false, false, false, 9f, false)
                )
            },{
                EBlockType.Snow,
                new C1TextureBlockData
                (
                    new CPosition2(0, 15),
                    new CPosition2(0, 15),
                    new CBlockDataBase.SBlockInfo(1, true, true, false, false, false, 9f, false)
                )
            },{
                EBlockType.CementgreyDirt,
                new C1TextureBlockData
                (
                    new CPosition2(0, 15),
                    new CPosition2(0, 15),
                    new CBlockDataBase.SBlockInfo(1, true, true, false, false, false, 9f, false)
                )
            },{
                EBlockType.CementGrass,
                new C1TextureBlockData
                (
                    new CPosition2(1, 15),
                    new CPosition2(1, 15),
                    new CBlockDataBase.SBlockInfo(1, true, true, false, false, false, 9f, false)
                )
            },{
                EBlockType.PlanksSpruce,
                new C1TextureBlockData
                (
                    new CPosition2(1, 3),
                    new CPosition2(1, 3),
                    new CBlockDataBase.SBlockInfo(20, true, true, false, false, false, 9f, false)
                )
            },{
                EBlockType.Grass,
                new C1TextureBlockData
                (
                    new CPosition2(10, 6),
                    new CPosition2(13, 5),
                    new CBlockDataBase.SBlockInfo(20, true, true, false, false, false, 9f, false)
                )
            },{
                EBlockType.Leaves,
                new C1TextureBlockData
                (
                    new CPosition2(3, 3),
                    new CPosition2(3, 3),
                    new CBlockDataBase.SBlockInfo(100, true, true, false, false, false, 9f, false)
                )
            },{
                EBlockType.CottonLeaves,
                new C1TextureBlockData
                (
                    new CPosition2(2, 3),
                    new CPosition2(2, 3),
                    new CBlockDataBase.SBlockInfo(400, true, true, false, false, false, 9f, false)
                )
            },{
                EBlockType.BrickStage1,
                new C1TextureBlockData
                (
                    new CPosition2(0, 2),
                    new CPosition2(0, 2),
                    new CBlockDataBase.SBlockInfo(50, true, true, false, false, false, 9f, false)
                )
            },{
                EBlockType.BrickStage3,
                new C1TextureBlockData
                (
                    new CPosition2(2, 2),
                    new CPosition2(2, 2),
                    new CBlockDataBase.SBlockInfo(100, true, true, false, false, false, 9f, false)
                )
            },{
                EBlockType.BrickStage4,
                new C1TextureBlockData
                (
                    new CPosition2(3, 2),
                    new CPosition2(3, 2),
                    new CBlockDataBase.SBlockInfo(200, true, true, false, false, false, 9f, false)
                )
            },{
                EBlockType.Stone,
                new C1TextureBlockData
                (
                    new CPosition2(5, 0),
                    new CPosition2(4, 0),
                    new CBlockDataBase.SBlockInfo(200, true, true, false, false, false, 9f, false)
                )
            },{
                EBlockType.Glass,
                new C1TextureBlockData
                (
                    new CPosition2(0, 5),
                    new CPosition2(0, 5),
                    new CBlockDataBase.SBlockInfo(20, true, true, false, false, false, 9f, false)
                )
            },{
                EBlockType.BlackGlass,
                new C1TextureBlockData
                (
                    new CPosition2(1, 5),
                    new CPosition2(1, 5),
                    new CBlockDataBase.SBlockInfo(20, true, true, false, false, false, 9f, false)
                )
            },{
                EBlockType.BrownGlass,
                new C1TextureBlockData
                (
                    new CPosition2(2, 5),
                    new CPosition2(2, 5),
                    new CBlockDataBase.SBlockInfo(20, true, true, false, false, false, 9f, false)
                )
            },{
                EBlockType.WhiteGlass,
                new C1TextureBlockData
                (
                    new CPosition2(3, 5),
                    new CPosition2(3, 5),
                    new CBlockDataBase.SBlockInfo(20, true, true, false, false, false, 9f, false)
                )
            },{
                EBlockType.RedGlass,
                new C1TextureBlockData
                (
                    new CPosition2(4, 5),
                    new CPosition2(4, 5),
                    new CBlockDataBase.SBlockInfo(20, true, true, false, false, false, 9f, false)
                )
            },{
                EBlockType.WoodenBrick,
                new C1TextureBlockData
                (
                    new CPosition2(7, 6),
                    new CPosition2(13, 2),
                    new CBlockDataBase.SBlockInfo(10, true, true, false, false, false, 9f, false)
                )
            },{
                EBlockType.Debug,
                new C1TextureBlockData
                (
                    new CPosition2(6, 7),
                    new CPosition2(7, 9),
                    new CBlockDataBase.SBlockInfo(32767, true, true, false, false, false, 9f, false)
                )
            },
            // HALF BLOCK
            {
                EBlockType.DoubleOakPlanks,
                new C1HalfTextureBlockData
                (
                    new CPosition2(0, 3),
                    new CPosition2(8, 2),
                    new CBlockDataBase.SBlockInfo(10, true, true, true, true, false, 9f, false),
                    true
                )
            },{
                EBlockType.PlanksNegroSteel,
                new C1HalfTextureBlockData
                (
                    new CPosition2(0, 6),
                    new CPosition2(8, 6),
                    new CBlockDataBase.SBlockInfo(40, true, true, true, true, false, 9f, false),
                    true
                )
            },{
                EBlockType.PlanksGalloSteel,
                new C1HalfTextureBlockData
                (
                    new CPosition2(3, 6),
                    new CPosition2(11, 6),
                    new CBlockDataBase.SBlockInfo(60, true, true, true, true, false, 9f, false),
                    true
                )
            },{
                EBlockType.PlanksNegroSpruce,
                new C1HalfTextureBlockData
                (
                    new CPosition2(1, 5),
                    new CPosition2(7, 4),
                    new CBlockDataBase.SBlockInfo(5, true, true, true, true, false, 9f, false),
                    true
                )
            },{
                EBlockType.SprucePlanks,
                new C1HalfTextureBlockData
                (
                    new CPosition2(7, 6),
                    new CPosition2(12, 6),
                    new CBlockDataBase.SBlockInfo(5, true, true, true, true, false, 9f, false),
                    true
                )
            },
            // STAIRS
            {
                EBlockType.DoubleSpruceBlock,
                new C1StairTextureBlockData
                (
                    new CPosition2(0, 3),
                    new CPosition2(8, 3),
                    new CBlockDataBase.SBlockInfo(10, true, false, true, true, false, 9f, false)
                )
            },{
                EBlockType.PlanksNegroGallo,
                new C1StairTextureBlockData
                (
                    new CPosition2(0, 6),
                    new CPosition2(4, 6),
                    new CBlockDataBase.SBlockInfo(45, true, false, true, true, false, 9f, false)
                )
            },{
                EBlockType.PlanksGalloNegro,
                new C1StairTextureBlockData
                (
                    new CPosition2(3, 6),
                    new CPosition2(7, 6),
                    new CBlockDataBase.SBlockInfo(30, true, false, true, true, false, 9f, false)
                )
            },{
                EBlockType.PlanksSpruceBlack,
                new C1StairTextureBlockData
                (
                    new CPosition2(0, 5),
                    new CPosition2(8, 5),
                    new CBlockDataBase.SBlockInfo(30, true, false, true, true, false, 9f, false)
                )
            },{
                EBlockType.PlanksBlackSpruce,
                new C1StairTextureBlockData
                (
                    new CPosition2(1, 5),
                    new CPosition2(9, 5),
                    new CBlockDataBase.SBlockInfo(30, true, false, true, true, false, 9f, false)
                )
            },{
                EBlockType.SpruceBrickBlock,
                new C1StairTextureBlockData
                (
                    new CPosition2(7, 6),
                    new CPosition2(11, 4),
                    new CBlockDataBase.SBlockInfo(10, true, false, true, true, false, 9f, false)
                )
            },
            // OBLIQUES
            {
                EBlockType.WoodenBrickRight,
                new C1ObliqueTextureBlockData
                (
                    new CPosition2(0, 3),
                    new CPosition2(9, 7),
                    new CBlockDataBase.SBlockInfo(10, true, true, true, true, false, 9f, false)
                )
            },{
                EBlockType.PlanksNegroSpruceObliqueRight,
                new C1ObliqueTextureBlockData
                (
                    new CPosition2(4, 5),
                    new CPosition2(12, 8),
                    new CBlockDataBase.SBlockInfo(15, true, true, true, true, false, 9f, false)
                )
            },{
                EBlockType.PlanksNegroSpruceObliqueLeft,
                new C1ObliqueTextureBlockData
                (
                    new CPosition2(0, 5),
                    new CPosition2(8, 8),
                    new CBlockDataBase.SBlockInfo(15, true, true, true, true, false, 9f, false)
                )
            },{
                EBlockType.PlanksNegroGalloObliqueLeft,
                new C1ObliqueTextureBlockData
                (
                    new CPosition2(1, 5),
                    new CPosition2(9, 8),
                    new CBlockDataBase.SBlockInfo(15, true, true, true, true, false, 9f, false)
                )
            },{
                EBlockType.PlanksNegroGalloObliqueRight,
                new C1ObliqueTextureBlockData
                (
                    new CPosition2(2, 5),
                    new CPosition2(10, 8),
                    new CBlockDataBase.SBlockInfo(15, true, true, true, true, false, 9f, false)
                )
            },{
                EBlockType.PlanksSpruceBlackObliqueLeft,
                new C1ObliqueTextureBlockData
                (
                    new CPosition2(3, 5),
                    new CPosition2(11, 8),
                    new CBlockDataBase.SBlockInfo(15, true, true, true, true, false, 9f, false)
                )
            },{
                EBlockType.PlanksSpruceBlackObliqueRight,
                new C1ObliqueTextureBlockData
                (
                    new CPosition2(2, 2),
                    new CPosition2(10, 7),
                    new CBlockDataBase.SBlockInfo(50, true, true, true, true, false, 9f, false)
                )
            },{
                EBlockType.PlanksBlackSpruceObliqueLeft,
                new C1ObliqueTextureBlockData
                (
                    new CPosition2(3, 2),
                    new CPosition2(11, 7),
                    new CBlockDataBase.SBlockInfo(75, true, true, true, true, false, 9f, false)
                )
            },{
                EBlockType.PlanksBlackSpruceObliqueRight,
                new C1ObliqueTextureBlockData
                (
                    new CPosition2(4, 2),
                    new CPosition2(12, 7),
                    new CBlockDataBase.SBlockInfo(20, true, true, true, true, false, 9f, false)
                )
            },{
                EBlockType.PlanksGrassObliqueLeftRight,
                new C1ObliqueTextureBlockData
                (
                    new CPosition2(7, 6),
                    new CPosition2(8, 7),
                    new CBlockDataBase.SBlockInfo(10, true, true, true, true, false, 9f, false)
                )
            },{
                EBlockType.PlanksPackedSand,
                new C1ObliqueTextureBlockData
                (
                    new CPosition2(0, 6),
                    new CPosition2(13, 7),
                    new CBlockDataBase.SBlockInfo(40, true, true, true, true, false, 9f, false)
                )
            },
            // MID
            {
                EBlockType.StairLogUp,
                new C1MidTextureBlockData
                (
                    new CPosition2(10, 3),
                    new CPosition2(10, 1),
                    new CBlockDataBase.SBlockInfo(40, true, true, true, true, false, 9f, false),
                    0f
                )
            },{
                EBlockType.Ladder,
                new C1MidTextureBlockData
                (
                    new CPosition2(6, 3),
                    new CPosition2(6, 3),
                    new CBlockDataBase.SBlockInfo(10, true, true, true, true, false, 3f, true),
                    0f
                )
            },{
                EBlockType.Carpet,
                new C1MidTextureBlockData
                (
                    new CPosition2(11, 3),
                    new CPosition2(11, 0),
                    new CBlockDataBase.SBlockInfo(5, true, true, true, true, false, 9f, false),
                    0.49f
                )
            },
            // 2 TEXTURES
            {
                EBlockType.SpruceLog,
                new C2TexturesBlockData
                (
                    new CPosition2(4, 0),
                    new CPosition2(4, 5),
                    new CPosition2(3, 0),
                    new CBlockDataBase.SBlockInfo(10, true, true, false, false, false, 9f, false)
                )
            },
            // 3 TEXTURES
            {
                EBlockType.Furnace,
                new C3TexturesBlockData
                (
                    new CPosition2(1, 1),
                    new CPosition2(0, 0),
                    new CPosition2(1, 0),
                    new CPosition2(0, 0),
                    new CBlockDataBase.SBlockInfo(5, true, true, false, false, false, 9f, false)
                )
            },{
                EBlockType.Chest,
                new C3TexturesBlockData
                (
                    new CPosition2(1, 1),
                    new CPosition2(0, 0),
                    new CPosition2(1, 0),
                    new CPosition2(0, 0),
                    new CBlockDataBase.SBlockInfo(5, true, true, false, false, false, 9f, false)
                )
            },{
                EBlockType.Workbench,
                new C3TexturesBlockData
                (
                    new CPosition2(7, 5),
                    new CPosition2(4, 3),
                    new CPosition2(1, 0),
                    new CPosition2(4, 3),
                    new CBlockDataBase.SBlockInfo(5, true, true, false, false, false, 9f, false)
                )
            },{
                EBlockType.GrassDirtCollider,
                new C3TexturesBlockData
                (
                    new CPosition2(3, 0),
                    new CPosition2(2, 0),
                    new CPosition2(3, 0),
                    new CPosition2(2, 0),
                    new CBlockDataBase.SBlockInfo(20, true, true, false, false, false, 9f, false)
                )
            },{
                EBlockType.Cactus,
                new C3TexturesBlockData
                (
                    new CPosition2(1, 4),
                    new CPosition2(0, 4),
                    new CPosition2(1, 4),
                    new CPosition2(0, 4),
                    new CBlockDataBase.SBlockInfo(160, true, true, false, false, false, 9f, false)
                )
            },{
                EBlockType.OakLog,
                new C3TexturesBlockData
                (
                    new CPosition2(3, 4),
                    new CPosition2(2, 4),
                    new CPosition2(3, 4),
                    new CPosition2(1, 4),
                    new CBlockDataBase.SBlockInfo(10, true, true, false, false, false, 9f, false)
                )
            },{
                EBlockType.StoneBriks,
                new C3TexturesBlockData
                (
                    new CPosition2(5, 4),
                    new CPosition2(4, 4),
                    new CPosition2(5, 4),
                    new CPosition2(2, 4),
                    new CBlockDataBase.SBlockInfo(80, true, true, false, false, false, 9f, false)
                )
            },{
                EBlockType.SandstoneBriks,
                new C3TexturesBlockData
                (
                    new CPosition2(7, 4),
                    new CPosition2(6, 4),
                    new CPosition2(7, 4),
                    new CPosition2(3, 4),
                    new CBlockDataBase.SBlockInfo(40, true, true, false, false, false, 9f, false)
                )
            },{
                EBlockType.TntBlock,
                new C3TexturesBlockData
                (
                    new CPosition2(8, 3),
                    new CPosition2(7, 3),
                    new CPosition2(8, 3),
                    new CPosition2(6, 0),
                    new CBlockDataBase.SBlockInfo(5, true, true, false, false, false, 9f, false)
                )
            },{
                EBlockType.Hive,
                new C3TexturesBlockData
                (
                    new CPosition2(8, 0),
                    new CPosition2(7, 0),
                    new CPosition2(6, 0),
                    new CPosition2(5, 0),
                    new CBlockDataBase.SBlockInfo(5, true, true, false, false, false, 9f, false)
                )
            },

            // BILLBOARDS
            {
                EBlockType.OakLeaf,
                new C1BillboardBlockData
                (
                    new CPosition2(14, 8),
                    new CPosition2(14, 5),
                    0,
                    3f,
                    EBlockCategory.CraftItem
                )
            },{
                EBlockType.AppleSeed,
                new C1BillboardBlockData
                (
                    new CPosition2(14, 11),
                    new CPosition2(14, 8),
                    0,
                    3f,
                    EBlockCategory.CraftItem
                )
            },{
                EBlockType.TorchMedieval,
                new C1BillboardBlockData
                (
                    new CPosition2(15, 11),
                    new CPosition2(15, 8),
                    0,
                    3f,
                    EBlockCategory.CraftItem
                )
            },{
                EBlockType.Bread,
                new C1BillboardBlockData
                (
                    new CPosition2(14, 10),
                    new CPosition2(14, 7),
                    0,
                    3f,
                    EBlockCategory.CraftItem
                )
            },{
                EBlockType.Cookie,
                new C1BillboardBlockData
                (
                    new CPosition2(15, 10),
                    new CPosition2(15, 7),
                    0,
                    3f,
                    EBlockCategory.CraftItem
                )
            },{
                // Its picture is the cookie's until the atlas has an egg.
                EBlockType.Egg,
                new C1BillboardBlockData
                (
                    new CPosition2(15, 10),
                    new CPosition2(15, 7),
                    0,
                    3f,
                    EBlockCategory.Food
                )
            },{
                EBlockType.RedMushroom,
                new C1BillboardBlockData
                (
                    new CPosition2(14, 9),
                    new CPosition2(14, 6),
                    2,
                    3f,
                    EBlockCategory.Armor
                )
            },{
                EBlockType.IronArmorFace,
                new C1BillboardBlockData
                (
                    new CPosition2(6, 12),
                    new CPosition2(7, 14),
                    2,
                    3f,
                    EBlockCategory.Armor
                )
            },{
                EBlockType.IronArmorTorso,
                new C1BillboardBlockData
                (
                    new CPosition2(6, 11),
                    new CPosition2(7, 13),
                    2,
                    3f,
                    EBlockCategory.Armor
                )
            },{
                EBlockType.IronArmorLeggins,
                new C1BillboardBlockData
                (
                    new CPosition2(6, 10),
                    new CPosition2(7, 12),
                    2,
                    3f,
                    EBlockCategory.Armor
                )
            },{
                EBlockType.IronArmorFeet,
                new C1BillboardBlockData
                (
                    new CPosition2(6, 9),
                    new CPosition2(7, 11),
                    2,
                    3f,
                    EBlockCategory.Armor
                )
            },{
                EBlockType.GoldArmorFace,
                new C1BillboardBlockData
                (
                    new CPosition2(7, 12),
                    new CPosition2(8, 14),
                    2,
                    3f,
                    EBlockCategory.Armor
                )
            },{
                EBlockType.GoldArmorTorso,
                new C1BillboardBlockData
                (
                    new CPosition2(7, 11),
                    new CPosition2(8, 13),
                    2,
                    3f,
                    EBlockCategory.Armor
                )
            },{
                EBlockType.GoldArmorLeggins,
                new C1BillboardBlockData
                (
                    new CPosition2(7, 10),
                    new CPosition2(8, 12),
                    2,
                    3f,
                    EBlockCategory.Armor
                )
            },{
                EBlockType.GoldArmorFeet,
                new C1BillboardBlockData
                (
                    new CPosition2(7, 9),
                    new CPosition2(8, 11),
                    2,
                    3f,
                    EBlockCategory.Armor
                )
            },{
                EBlockType.DiamondArmorFace,
                new C1BillboardBlockData
                (
                    new CPosition2(8, 12),
                    new CPosition2(9, 14),
                    2,
                    3f,
                    EBlockCategory.Armor
                )
            },{
                EBlockType.DiamondArmorTorso,
                new C1BillboardBlockData
                (
                    new CPosition2(8, 11),
                    new CPosition2(9, 13),
                    2,
                    3f,
                    EBlockCategory.Armor
                )
            },{
                EBlockType.DiamondArmorLeggins,
                new C1BillboardBlockData
                (
                    new CPosition2(8, 10),
                    new CPosition2(9, 12),
                    2,
                    3f,
                    EBlockCategory.Armor
                )
            },{
                EBlockType.DiamondArmorFeet,
                new C1BillboardBlockData
                (
                    new CPosition2(8, 9),
                    new CPosition2(9, 11),
                    2,
                    3f,
                    EBlockCategory.Armor
                )
            },{
                EBlockType.LeatherArmorFace,
                new C1BillboardBlockData
                (
                    new CPosition2(9, 12),
                    new CPosition2(10, 14),
                    2,
                    3f,
                    EBlockCategory.Armor
                )
            },{
                EBlockType.LeatherArmorTorso,
                new C1BillboardBlockData
                (
                    new CPosition2(9, 11),
                    new CPosition2(10, 13),
                    2,
                    3f,
                    EBlockCategory.Armor
                )
            },{
                EBlockType.LeatherArmorLeggins,
                new C1BillboardBlockData
                (
                    new CPosition2(9, 10),
                    new CPosition2(10, 12),
                    2,
                    3f,
                    EBlockCategory.Armor
                )
            },{
                EBlockType.LeatherArmorFeet,
                new C1BillboardBlockData
                (
                    new CPosition2(9, 9),
                    new CPosition2(10, 11),
                    2,
                    3f,
                    EBlockCategory.Armor
                )
            },{
                EBlockType.StickIron,
                new C1BillboardBlockData
                (
                    new CPosition2(14, 7),
                    new CPosition2(14, 4),
                    0,
                    3f,
                    EBlockCategory.CraftItem
                )
            },{
                EBlockType.StickStone,
                new C1BillboardBlockData
                (
                    new CPosition2(13, 7),
                    new CPosition2(13, 4),
                    0,
                    3f,
                    EBlockCategory.CraftItem
                )
            },{
                EBlockType.StickWooden,
                new C1BillboardBlockData
                (
                    new CPosition2(15, 7),
                    new CPosition2(15, 4),
                    0,
                    3f,
                    EBlockCategory.CraftItem
                )
            },{
                EBlockType.StickGold,
                new C1BillboardBlockData
                (
                    new CPosition2(15, 8),
                    new CPosition2(15, 5),
                    0,
                    3f,
                    EBlockCategory.CraftItem
                )
            },{
                EBlockType.StickDiamond,
                new C1BillboardBlockData
                (
                    new CPosition2(14, 6),
                    new CPosition2(14, 3),
                    0,
                    3f,
                    EBlockCategory.CraftItem
                )
            },{
                EBlockType.Coal,
                new C1BillboardBlockData
                (
                    new CPosition2(15, 9),
                    new CPosition2(15, 6),
                    0,
                    3f,
                    EBlockCategory.CraftItem
                )
            },{
                EBlockType.Diamond,
                new C1BillboardBlockData
                (
                    new CPosition2(15, 6),
                    new CPosition2(15, 3),
                    0,
                    3f,
                    EBlockCategory.CraftItem
                )
            },{
                EBlockType.Ruby,
                new C1BillboardBlockData
                (
                    new CPosition2(15, 6),
                    new CPosition2(15, 3),
                    0,
                    3f,
                    EBlockCategory.CraftItem
                )
            },{
                EBlockType.Gold,
                new C1BillboardBlockData
                (
                    new CPosition2(15, 9),
                    new CPosition2(15, 6),
                    0,
                    3f,
                    EBlockCategory.CraftItem
                )
            },{
                EBlockType.Iron,
                new C1BillboardBlockData
                (
                    new CPosition2(15, 9),
                    new CPosition2(15, 6),
                    0,
                    3f,
                    EBlockCategory.CraftItem
                )
            },{
                EBlockType.StoneArrow,
                new C1BillboardBlockData
                (
                    new CPosition2(13, 7),
                    new CPosition2(13, 4),
                    0,
                    3f,
                    EBlockCategory.CraftItem
                )
            },{
                EBlockType.IronArrow,
                new C1BillboardBlockData
                (
                    new CPosition2(14, 7),
                    new CPosition2(14, 4),
                    0,
                    3f,
                    EBlockCategory.CraftItem
                )
            },{
                EBlockType.GoldArrow,
                new C1BillboardBlockData
                (
                    new CPosition2(15, 8),
                    new CPosition2(15, 5),
                    0,
                    3f,
                    EBlockCategory.CraftItem
                )
            },{
                EBlockType.DiaArrow,
                new C1BillboardBlockData
                (
                    new CPosition2(14, 6),
                    new CPosition2(14, 3),
                    0,
                    3f,
                    EBlockCategory.CraftItem
                )
            },{
                EBlockType.CottonSeed,
                new C1BillboardBlockData
                (
                    new CPosition2(11, 6),
                    new CPosition2(6, 9),
                    0,
                    3f,
                    EBlockCategory.CraftItem
                )
            },
            {
                EBlockType.Grain,
                new C1BillboardBlockData
                (
                    new CPosition2(12, 7),
                    new CPosition2(6, 8),
                    0,
                    3f,
                    EBlockCategory.CraftItem
                )
            },
            {
                EBlockType.CarrotSeed,
                new C1BillboardBlockData
                (
                    new CPosition2(11, 7),
                    new CPosition2(5, 8),
                    0,
                    3f,
                    EBlockCategory.CraftItem
                )
            },
            {
                EBlockType.PotatoSeed,
                new C1BillboardBlockData
                (
                    new CPosition2(10, 7),
                    new CPosition2(4, 8),
                    0,
                    3f,
                    EBlockCategory.CraftItem
                )
            },
            // OBJECTS
            {
                EBlockType.BannerPurple,
                new CObjectBlockData
                (
                    new CPosition2(11, 9),
                    new Vector2[2]{ new Vector2(14, 1), new Vector2(0, 0) },
                    "Flag",
                    new CBlockDataBase.SBlockInfo(10, true, true, true, true, false, 5f, false),
                    new CPosition3[4]{ new CPosition3(0, 0, 0), new CPosition3(0,1, 0), new CPosition3(0,0,-1), new CPosition3(0,1,-1)},
                    0
                )
            },
            {
                EBlockType.Table,
                new CObjectBlockData
                (
                    new CPosition2(12, 9),
                    new Vector2[1]{ new Vector2(0, 0) },
                    "Table",
                    new CBlockDataBase.SBlockInfo(10, true, true, true, true, false, 5f, false),
                    new CPosition3[1]{ new CPosition3(0, 0, 0) },
                    0
                )
            },
            {
                EBlockType.BedRed,
                new CObjectBlockData
                (
                    new CPosition2(13, 0),
                    new Vector2[1]{ new Vector2(0, 0) },
                    "Bed",
                    new CBlockDataBase.SBlockInfo(10, true, true, true, true, false, 5f, false),
                    new CPosition3[2]{ new CPosition3(0, 0, 0), new CPosition3(0, 0, 1) },
                    0
                )
            },
            {
                EBlockType.DoorWood,
                new CObjectBlockData
                (
                    new CPosition2(12, 1),
                    new Vector2[1]{ new Vector2(0, 0) },
                    "Door",
                    new CBlockDataBase.SBlockInfo(40, true, true, true, true, false, 5f, false),
                    new CPosition3[2]{ new CPosition3(0, 0, 0), new CPosition3(0, 1, 0) },
                    0
                )
            },
            {
                EBlockType.DoorIron,
                new CObjectBlockData
                (
                    new CPosition2(13, 1),
                    new Vector2[1]{ new Vector2(1, 0) },
                    "Door",
                    new CBlockDataBase.SBlockInfo(10, true, true, true, true, false, 5f, false),
                    new CPosition3[2]{ new CPosition3(0, 0, 0), new CPosition3(0, 1, 0) },
                    0
                )
            },
            {
                EBlockType.DoorGold,
                new CObjectBlockData
                (
                    new CPosition2(7, 7),
                    new Vector2[1]{ new Vector2(2, 0) },
                    "Door",
                    new CBlockDataBase.SBlockInfo(80, true, true, true, true, false, 5f, false),
                    new CPosition3[2]{ new CPosition3(0, 0, 0), new CPosition3(0, 1, 0) },
                    0
                )
            },
            {
                EBlockType.DoorDia,
                new CObjectBlockData
                (
                    new CPosition2(6, 7),
                    new Vector2[1]{ new Vector2(3, 0) },
                    "Door",
                    new CBlockDataBase.SBlockInfo(160, true, true, true, true, false, 5f, false),
                    new CPosition3[2]{ new CPosition3(0, 0, 0), new CPosition3(0, 1, 0) },
                    0
                )
            },
            {
                EBlockType.FenceOak,
                new CObjectFenceData
                (
                    new CPosition2(14, 0),
                    new Vector2[1]{ new Vector2(0, 0) },
                    "Fence01a",
                    "Fence01b",
                    "Fence01c",
                    "Fence01d",
                    "Fence01e",
                    "Fence01f",
                    new CBlockDataBase.SBlockInfo(10, true, true, true, true, false, 5f, false)
                )
            },
            {
                EBlockType.WoodSpikes,
                new CObjectBlockData
                (
                    new CPosition2(12, 0),
                    new Vector2[1]{ new Vector2(1, 0) },
                    "Spikes",
                    new CBlockDataBase.SBlockInfo(10, false, true, true, true, false, 5f, false)
                )
            },
            {
                EBlockType.IronSpikes,
                new CObjectBlockData
                (
                    new CPosition2(8, 9),
                    new Vector2[1]{ new Vector2(0, 0) },
                    "Spikes",
                    new CBlockDataBase.SBlockInfo(20, false, true, true, true, false, 5f, false)
                )
            },
            {
                EBlockType.GoldSpikes,
                new CObjectBlockData
                (
                    new CPosition2(9, 9),
                    new Vector2[1]{ new Vector2(2, 0) },
                    "Spikes",
                    new CBlockDataBase.SBlockInfo(40, false, true, true, true, false, 5f, false)
                )
            },
            {
                EBlockType.DiaSpikes,
                new CObjectBlockData
                (
                    new CPosition2(10, 9),
                    new Vector2[1]{ new Vector2(3, 0) },
                    "Spikes",
                    new CBlockDataBase.SBlockInfo(60, false, true, true, true, false, 5f, false)
                )
            },
            {
                EBlockType.LightBlock,
                new CObjectBlockData
                (
                    new CPosition2(14, 1),
                    new Vector2[1]{ new Vector2(0, 0) },
                    "Torch",
                    new CBlockDataBase.SBlockInfo(5, true, true, true, true, false, 5f, false)
                )
            },
            // HAMMERS
            {
                EBlockType.GoldHammer,
                new CObjectBlockData
                (
                    new CPosition2(0, 10),
                    new Vector2[1]{ new Vector2(0, 0) },
                    "Hammer",
                    new CBlockDataBase.SBlockInfo(10, true, true, false, true, false, 3f, false)
                )
            },
            {
                EBlockType.WoodenHammer,
                new CObjectBlockData
                (
                    new CPosition2(0, 11),
                    new Vector2[1]{ new Vector2(0, 0) },
                    "Hammer",
                    new CBlockDataBase.SBlockInfo(10, true, true, false, true, false, 3f, false)
                )
            },
            {
                EBlockType.StoneHammer,
                new CObjectBlockData
                (
                    new CPosition2(0, 12),
                    new Vector2[1]{ new Vector2(0, 0) },
                    "Hammer",
                    new CBlockDataBase.SBlockInfo(10, true, true, false, true, false, 3f, false)
                )
            },
            {
                EBlockType.DiaHammer,
                new CObjectBlockData
                (
                    new CPosition2(0, 13),
                    new Vector2[1]{ new Vector2(0, 0) },
                    "Hammer",
                    new CBlockDataBase.SBlockInfo(10, true, true, false, true, false, 3f, false)
                )
            },
            // PICKAXES
            {
                EBlockType.GoldPickAxe,
                new CObjectBlockData
                (
                    new CPosition2(6, 10),
                    new Vector2[1]{ new Vector2(0, 0) },
                    "PickAxe",
                    new CBlockDataBase.SBlockInfo(10, true, true, false, true, false, 4f, false)
                )
            },
            {
                EBlockType.WoodenPickAxe,
                new CObjectBlockData
                (
                    new CPosition2(6, 11),
                    new Vector2[1]{ new Vector2(0, 0) },
                    "PickAxe",
                    new CBlockDataBase.SBlockInfo(10, true, true, false, true, false, 4f, false)
                )
            },
            {
                EBlockType.StonePickAxe,
                new CObjectBlockData
                (
                    new CPosition2(6, 12),
                    new Vector2[1]{ new Vector2(0, 0) },
                    "PickAxe",
                    new CBlockDataBase.SBlockInfo(10, true, true, false, true, false, 4f, false)
                )
            },
            {
                EBlockType.DiaPickAxe,
                new CObjectBlockData
                (
                    new CPosition2(6, 13),
                    new Vector2[1]{ new Vector2(0, 0) },
                    "PickAxe",
                    new CBlockDataBase.SBlockInfo(10, true, true, false, true, false, 4f, false)
                )
            },
            // SHOVEL
            {
                EBlockType.GoldShovel,
                new CObjectBlockData
                (
                    new CPosition2(4, 10),
                    new Vector2[1]{ new Vector2(0, 0) },
                    "Shovel",
                    new CBlockDataBase.SBlockInfo(10, true, true, false, true, false, 3f, false)
                )
            },
            {
                EBlockType.WoodenShovel,
                new CObjectBlockData
                (
                    new CPosition2(4, 11),
                    new Vector2[1]{ new Vector2(0, 0) },
                    "Shovel",
                    new CBlockDataBase.SBlockInfo(10, true, true, false, true, false, 3f, false)
                )
            },
            {
                EBlockType.StoneShovel,
                new CObjectBlockData
                (
                    new CPosition2(4, 12),
                    new Vector2[1]{ new Vector2(0, 0) },
                    "Shovel",
                    new CBlockDataBase.SBlockInfo(10, true, true, false, true, false, 3f, false)
                )
            },
            {
                EBlockType.DiaShovel,
                new CObjectBlockData
                (
                    new CPosition2(4, 13),
                    new Vector2[1]{ new Vector2(0, 0) },
                    "Shovel",
                    new CBlockDataBase.SBlockInfo(10, true, true, false, true, false, 3f, false)
                )
            },
            // AXE
            {
                EBlockType.GoldAxe,
                new CObjectBlockData
                (
                    new CPosition2(2, 10),
                    new Vector2[1]{ new Vector2(0, 0) },
                    "Axe",
                    new CBlockDataBase.SBlockInfo(10, true, true, false, true, false, 2f, false)
                )
            },
            {
                EBlockType.WoodenAxe,
                new CObjectBlockData
                (
                    new CPosition2(2, 11),
                    new Vector2[1]{ new Vector2(0, 0) },
                    "Axe",
                    new CBlockDataBase.SBlockInfo(10, true, true, false, true, false, 2f, false)
                )
            },
            {
                EBlockType.StoneAxe,
                new CObjectBlockData
                (
                    new CPosition2(2, 12),
                    new Vector2[1]{ new Vector2(0, 0) },
                    "Axe",
                    new CBlockDataBase.SBlockInfo(10, true, true, false, true, false, 2f, false)
                )
            },
            {
                EBlockType.DiaAxe,
                new CObjectBlockData
                (
                    new CPosition2(2, 13),
                    new Vector2[1]{ new Vector2(0, 0) },
                    "Axe",
                    new CBlockDataBase.SBlockInfo(10, true, true, false, true, false, 2f, false)
                )
            },
            // BOW
            {
                EBlockType.GoldBow,
                new CObjectBlockData
                (
                    new CPosition2(1, 10),
                    new Vector2[1]{ new Vector2(0, 0) },
                    "Bow",
                    new CBlockDataBase.SBlockInfo(10, true, true, false, true, false, 2f, false)
                )
            },
            {
                EBlockType.WoodenBow,
                new CObjectBlockData
                (
                    new CPosition2(1, 11),
                    new Vector2[1]{ new Vector2(0, 0) },
                    "Bow",
                    new CBlockDataBase.SBlockInfo(10, true, true, false, true, false, 2f, false)
                )
            },
            {
                EBlockType.StoneBow,
                new CObjectBlockData
                (
                    new CPosition2(1, 12),
                    new Vector2[1]{ new Vector2(0, 0) },
                    "Bow",
                    new CBlockDataBase.SBlockInfo(10, true, true, false, true, false, 2f, false)
                )
            },
            {
                EBlockType.DiaBow,
                new CObjectBlockData
                (
                    new CPosition2(1, 13),
                    new Vector2[1]{ new Vector2(0, 0) },
                    "Bow",
                    new CBlockDataBase.SBlockInfo(10, true, true, false, true, false, 2f, false)
                )
            },
            // KNIFE
            {
                EBlockType.GoldKnife,
                new CObjectBlockData
                (
                    new CPosition2(3, 10),
                    new Vector2[1]{ new Vector2(0, 0) },
                    "Knife",
                    new CBlockDataBase.SBlockInfo(10, true, true, false, true, false, 2f, false)
                )
            },
            {
                EBlockType.WoodenKnife,
                new CObjectBlockData
                (
                    new CPosition2(3, 11),
                    new Vector2[1]{ new Vector2(0, 0) },
                    "Knife",
                    new CBlockDataBase.SBlockInfo(10, true, true, false, true, false, 2f, false)
                )
            },
            {
                EBlockType.StoneKnife,
                new CObjectBlockData
                (
                    new CPosition2(3, 12),
                    new Vector2[1]{ new Vector2(0, 0) },
                    "Knife",
                    new CBlockDataBase.SBlockInfo(10, true, true, false, true, false, 2f, false)
                )
            },
            {
                EBlockType.DiaKnife,
                new CObjectBlockData
                (
                    new CPosition2(3, 13),
                    new Vector2[1]{ new Vector2(0, 0) },
                    "Knife",
                    new CBlockDataBase.SBlockInfo(10, true, true, false, true, false, 2f, false)
                )
            },
            // SPEAR
            {
                EBlockType.GoldSpear,
                new CObjectBlockData
                (
                    new CPosition2(5, 10),
                    new Vector2[1]{ new Vector2(0, 0) },
                    "Spear",
                    new CBlockDataBase.SBlockInfo(10, true, true, false, true, false, 5f, false)
                )
            },
            {
                EBlockType.WoodenSpear,
                new CObjectBlockData
                (
                    new CPosition2(5, 11),
                    new Vector2[1]{ new Vector2(0, 0) },
                    "Spear",
                    new CBlockDataBase.SBlockInfo(10, true, true, false, true, false, 5f, false)
                )
            },
            {
                EBlockType.StoneSpear,
                new CObjectBlockData
                (
                    new CPosition2(5, 12),
                    new Vector2[1]{ new Vector2(0, 0) },
                    "Spear",
                    new CBlockDataBase.SBlockInfo(10, true, true, false, true, false, 5f, false)
                )
            },
            {
                EBlockType.DiaSpear,
                new CObjectBlockData
                (
                    new CPosition2(5, 13),
                    new Vector2[1]{ new Vector2(0, 0) },
                    "Spear",
                    new CBlockDataBase.SBlockInfo(10, true, true, false, true, false, 5f, false)
                )
            },
            // SWORD
            {
                EBlockType.WoodenSword,
                new CObjectBlockData
                (
                    new CPosition2(11, 11),
                    new Vector2[1]{ new Vector2(0, 0) },
                    "Sword",
                    new CBlockDataBase.SBlockInfo(10, true, true, false, true, false, 4f, false)
                )
            },
            {
                EBlockType.GoldSword,
                new CObjectBlockData
                (
                    new CPosition2(12, 11),
                    new Vector2[1]{ new Vector2(0, 0) },
                    "Sword",
                    new CBlockDataBase.SBlockInfo(10, true, true, false, true, false, 4f, false)
                )
            },
            {
                EBlockType.StoneSword,
                new CObjectBlockData
                (
                    new CPosition2(13, 11),
                    new Vector2[1]{ new Vector2(0, 0) },
                    "Sword",
                    new CBlockDataBase.SBlockInfo(10, true, true, false, true, false, 4f, false)
                )
            },
            {
                EBlockType.DiaSword,
                new CObjectBlockData
                (
                    new CPosition2(14, 11),
                    new Vector2[1]{ new Vector2(0, 0) },
                    "Sword",
                    new CBlockDataBase.SBlockInfo(10, true, true, false, true, false, 4f, false)
                )
            },
            // 4 TEXTURES
            {
                EBlockType.Tnt,
                new C4TexturesBlockData
                (
                    new CPosition2(7, 1),
                    new CPosition2(7, 1),
                    new CPosition2(6, 1),
                    new CPosition2(5, 1),
                    new CPosition2(5, 1),
                    new CBlockDataBase.SBlockInfo(10, true, true, false, false, false, 9f, false)
                )
            },
            {
                EBlockType.Melon,
                new C4TexturesBlockData
                (
                    new CPosition2(9, 8),
                    new CPosition2(9, 6),
                    new CPosition2(9, 7),
                    new CPosition2(8, 7),
                    new CPosition2(13, 6),
                    new CBlockDataBase.SBlockInfo(10, true, true, false, false, false, 9f, false)
                )
            },
            {
                EBlockType.PumpkinUncarved,
                new C4TexturesBlockData
                (
                    new CPosition2(8, 2),
                    new CPosition2(8, 2),
                    new CPosition2(6, 2),
                    new CPosition2(7, 2),
                    new CPosition2(6, 2),
                    new CBlockDataBase.SBlockInfo(10, true, true, false, false, false, 9f, false)
                )
            },
            // DIAGONALS
            {
                EBlockType.SandstoneBriksDiagonalLeft,
                new C1DiagonalTexturesBlockData
                (
                    new CPosition2(0, 7),
                    new CPosition2(0, 7),
                    new CBlockDataBase.SBlockInfo(1, false, true, true, true, true, 9f, false)
                )
            },
            {
                EBlockType.SandstoneBriksDiagonalRight,
                new C1DiagonalTexturesBlockData
                (
                    new CPosition2(2, 7),
                    new CPosition2(2, 7),
                    new CBlockDataBase.SBlockInfo(1, false, true, true, true, false, 9f, false)
                )
            },
            {
                EBlockType.StoneBriksDiagonalLeft,
                new C1DiagonalTexturesBlockData
                (
                    new CPosition2(3, 7),
                    new CPosition2(3, 7),
                    new CBlockDataBase.SBlockInfo(1, false, true, true, true, true, 9f, false)
                )
            },
            {
                EBlockType.StoneBriksDiagonalRight,
                new C1DiagonalTexturesBlockData
                (
                    new CPosition2(3, 7),
                    new CPosition2(3, 7),
                    new CBlockDataBase.SBlockInfo(1, false, true, true, true, false, 9f, false)
                )
            },
            {
                EBlockType.PlanksOakDiagonalLeftRight,
                new C1DiagonalTexturesBlockData
                (
                    new CPosition2(3, 7),
                    new CPosition2(3, 7),
                    new CBlockDataBase.SBlockInfo(1, false, true, true, true, false, 9f, false)
                )
            },
            {
                EBlockType.PlanksSpruceDiagonalLeft,
                new C1DiagonalTexturesBlockData
                (
                    new CPosition2(4, 9),
                    new CPosition2(4, 9),
                    new CBlockDataBase.SBlockInfo(1, false, true, true, true, false, 9f, false)
                )
            },
            {
                EBlockType.PlanksSpruceDiagonalRight,
                new C1DiagonalTexturesBlockData
                (
                    new CPosition2(5, 9),
                    new CPosition2(5, 9),
                    new CBlockDataBase.SBlockInfo(1, false, true, true, true, false, 9f, false)
                )
            },
            {
                EBlockType.TheDevilsDoorFill,
                new C1DiagonalTexturesBlockData
                (
                    new CPosition2(2, 15),
                    new CPosition2(2, 15),
                    new CBlockDataBase.SBlockInfo(1, false, true, true, true, true, 9f, false)
                )
            },
            {
                EBlockType.TheDevilsDoorClose,
                new C1DiagonalTexturesBlockData
                (
                    new CPosition2(3, 15),
                    new CPosition2(3, 15),
                    new CBlockDataBase.SBlockInfo(1, false, true, true, true, true, 9f, false)
                )
            },
            {
                EBlockType.GrassPlant,
                new C1DiagonalTexturesBlockData
                (
                    new CPosition2(10, 6),
                    new CPosition2(10, 6),
                    new CBlockDataBase.SBlockInfo(1, false, true, true, true, true, 9f, false)
                )
            },
            {
                EBlockType.SnowPlant,
                new C1DiagonalTexturesBlockData
                (
                    new CPosition2(10, 6),
                    new CPosition2(10, 6),
                    new CBlockDataBase.SBlockInfo(1, false, true, true, true, true, 9f, false)
                )
            },
            {
                EBlockType.SnowPlant2,
                new C1DiagonalTexturesBlockData
                (
                    new CPosition2(10, 6),
                    new CPosition2(10, 6),
                    new CBlockDataBase.SBlockInfo(1, false, true, true, true, true, 9f, false)
                )
            },
            {
                EBlockType.Deadbush,
                new C1DiagonalTexturesBlockData
                (
                    new CPosition2(10, 6),
                    new CPosition2(10, 6),
                    new CBlockDataBase.SBlockInfo(1, false, true, true, true, true, 9f, false)
                )
            },
            {
                EBlockType.Empty,
                new CEmptyBlockData()
            }
        };

        /// <summary>
        /// Food value per type, read only through GetFoodData. Unlike the damage map, it is never
        /// copied into an array or cleared, so it can be read before Init. Values may be zero or
        /// negative, for example PlanksSpruceDiagonalRight is -1. A type missing from the map also
        /// yields 0, so a result of 0 cannot tell StickIron's listed 0 apart from an unlisted type.
        /// </summary>
        static readonly Dictionary<EBlockType, int> foodData = new Dictionary<EBlockType, int>(default(EBlockTypeComparer))
        {
            { EBlockType.OakLeaf, 5 },
            { EBlockType.PlanksSpruceDiagonalRight, -1 },
            { EBlockType.PlanksSpruceDiagonalLeft, 1 },
            { EBlockType.StickIron, 0 },
            { EBlockType.StickStone, 10 },
            { EBlockType.AppleSeed, 25 },
            { EBlockType.TorchMedieval, 2 },
            { EBlockType.Bread, 10 },
            { EBlockType.Cookie, 15 },
            { EBlockType.Egg, 10 },
        };

        /// <summary>
        /// Inventory category per type. GetBlockCategory, GetItemsByCategory, GetAllItems and
        /// GetRandomBlock all read this map and nothing else; none of them reads the EBlockCategory
        /// argument given to the billboard constructors in the render map. The values used are
        /// Block, Tool, CraftItem, Food and Armor. No entry maps to None, and Empty has no entry at
        /// all. A duplicate key throws during type initialization, as with the other maps.
        /// </summary>
        static readonly Dictionary<EBlockType, EBlockCategory> categories = new Dictionary<EBlockType, EBlockCategory>(default(EBlockTypeComparer))
        {
            { EBlockType.Log, EBlockCategory.Block },
            { EBlockType.PlanksGallo, EBlockCategory.Block },
            { EBlockType.PlanksSteel, EBlockCategory.Block },
            { EBlockType.PlanksOak, EBlockCategory.Block },
            { EBlockType.ClayStage1, EBlockCategory.Block },
            { EBlockType.ClayStage2, EBlockCategory.Block },
            { EBlockType.ClayStage3, EBlockCategory.Block },
            { EBlockType.ClayStage4, EBlockCategory.Block },
            { EBlockType.ClayStage5, EBlockCategory.Block },
            { EBlockType.ClayStage6, EBlockCategory.Block },
            { EBlockType.ClayStage7, EBlockCategory.Block },
            { EBlockType.ClayPot, EBlockCategory.Block },
            { EBlockType.DoubleTreeTrunk, EBlockCategory.Block },
            { EBlockType.BrickBlock, EBlockCategory.Block },
            { EBlockType.DoubleOakPlanks, EBlockCategory.Block },
            { EBlockType.PlanksNegroSteel, EBlockCategory.Block },
            { EBlockType.PlanksGalloSteel, EBlockCategory.Block },
            { EBlockType.PlanksNegroSpruce, EBlockCategory.Block },
            { EBlockType.PlanksSpruceBlack, EBlockCategory.Block },
            { EBlockType.DoubleSpruceBlock, EBlockCategory.Block },
            { EBlockType.PlanksNegroGallo, EBlockCategory.Block },
            { EBlockType.PlanksGalloNegro, EBlockCategory.Block },
            { EBlockType.PlanksBlackSpruce, EBlockCategory.Block },
            { EBlockType.WoodenBrickRight, EBlockCategory.Block },
            { EBlockType.PlanksPackedSand, EBlockCategory.Block },
            { EBlockType.PlanksNegroSpruceObliqueRight, EBlockCategory.Block },
            { EBlockType.PlanksNegroSpruceObliqueLeft, EBlockCategory.Block },
            { EBlockType.PlanksNegroGalloObliqueLeft, EBlockCategory.Block },
            { EBlockType.PlanksNegroGalloObliqueRight, EBlockCategory.Block },
            { EBlockType.PlanksSpruceBlackObliqueLeft, EBlockCategory.Block },
            { EBlockType.PlanksSpruceBlackObliqueRight, EBlockCategory.Block },
            { EBlockType.PlanksBlackSpruceObliqueLeft, EBlockCategory.Block },
            { EBlockType.PlanksBlackSpruceObliqueRight, EBlockCategory.Block },
            { EBlockType.StairLogUp, EBlockCategory.Block },
            { EBlockType.Ladder, EBlockCategory.Block },
            { EBlockType.Carpet, EBlockCategory.Block },
            { EBlockType.LiquidWater, EBlockCategory.Block },
            { EBlockType.Dirt, EBlockCategory.Block },
            { EBlockType.GrassDirt, EBlockCategory.Block },
            { EBlockType.Sand, EBlockCategory.Block },
            { EBlockType.Snow, EBlockCategory.Block },
            { EBlockType.CementgreyDirt, EBlockCategory.Block },
            { EBlockType.CementGrass, EBlockCategory.Block },
            { EBlockType.Furnace, EBlockCategory.Block },
            { EBlockType.Chest, EBlockCategory.Block },
            { EBlockType.TheDevilsDoorFill, EBlockCategory.Block },
            { EBlockType.TheDevilsDoorClose, EBlockCategory.Block },
            { EBlockType.GrassPlant, EBlockCategory.Block },
            { EBlockType.SnowPlant, EBlockCategory.Block },
            { EBlockType.SnowPlant2, EBlockCategory.Block },
            { EBlockType.Deadbush, EBlockCategory.Block },
            { EBlockType.GrassDirtCollider, EBlockCategory.Block },
            { EBlockType.Cactus, EBlockCategory.Block },
            { EBlockType.OakLog, EBlockCategory.Block },
            { EBlockType.StoneBriks, EBlockCategory.Block },
            { EBlockType.SandstoneBriks, EBlockCategory.Block },
            { EBlockType.PlanksSpruce, EBlockCategory.Block },
            { EBlockType.Grass, EBlockCategory.Block },
            { EBlockType.Leaves, EBlockCategory.Block },
            { EBlockType.CottonLeaves, EBlockCategory.Block },
            { EBlockType.BrickStage1, EBlockCategory.Block },
            { EBlockType.BrickStage3, EBlockCategory.Block },
            { EBlockType.BrickStage4, EBlockCategory.Block },
            { EBlockType.Stone, EBlockCategory.Block },
            { EBlockType.SpruceLog, EBlockCategory.Block },
            { EBlockType.TntBlock, EBlockCategory.Block },
            { EBlockType.Hive, EBlockCategory.Block },
            { EBlockType.Glass, EBlockCategory.Block },
            { EBlockType.BlackGlass, EBlockCategory.Block },
            { EBlockType.BrownGlass, EBlockCategory.Block },
            { EBlockType.WhiteGlass, EBlockCategory.Block },
            { EBlockType.RedGlass, EBlockCategory.Block },
            { EBlockType.BannerPurple, EBlockCategory.Block },
            { EBlockType.Table, EBlockCategory.Block },
            { EBlockType.BedRed, EBlockCategory.Block },
            { EBlockType.DoorWood, EBlockCategory.Block },
            { EBlockType.DoorIron, EBlockCategory.Block },
            { EBlockType.DoorGold, EBlockCategory.Block },
            { EBlockType.DoorDia, EBlockCategory.Block },
            { EBlockType.FenceOak, EBlockCategory.Block },
            { EBlockType.WoodSpikes, EBlockCategory.Block },
            { EBlockType.IronSpikes, EBlockCategory.Block },
            { EBlockType.GoldSpikes, EBlockCategory.Block },
            { EBlockType.DiaSpikes, EBlockCategory.Block },
            { EBlockType.LightBlock, EBlockCategory.Block },
            { EBlockType.Tnt, EBlockCategory.Block },
            { EBlockType.Melon, EBlockCategory.Block },
            { EBlockType.PumpkinUncarved, EBlockCategory.Block },
            { EBlockType.WoodenBrick, EBlockCategory.Block },
            { EBlockType.SpruceBrickBlock, EBlockCategory.Block },
            { EBlockType.SandstoneBriksDiagonalLeft, EBlockCategory.Block },
            { EBlockType.SandstoneBriksDiagonalRight, EBlockCategory.Block },
            { EBlockType.StoneBriksDiagonalLeft, EBlockCategory.Block },
            { EBlockType.StoneBriksDiagonalRight, EBlockCategory.Block },
            { EBlockType.PlanksOakDiagonalLeftRight, EBlockCategory.Block },
            { EBlockType.PlanksSpruceDiagonalLeft, EBlockCategory.Block },
            { EBlockType.PlanksSpruceDiagonalRight, EBlockCategory.Block },
            { EBlockType.Debug, EBlockCategory.Block },
            { EBlockType.SprucePlanks, EBlockCategory.Block },
            { EBlockType.PlanksGrassObliqueLeftRight, EBlockCategory.Block },
            { EBlockType.Workbench, EBlockCategory.Block },
            { EBlockType.PlanksNegro, EBlockCategory.Block },
            { EBlockType.WoodenHammer, EBlockCategory.Tool },
            { EBlockType.WoodenPickAxe, EBlockCategory.Tool },
            { EBlockType.WoodenShovel, EBlockCategory.Tool },
            { EBlockType.WoodenAxe, EBlockCategory.Tool },
            { EBlockType.WoodenBow, EBlockCategory.Tool },
            { EBlockType.WoodenKnife, EBlockCategory.Tool },
            { EBlockType.WoodenSpear, EBlockCategory.Tool },
            { EBlockType.WoodenSword, EBlockCategory.Tool },
            { EBlockType.StoneHammer, EBlockCategory.Tool },
            { EBlockType.StonePickAxe, EBlockCategory.Tool },
            { EBlockType.StoneShovel, EBlockCategory.Tool },
            { EBlockType.StoneAxe, EBlockCategory.Tool },
            { EBlockType.StoneBow, EBlockCategory.Tool },
            { EBlockType.StoneKnife, EBlockCategory.Tool },
            { EBlockType.StoneSpear, EBlockCategory.Tool },
            { EBlockType.StoneSword, EBlockCategory.Tool },
            { EBlockType.DiaHammer, EBlockCategory.Tool },
            { EBlockType.DiaPickAxe, EBlockCategory.Tool },
            { EBlockType.DiaShovel, EBlockCategory.Tool },
            { EBlockType.DiaAxe, EBlockCategory.Tool },
            { EBlockType.DiaBow, EBlockCategory.Tool },
            { EBlockType.DiaKnife, EBlockCategory.Tool },
            { EBlockType.DiaSpear, EBlockCategory.Tool },
            { EBlockType.DiaSword, EBlockCategory.Tool },
            { EBlockType.GoldHammer, EBlockCategory.Tool },
            { EBlockType.GoldPickAxe, EBlockCategory.Tool },
            { EBlockType.GoldShovel, EBlockCategory.Tool },
            { EBlockType.GoldAxe, EBlockCategory.Tool },
            { EBlockType.GoldBow, EBlockCategory.Tool },
            { EBlockType.GoldKnife, EBlockCategory.Tool },
            { EBlockType.GoldSpear, EBlockCategory.Tool },
            { EBlockType.GoldSword, EBlockCategory.Tool },
            { EBlockType.StoneArrow, EBlockCategory.CraftItem },
            { EBlockType.IronArrow, EBlockCategory.CraftItem },
            { EBlockType.GoldArrow, EBlockCategory.CraftItem },
            { EBlockType.DiaArrow, EBlockCategory.CraftItem },
            { EBlockType.OakLeaf, EBlockCategory.Food },
            { EBlockType.AppleSeed, EBlockCategory.Food },
            { EBlockType.TorchMedieval, EBlockCategory.Food },
            { EBlockType.Bread, EBlockCategory.Food },
            { EBlockType.Cookie, EBlockCategory.Food },
            { EBlockType.Egg, EBlockCategory.Food },
            { EBlockType.RedMushroom, EBlockCategory.Armor },
            { EBlockType.IronArmorFace, EBlockCategory.Armor },
            { EBlockType.GoldArmorFace, EBlockCategory.Armor },
            { EBlockType.DiamondArmorFace, EBlockCategory.Armor },
            { EBlockType.LeatherArmorFace, EBlockCategory.Armor },
            { EBlockType.IronArmorTorso, EBlockCategory.Armor },
            { EBlockType.GoldArmorTorso, EBlockCategory.Armor },
            { EBlockType.DiamondArmorTorso, EBlockCategory.Armor },
            { EBlockType.LeatherArmorTorso, EBlockCategory.Armor },
            { EBlockType.IronArmorLeggins, EBlockCategory.Armor },
            { EBlockType.GoldArmorLeggins, EBlockCategory.Armor },
            { EBlockType.DiamondArmorLeggins, EBlockCategory.Armor },
            { EBlockType.LeatherArmorLeggins, EBlockCategory.Armor },
            { EBlockType.IronArmorFeet, EBlockCategory.Armor },
            { EBlockType.GoldArmorFeet, EBlockCategory.Armor },
            { EBlockType.DiamondArmorFeet, EBlockCategory.Armor },
            { EBlockType.LeatherArmorFeet, EBlockCategory.Armor },
            { EBlockType.StickIron, EBlockCategory.CraftItem },
            { EBlockType.StickStone, EBlockCategory.CraftItem },
            { EBlockType.StickWooden, EBlockCategory.CraftItem },
            { EBlockType.StickGold, EBlockCategory.CraftItem },
            { EBlockType.StickDiamond, EBlockCategory.CraftItem },
            { EBlockType.Diamond, EBlockCategory.CraftItem },
            { EBlockType.Coal, EBlockCategory.CraftItem },
            { EBlockType.Ruby, EBlockCategory.CraftItem },
            { EBlockType.Gold, EBlockCategory.CraftItem },
            { EBlockType.Iron, EBlockCategory.CraftItem },
            { EBlockType.CottonSeed, EBlockCategory.CraftItem },
            { EBlockType.Grain, EBlockCategory.CraftItem },
            { EBlockType.CarrotSeed, EBlockCategory.CraftItem },
            { EBlockType.PotatoSeed, EBlockCategory.CraftItem },
        };

        /// <summary>
        /// Damage type per type, read only by Init. Init copies it slot by slot into
        /// damageTypesCache and then clears it, so editing this map after Init has no effect on
        /// GetDamageType. Both default(EBlockType) and Empty are listed, so after Init both of
        /// their array slots hold EDamageType.Empty. ClayStage1 to 3 and 7 are Good, while 4 to 6
        /// are Strong.
        /// </summary>
        static readonly Dictionary<EBlockType, EDamageType> damageTypes = new Dictionary<EBlockType, EDamageType>(default(EBlockTypeComparer))
        {
            { EBlockType.Dirt, EDamageType.Good },
            { EBlockType.GrassDirt, EDamageType.Good },
            { EBlockType.Sand, EDamageType.Good },
            { EBlockType.Snow, EDamageType.Good },
            { EBlockType.CementgreyDirt, EDamageType.Good },
            { EBlockType.CementGrass, EDamageType.Good },
            { EBlockType.PlanksOak, EDamageType.Good },
            { EBlockType.Furnace, EDamageType.Good },
            { EBlockType.Chest, EDamageType.Good },
            { EBlockType.TheDevilsDoorFill, EDamageType.Good },
            { EBlockType.TheDevilsDoorClose, EDamageType.Good },
            { EBlockType.GrassPlant, EDamageType.Good },
            { EBlockType.Egg, EDamageType.Good },
            { EBlockType.SnowPlant, EDamageType.Good },
            { EBlockType.SnowPlant2, EDamageType.Good },
            { EBlockType.Deadbush, EDamageType.Good },
            { EBlockType.SandstoneBriksDiagonalLeft, EDamageType.Good },
            { EBlockType.SandstoneBriksDiagonalRight, EDamageType.Good },
            { EBlockType.StoneBriksDiagonalLeft, EDamageType.Good },
            { EBlockType.StoneBriksDiagonalRight, EDamageType.Good },
            { EBlockType.PlanksOakDiagonalLeftRight, EDamageType.Good },
            { EBlockType.PlanksSpruceDiagonalLeft, EDamageType.Good },
            { EBlockType.PlanksSpruceDiagonalRight, EDamageType.Good },
            { EBlockType.Stone, EDamageType.Good },
            { EBlockType.TntBlock, EDamageType.Good },
            { EBlockType.Hive, EDamageType.Good },
            { EBlockType.Ladder, EDamageType.Good },
            { EBlockType.ClayStage1, EDamageType.Good },
            { EBlockType.ClayStage2, EDamageType.Good },
            { EBlockType.ClayStage3, EDamageType.Good },
            { EBlockType.ClayStage7, EDamageType.Good },
            { EBlockType.LiquidWater, EDamageType.Good },
            { EBlockType.Workbench, EDamageType.Good },
            { EBlockType.PlanksNegro, EDamageType.Good },
            { EBlockType.PlanksSpruceBlack, EDamageType.Efficient },
            { EBlockType.GrassDirtCollider, EDamageType.Efficient },
            { EBlockType.Cactus, EDamageType.Efficient },
            { EBlockType.OakLog, EDamageType.Efficient },
            { EBlockType.StoneBriks, EDamageType.Efficient },
            { EBlockType.SandstoneBriks, EDamageType.Efficient },
            { EBlockType.Glass, EDamageType.Efficient },
            { EBlockType.BlackGlass, EDamageType.Efficient },
            { EBlockType.BrownGlass, EDamageType.Efficient },
            { EBlockType.WhiteGlass, EDamageType.Efficient },
            { EBlockType.RedGlass, EDamageType.Efficient },
            { EBlockType.SpruceLog, EDamageType.Efficient },
            { EBlockType.PlanksNegroSpruce, EDamageType.Efficient },
            { EBlockType.PlanksBlackSpruce, EDamageType.Efficient },
            { EBlockType.Carpet, EDamageType.Efficient },
            { EBlockType.WoodenBrick, EDamageType.Efficient },
            { EBlockType.DoubleTreeTrunk, EDamageType.Efficient },
            { EBlockType.PlanksNegroSpruceObliqueRight, EDamageType.Efficient },
            { EBlockType.PlanksNegroSpruceObliqueLeft, EDamageType.Efficient },
            { EBlockType.PlanksNegroGalloObliqueLeft, EDamageType.Efficient },
            { EBlockType.PlanksNegroGalloObliqueRight, EDamageType.Efficient },
            { EBlockType.PlanksSpruceBlackObliqueLeft, EDamageType.Efficient },
            { EBlockType.BannerPurple, EDamageType.Efficient },
            { EBlockType.Table, EDamageType.Efficient },
            { EBlockType.BedRed, EDamageType.Efficient },
            { EBlockType.DoorWood, EDamageType.Efficient },
            { EBlockType.DoorIron, EDamageType.Efficient },
            { EBlockType.DoorGold, EDamageType.Efficient },
            { EBlockType.DoorDia, EDamageType.Efficient },
            { EBlockType.FenceOak, EDamageType.Efficient },
            { EBlockType.WoodSpikes, EDamageType.Efficient },
            { EBlockType.Tnt, EDamageType.Efficient },
            { EBlockType.Melon, EDamageType.Efficient },
            { EBlockType.LightBlock, EDamageType.Efficient },
            { EBlockType.SprucePlanks, EDamageType.Efficient },
            { EBlockType.PlanksGrassObliqueLeftRight, EDamageType.Efficient },
            { EBlockType.SpruceBrickBlock, EDamageType.Efficient },
            { EBlockType.Log, EDamageType.Strong },
            { EBlockType.PlanksGallo, EDamageType.Strong },
            { EBlockType.PlanksSteel, EDamageType.Strong },
            { EBlockType.DoubleOakPlanks, EDamageType.Strong },
            { EBlockType.PlanksNegroSteel, EDamageType.Strong },
            { EBlockType.PlanksGalloSteel, EDamageType.Strong },
            { EBlockType.DoubleSpruceBlock, EDamageType.Strong },
            { EBlockType.PlanksNegroGallo, EDamageType.Strong },
            { EBlockType.PlanksGalloNegro, EDamageType.Strong },
            { EBlockType.PlanksSpruce, EDamageType.Strong },
            { EBlockType.Grass, EDamageType.Strong },
            { EBlockType.Leaves, EDamageType.Strong },
            { EBlockType.CottonLeaves, EDamageType.Strong },
            { EBlockType.BrickStage1, EDamageType.Strong },
            { EBlockType.BrickStage3, EDamageType.Strong },
            { EBlockType.BrickStage4, EDamageType.Strong },
            { EBlockType.StairLogUp, EDamageType.Strong },
            { EBlockType.PumpkinUncarved, EDamageType.Strong },
            { EBlockType.WoodenBrickRight, EDamageType.Strong },
            { EBlockType.PlanksPackedSand, EDamageType.Strong },
            { EBlockType.PlanksSpruceBlackObliqueRight, EDamageType.Strong },
            { EBlockType.PlanksBlackSpruceObliqueLeft, EDamageType.Strong },
            { EBlockType.PlanksBlackSpruceObliqueRight, EDamageType.Strong },
            { EBlockType.ClayStage4, EDamageType.Strong },
            { EBlockType.ClayStage5, EDamageType.Strong },
            { EBlockType.ClayStage6, EDamageType.Strong },
            { EBlockType.ClayPot, EDamageType.Strong },
            { EBlockType.BrickBlock, EDamageType.Strong },
            { EBlockType.IronSpikes, EDamageType.Strong },
            { EBlockType.GoldSpikes, EDamageType.Strong },
            { EBlockType.DiaSpikes, EDamageType.Strong },
            { EBlockType.Debug, EDamageType.Debug },
            { default(EBlockType), EDamageType.Empty },
            { EBlockType.Empty, EDamageType.Empty },
        };

        /// <summary>
        /// Types whose render data is a CObjectBlockData, or an instance of any class derived from
        /// it, since Init fills this set with an is test. The set stays empty until Init runs, and
        /// HasBlockGameobjectModel reports false for every type until then.
        /// </summary>
        static readonly HashSet<EBlockType> gameObjectTypesCache = new HashSet<EBlockType>(default(EBlockTypeComparer));
        /// <summary>
        /// Render data indexed by the EBlockType value cast to byte. Init writes one slot per key
        /// of the render map and leaves every other slot null. A key needs a value from 0 to 255 to
        /// get its own slot, because a larger value wraps: 259 would land in slot 3. readonly only
        /// fixes the array reference, so any code can still overwrite a slot of this public array.
        /// </summary>
        public static readonly CBlockDataBase[] blocksCache = new CBlockDataBase[256];
        /// <summary>
        /// Damage type per byte-cast EBlockType, filled from the damage map in Init. Slots with no
        /// map entry keep default(EDamageType). GetDamageType treats that value as undefined and
        /// logs it.
        /// </summary>
        static readonly EDamageType[] damageTypesCache = new EDamageType[256];

        /// <summary>
        /// Set only as the last step of Init. If Init throws partway, the flag stays false and the
        /// next call repeats the whole pass. Repeating is harmless: SetType and the slot writes
        /// simply overwrite, and HashSet.Add ignores types already in the set.
        /// </summary>
        static bool isInitialized = false;

        /// <summary>
        /// Builds the byte-indexed lookup arrays and the object-type set from the maps.
        /// GetDamageType and HasBlockGameobjectModel give meaningful answers only after this has
        /// run. GetBlockData and GetBlockSprite call it themselves, so any earlier call to them
        /// also covers the other two. After the first successful run, a call costs only the flag
        /// check.
        /// </summary>
        public static void Init()
        {
            // Returns at once on every later call. This keeps the per-lookup call from
            // GetBlockData cheap. It also stops the damage copy from running again after its
            // source map has been cleared.
            if (isInitialized)
            {
                return;
            }
            // Prepares and publishes each render entry in one pass. Enumeration order does not
            // matter, because every key writes only its own slot and its own set membership.
            foreach (KeyValuePair<EBlockType, CBlockDataBase> pair in blocks)
            {
                // This is the very instance stored in the map. The SetType call below therefore
                // changes the object that the map, blocksCache and every caller share.
                CBlockDataBase data = pair.Value;
                // Gives the data object the key it is registered under. Every entry in the map
                // builds its own instance, so each object receives exactly one key here, even
                // where two entries use identical coordinates and settings.
                data.SetType(pair.Key);
                // The returned ID is discarded; the call only makes sure sprite is evaluated for
                // every entry during Init. If sprite is a null reference for some entry, this
                // throws NullReferenceException and stops Init before the flag is set.
                data.sprite.GetInstanceID();
                // Same for texture: it is evaluated once per entry here, so any work its
                // evaluation does happens during Init rather than on the first later access.
                data.texture.GetInstanceID();
                // Entries whose data is a CObjectBlockData, or derives from it, are recorded.
                // HasBlockGameobjectModel can then answer with a set lookup instead of fetching
                // the data and testing its type.
                if (data is CObjectBlockData)
                {
                    gameObjectTypesCache.Add(pair.Key);
                }
                // Stores the entry in the slot given by the low 8 bits of the type value. A type
                // whose value is 5 goes to blocksCache[5]. If two keys wrapped to the same slot,
                // the one enumerated later would replace the other.
                blocksCache[(byte)pair.Key] = pair.Value;
            }
            // Copies every damage entry, including both Empty entries, into its array slot.
            foreach (KeyValuePair<EBlockType, EDamageType> pair in damageTypes)
            {
                // Uses the same byte indexing as blocksCache, so both arrays hold a given type at
                // the same slot number.
                damageTypesCache[(byte)pair.Key] = pair.Value;
            }
            // After the copy, damageTypesCache is the only store of damage types. The map is not
            // read again, because the flag set below stops Init from repeating this loop.
            damageTypes.Clear();
            // Set last, so a failure in either loop leaves Init free to run again from the start.
            isInitialized = true;
        }

        /// <summary>
        /// Forwards ClearCache to every render data object, in the map's enumeration order. It
        /// touches neither the byte-indexed arrays, the object set nor isInitialized. Later lookups
        /// therefore still return the same instances, each after its own ClearCache has run. It
        /// reads the map directly, so it also works before Init.
        /// </summary>
        public static void ClearCache()
        {
            foreach (KeyValuePair<EBlockType, CBlockDataBase> pair in blocks)
            {
                // Called on the map's values, which are the same objects blocksCache holds, so
                // both routes see the effect.
                pair.Value.ClearCache();
            }
        }

        /// <summary>
        /// Answers from the set built in Init and does not call Init itself, so it returns false
        /// for every type until Init has run. After Init, BedRed, a CObjectBlockData entry, gives
        /// true. A type absent from the render map gives false.
        /// </summary>
        public static bool HasBlockGameobjectModel(EBlockType pType)
        {
            return gameObjectTypesCache.Contains(pType);
        }

        /// <summary>
        /// Returns true for exactly four types: WoodSpikes, IronSpikes, GoldSpikes and DiaSpikes,
        /// which are the spike object entries in the render map. Nothing derives this list from the
        /// map, so a new spike type has to be listed here as well to be recognised.
        /// </summary>
        public static bool IsBlockSpikes(EBlockType pType)
        {
            switch (pType)
            {
                // The case labels share one return, so their order does not matter.
                case EBlockType.GoldSpikes:
                case EBlockType.DiaSpikes:
                case EBlockType.WoodSpikes:
                case EBlockType.IronSpikes:
                    return true;
                default:
                    // Every other type, including Empty and the default value, is not spikes.
                    return false;
            }
        }

        /// <summary>
        /// Returns true for exactly the four door types: DoorWood, DoorIron, DoorGold and DoorDia.
        /// Each of them has a render entry built with the name string "Door". The list is fixed
        /// here and is not read from the map, so another type using that name string is not a door
        /// unless it is added to these cases.
        /// </summary>
        public static bool IsBlockDoor(EBlockType pType)
        {
            switch (pType)
            {
                case EBlockType.DoorIron:
                case EBlockType.DoorWood:
                case EBlockType.DoorGold:
                case EBlockType.DoorDia:
                    return true;
                default:
                    // Any other type, including BedRed and FenceOak, returns false.
                    return false;
            }
        }

        /// <summary>
        /// Classifies by category rather than by type, so callers first get the category, normally
        /// from GetBlockCategory. Food, CraftItem and Armor count as billboard; Block, Tool and
        /// None do not. Example: Bread maps to Food in the category map, so GetBlockCategory
        /// followed by this returns true. WoodenSword maps to Tool and returns false.
        /// </summary>
        public static bool IsBlockBillboard(EBlockCategory pCategory)
        {
            return pCategory == EBlockCategory.Food 
                || pCategory == EBlockCategory.CraftItem 
                || pCategory == EBlockCategory.Armor;
        }

        /// <summary>
        /// Returns true for exactly the seven types listed, whatever their render data or category.
        /// Deadbush, for example, is a diagonal block in the Block category. Any type not listed
        /// returns false.
        /// </summary>
        public static bool IsBlockPlantOrMushroom(EBlockType pType)
        {
            switch (pType)
            {
                case EBlockType.Deadbush:
                case EBlockType.MushroomBrown:
                case EBlockType.MushroomRed:
                case EBlockType.SaplingOak:
                case EBlockType.WheatStage4:
                case EBlockType.WheatStage6:
                case EBlockType.WheatStage7:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Main render lookup. It calls Init first, so the first call anywhere builds all the
        /// tables, and then reads the byte-indexed slot. A type without an entry returns null. For
        /// the default type this happens silently; any other missing type logs an error naming it
        /// and still returns null, so callers must check for null.
        /// </summary>
        public static CBlockDataBase GetBlockData(EBlockType pBlockType)
        {
            // Returns immediately after the first successful run, so this costs only a flag check
            // per lookup.
            Init();
            // A value above 255 wraps through the byte cast and reads another slot instead of
            // failing.
            CBlockDataBase data = blocksCache[(byte)pBlockType];
            // The default type is accepted as a plain empty value: a null slot for it is not
            // logged.
            if (data == null && pBlockType != default)
            {
                // Logs without throwing, and the message carries the enum name so the log shows
                // which type lacks render data.
                CDebug.LogError(pBlockType + " neni definovany v CConfigBlocks.blocks");
            }
            return data;
        }

        /// <summary>
        /// Reads the food map directly and needs no Init. TryGetValue sets value to 0 when the type
        /// is absent, and that 0 is returned. Examples: Cookie gives 15, AppleSeed gives 25,
        /// PlanksSpruceDiagonalRight gives -1, and Stone, which is not listed, gives 0.
        /// </summary>
        public static int GetFoodData(EBlockType pBlockType)
        {
            foodData.TryGetValue(pBlockType, out int value);
            return value;
        }

        /// <summary>
        /// Reads only damageTypesCache and does not call Init, so Init must already have run,
        /// usually through an earlier GetBlockData call. Before that, every slot holds
        /// default(EDamageType), so every call logs and returns that default. After Init, Stone
        /// returns Good, Glass returns Efficient, Log returns Strong and Debug returns Debug.
        /// </summary>
        public static EDamageType GetDamageType(EBlockType pBlockType)
        {
            // Same byte cast as the other lookups, so the type must be from 0 to 255 to reach its
            // own slot.
            EDamageType type = damageTypesCache[(byte)pBlockType];
            // default(EDamageType) is the marker for a missing value. A type absent from the
            // damage map keeps it, and so would a type mapped to a value equal to that default.
            if (type == default)
            {
                // Logs and still returns the default rather than throwing, so callers always get
                // some value back.
                CDebug.LogError(pBlockType + " neni definovany v CConfigBlocks.damageTypes");
            }
            return type;
        }

        /// <summary>
        /// Wrapper over GetBlockData, so calling it also triggers Init. A missing type yields null;
        /// GetBlockData has already logged that unless it is the default type. A present type with
        /// a null sprite logs here unless it is Placeholder, and the null sprite is returned in
        /// either case.
        /// </summary>
        public static Sprite GetBlockSprite(EBlockType pBlockType)
        {
            CBlockDataBase blockData = GetBlockData(pBlockType);
            // Returning here avoids reading sprite from a null reference on the next line.
            if (blockData == null)
            {
                return null;
            }
            // Placeholder is the one type that may lack a sprite without a log entry.
            if (pBlockType != EBlockType.Placeholder && blockData.sprite == null)
            {
                CDebug.LogError(pBlockType + " nema definovany sprite");
            }
            return blockData.sprite;
        }

        /// <summary>
        /// Reads the category map directly and needs no Init. The default type and Placeholder are
        /// answered as None before any lookup, so they never log. Any other type missing from the
        /// map, such as Empty, logs and returns the default(EBlockCategory) that TryGetValue leaves
        /// in category. Example: Bread returns Food, taken from this map and not from the CraftItem
        /// argument in its billboard render entry.
        /// </summary>
        public static EBlockCategory GetBlockCategory(EBlockType pBlockType)
        {
            if (pBlockType == default || pBlockType == EBlockType.Placeholder)
            {
                // Checked first, so these two types never reach the dictionary or the error log.
                return EBlockCategory.None;
            }
            // TryGetValue assigns category even on a miss, so the return below always has a value.
            if (!categories.TryGetValue(pBlockType, out EBlockCategory category))
            {
                CDebug.LogError(pBlockType + " neni v CConfigBlocks.categories");
            }
            return category;
        }

        /// <summary>
        /// Scans the category map and builds a new list on each call. The list follows the
        /// dictionary's enumeration order, which Dictionary does not promise to match insertion
        /// order. From the entries above, Armor gives 17 types, Tool 32, CraftItem 18 and Food 6.
        /// None gives an empty list, because no entry maps to it.
        /// </summary>
        public static List<EBlockType> GetItemsByCategory(EBlockCategory pCategory)
        {
            List<EBlockType> items = new List<EBlockType>();
            foreach (KeyValuePair<EBlockType, EBlockCategory> pair in categories)
            {
                // Keys are unique, so each matching type is added once.
                if (pair.Value == pCategory)
                {
                    items.Add(pair.Key);
                }
            }
            return items;
        }

        /// <summary>
        /// Every key of the category map, whatever its category, returned as a fresh list that the
        /// caller may change without affecting the map. Types absent from that map, such as Empty,
        /// are not returned even when they have render data.
        /// </summary>
        public static List<EBlockType> GetAllItems()
        {
            List<EBlockType> items = new List<EBlockType>();
            foreach (KeyValuePair<EBlockType, EBlockCategory> pair in categories)
            {
                items.Add(pair.Key);
            }
            return items;
        }

        /// <summary>
        /// Picks one type of the given category by a random index. The local list named blocks
        /// hides the static render map inside this method. It is rebuilt with a LINQ filter on
        /// every call and holds the same matches GetItemsByCategory returns, in enumeration order.
        /// </summary>
        public static EBlockType GetRandomBlock(EBlockCategory pCat)
        {
            // Filters the category map afresh each time, so later changes to that dictionary are
            // reflected without any cache.
            var blocks = categories.Where(x => x.Value == pCat).ToList();
            // Example: Food has 6 entries, and Random.value 0.5 gives index (int)(0.5 × 6) = 3,
            // the fourth match. The cast truncates toward zero. For a category with no entries,
            // including None, the list is empty, so index 0 is out of range and the List indexer
            // throws ArgumentOutOfRangeException.
            return blocks[(int)(UnityEngine.Random.value * blocks.Count)].Key;
        }

        /// <summary>
        /// Maps a direction to an angle in degrees. The angle rises in 45-degree steps from Front
        /// at 0: Right 90, Back 180, Left 270. Each diagonal sits halfway between its two
        /// neighbours, for example RightFrontDiag at 45 between Front and Right, and LeftFrontDiag
        /// at 315 between Left and a full turn.
        /// </summary>
        public static int GetAngleFromDirection(EDirection pDirection)
        {
            switch (pDirection)
            {
                // The four main directions are 90 degrees apart.
                case EDirection.Front: return 0;
                case EDirection.Right: return 90;
                case EDirection.Back: return 180;
                case EDirection.Left: return 270;

                // The diagonals fill the odd multiples of 45.
                case EDirection.RightFrontDiag: return 45;
                case EDirection.RightBackDiag: return 135;
                case EDirection.LeftBackDiag: return 225;
                case EDirection.LeftFrontDiag: return 315;

                // Any other value returns 0, so it cannot be told apart from Front by the result.
                default: return 0;
            }
        }

        /// <summary>
        /// Maps a tool or weapon type to its material, using a fixed list of eight types per
        /// material. Types not listed, including every Wooden tool and any non-weapon type, fall to
        /// the default branch and get Stone. A result of Stone therefore also means that no other
        /// material matched.
        /// </summary>
        public static EWeaponMaterial GetWeaponMaterial(EBlockType pWeapon)
        {
            switch (pWeapon)
            {
                case EBlockType.StoneBow:
                case EBlockType.StoneHammer:
                case EBlockType.StonePickAxe:
                case EBlockType.StoneShovel:
                case EBlockType.StoneAxe:
                case EBlockType.StoneSword:
                case EBlockType.StoneKnife:
                case EBlockType.StoneSpear:
                    // The Stone tools return Stone explicitly, the same value the default branch
                    // gives.
                    return EWeaponMaterial.Stone;
                case EBlockType.IronKnife:
                case EBlockType.IronSpear:
                case EBlockType.IronShovel:
                case EBlockType.IronAxe:
                case EBlockType.IronPickAxe:
                case EBlockType.IronHammer:
                case EBlockType.IronSword:
                case EBlockType.IronBow:
                    // Eight Iron types return Iron; no other type does.
                    return EWeaponMaterial.Iron;
                case EBlockType.GoldHammer:
                case EBlockType.GoldBow:
                case EBlockType.GoldAxe:
                case EBlockType.GoldKnife:
                case EBlockType.GoldShovel:
                case EBlockType.GoldSpear:
                case EBlockType.GoldPickAxe:
                case EBlockType.GoldSword:
                    // The eight Gold tools return Gold.
                    return EWeaponMaterial.Gold;
                case EBlockType.DiaHammer:
                case EBlockType.DiaBow:
                case EBlockType.DiaAxe:
                case EBlockType.DiaKnife:
                case EBlockType.DiaShovel:
                case EBlockType.DiaSpear:
                case EBlockType.DiaPickAxe:
                case EBlockType.DiaSword:
                    // The eight Dia tools return Diamond.
                    return EWeaponMaterial.Diamond;
                default:
                    // Default: WoodenSword, Bread or Empty all return Stone here.
                    return EWeaponMaterial.Stone;
            }
        }
    }
}
