using UnityEngine;

// Skeleton: finished under issue 5.
public class FactoryDroppedPickup : MonoSingleton<FactoryDroppedPickup>
{
    public DroppedPickup DropBubble(Vector3 pos)
    {
        return null;
    }

    public DroppedPickup DropTombStone(Vector3 pos)
    {
        return null;
    }
}
