/*
 * Computes grid movement paths as lists of Points for slides, slips, random walks, dice moves and
 * shortest routes. Init copies the board into a grid of Nodes, with null where a tile is not
 * walkable. Only GetShortestPathList reads that grid, running an A* search whose open and closed
 * lists and per-node g, h and prev are reused between calls. The slide, slip, random and dice
 * walks query BoardManager.inst directly and build fresh nodes or points. Cleanup drops the grid,
 * so Init must run again before the next shortest-path search.
 */
using System.Collections.Generic;
using UnityEngine;


public class PathFinder
{
    /// <summary>
    /// Indexed [y, x]; a null entry marks a non-walkable tile, which nodeAt and GetNeighbors treat
    /// as blocked.
    /// </summary>
    private Node[,] nodeBoard;           // 노드 보드
    /// <summary>
    /// Order is (-1,0), (0,1), (1,0), (0,-1); GetNeighbors and SearchTile visit neighbours in this
    /// order, and GetRandomPathList rotates through it from a random start index.
    /// </summary>
    private List<Point> directionVectors = new List<Point>()
    {
        new Point(-1, 0), new Point(0, 1), new Point(1, 0), new Point(0, -1),   // 4방향
    };

    private List<Node> openList = new List<Node>();         // 오픈 리스트
    private List<Node> closeList = new List<Node>();        // 클로즈 리스트

    /// <summary>
    /// Filled by InitManual with one point list per dice path; each list begins at the starting
    /// cell.
    /// </summary>
    public List<List<Point>> m_ManualMovePathList = new List<List<Point>>();

    public PathFinder()
    {

    }

    public void Init(BoardManager mgr)
    {
        // Rows are height and columns width, matching the [y, x] indexing used throughout.
        nodeBoard = new Node[mgr.height, mgr.width];
        for (int y = 0; y < mgr.height; ++y)
        {
            for (int x = 0; x < mgr.width; ++x)
            {
                int tile = mgr.boardAt(x, y);
                // Any positive board value is walkable; zero or negative leaves the cell null.
                if (tile > 0)
                {
                    // 이동 가능 Tile
                    Node node = new Node(x, y);
                    nodeBoard[y, x] = node;
                }
                else
                {
                    // 이동 불가 Tile
                    nodeBoard[y, x] = null;
                }
            }
        }
    }

    public void Cleanup()
    {
        openList.Clear();
        closeList.Clear();
        m_ManualMovePathList.Clear();
        // After this, nodeAt fails on the null board until Init is called again.
        nodeBoard = null;
    }

    /// <summary>
    /// Linear scan for the lowest g + h; on a tie the earlier node in the list wins because the
    /// test is strict. An empty list gives null.
    /// </summary>
    private Node GetSmallest(List<Node> list)
    {
        int smallest = int.MaxValue;
        Node target = null;
        foreach (Node node in list)
        {
            if (node.g + node.h < smallest)
            {
                smallest = node.g + node.h;
                target = node;
            }
        }
        return target;
    }

    /// <summary>
    /// Returns only in-board neighbours that hold a node, so a corner cell yields at most two.
    /// </summary>
    private List<Node> GetNeighbors(Node node)
    {
        List<Node> list = new List<Node>();
        for (int i = 0; i < directionVectors.Count; ++i)
        {
            int x = node.x + directionVectors[i].x;
            int y = node.y + directionVectors[i].y;
            Node temp = nodeAt(x, y);

            if (temp != null)
            {
                list.Add(temp);
            }
        }
        return list;
    }

    private Node nodeAt(int x, int y)
    {
        int rows = nodeBoard.GetLength(0);
        int cols = nodeBoard.GetLength(1);

        // Outside the board counts the same as a blocked tile, which also keeps the array access
        // in range.
        if (x < 0 || y < 0 || x >= cols || y >= rows)
        {
            return null;
        }

        return nodeBoard[y, x];
    }

    /// <summary>
    /// The board's nodes are reused by every GetShortestPathList call, which reads and writes their
    /// g, h and prev, so each walkable node runs Clear before a search.
    /// </summary>
    private void ClearBoardNodes()
    {
        int rows = nodeBoard.GetLength(0);
        int cols = nodeBoard.GetLength(1);
        for (int y = 0; y < rows; ++y)
        {
            for (int x = 0; x < cols; ++x)
            {
                if (nodeBoard[y, x] != null)
                {
                    nodeBoard[y, x].Clear();
                }
            }
        }
    }

