using UnityEngine;

/// <summary>
/// On a pedestrian route point: while the player is within SpawnDistance and no pedestrian of this
/// spawner is out, it takes a pooled pedestrian and starts it here on the route.
/// </summary>
public class PedestrianSpawner : MonoBehaviour
{
    public float SpawnDistance = 40f;
    public bool IsPedestrianSpawned;

    private Transform player;

    private void Start()
    {
        player = FindObjectOfType<TPSCharacter>().transform;
    }

    private void Update()
    {
        if (IsPedestrianSpawned || Vector3.Distance(player.position, transform.position) > SpawnDistance)
        {
            return;
        }

        GameObject pedestrian = CivilianSpawnManager.Instance.FncGetSpawnPedestrian();
        if (pedestrian == null)
        {
            return;
        }

        pedestrian.transform.position = transform.position;
        if (pedestrian.GetComponent<CivilianAI>())
        {
            pedestrian.GetComponent<CivilianAI>().FncEnable(transform, transform.parent, transform.GetSiblingIndex());
        }
        else
        {
            pedestrian.GetComponent<PedestrianAi>().FncEnable(transform, transform.parent, transform.GetSiblingIndex());
        }
        IsPedestrianSpawned = true;
    }
}
