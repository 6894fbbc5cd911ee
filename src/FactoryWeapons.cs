using UnityEngine;

/// <summary>
/// Makes weapons from its prefab list and hands them to their owners.
/// </summary>
public class FactoryWeapons : MonoSingleton<FactoryWeapons>
{
    /// <summary>Weapon prefabs; a weapon's ID is its index here.</summary>
    public GameObject[] WeaponPrefabs;

    public int GetWeaponID(GameObject prefab)
    {
        return (null != WeaponPrefabs && null != prefab) ? System.Array.IndexOf(WeaponPrefabs, prefab) : -1;
    }

    /// <summary>
    /// An owner already carrying a weapon of the prefab's class keeps that one; otherwise a new
    /// weapon is made at the owner's weapon socket (or the owner itself) and added to it.
    /// </summary>
    public Weapon GiveOrSpawnWeapon(ACharacter owner, int id)
    {
        if (null == owner || null == WeaponPrefabs || 0 > id || id >= WeaponPrefabs.Length || null == WeaponPrefabs[id])
            return null;

        Weapon held = owner.FindWeaponType(WeaponPrefabs[id].GetComponent<Weapon>().WeaponClass);
        if (null != held)
            return held;

        Transform socket = (null != owner.Socket_Weapon) ? owner.Socket_Weapon : owner.transform;
        GameObject go = Instantiate(WeaponPrefabs[id], socket.position, socket.rotation, socket) as GameObject;
        Weapon weapon = go.GetComponent<Weapon>();
        weapon.InitializeComponent();
        owner.AddWeapon(weapon);
        return weapon;
    }

    public void DestroyWeapon(Weapon weapon)
    {
        if (null != weapon)
        {
            Destroy(weapon.gameObject);
        }
    }
}
