using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools copies of the player's and the enemies' bullet prefabs (SceneManager's BulletPlayer and
/// BulletEnemy). A bullet is free while it is inactive.
/// </summary>
public class ObjectPooler : MonoBehaviour
{
    public static ObjectPooler Instance;

    public int PlayerBulletAmount = 20;
    public int EnemyBulletAmount = 40;

    private List<GameObject> playerBullets = new List<GameObject>();
    private List<GameObject> enemyBullets = new List<GameObject>();

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        FillPool(playerBullets, SceneManager.Instance.BulletPlayer, PlayerBulletAmount);
        FillPool(enemyBullets, SceneManager.Instance.BulletEnemy, EnemyBulletAmount);
    }

    private void FillPool(List<GameObject> pool, GameObject prefab, int amount)
    {
        for (int i = 0; i < amount && prefab; i++)
        {
            GameObject obj = Instantiate(prefab);
            obj.SetActive(false);
            pool.Add(obj);
        }
    }

    /// <summary>
    /// Hands out an inactive bullet, or null when all are in use.
    /// </summary>
    public GameObject GetPlayerBullet()
    {
        return GetFree(playerBullets);
    }

    public GameObject GetEnemyBullet()
    {
        return GetFree(enemyBullets);
    }

    private GameObject GetFree(List<GameObject> pool)
    {
        for (int i = 0; i < pool.Count; i++)
        {
            if (!pool[i].activeInHierarchy)
            {
                return pool[i];
            }
        }
        return null;
    }
}
