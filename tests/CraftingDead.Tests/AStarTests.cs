/*
 * Checks the 2D A* search against blocks placed in an editor world: a stone wall across the flat
 * ground with one open column must bend the path through that column, and closing the column must
 * leave no solution. FindPath runs a fresh search from (0, 0) to (9, 9) on each call, so it sees
 * the world as it stands at that moment.
 */
using System.Collections;
using System.Linq;
using Games.Pathfinding;
using Games.Pathfinding.AStar2DTest;
using Xunit;

namespace CraftingDead.Tests
{
    public class AStarTests : EngineTest
    {
        private static ArrayList FindPath()
        {
            var goal = new AStarNode2D(null, null, 0, 9, 9);
            var start = new AStarNode2D(null, goal, 0, 0, 0);
            var aStar = new AStar();
            aStar.FindPath(start, goal);
            return aStar.Solution;
        }

        /// <summary>
        /// Stacks stone at heights 1 and 2 in one cell of the wall line at x 5.
        /// </summary>
        private static void Wall(int z)
        {
            for (int y = 1; y <= 2; y++)
            {
                world.CreateBlock(EBlockType.Stone, new CPosition3(5, y, z), SDirectionInfo.defaultDirection, ESource.PlayerGod);
            }
        }

        [Fact]
        public void PathGoesThroughTheGapOfAWallAndNoneWhenItIsClosed()
        {
            // The POI editor's flat ground spans -30..30 at height 0; a wall across it at x 5 leaves a gap at z 9.
            StartNewWorld(CCraftingDead.EGameMode.EditorPoi, "flat");
            MainClass.Z = 1;
            MainClass.Height = 2;
            for (int z = -30; z <= 30; z++)
            {
                if (z != 9)
                {
                    Wall(z);
                }
            }

            var path = FindPath().Cast<AStarNode2D>().ToList();
            Assert.True(path[0].IsSameState(new AStarNode2D(null, null, 0, 0, 0)));
            Assert.True(path.Last().IsSameState(new AStarNode2D(null, null, 0, 9, 9)));
            Assert.Contains(path, n => n.IsSameState(new AStarNode2D(null, null, 0, 5, 9)));

            // Closing the last gap leaves the search with an empty Solution list.
            Wall(9);
            Assert.Empty(FindPath());
        }
    }
}
