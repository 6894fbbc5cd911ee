using UnityEngine;

/// <summary>
/// Ground-plane measures: x and z only, the height left out.
/// </summary>
public static class Vector3Extensions
{
    public static float Size2D(this Vector3 v)
    {
        return Mathf.Sqrt(v.SizeSquared2D());
    }

    public static float SizeSquared2D(this Vector3 v)
    {
        return v.x * v.x + v.z * v.z;
    }

    public static bool IsZero(this Vector3 v)
    {
        return v == Vector3.zero;
    }
}
