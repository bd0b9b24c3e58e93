using UnityEngine;

/// <summary>
/// On traffic cars: while the player on foot is in the car's trigger the car waits and the drive
/// button shows.
/// </summary>
public class PlayerCollisionDetector : MonoBehaviour
{
    private SimpleCarAiPointFollow simpleCarAiPointFollowScript;

    private void Awake()
    {
        simpleCarAiPointFollowScript = GetComponent<SimpleCarAiPointFollow>();
    }

    private void OnTriggerEnter(Collider other)
    {
        FncPlayerNear(other, true);
    }

    private void OnTriggerExit(Collider other)
    {
        FncPlayerNear(other, false);
    }

    private void FncPlayerNear(Collider other, bool isNear)
    {
        if (!enabled || other.tag != "Player" || SceneManager.Instance.IsPlayerDriving)
        {
            return;
        }

        simpleCarAiPointFollowScript.IsPlayerNear = isNear;
        PlayerManager.Instance.FncNearVehicle(isNear ? gameObject : null);
        UiManager.Instance.FncVehicleDrive(isNear);
    }
}
