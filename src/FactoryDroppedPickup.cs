/*
 * Places the bubble or tombstone prefab at a point with no rotation and returns its DroppedPickup,
 * which then runs its own hide, show and expiry timing.
 */
using UnityEngine;

/// <summary>
/// Drops the bubble and tombstone pickups on the ground.
/// </summary>
public class FactoryDroppedPickup : MonoSingleton<FactoryDroppedPickup>
{
    public GameObject BubblePrefab;
    public GameObject TombStonePrefab;

    public DroppedPickup DropBubble(Vector3 pos)
    {
        return doDrop(BubblePrefab, pos);
    }

    public DroppedPickup DropTombStone(Vector3 pos)
    {
        return doDrop(TombStonePrefab, pos);
    }

    protected DroppedPickup doDrop(GameObject prefab, Vector3 pos)
    {
        if (null == prefab)
            return null;

        GameObject go = Instantiate(prefab, pos, Quaternion.identity) as GameObject;
        // Null when the prefab carries no DroppedPickup, though the object is still placed in the
        // scene.
        return go.GetComponent<DroppedPickup>();
    }
}
