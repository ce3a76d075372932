using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A* search over the Grid beside it, shared by every troop, through walkable nodes. The goal node
/// may be unwalkable, because a tower stands on it.
/// </summary>
public class Pathfinding : MonoBehaviour
{
    private Grid grid;

    void Awake()
    {
        grid = GetComponent<Grid>();
    }

    /// <summary>
    /// Returns the node positions from the start to the target, or null when no path exists.
    /// </summary>
    public List<Vector3> FindPath(Vector3 startPos, Vector3 targetPos)
    {
        Node startNode = grid.NodeFromWorldPoint(startPos);
        Node targetNode = grid.NodeFromWorldPoint(targetPos);

        // A tower covers several nodes, so the unwalkable nodes joined to the target's may be crossed
        // to reach it.
        HashSet<Node> goalArea = new HashSet<Node> { targetNode };
        Queue<Node> toVisit = new Queue<Node>(goalArea);
        while (!targetNode.walkable && toVisit.Count > 0)
        {
            foreach (Node node in grid.GetNeighbours(toVisit.Dequeue()))
            {
                if (!node.walkable && goalArea.Add(node))
                {
                    toVisit.Enqueue(node);
                }
            }
        }

        List<Node> openSet = new List<Node>();
        HashSet<Node> closedSet = new HashSet<Node>();
        // Costs left on the nodes by an earlier search count only once a node is opened here.
        HashSet<Node> openedNodes = new HashSet<Node> { startNode };
        startNode.gCost = 0;
        startNode.hCost = GetDistance(startNode, targetNode);
        startNode.parent = null;
        openSet.Add(startNode);

        while (openSet.Count > 0)
        {
            // The open node of lowest fCost, then of lowest hCost, is searched next.
            Node currentNode = openSet[0];
            foreach (Node node in openSet)
            {
                if (node.fCost < currentNode.fCost || (node.fCost == currentNode.fCost && node.hCost < currentNode.hCost))
                {
                    currentNode = node;
                }
            }
            openSet.Remove(currentNode);
            if (!closedSet.Add(currentNode))
            {
                continue;
            }
            if (currentNode == targetNode)
            {
                return RetracePath(startNode, targetNode);
            }

            foreach (Node neighbour in grid.GetNeighbours(currentNode))
            {
                if ((!neighbour.walkable && !goalArea.Contains(neighbour)) || closedSet.Contains(neighbour))
                {
                    continue;
                }

                int newCost = currentNode.gCost + GetDistance(currentNode, neighbour);
                if (openedNodes.Add(neighbour) || newCost < neighbour.gCost)
                {
                    neighbour.gCost = newCost;
                    neighbour.hCost = GetDistance(neighbour, targetNode);
                    neighbour.parent = currentNode;
                    openSet.Add(neighbour);
                }
            }
        }
        return null;
    }

    List<Vector3> RetracePath(Node startNode, Node endNode)
    {
        List<Vector3> path = new List<Vector3>();
        for (Node currentNode = endNode; currentNode != startNode; currentNode = currentNode.parent)
        {
            path.Add(currentNode.worldPosition);
        }
        path.Reverse();
        return path;
    }

    /// <summary>
    /// Diagonal steps cost 14 and straight steps 10, matching the eight neighbours of GetNeighbours.
    /// </summary>
    int GetDistance(Node nodeA, Node nodeB)
    {
        int dstX = System.Math.Abs(nodeA.gridX - nodeB.gridX);
        int dstY = System.Math.Abs(nodeA.gridY - nodeB.gridY);
        if (dstX > dstY)
        {
            return 14 * dstY + 10 * (dstX - dstY);
        }
        return 14 * dstX + 10 * (dstY - dstX);
    }
}
