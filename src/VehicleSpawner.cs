using UnityEngine;

/// <summary>
/// On a traffic path point: while the player is within SpawnDistance and no car of this spawner is
/// out, it takes a pooled car, puts it here facing its first link and starts it.
/// </summary>
public class VehicleSpawner : MonoBehaviour
{
    public float SpawnDistance = 60f;
    public bool IsVehicleSpawned;

    private Transform player;

    private void Start()
    {
        player = FindObjectOfType<TPSCharacter>().transform;
    }

    private void Update()
    {
        if (IsVehicleSpawned || Vector3.Distance(player.position, transform.position) > SpawnDistance)
        {
            return;
        }

        GameObject vehicle = CivilianSpawnManager.Instance.FncGetSpawnVehicle();
        if (vehicle == null)
        {
            return;
        }

        Vector3 facing = GetComponent<AiPathPoints>().LinkedPathPoints[0].position - transform.position;
        facing.y = 0;
        vehicle.transform.position = transform.position;
        vehicle.transform.rotation = Quaternion.LookRotation(facing);
        vehicle.GetComponent<SimpleCarAiPointFollow>().FncEnable(transform);
        IsVehicleSpawned = true;
    }
}
