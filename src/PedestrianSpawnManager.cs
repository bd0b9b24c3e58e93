/*
 * Builds a pool of inactive vehicle instances in Start and hands them out one at a time. For every
 * SpawnVehicles entry, each prefab is instantiated SpawnAmount times at (1000,1000,1000), tagged
 * "Vehicle", deactivated and, for the first five entries, parented under the matching child of
 * "SpawnedVehicles". FncGetSpawnVehicle activates and returns the first inactive instance, so a
 * vehicle becomes available again once it is inactive.
 */
using UnityEngine;
using System.Collections.Generic;

public class PedestrianSpawnManager : MonoBehaviour 
{

	public static PedestrianSpawnManager Instance;

	public VehiclesToSpawn[] SpawnVehicles;
	
	private List<GameObject> pooledVehicles;
	private GameObject player, selectedVehicle;
	
	private int totalVehicles;

	void Awake() 
	{

		Instance = this;
		// Awake needs a TPSCharacter in the scene.
		player = FindObjectOfType<TPSCharacter>().gameObject;
	}

	void Start() 
	{
		pooledVehicles = new List<GameObject>();

		/************** Fill Pooledvehicle **************/
		for (int a = 0; a < SpawnVehicles.Length;a++)
		{
			for (int i = 0; i < SpawnVehicles[a].Vehicles.Length; i++)
			{
				// An entry with 2 prefabs and SpawnAmount 3 adds 6 instances.
				for (int j = 0; j < SpawnVehicles [a].SpawnAmount; j++)
				{
					GameObject gmObj = Instantiate(SpawnVehicles[a].Vehicles[i],new Vector3(1000,1000,1000),Quaternion.identity);
					gmObj.SetActive (false);
					totalVehicles++;
					gmObj.tag = "Vehicle";
					pooledVehicles.Add(gmObj);

					// Entries past index 4 hit the default case and stay unparented.
					switch (a)
					{
					case 0: gmObj.transform.parent = GameObject.Find("SpawnedVehicles").transform.GetChild(0).transform;
						break;
					case 1: gmObj.transform.parent = GameObject.Find("SpawnedVehicles").transform.GetChild(1).transform;
						break;
					case 2: gmObj.transform.parent = GameObject.Find("SpawnedVehicles").transform.GetChild(2).transform;
						break;
					case 3: gmObj.transform.parent = GameObject.Find("SpawnedVehicles").transform.GetChild(3).transform;
						break;
					case 4: gmObj.transform.parent = GameObject.Find("SpawnedVehicles").transform.GetChild(4).transform;
						break;
					default:
						break;
					}
				}
			}

		}

		/************** END Fill Pooledvehicle **************/

	}

   
	/// <summary>
	/// A linear scan that returns null when every pooled vehicle is active. It checks
	/// activeInHierarchy, so an instance under an inactive parent also counts as free.
	/// </summary>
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

}