    // 미끄럼틀
    public List<Point> GetSlidePathList(ref List<PropProperty> propList, int fromX, int fromY)
    {
        // Follows a chain of slide props from the start: each visited cell is recorded, and while
        // a slide prop sits on it the walk steps by its look, where Left moves +x, Up +y, Right -x
        // and Down -y.
        List<Point> path = new List<Point>();

        int currentX = fromX;
        int currentY = fromY;
        while (true)
        {
            path.Add(new Point(currentX, currentY));
            PropProperty data = propList.Find(obj => { return obj.eventType == DgEvent.slide && obj.x == currentX && obj.y == currentY; });
            if (data != null)
            {
                switch (data.DefaultLook)
                {
                    case (int)GObject.Direction.Left:
                        ++currentX;
                        break;
                    case (int)GObject.Direction.Up:
                        ++currentY;
                        break;
                    case (int)GObject.Direction.Right:
                        --currentX;
                        break;
                    case (int)GObject.Direction.Down:
                        --currentY;
                        break;
                }
            }
            else
            {
                // The cell that ends the chain is kept only if walkable. Example: a Left slide at
                // (2,3) and a plain walkable (3,3) give [(2,3),(3,3)]; if (3,3) is not walkable
                // the result is [(2,3)].
                if (BoardManager.inst.boardAt(currentX, currentY) <= 0)
                {
                    path.RemoveAt(path.Count - 1);
                }
                break;
            }
        }

        return path;
    }

    // 슬립
    public List<Point> GetSlipList(ref List<PropProperty> propList, int fromX, int fromY, GObject.Direction _StartDirection)
    {
        // Moves in _StartDirection for as long as slip props continue; unlike the slide walk the
        // direction is fixed, with Right as +x and Down as +y.
        List<Point> path = new List<Point>();

        int currentX = fromX;
        int currentY = fromY;

        while (true)
        {
            // The walkability test comes before adding, so a non-walkable start gives an empty
            // list and a non-walkable cell ends the path without being added.
            if (BoardManager.inst.boardAt(currentX, currentY) <= 0)
            {
                break;
            }

            path.Add(new Point(currentX, currentY));
            PropProperty _data = propList.Find(obj => { return obj.eventType == DgEvent.slip && obj.x == currentX && obj.y == currentY; });
            if (_data != null)
            {
                GObject.Direction direction = _StartDirection;
                switch (direction)
                {
                    case GObject.Direction.Right:
                    {
                        ++currentX;
                        break;
                    }
                    case GObject.Direction.Down:
                    {
                        ++currentY;
                        break;
                    }
                    case GObject.Direction.Left:
                    {
                        --currentX;
                        break;
                    }
                    case GObject.Direction.Up:
                    {
                        --currentY;
                        break;
                    }
                }
            }
            else
            {
                // The first walkable cell without a slip prop is the last point. Example: slip
                // props on (1,1) and (2,1), heading Right, with (3,1) walkable and plain, give
                // [(1,1),(2,1),(3,1)].
                break;
            }
        }

        return path;
    }

    // 최단 경로 찾기
    public List<Point> GetShortestPathList(int fromX, int fromY, int toX, int toY, int moveCount)
    {
        // Resets the shared lists and the node state left by the previous search; needs Init to
        // have built nodeBoard.
        openList.Clear();
        closeList.Clear();
        ClearBoardNodes();

        openList.Add(nodeAt(fromX, fromY));
        while (openList.Count > 0)
        {
            Node n = GetSmallest(openList);
            if (n != null)
            {
                // The goal is checked when a node is taken from the open list, not when it is
                // first reached.
                if (n.x == toX && n.y == toY)
                {
                    return GetPathFromNode(n, fromX, fromY, moveCount);
                }
            }

            List<Node> neighbors = GetNeighbors(n);
            openList.Remove(n);
            closeList.Add(n);
            foreach (Node node in neighbors)
            {
                if (closeList.Contains(node))
                    continue;

                // Every step costs 1, and h is the Manhattan distance to the goal.
                int newMoveCost = n.g + 1;
                // A neighbour is rescored when it is new to the open list or this route reaches it
                // in fewer steps; prev then points back to n for GetPathFromNode.
                if (!openList.Contains(node) ||
                     newMoveCost < node.g)
                {
                    // 경로 업데이트
                    node.g = newMoveCost;
                    node.h = Mathf.Abs(toX - node.x) + Mathf.Abs(toY - node.y);
                    node.prev = n;

                    if (openList.Contains(node) == false)
                    {
                        openList.Add(node);
                    }
                }
            }
        }

        // Reached when the open list empties without meeting the goal, so no route exists.
        return null;
    }

