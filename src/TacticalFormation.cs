using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lays out the slots of a formation around its destination, TacticalConst.SEPARATION apart. Slot 0
/// (the leader's) is at the destination itself; the others keep their place relative to it on the
/// ground (+z ahead, +x right).
/// </summary>
public class TacticalFormation
{
    public EFORMATION Formation = EFORMATION.NORMAL;
    public TacticalGroup Group;
    public Vector3 Destination;
    /// <summary>The drawn points of GESTURE, relative to the first one.</summary>
    public List<Vector3> GesturePoints;

    public Vector3 SlotPosition(int index)
    {
        return Destination + SlotOffset(index, Group.AgentCount);
    }

    /// <summary>
    /// Where a newcomer joins: the next slot of the formation as it stands now around its leader.
    /// </summary>
    public Vector3 SpawnPosition()
    {
        int count = (null != Group) ? Group.AgentCount : 0;
        if (0 == count) return Destination;

        Vector3 anchor = Group.TeamAgents[0].Instigator.Location - SlotOffset(0, count + 1);
        return anchor + SlotOffset(count, count + 1);
    }

    public Vector3 SlotOffset(int index, int count)
    {
        Vector3 offset = rawSlot(index, count) - rawSlot(0, count);
        offset.y = 0f;
        return offset;
    }

    protected Vector3 rawSlot(int i, int n)
    {
        const float s = TacticalConst.SEPARATION;
        int k = (i + 1) / 2;                   // how far out on its side
        float side = (0 == i % 2) ? 1f : -1f;   // odd to the left, even to the right
        int m = Mathf.Max(1, n - 1);           // the others around a leader

        switch (Formation)
        {
        case EFORMATION.GESTURE:
            if (null != GesturePoints && 2 <= GesturePoints.Count) return alongGesture(i, n);
            return block(i, m);
        case EFORMATION.SWARM:
            // A sunflower spiral: every unit a golden angle round from the one before.
            return Quaternion.Euler(0f, i * 137.508f, 0f) * Vector3.forward * (s * Mathf.Sqrt(i));
        case EFORMATION.CHARGE:
            return new Vector3(side * k * s, 0f, 0f);
        case EFORMATION.LEAPFROG:
            return new Vector3(side * k * s, 0f, (1 == k % 2) ? -s : 0f);
        case EFORMATION.V:
            return new Vector3(side * k * s, 0f, k * s);
        case EFORMATION.WEDGE:
            return new Vector3(side * k * s, 0f, -k * s);
        case EFORMATION.ARC:
            return onArc(side * k, n / 2 + 0.5f, 0.5f * Mathf.PI, 1f);
        case EFORMATION.ARC2:
            return onArc(side * k, n / 2 + 0.5f, 0.9f * Mathf.PI, -1f);
        case EFORMATION.GRID:
            return checker(i, Mathf.Max(2, Mathf.CeilToInt(Mathf.Sqrt(2f * n))));
        case EFORMATION.CIRCLE:
            if (0 == i) return Vector3.zero;
            float r = (2 < m) ? Mathf.Max(s, s / (2f * Mathf.Sin(Mathf.PI / m))) : s;
            return Quaternion.Euler(0f, (i - 1) * 360f / m, 0f) * Vector3.forward * r;
        case EFORMATION.SQUARE:
            return onSquare(i, m);
        case EFORMATION.DIAMOND:
            return Quaternion.Euler(0f, 45f, 0f) * onSquare(i, m);
        case EFORMATION.TRIANGLE:
            int row = Mathf.FloorToInt((Mathf.Sqrt(8f * i + 1f) - 1f) * 0.5f);
            int col = i - row * (row + 1) / 2;
            return new Vector3((col - row * 0.5f) * s, 0f, -row * s * 0.8660254f);
        case EFORMATION.TRIAL:
            return new Vector3(0f, 0f, -i * s);
        case EFORMATION.COUPLE:
            return new Vector3((i % 2) * s, 0f, -(i / 2) * s);
        default:    // NORMAL, NONE, FMT_FREE
            return block(i, m);
        }
    }

