/*
 * Acts as a mission goal zone that is checked every physics step while a collider stays inside it.
 * A nearly stopped player on foot, or the player's own vehicle, is tested against the current
 * MissionManager mission id and flags. When they match, the zone hides itself and completes or
 * advances the mission.
 */
using UnityEngine;

public class MissionPosition : MonoBehaviour 
{
	void OnTriggerStay(Collider other)
	{
		// The player must be slower than 3 units per second and must have an active first child
		// before any mission check runs.
		if (other.tag == "Player" && other.GetComponent <Rigidbody> ().velocity.magnitude <= 3 && other.transform.GetChild (0).gameObject.activeInHierarchy) 
		{
			switch (MissionManager.Instance.MissionId) {
			case 1:
				if (SceneManager.Instance.IsMissionStarted && MissionManager.Instance.IsPackageReceived) 
				{
					base.gameObject.SetActive (false);
					MissionManager.Instance.FncMissionComplete (1, true);
				} 
				else 
				{
					// Even without the package the zone is disabled, so it cannot fire again until
					// something re-enables it.
					base.gameObject.SetActive (false);
				}
				break;
			case 2:
				break;
			case 3:
				if (SceneManager.Instance.IsMissionStarted) 
				{
					base.gameObject.SetActive (false);
					MissionManager.Instance.FncStartMission3 (FindObjectOfType <TPSCharacter> ().transform);
				}
				break;
			}
		}

		if (other.tag == "PlayerVehicle" && SceneManager.Instance.IsPlayerDriving) 
		{
			// Mission 2 completes only below speed 2, and only when the vehicle's name contains
			// the selected vehicle name.
			if (other.GetComponent < Rigidbody > ().velocity.magnitude <= 2 && MissionManager.Instance.MissionId == 2
				&& SceneManager.Instance.IsMissionStarted && MissionManager.Instance.IsPackageReceived 
				&& other.name.Contains (MissionManager.Instance.SelectedVehicleName)) 
			{
				MissionManager.Instance.FncMissionComplete (2, true);
				base.gameObject.SetActive (false);
				other.GetComponent < VehicleScriptsHandler > ().FncChangeToCivilianVehicleAndReset ();
			} 
		}
	}
}
