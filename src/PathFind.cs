using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The level's collision map and the paths over it. The map is a grid laid on the level's picture
/// (the iso plane, LevelWidth by LevelHeight, centred on the origin) in square cells
/// CollisionGridWidth wide. The level's CollisionMap asset holds one byte per cell, row by row
/// from the bottom row up and each row from left to right; a cell's byte has the bit of every
/// collision layer (CollisionLayers) it belongs to, so a cell of 0 is open to no unit. A position
/// here is a ground position (x, z) of the 3D space, found on the grid through its projection.
/// </summary>
public static class PathFind
{
    static int columns;
    static int rows;
    static float cellSize = 1f;
    static float left;
    static float bottom;
    static byte[] cells = new byte[0];

    /// <summary>
    /// Reads the current level's collision map. A level without one is open everywhere; a map of
    /// the wrong size is read as far as it goes and the cells it leaves out are closed.
    /// </summary>
    public static void Init()
    {
        LevelManager level = LevelManager.Instance;
        cellSize = level.CollisionGridWidth;
        columns = Mathf.Max(1, Mathf.RoundToInt(level.LevelWidth / cellSize));
        rows = Mathf.Max(1, Mathf.RoundToInt(level.LevelHeight / cellSize));
        left = -level.LevelWidth * 0.5f;
        bottom = -level.LevelHeight * 0.5f;
        cells = new byte[columns * rows];

        if (level.CollisionMap == null)
        {
            Debug.LogError("The level has no collision map, so every cell is open.");
            for (int i = 0; i < cells.Length; i++)
                cells[i] = 0xFF;
            return;
        }
        byte[] map = level.CollisionMap.bytes;
        if (map.Length != cells.Length)
        {
            Debug.LogError("The collision map has " + map.Length + " cells, the level needs " + columns + " x " + rows + ".");
        }
        System.Array.Copy(map, cells, Mathf.Min(map.Length, cells.Length));
    }

    public static bool IsPositionInMap(Vector2 pos)
    {
        int col, row;
        return CellOf(pos, out col, out row);
    }

    /// <summary>
    /// True when the position is on the map in a cell of one of the mask's layers.
    /// </summary>
    public static bool IsPositionValide(Vector2 pos, int mask)
    {
        int col, row;
        return CellOf(pos, out col, out row) && Open(col, row, mask);
    }

    /// <summary>
    /// The way from one ground position to another over cells of the mask's layers: the points to
    /// walk to in turn, without the start and ending on the target itself, straight wherever the
    /// way is clear. Null when the target is off the map, closed to the mask or out of reach. A
    /// start in a closed cell or off the map still leaves from there.
    /// </summary>
    public static Vector2[] FindPath(Vector2 from, Vector2 to, int mask)
    {
        int goalCol, goalRow;
        if (!CellOf(to, out goalCol, out goalRow) || !Open(goalCol, goalRow, mask))
            return null;

        if (Clear(from, to, mask))
            return new Vector2[] { to };

        int startCol, startRow;
        CellOf(from, out startCol, out startRow);
        startCol = Mathf.Clamp(startCol, 0, columns - 1);
        startRow = Mathf.Clamp(startRow, 0, rows - 1);

        List<int> cellPath = Search(startRow * columns + startCol, goalRow * columns + goalCol, mask);
        if (cellPath == null)
            return null;

        // The centres of the cells after the start cell, with the target in place of the last one.
        List<Vector2> points = new List<Vector2>();
        for (int i = 1; i < cellPath.Count; i++)
            points.Add(CellCentre(cellPath[i]));
        if (points.Count == 0)
            points.Add(to);
        else
            points[points.Count - 1] = to;

        // Each step goes to the furthest point that can be walked to straight.
        List<Vector2> way = new List<Vector2>();
        Vector2 anchor = from;
        int next = 0;
        while (next < points.Count)
        {
            int furthest = next;
            for (int j = points.Count - 1; j > next; j--)
            {
                if (Clear(anchor, points[j], mask))
                {
                    furthest = j;
                    break;
                }
            }
            way.Add(points[furthest]);
            anchor = points[furthest];
            next = furthest + 1;
        }
        return way.ToArray();
    }

