using UnityEngine;
using System.Collections.Generic;

namespace PathFinder2D
{
    /// <summary>
    /// Square cells over the ground (x and z). A cell is blocked when any of it lies within an
    /// obstacle grown by the clearance. A search keeps within the obstacles' area and its own
    /// ends, plus a margin.
    /// </summary>
    public class Grid
    {
        public readonly float CellSize;
        public readonly float Clearance;
        protected HashSet<long> blocked = new HashSet<long>();
        protected int minX = int.MaxValue, minZ = int.MaxValue, maxX = int.MinValue, maxZ = int.MinValue;

        public Grid(float cellSize, float clearance)
        {
            CellSize = cellSize;
            Clearance = clearance;
        }

        public bool IsEmpty { get { return 0 == blocked.Count; } }

        public int ToCell(float v)
        {
            return Mathf.FloorToInt(v / CellSize);
        }

        public Vector3 CellCenter(int x, int z, float y)
        {
            return new Vector3((x + 0.5f) * CellSize, y, (z + 0.5f) * CellSize);
        }

        public bool IsBlocked(int x, int z)
        {
            return blocked.Contains(Key(x, z));
        }

        public static long Key(int x, int z)
        {
            return ((long)x << 32) | (uint)z;
        }

        public void AddCircle(Vector3 center, float radius)
        {
            float reach = radius + Clearance;
            addArea(center.x - reach, center.z - reach, center.x + reach, center.z + reach, center, reach);
        }

        public void AddBox(Bounds bounds)
        {
            addArea(bounds.min.x - Clearance, bounds.min.z - Clearance, bounds.max.x + Clearance, bounds.max.z + Clearance, Vector3.zero, -1f);
        }

        /// <summary>
        /// Blocks the cells that reach into the rectangle and, when reach is not negative, come
        /// within reach of the centre.
        /// </summary>
        protected void addArea(float x0, float z0, float x1, float z1, Vector3 center, float reach)
        {
            for (int x = ToCell(x0); x <= ToCell(x1); x++)
            {
                for (int z = ToCell(z0); z <= ToCell(z1); z++)
                {
                    if (0f <= reach)
                    {
                        float dx = center.x - Mathf.Clamp(center.x, x * CellSize, (x + 1) * CellSize);
                        float dz = center.z - Mathf.Clamp(center.z, z * CellSize, (z + 1) * CellSize);
                        if (dx * dx + dz * dz > reach * reach) continue;
                    }
                    blocked.Add(Key(x, z));
                    minX = Mathf.Min(minX, x); maxX = Mathf.Max(maxX, x);
                    minZ = Mathf.Min(minZ, z); maxZ = Mathf.Max(maxZ, z);
                }
            }
        }

        /// <summary>
        /// The area a search between the two points may cover: the obstacles' and theirs, with a
        /// margin of two cells, as minX, minZ, maxX, maxZ.
        /// </summary>
        public int[] SearchArea(Vector3 from, Vector3 to)
        {
            int x0 = Mathf.Min(ToCell(from.x), ToCell(to.x)), x1 = Mathf.Max(ToCell(from.x), ToCell(to.x));
            int z0 = Mathf.Min(ToCell(from.z), ToCell(to.z)), z1 = Mathf.Max(ToCell(from.z), ToCell(to.z));
            if (!IsEmpty)
            {
                x0 = Mathf.Min(x0, minX); x1 = Mathf.Max(x1, maxX);
                z0 = Mathf.Min(z0, minZ); z1 = Mathf.Max(z1, maxZ);
            }
            return new int[] { x0 - 2, z0 - 2, x1 + 2, z1 + 2 };
        }

        /// <summary>
        /// True when no blocked cell lies on the straight way between the points (tested every
        /// quarter cell); the cell of the start does not count, so a unit close to an obstacle can
        /// still leave it.
        /// </summary>
        public bool LineFree(Vector3 a, Vector3 b)
        {
            int ax = ToCell(a.x), az = ToCell(a.z);
            Vector3 d = b - a;
            d.y = 0f;
            int steps = Mathf.CeilToInt(d.magnitude / (CellSize * 0.25f));
            for (int i = 0; i <= steps; i++)
            {
                Vector3 p = a + d * ((0 < steps) ? (float)i / steps : 0f);
                int x = ToCell(p.x), z = ToCell(p.z);
                if ((x != ax || z != az) && IsBlocked(x, z)) return false;
            }
            return true;
        }
    }
}
