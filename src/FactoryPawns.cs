using UnityEngine;

// Skeleton: finished under issue 5.
public class FactoryPawns : MonoSingleton<FactoryPawns>
{
    /// <summary>Soldier prefabs by unit ID.</summary>
    public GameObject[] PawnPrefabs;
    /// <summary>Hero prefabs by hero ID.</summary>
    public GameObject[] HeroPrefabs;

    public ACharacter CreatePawnByID(int unitID, Vector3 pos, Quaternion rot)
    {
        return null;
    }

    public ACharacter CreateHerosByID(int unitID, Vector3 pos, Quaternion rot)
    {
        return null;
    }

    public void Despawn(GameObject go)
    {
    }
}