    static List<int> Search(int start, int goal, int mask)
    {
        int count = columns * rows;
        float[] cost = new float[count];
        int[] cameFrom = new int[count];
        bool[] done = new bool[count];
        for (int i = 0; i < count; i++)
        {
            cost[i] = float.PositiveInfinity;
            cameFrom[i] = -1;
        }
        Vector2 goalCentre = CellCentre(goal);
        PriorityQueue<int, float> open = new PriorityQueue<int, float>();
        cost[start] = 0f;
        open.Enqueue(start, (CellCentre(start) - goalCentre).magnitude);

        while (open.Count > 0)
        {
            int cell = open.Dequeue();
            if (done[cell])
                continue;
            done[cell] = true;
            if (cell == goal)
            {
                List<int> path = new List<int>();
                for (int c = goal; c != -1; c = cameFrom[c])
                    path.Add(c);
                path.Reverse();
                return path;
            }

            int col = cell % columns;
            int row = cell / columns;
            Vector2 centre = CellCentre(cell);
            for (int dr = -1; dr <= 1; dr++)
            {
                for (int dc = -1; dc <= 1; dc++)
                {
                    if (dr == 0 && dc == 0)
                        continue;
                    int c = col + dc;
                    int r = row + dr;
                    if (c < 0 || c >= columns || r < 0 || r >= rows || !Open(c, r, mask))
                        continue;
                    // No cutting across the corner of a closed cell.
                    if (dr != 0 && dc != 0 && (!Open(col + dc, row, mask) || !Open(col, row + dr, mask)))
                        continue;
                    int neighbour = r * columns + c;
                    if (done[neighbour])
                        continue;
                    Vector2 neighbourCentre = CellCentre(neighbour);
                    float newCost = cost[cell] + (neighbourCentre - centre).magnitude;
                    if (newCost < cost[neighbour])
                    {
                        cost[neighbour] = newCost;
                        cameFrom[neighbour] = cell;
                        open.Enqueue(neighbour, newCost + (neighbourCentre - goalCentre).magnitude);
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Whether the straight walk from a to b keeps to cells of the mask: every cell the line
    /// passes through is looked at, but for the cell of a itself, so a unit can always leave where
    /// it stands.
    /// </summary>
    static bool Clear(Vector2 a, Vector2 b, int mask)
    {
        Vector2 from = Iso(a);
        Vector2 to = Iso(b);
        // Positions in cells, then a walk from cell to cell along the line.
        float fx = (from.x - left) / cellSize, fy = (from.y - bottom) / cellSize;
        float tx = (to.x - left) / cellSize, ty = (to.y - bottom) / cellSize;
        int col = Mathf.FloorToInt(fx), row = Mathf.FloorToInt(fy);
        int startCol = col, startRow = row;
        int endCol = Mathf.FloorToInt(tx), endRow = Mathf.FloorToInt(ty);
        int stepCol = tx > fx ? 1 : -1, stepRow = ty > fy ? 1 : -1;
        float dx = Mathf.Abs(tx - fx), dy = Mathf.Abs(ty - fy);
        // How far along the line (0 to 1) the next column or row boundary is, and the length of
        // a whole cell along it.
        float nextCol = dx == 0f ? float.PositiveInfinity : (stepCol > 0 ? col + 1 - fx : fx - col) / dx;
        float nextRow = dy == 0f ? float.PositiveInfinity : (stepRow > 0 ? row + 1 - fy : fy - row) / dy;
        float colLength = dx == 0f ? float.PositiveInfinity : 1f / dx;
        float rowLength = dy == 0f ? float.PositiveInfinity : 1f / dy;
        int cellsLeft = Mathf.Abs(endCol - col) + Mathf.Abs(endRow - row);
        for (; ; )
        {
            if (col != startCol || row != startRow)
            {
                if (col < 0 || col >= columns || row < 0 || row >= rows || !Open(col, row, mask))
                    return false;
            }
            if (cellsLeft-- <= 0)
                return true;
            if (nextCol < nextRow)
            {
                nextCol += colLength;
                col += stepCol;
            }
            else
            {
                nextRow += rowLength;
                row += stepRow;
            }
        }
    }

    static bool Open(int col, int row, int mask)
    {
        return (cells[row * columns + col] & mask) != 0;
    }

    static Vector2 Iso(Vector2 pos)
    {
        Vector3 iso = IsoUtility.Vec3DToIso(new Vector3(pos.x, 0f, pos.y));
        return new Vector2(iso.x, iso.y);
    }

    static bool CellOf(Vector2 pos, out int col, out int row)
    {
        return CellAt(Iso(pos), out col, out row);
    }

    static bool CellAt(Vector2 iso, out int col, out int row)
    {
        col = Mathf.FloorToInt((iso.x - left) / cellSize);
        row = Mathf.FloorToInt((iso.y - bottom) / cellSize);
        return col >= 0 && col < columns && row >= 0 && row < rows;
    }

    /// <summary>
    /// The ground position (x, z) under a cell's centre.
    /// </summary>
    static Vector2 CellCentre(int cell)
    {
        int col = cell % columns;
        int row = cell / columns;
        Vector3 ground = IsoUtility.VecIsoTo3D(new Vector3(left + (col + 0.5f) * cellSize, bottom + (row + 0.5f) * cellSize, 0f), 0f);
        return new Vector2(ground.x, ground.z);
    }
}
