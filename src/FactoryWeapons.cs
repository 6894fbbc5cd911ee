using UnityEngine;

// Skeleton: finished under issue 5.
public class FactoryWeapons : MonoSingleton<FactoryWeapons>
{
    /// <summary>Weapon prefabs; a weapon's ID is its index here.</summary>
    public GameObject[] WeaponPrefabs;

    public int GetWeaponID(GameObject prefab)
    {
        return -1;
    }

    public Weapon GiveOrSpawnWeapon(ACharacter owner, int id)
    {
        return null;
    }

    public void DestroyWeapon(Weapon weapon)
    {
    }
}
