/*
 * Runs A* on a 10 by 10 grid laid over a generated game world, then prints the route. GetMap turns
 * each cell into walkable or wall by the blocks of the world column at that x and z, relative to
 * layer Z and body Height. Main loads the world, sets Z from the ground at (0, 0), finds a path
 * from (0, 0) to (9, 9) and draws it.
 */
using System;
using System.Collections;
using CraftingDead;
using Games.Pathfinding.AStar2DTest;

namespace Games.Pathfinding.AStar2DTest
{
    class MainClass
    {
        public MainClass()
        {
        }

        /// <summary>
        /// Z is the layer the walker stands in. Height is how many blocks it needs free above that
        /// layer.
        /// </summary>
        static public int Z { get; set; }

        static public int Height { get; set; }

        // 1 = free space, -1 = wall in 3D space
        static public int GetMap( int x, int y ) 
        {
            // A cell is a wall when both blocks under Z are empty, since there is nothing to stand
            // on. Otherwise it is a wall if any block from Z up to Z + Height - 1 is filled. The
            // map's y is the world's z.
            if (CGameController.Instance.world.GetBlock(new CPosition3(x, Z - 1, y), true) == null && CGameController.Instance.world.GetBlock(new CPosition3(x, Z - 2, y), true) == null )
                return -1;

            else
            {
                for (int i = Z; i < Height + Z; i++)
                {
                    if (CGameController.Instance.world.GetBlock(new CPosition3(x, i, y), true) != null)
                        return -1;
                   

                }
                return 1;
            }

        }

        /// <summary>
        /// Prints rows by cy and columns by cx: S for a cell on the path, X for a wall, and . for
        /// free ground. Each cell is compared against a new node at its coordinates.
        /// </summary>
        public static void PrintSolution(ArrayList ASolution)
        {
            for (int cy = 0; cy < 10; cy++)
            {
                for (int cx = 0; cx < 10; cx++)
                {
                    bool solution = false;
                    foreach (AStarNode2D Node in ASolution)
                    {
                        AStarNode2D n = new AStarNode2D ( null, null, 0, cx, cy);
                        solution = Node.IsSameState(n);
                        if (solution)
                            break;
                    }

                 if (solution)
                     Console.Write("S ");
                else if (GetMap (cx, cy) == -1)
                     Console.Write("X ");
                    else Console.Write(". ");
                }
                    Console.WriteLine ( String.Empty );
            }
            
        }
       

        [STAThread]
        static void Main(string[] args)
        {
            Console.WriteLine("Starting...");

            // The world to walk on: the game started as its host starts it, the flat ground of the POI
            // editor generated around (0, 0); the map lies on it, for a body of a player's height.
            CraftingDeadHost.Game.Start(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "AStar2DTest"));
            CCraftingDead.Instance.SetNewGame(CCraftingDead.EGameMode.EditorPoi, "AStar2DTest");
            CCraftingDead.Instance.LoadGameScene();
            do UnityEngine.EngineHost.RunFrame(); while (CGameController.Instance.loadingScreen.gameObject.activeSelf);
            // The walking layer is one above the highest block at (0, 0). With Height 2, a cell
            // needs two free blocks.
            Z = CGameController.Instance.world.GetHighestBlockHeight(0, 0) + 1;
            Height = 2;

			AStar aStar = new AStar ();

            AStarNode2D goal = new AStarNode2D(null, null, 0, 9, 9 );


            AStarNode2D start = new AStarNode2D( null, goal, 0, 0, 0);
            start.GoalNode = goal;

            aStar.FindPath(start, goal);

			PrintSolution(aStar.Solution );

			Console.ReadLine();
			
				


        }


    }



}
