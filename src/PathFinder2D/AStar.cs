using UnityEngine;
using System.Collections.Generic;

namespace PathFinder2D
{
    /// <summary>
    /// A* over a Grid's free cells (eight ways, no cutting past a blocked corner; a start in
    /// blocked cells may walk out of them), then the cell path pulled straight wherever the line
    /// between two of its points is free.
    /// </summary>
    public static class AStar
    {
        static readonly int[] dirX = { 1, -1, 0, 0, 1, 1, -1, -1 };
        static readonly int[] dirZ = { 0, 0, 1, -1, 1, -1, 1, -1 };

        /// <summary>
        /// The waypoints after from, ending at to; empty when to can't be reached.
        /// </summary>
        public static List<Vector3> FindPath(Grid grid, Vector3 from, Vector3 to)
        {
            List<Vector3> path = new List<Vector3>();
            int sx = grid.ToCell(from.x), sz = grid.ToCell(from.z);
            int gx = grid.ToCell(to.x), gz = grid.ToCell(to.z);
            if (grid.IsBlocked(gx, gz)) return path;
            if (sx == gx && sz == gz)
            {
                path.Add(to);
                return path;
            }

            int[] area = grid.SearchArea(from, to);
            long start = Grid.Key(sx, sz), goal = Grid.Key(gx, gz);
            Dictionary<long, float> cost = new Dictionary<long, float>();
            Dictionary<long, long> cameFrom = new Dictionary<long, long>();
            PriorityQueue<long, float> open = new PriorityQueue<long, float>();
            cost[start] = 0f;
            open.Enqueue(start, 0f);

            bool found = false;
            while (0 < open.Count)
            {
                long cur = open.Dequeue();
                if (cur == goal)
                {
                    found = true;
                    break;
                }
                int cx = (int)(cur >> 32), cz = (int)cur;
                // A unit that stands too near an obstacle may still walk out of it.
                bool isEscaping = grid.IsBlocked(cx, cz);
                for (int d = 0; d < 8; d++)
                {
                    int nx = cx + dirX[d], nz = cz + dirZ[d];
                    if (nx < area[0] || nz < area[1] || nx > area[2] || nz > area[3]) continue;
                    if (!isEscaping && (grid.IsBlocked(nx, nz) || (4 <= d && (grid.IsBlocked(nx, cz) || grid.IsBlocked(cx, nz))))) continue;

                    long next = Grid.Key(nx, nz);
                    float nextCost = cost[cur] + ((4 <= d) ? 1.4142135f : 1f);
                    float known;
                    if (cost.TryGetValue(next, out known) && known <= nextCost) continue;

                    cost[next] = nextCost;
                    cameFrom[next] = cur;
                    float h = Mathf.Sqrt((gx - nx) * (gx - nx) + (gz - nz) * (gz - nz));
                    open.Enqueue(next, nextCost + h);
                }
            }
            if (!found) return path;

            List<Vector3> cells = new List<Vector3>();
            for (long c = goal; c != start; c = cameFrom[c])
            {
                cells.Add(grid.CellCenter((int)(c >> 32), (int)c, to.y));
            }
            cells.Reverse();
            cells[cells.Count - 1] = to;

            // From each corner, go on to the farthest point still in sight.
            Vector3 corner = from;
            int i = 0;
            while (i < cells.Count)
            {
                int far = i;
                for (int j = cells.Count - 1; j > i; j--)
                {
                    if (grid.LineFree(corner, cells[j]))
                    {
                        far = j;
                        break;
                    }
                }
                corner = cells[far];
                path.Add(corner);
                i = far + 1;
            }
            return path;
        }
    }
}
