/*
 * Lays a square grid of nodes over the XZ plane, centred on this object, and marks each node
 * walkable or blocked. A node is blocked if a sphere the size of a node, placed at its centre,
 * touches anything in unwalkableMask. Awake works out the node counts and builds the grid. After
 * that, RefreshGrid rechecks the grid, GetNeighbours finds a node's neighbours, and
 * NodeFromWorldPoint maps a position to a node. The editor gizmos draw the grid's bounds and node
 * states.
 */
using System.Collections.Generic;
using UnityEngine;

public class Grid : MonoBehaviour
{

    public bool displayGridGizmos;
    public LayerMask unwalkableMask;
    public Vector2 gridWorldSize;
    public float nodeRadius;

    Node[,] grid;
    float nodeDiameter;
    int gridSizeX, gridSizeY;

    void Awake()
    {
        nodeDiameter = nodeRadius * 2;
        // For example, a size of 30 by 40 with nodeRadius 0.5 gives a node diameter of 1 and a
        // grid of 30 by 40 nodes.
        gridSizeX = Mathf.RoundToInt(gridWorldSize.x/nodeDiameter);
        gridSizeY = Mathf.RoundToInt(gridWorldSize.y/nodeDiameter);
        CreateGrid();
    }

    public int MaxSize
    {
        get
        {
            // The total number of nodes, e.g. 1200 for a 30 by 40 grid.
            return gridSizeX * gridSizeY;
        }
    }


    void CreateGrid()
    {
        grid = new Node[gridSizeX, gridSizeY];
        Vector3 worldBottomLeft = transform.position - Vector3.right * gridWorldSize.x/2 - Vector3.forward * gridWorldSize.y/2;


        for (int x = 0; x < gridSizeX; x ++)
        {
            for (int y = 0; y < gridSizeY; y ++)
            {
                // Node centres sit half a diameter in from each cell edge, so node (0,0) lies
                // nodeRadius in from the bottom-left corner on both axes.
                Vector3 worldPoint = worldBottomLeft + Vector3.right * (x * nodeDiameter + nodeRadius) + Vector3.forward * (y * nodeDiameter + nodeRadius);
                bool walkable = !(Physics.CheckSphere(worldPoint, nodeRadius, unwalkableMask));
                grid[x,y] = new Node(walkable, worldPoint, x, y);
            }
        }
    }

    /// <summary>
    /// Reuses the array from CreateGrid, so it must run after Awake. Each slot gets a new Node, so
    /// any Node reference taken earlier now points to a node that is no longer in the grid.
    /// </summary>
    public void RefreshGrid() {
        Vector3 worldBottomLeft = transform.position - Vector3.right * gridWorldSize.x/2 - Vector3.forward * gridWorldSize.y/2;

        for (int x = 0; x < gridSizeX; x ++)
        {
            for (int y = 0; y < gridSizeY; y ++)
            {
                Vector3 worldPoint = worldBottomLeft + Vector3.right * (x * nodeDiameter + nodeRadius) + Vector3.forward * (y * nodeDiameter + nodeRadius);
                bool walkable = !(Physics.CheckSphere(worldPoint, nodeRadius, unwalkableMask));
                grid[x,y] = new Node(walkable, worldPoint, x, y);
            }
        }
    }

    public List<Node> GetNeighbours(Node node)
    {
        List<Node> neighbours = new List<Node>();

        for (int x = -1; x <= 1; x++)
        {
            for (int y = -1; y <= 1; y++)
            {
                if (x == 0 && y == 0)
                    continue;

                int checkX = node.gridX + x;
                int checkY = node.gridY + y;

                // Offsets that fall off the grid are skipped, so an inner node has 8 neighbours,
                // an edge node 5 and a corner node 3.
                if (checkX >= 0 && checkX < gridSizeX && checkY >= 0 && checkY < gridSizeY)
                {
                    neighbours.Add(grid[checkX, checkY]);
                }
            }
        }

        return neighbours;
    }


    public Node NodeFromWorldPoint(Vector3 worldPosition)
    {
        // Works out position as a fraction of the grid's width and depth, measured from -size/2
        // around the world origin. For example, with x size 30 and x = 0 the fraction is 0.5.
        float percentX = (worldPosition.x + gridWorldSize.x / 2) / gridWorldSize.x;
        float percentY = (worldPosition.z + gridWorldSize.y / 2) / gridWorldSize.y;
        percentX = Mathf.Clamp01(percentX);
        percentY = Mathf.Clamp01(percentY);

        // Continuing the example, (30 - 1) * 0.5 = 14.5, and Mathf.RoundToInt rounds halves to
        // even, giving column 14. Positions outside the grid were clamped to 0 or 1 above, so they
        // map to edge nodes.
        int x = Mathf.RoundToInt((gridSizeX - 1) * percentX);
        int y = Mathf.RoundToInt((gridSizeY - 1) * percentY);
        return grid[x,y];
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawWireCube(transform.position, new Vector3(gridWorldSize.x,1,gridWorldSize.y));
        // Node cubes appear only once the grid has been built, which is at runtime, and only when
        // displayGridGizmos is set.
        if (grid != null && displayGridGizmos)
        {
            foreach (Node n in grid)
            {
                Gizmos.color = (n.walkable)?Color.white:Color.red;
                // Each cube is drawn 0.1 smaller than a cell, so gaps show between neighbouring
                // nodes.
                Gizmos.DrawCube(n.worldPosition, Vector3.one * (nodeDiameter - .1f));
            }
        }
    }
}
