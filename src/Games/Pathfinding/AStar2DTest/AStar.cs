using System.Collections;
using System.Collections.Generic;

namespace Games.Pathfinding
{
    // A* search from a start node to a goal node
    public class AStar
    {
        public AStar()
        {
            Solution = new ArrayList();
        }

        // The nodes of the last path found, from start to goal; empty when there is none
        public ArrayList Solution { get; private set; }

        public void FindPath(AStarNode pStart, AStarNode pGoal)
        {
            Solution.Clear();
            List<AStarNode> open = new List<AStarNode> { pStart };
            HashSet<AStarNode> closed = new HashSet<AStarNode>();
            while (open.Count > 0)
            {
                // The open node of least total cost is taken next
                AStarNode node = open[0];
                foreach (AStarNode n in open)
                    if (n.TotalCost < node.TotalCost)
                        node = n;
                open.Remove(node);

                if (node.IsSameState(pGoal))
                {
                    for (; node != null; node = node.Parent)
                        Solution.Insert(0, node);
                    return;
                }
                closed.Add(node);

                List<AStarNode> successors = new List<AStarNode>();
                node.GetSuccessors(successors);
                foreach (AStarNode successor in successors)
                {
                    // A state already closed has its cheapest path; an open one keeps the cheaper
                    if (closed.Contains(successor))
                        continue;
                    AStarNode other = open.Find(n => n.IsSameState(successor));
                    if (other != null)
                    {
                        if (other.Cost <= successor.Cost)
                            continue;
                        open.Remove(other);
                    }
                    open.Add(successor);
                }
            }
        }
    }
}