    // 몬스터 이동 랜덤
    public List<Point> GetRandomPathList(int x, int y, int moveCount)
    {
        // Random walk of up to moveCount steps; the result starts with (x, y), so a full walk has
        // moveCount + 1 points.
        List<Point> ret = new List<Point>();

        ret.Add(new Point(x, y));
        // Random.Range with ints excludes the upper bound, giving a start index from 0 to 3.
        int index = Random.Range(0, 4);
        int currentX = x;
        int currentY = y;

        for (int i = 0; i < moveCount; ++i)
        {
            bool ableMove = false;

            for (int j = 0; j < directionVectors.Count; ++j)
            {
                // Each step tries directions in the same rotated order and takes the first
                // walkable one. Example: index 2 tries (1,0), (0,-1), (-1,0), (0,1). There is no
                // visited check, so the walk may step back onto earlier cells.
                int moveIndex = (j + index) % 4;
                int newX = currentX + directionVectors[moveIndex].x;
                int newY = currentY + directionVectors[moveIndex].y;
                if (BoardManager.inst.boardAt(newX, newY) > 0)
                {
                    ret.Add(new Point(newX, newY));

                    currentX = newX;
                    currentY = newY;
                    ableMove = true;
                    break;
                }
            }

            // When no neighbour is walkable the walk stops early with fewer points.
            if (ableMove == false)
            {
                break;
            }
        }

        return ret;
    }

    /// <summary>
    /// Walks prev back from node, stopping after the from cell or at the chain's end, then reverses
    /// so the list runs start to end. The defaults of -1 match no cell, so the whole chain is used.
    /// </summary>
    public List<Point> GetPathFromNode(Node node, int fromX = -1, int fromY = -1, int moveCount = -1, PropActor _enemyActor = null)
    {
        List<Point> ret = new List<Point>();
        for (Node n = node; n != null; n = n.prev)
        {
            ret.Add(new Point(n.x, n.y));
            if (n.x == fromX && n.y == fromY)
            {
                break;
            }
        }
        ret.Reverse();
        if (moveCount > 0)
        {
            // Keeps the start plus at most moveCount steps. Example: 6 points and moveCount 3 give
            // the first 4; moveCount zero or below returns all points.
            return ret.GetRange(0, Mathf.Min(moveCount + 1, ret.Count));
        }
        else
        {
            return ret;
        }
    }

    /// <summary>
    /// True if (x, y) is already on the chain from node back to its root; SearchTile uses it to
    /// keep each path from revisiting a cell.
    /// </summary>
    private bool IsPrevNodeExist(Node node, int x, int y)
    {
        for (Node n = node; n != null; n = n.prev)
        {
            if (x == n.x && y == n.y)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Logs the chain from the end node back to the root.
    /// </summary>
    private void PrintPath(Node node)
    {
        for (Node n = node; n != null; n = n.prev)
        {
            Debug.Log("p " + n.x + "," + n.y);
        }
    }

    /// <summary>
    /// Collects every path of exactly diceNum steps that never revisits a cell. Example: with
    /// diceNum 2 on open ground, 4 first moves times 3 onward moves give 12 paths.
    /// </summary>
    public void InitManual(int x, int y, int diceNum)
    {
        List<Node> tempPath = new List<Node>();

        // The root has no parent, so each collected chain ends there when read back by
        // GetPathFromNode.
        SearchTile(new Node(null, x, y), diceNum, tempPath);

        m_ManualMovePathList.Clear();
        foreach (Node n in tempPath)
        {
            List<Point> tempPath2 = GetPathFromNode(n, -1, -1, -1);
            m_ManualMovePathList.Add(tempPath2);
        }
    }

    /// <summary>
    /// Depth-first: a node is collected only when diceNum reaches 0, so branches blocked earlier
    /// add nothing, and diceNum 0 collects just the starting node.
    /// </summary>
    public void SearchTile(Node node, int diceNum, List<Node> nodeList)
    {
        if (diceNum == 0)
        {
            nodeList.Add(node);
            return;
        }

        for (int i = 0; i < directionVectors.Count; ++i)
        {
            int newX = node.x + directionVectors[i].x;
            int newY = node.y + directionVectors[i].y;
            if (BoardManager.inst.boardAt(newX, newY) > 0)
            {
                if (IsPrevNodeExist(node, newX, newY) == true)
                {
                    continue;
                }

                // Each branch makes its own node from node, so sibling branches share the earlier
                // chain without altering it.
                Node new_node = new Node(node, newX, newY);
                SearchTile(new_node, diceNum - 1, nodeList);
            }
        }
    }
}
