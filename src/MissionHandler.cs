/*
 * Starts a mission when the player lingers in this trigger zone. A collider tagged Player that
 * stays inside, moves at 3 or less, has its first child active and finds no mission started gets
 * the zone's MissionType mapped to 1, 2 or 3 for the UI manager's mission start.
 */
using UnityEngine;

public class MissionHandler : MonoBehaviour
{

    #region Variables

    public enum MissionTypes
    {
        Mission1,
        Mission2,
        Mission3,
    }

    public MissionTypes MissionType;

    private void OnTriggerStay(Collider other)
    {
        if (other.tag == "Player")
        {
            // exempts player while on the passenger seat
            if (other.GetComponent<Rigidbody>().velocity.magnitude <= 3 && other.transform.GetChild(0).gameObject.activeInHierarchy && !SceneManager.Instance.IsMissionStarted)
            {
                switch (MissionType)
                {
                    case MissionTypes.Mission1:
                        UiManager.Instance.FncMissionStart(1);
                        break;
                    case MissionTypes.Mission2:
                        UiManager.Instance.FncMissionStart(2);
                        break;
                    case MissionTypes.Mission3:
                        UiManager.Instance.FncMissionStart(3);
                        break;
                }
            }
        }
    }
    #endregion
}
