/*
 * Builds a pool of inactive vehicle copies at start and hands out the first inactive one on
 * request. Each VehiclesToSpawn entry lists prefabs and a copy count. Every copy is created far
 * outside the map, tagged Vehicle and parented under the child of SpawnedVehicles that matches its
 * entry index. A vehicle counts as free again once it is deactivated.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This script spawns vehicles from you inspector, it uses object pooling to reuse the vehicles that have already spawned.
/// </summary>

[System.Serializable]
public class VehiclesToSpawn
{
    public string VehicleType;
    public GameObject[] Vehicles;
    public int SpawnAmount;
}

public class VehicleSpawnManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, but the pool is filled only in this object's Start, so FncGetSpawnVehicle
    /// works only after that.
    /// </summary>
    public static VehicleSpawnManager Instance;
    public VehiclesToSpawn[] SpawnVehicles;
    private List<GameObject> pooledVehicles;
    private GameObject player;
    private GameObject selectedVehicle;
    private int totalVehicles;

    private void Awake()
    {
        Instance = this;
        player = FindObjectOfType<TPSCharacter>().gameObject;
    }

    void Start()
    {
        pooledVehicles = new List<GameObject>();

        for (int i = 0; i < SpawnVehicles.Length; i++)
        {
            for (int j = 0; j < SpawnVehicles[i].Vehicles.Length; j++)
            {
                // Copies per entry are prefabs times SpawnAmount: three prefabs with SpawnAmount 4
                // give 12.
                for (int k = 0; k < SpawnVehicles[i].SpawnAmount; k++)
                {
                    GameObject obj = Instantiate(SpawnVehicles[i].Vehicles[j], new Vector3(1000, 1000, 1000), Quaternion.identity); //Spawn outside map
                    obj.SetActive(false);
                    totalVehicles++;
                    obj.tag = "Vehicle";
                    pooledVehicles.Add(obj);

                    // Only entry indices 0 to 4 are parented, and SpawnedVehicles must have a
                    // child for each index used.
                    switch (i)
                    {
                        case 0:
                            obj.transform.parent = GameObject.Find("SpawnedVehicles").transform.GetChild(0).transform;
                            break;
                        case 1:
                            obj.transform.parent = GameObject.Find("SpawnedVehicles").transform.GetChild(1).transform;
                            break;
                        case 2:
                            obj.transform.parent = GameObject.Find("SpawnedVehicles").transform.GetChild(2).transform;
                            break;
                        case 3:
                            obj.transform.parent = GameObject.Find("SpawnedVehicles").transform.GetChild(3).transform;
                            break;
                        case 4:
                            obj.transform.parent = GameObject.Find("SpawnedVehicles").transform.GetChild(4).transform;
                            break;
                    }
                }
            }
        }
    }

    public GameObject FncGetSpawnVehicle()
    {
        // Scans in creation order, so earlier entries and prefabs are handed out first. It returns
        // null when every copy is active. The returned vehicle is activated wherever it last was,
        // so the caller must place it.
        for (int i = 0; i < pooledVehicles.Count; i++)
        {
            if (!pooledVehicles[i].activeInHierarchy)
            {
                pooledVehicles[i].SetActive(true);
                return pooledVehicles[i];
            }
        }
        return null;
    }

}
