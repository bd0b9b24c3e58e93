/*
 * Records the vehicle the on-foot player is near and switches the player between walking and
 * driving. It enables or disables that vehicle through the vehicle manager and toggles the first
 * child. It also updates the global driving flag, retargets the vehicle camera on the player when
 * getting out, and refreshes the UI controls. FncNearVehicle must have supplied a vehicle before a
 * get-in can succeed.
 */
using UnityEngine;

public class CharacterHandler : MonoBehaviour {
	
	private GameObject Cam;
	private GameObject VehicleInRange;
	private GameObject CurrentVehicle;
	private EVP.VehicleManager vehicleManager;
	private EVP.VehicleCameraController vehicleCameraControllerScript;
	
	void Awake () {
		
		Cam = SceneManager.Instance.MainCamera;
		vehicleManager = SceneManager.Instance.VehicleManagerScript;
		vehicleCameraControllerScript = Cam.GetComponent<EVP.VehicleCameraController>();
	}
	
	public void FncNearVehicle (GameObject vehicle) {
		
		VehicleInRange = vehicle;
	}
	
	/// <summary>
	/// The argument is the current state. true exits at the vehicle's DriverGetOutPos child. false
	/// enters only when a vehicle is in range and the first child is active, so a repeated call
	/// while driving does nothing.
	/// </summary>
	public void FncChangePlayerObject (bool isInVehicle) {
		
		if(isInVehicle) { //Get out of vehicle
			vehicleManager.DisableVehicle(CurrentVehicle.GetComponent<EVP.VehicleController>());
			this.transform.position = CurrentVehicle.transform.Find("DriverGetOutPos").transform.position;
			this.transform.GetChild(0).gameObject.SetActive(true);
			vehicleCameraControllerScript.FncTarget(this.gameObject.transform, this.gameObject.transform);
			CurrentVehicle = null;
			SceneManager.Instance.IsPlayerDriving = false;
			UiManager.Instance.FncChangeCharacterControls();
		}
		else if(VehicleInRange != null && this.transform.GetChild(0).gameObject.activeInHierarchy) { //Get in vehicle
			vehicleManager.EnableVehicle(VehicleInRange.GetComponent<EVP.VehicleController>());
			this.transform.GetChild(0).gameObject.SetActive(false);
			CurrentVehicle = VehicleInRange;
			SceneManager.Instance.IsPlayerDriving = true;
			UiManager.Instance.FncChangeCharacterControls();
		}
	}
}
