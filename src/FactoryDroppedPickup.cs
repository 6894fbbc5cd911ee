using UnityEngine;

// Skeleton: finished under issue 5.
public class FactoryDroppedPickup : MonoSingleton<FactoryDroppedPickup>
{
    public GameObject BubblePrefab;
    public GameObject TombStonePrefab;

    public DroppedPickup DropBubble(Vector3 pos)
    {
        return null;
    }

    public DroppedPickup DropTombStone(Vector3 pos)
    {
        return null;
    }
}
