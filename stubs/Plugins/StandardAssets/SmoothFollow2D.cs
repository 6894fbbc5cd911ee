// Stand-in for the standard-asset SmoothFollow2D: while enabled, moves its camera's x and z
// smoothly after the target.
using UnityEngine;

public class SmoothFollow2D : MonoBehaviour
{
    public Transform target;
    public float smoothTime = 0.3f;

    void LateUpdate()
    {
        if (null == target) return;
        Vector3 pos = transform.position;
        Vector3 goal = target.position;
        float k = 1f - Mathf.Exp(-Time.deltaTime / smoothTime);
        pos.x += (goal.x - pos.x) * k;
        pos.z += (goal.z - pos.z) * k;
        transform.position = pos;
    }
}
