/*
 * Builds pools of inactive pedestrian and vehicle copies at start, hands them out on request, and
 * sets up one pooled vehicle as the player's default. Start fills the pedestrian pool, then the
 * vehicle pool, then takes the player vehicle from the vehicle pool, so that order is needed. A
 * pooled object counts as free while it is inactive in the hierarchy; handing it out activates it,
 * and deactivating it gives it back. Instance is set in Awake, so other scripts can reach the
 * pools from their own Start.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PedestriansToSpawn
{
    public GameObject[] SpawnPedestrians;
    public int SpawnAmount;
}

[System.Serializable]
public class VehiclesToBeSpawn
{
    public string VehicleType;
    public GameObject[] SpawnVehicles;
    public int SpawnAmount;
}

public class CivilianSpawnManager : MonoBehaviour
{
    public static CivilianSpawnManager Instance;

    /// <summary>
    /// Each prefab in SpawnPedestrians gets SpawnAmount copies, e.g. 3 prefabs with SpawnAmount 4
    /// give 12 pooled pedestrians.
    /// </summary>
    public PedestriansToSpawn Pedestrians;
    /// <summary>
    /// The index of each group picks the child of SpawnedCivilianObjects/SpawnedVehicles that its
    /// vehicles are parented to, so array order matters.
    /// </summary>
    public VehiclesToBeSpawn[] Vehicles;

    private List<GameObject> pooledPedestrians;
    private List<GameObject> pooledVehicles;
    private List<VehicleScriptsHandler> vehicleScriptsHandlerScripts;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        SpawnPedestrians();
        SpawnVehicles();
        SpawnPlayerDefaultVehicle();
    }

    private void SpawnPedestrians()
    {
        pooledPedestrians = new List<GameObject>();

        for (int i = 0; i < Pedestrians.SpawnPedestrians.Length; i++)
        {
            for (int j = 0; j < Pedestrians.SpawnAmount; j++)
            {
                // Copies are created far off at (1000, 1000, 1000) and disabled, so they stay out
                // of play until handed out.
                GameObject obj = Instantiate(Pedestrians.SpawnPedestrians[i], new Vector3(1000, 1000, 1000), Quaternion.identity);
                obj.SetActive(false);
                obj.tag = "Pedestrian";
                pooledPedestrians.Add(obj);
                obj.transform.parent = GameObject.Find("SpawnedCivilianObjects/Pedestrians").transform;
            }
        }
    }

    public GameObject FncGetSpawnPedestrian()
    {
        // A linear scan returns the first inactive pedestrian, already activated; null means every
        // pooled pedestrian is in use, since the pool never grows.
        for (int i = 0; i < pooledPedestrians.Count; i++)
        {
            if (!pooledPedestrians[i].activeInHierarchy)
            {
                pooledPedestrians[i].SetActive(true);
                return pooledPedestrians[i];
            }
        }

        return null;
    }

    public GameObject FncGetSpawnRagdoll()
    {
        return null;
    }

    private void SpawnVehicles()
    {
        pooledVehicles = new List<GameObject>();
        vehicleScriptsHandlerScripts = new List<VehicleScriptsHandler>();

        for (int i = 0; i < Vehicles.Length; i++)
        {
            for (int j = 0; j < Vehicles[i].SpawnVehicles.Length; j++)
            {
                for (int k = 0; k < Vehicles[i].SpawnAmount; k++)
                {
                    GameObject obj = Instantiate(Vehicles[i].SpawnVehicles[j], new Vector3(1000, 1000, 1000), Quaternion.identity);
                    obj.SetActive(false);
                    obj.tag = "Vehicle";
                    pooledVehicles.Add(obj);
                    vehicleScriptsHandlerScripts.Add(obj.GetComponent<VehicleScriptsHandler>());

                    // Only group indexes 0 to 4 get a parent here; vehicles from a group at index
                    // 5 or higher keep no parent.
                    switch (i)
                    {
                        case 0:
                            obj.transform.parent = GameObject.Find("SpawnedCivilianObjects/SpawnedVehicles").transform.GetChild(0).transform;
                            break;

                        case 1:
                            obj.transform.parent = GameObject.Find("SpawnedCivilianObjects/SpawnedVehicles").transform.GetChild(1).transform;
                            break;

                        case 2:
                            obj.transform.parent = GameObject.Find("SpawnedCivilianObjects/SpawnedVehicles").transform.GetChild(2).transform;
                            break;

                        case 3:
                            obj.transform.parent = GameObject.Find("SpawnedCivilianObjects/SpawnedVehicles").transform.GetChild(3).transform;
                            break;

                        case 4:
                            obj.transform.parent = GameObject.Find("SpawnedCivilianObjects/SpawnedVehicles").transform.GetChild(4).transform;
                            break;
                    }
                }
            }
        }
    }

    public GameObject FncGetSpawnVehicle()
    {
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

    private void SpawnPlayerDefaultVehicle()
    {
        // The int overload of Random.Range excludes its upper bound, so this picks an index from 1
        // to Count - 1 and never the first pooled vehicle.
        int rndVehicleIndex = Random.Range(1, pooledVehicles.Count);

        GameObject vehicle = pooledVehicles[rndVehicleIndex];

        vehicle.tag = "Vehicle";

        GameObject spawnLocation = GameObject.FindGameObjectWithTag("PlayerVehicleSpawner");

        // The vehicle is set on the ground below the spawner found by tag; if the downward ray
        // hits nothing, it keeps its pooled position.
        if (Physics.Raycast(spawnLocation.transform.position, -Vector3.up, out RaycastHit hit))
        {
            vehicle.transform.position = hit.point;
            vehicle.transform.rotation = spawnLocation.transform.rotation;
        }

        vehicle.GetComponent<VehicleScriptsHandler>().FncMakePlayerDefaultVehicle();

        // Once active, this vehicle is skipped by FncGetSpawnVehicle, which only hands out
        // inactive vehicles.
        vehicle.SetActive(true);
    }
}
