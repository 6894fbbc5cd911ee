/*
 * On Awake, creates the spawn pool prefab at the origin unless a GameObject named SpawnPool
 * already exists.
 */
using UnityEngine;

public class LevelLoader : MonoBehaviour
{
    [SerializeField] private GameObject spawnPoolPrefab;

    private void Awake()
    {
        if (null == GameObject.Find("SpawnPool"))
            Instantiate(spawnPoolPrefab, Vector3.zero, Quaternion.identity);
    }
}
