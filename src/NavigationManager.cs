using UnityEngine;
using System.Collections.Generic;
using PathFinder2D;

/// <summary>
/// Finds ways over the ground around the scene's world geometry (the colliders of Targetables
/// marked IsWorldGeometry), which it reads when first asked.
/// </summary>
public class NavigationManager : MonoSingleton<NavigationManager>
{
    protected const float CELL_SIZE = 0.5f;

    protected Grid navGrid;

    /// <summary>
    /// The waypoints from a point to a goal, the goal last: the goal alone when nothing is in the
    /// way, none when it can't be reached.
    /// </summary>
    public List<Vector3> FindBestPath(Vector3 from, Vector3 to)
    {
        if (null == navGrid) navGrid = buildGrid();

        if (navGrid.LineFree(from, to)) return new List<Vector3> { to };
        return AStar.FindPath(navGrid, from, to);
    }

    protected Grid buildGrid()
    {
        // A unit keeps half a separation from the obstacles.
        Grid grid = new Grid(CELL_SIZE, TacticalConst.SEPARATION * 0.5f);
        foreach (Collider col in FindObjectsOfType<Collider>())
        {
            Targetable tar = col.GetComponent<Targetable>();
            if (!col.enabled || null == tar || !tar.IsWorldGeometry) continue;

            if (col is SphereCollider) grid.AddCircle(col.bounds.center, col.bounds.extents.x);
            else grid.AddBox(col.bounds);
        }
        return grid;
    }
}
