using UnityEngine;

// Skeleton: finished under issue 5.
public class FactoryWeapons : MonoSingleton<FactoryWeapons>
{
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