    /// <summary>The leader ahead, the others in rows behind it.</summary>
    protected Vector3 block(int i, int m)
    {
        if (0 == i) return Vector3.zero;
        int width = Mathf.CeilToInt(Mathf.Sqrt(m));
        int col = (i - 1) % width;
        int row = 1 + (i - 1) / width;
        return new Vector3((col - (width - 1) * 0.5f), 0f, -row) * TacticalConst.SEPARATION;
    }

    /// <summary>
    /// Step k of an arc that bends its ends back (bend 1) or forward (bend -1); the radius makes
    /// neighbours one separation apart while the widest step stays within the span.
    /// </summary>
    protected Vector3 onArc(float k, float steps, float span, float bend)
    {
        float angle = span / steps;
        float radius = TacticalConst.SEPARATION / (2f * Mathf.Sin(angle * 0.5f));
        float a = k * angle;
        return new Vector3(radius * Mathf.Sin(a), 0f, bend * radius * (Mathf.Cos(a) - 1f));
    }

    /// <summary>Black squares of a checkerboard, row by row.</summary>
    protected Vector3 checker(int i, int width)
    {
        int cell = 0;
        for (int row = 0; ; row++)
        {
            for (int col = row % 2; col < width; col += 2)
            {
                if (cell++ == i) return new Vector3(col - (width - 1) * 0.5f, 0f, -row) * TacticalConst.SEPARATION;
            }
        }
    }

    /// <summary>The leader in the middle, the others spread round the edge of a square.</summary>
    protected Vector3 onSquare(int i, int m)
    {
        if (0 == i) return Vector3.zero;
        int side = Mathf.Max(2, Mathf.CeilToInt(m * 0.25f));
        int p = (i - 1) * 4 * side / m;
        float h = side * 0.5f;
        float t = p % side;
        Vector3 pt;
        switch (p / side)
        {
        case 0: pt = new Vector3(-h + t, 0f, -h); break;
        case 1: pt = new Vector3(h, 0f, -h + t); break;
        case 2: pt = new Vector3(h - t, 0f, h); break;
        default: pt = new Vector3(-h, 0f, h - t); break;
        }
        return pt * TacticalConst.SEPARATION;
    }

    /// <summary>
    /// Spreads the units evenly along the drawn line, each at least a separation (in a straight
    /// line) from the one before; past its end the line goes on straight.
    /// </summary>
    protected Vector3 alongGesture(int i, int n)
    {
        float length = 0f;
        for (int p = 1; p < GesturePoints.Count; p++) length += (GesturePoints[p] - GesturePoints[p - 1]).Size2D();
        float step = (1 < n) ? Mathf.Max(TacticalConst.SEPARATION, length / (n - 1)) : 0f;

        Vector3 pos = flat(GesturePoints[0]);
        Vector3 dir = Vector3.right;
        int seg = 1;
        float t = 0f;
        for (int k = 0; k < i; k++)
        {
            bool found = false;
            for (; seg < GesturePoints.Count; seg++, t = 0f)
            {
                // Where the segment leaves the circle of one step round the last slot.
                Vector3 from = flat(GesturePoints[seg - 1]);
                Vector3 d = flat(GesturePoints[seg]) - from;
                Vector3 f = from - pos;
                float a = d.sqrMagnitude;
                if (0f == a) continue;
                dir = d.normalized;
                float b = 2f * Vector3.Dot(f, d);
                float disc = b * b - 4f * a * (f.sqrMagnitude - step * step);
                if (0f > disc) continue;
                float at = (-b + Mathf.Sqrt(disc)) / (2f * a);
                if (at >= t && at <= 1f)
                {
                    pos = from + d * at;
                    t = at;
                    found = true;
                    break;
                }
            }
            if (!found) pos += dir * step;
        }
        return pos;
    }

    protected static Vector3 flat(Vector3 v)
    {
        return new Vector3(v.x, 0f, v.z);
    }
}
