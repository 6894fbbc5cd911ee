using UnityEngine;

/// <summary>
/// Makes soldiers and heroes from their prefab lists, by ID, and takes them away again.
/// </summary>
public class FactoryPawns : MonoSingleton<FactoryPawns>
{
    /// <summary>Soldier prefabs by unit ID.</summary>
    public GameObject[] PawnPrefabs;
    /// <summary>Hero prefabs by hero ID.</summary>
    public GameObject[] HeroPrefabs;

    public ACharacter CreatePawnByID(int unitID, Vector3 pos, Quaternion rot)
    {
        return doCreate(PawnPrefabs, unitID, pos, rot);
    }

    public ACharacter CreateHerosByID(int unitID, Vector3 pos, Quaternion rot)
    {
        return doCreate(HeroPrefabs, unitID, pos, rot);
    }

    public void Despawn(GameObject go)
    {
        if (null != go)
        {
            Destroy(go);
        }
    }

    // An ID outside the list, or an empty entry, makes nothing.
    protected ACharacter doCreate(GameObject[] prefabs, int unitID, Vector3 pos, Quaternion rot)
    {
        if (null == prefabs || 0 > unitID || unitID >= prefabs.Length || null == prefabs[unitID])
            return null;

        GameObject go = Instantiate(prefabs[unitID], pos, rot) as GameObject;
        ACharacter pawn = go.GetComponent<ACharacter>();
        if (null != pawn)
        {
            pawn.AvatarID = unitID;
        }
        return pawn;
    }
}
