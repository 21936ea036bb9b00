using System.Collections.Generic;

namespace Games.Pathfinding
{
    // A state of the A* search: its parent on the path, the goal it heads for and its cost so far
    public abstract class AStarNode
    {
        public AStarNode(AStarNode pParent, AStarNode pGoalNode, int pCost)
        {
            Parent = pParent;
            GoalNode = pGoalNode;
            Cost = pCost;
        }

        public AStarNode Parent { get; private set; }

        public AStarNode GoalNode { get; set; }

        // Cost of the path from the start to this node
        public int Cost { get; private set; }

        // Cost so far plus the estimate to the goal, the order in which A* takes open nodes
        public int TotalCost { get { return Cost + GoalEstimate(); } }

        // Estimated cost to GoalNode, never more than the real one
        public abstract int GoalEstimate();

        public abstract bool IsSameState(AStarNode pNode);

        // The nodes one step away, with this node as parent
        public abstract void GetSuccessors(List<AStarNode> pSuccessors);
    }
}
