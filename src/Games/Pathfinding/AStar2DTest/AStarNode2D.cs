using System.Collections.Generic;
using Games.Pathfinding.AStar2DTest;

namespace Games.Pathfinding
{
    // A cell (x, y) of MainClass's map; steps go to the 4 side neighbours that GetMap calls walkable
    public class AStarNode2D : AStarNode
    {
        private int x;
        private int y;

        public AStarNode2D(AStarNode pParent, AStarNode pGoalNode, int pCost, int pX, int pY) : base(pParent, pGoalNode, pCost)
        {
            x = pX;
            y = pY;
        }

        // Manhattan distance: each side step costs at least 1
        public override int GoalEstimate()
        {
            AStarNode2D goal = (AStarNode2D)GoalNode;
            return System.Math.Abs(goal.x - x) + System.Math.Abs(goal.y - y);
        }

        public override bool IsSameState(AStarNode pNode)
        {
            AStarNode2D node = (AStarNode2D)pNode;
            return node.x == x && node.y == y;
        }

        // Nodes of one cell are equal, so that the search's closed set finds a cell at once
        public override bool Equals(object pObject)
        {
            return pObject is AStarNode2D && IsSameState((AStarNode2D)pObject);
        }

        public override int GetHashCode()
        {
            return x * 7919 + y;
        }

        public override void GetSuccessors(List<AStarNode> pSuccessors)
        {
            AddSuccessor(pSuccessors, x - 1, y);
            AddSuccessor(pSuccessors, x + 1, y);
            AddSuccessor(pSuccessors, x, y - 1);
            AddSuccessor(pSuccessors, x, y + 1);
        }

        // GetMap gives the cost of entering the cell, -1 when it is unwalkable
        private void AddSuccessor(List<AStarNode> pSuccessors, int pX, int pY)
        {
            int cost = MainClass.GetMap(pX, pY);
            if (cost != -1)
                pSuccessors.Add(new AStarNode2D(this, GoalNode, Cost + cost, pX, pY));
        }
    }
}
