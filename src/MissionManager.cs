/*
 * Runs three city missions as a singleton that other scripts reach through Instance. In the city
 * scene, Start moves the player to a saved marker or to the hospital spawn point, shows every
 * mission starter and hides every mission point. FncMissionStart records MissionId, sets the
 * shared SceneManager.Instance.IsMissionStarted flag and hides the starters. Other scripts then
 * report progress through FncReceivePackage, FncPlayerCar and FncEnemyKilled. FncMissionComplete
 * clears that flag, pays the prize through UiManager and, for missions 1 and 2, shows the starters
 * again. Mission 3 completes three seconds after its last enemy dies, through a countdown that
 * Update runs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[System.Serializable]
public class Mission1
{
	public GameObject Package;
	public Texture ImgMission1;
}

[System.Serializable]
public class Mission2
{
	public GameObject[] Vehicles;
	public Texture[] VehiclesImages;
	public Texture ImgMission2;
}

[System.Serializable]
public class Mission3
{
	public GameObject ImmortalMission3Pos;
	public Texture ImgMission3;
}

public class MissionManager : MonoBehaviour 
{

	/// <summary>
	/// Set in Awake, so other scripts can use it from their own Start onward.
	/// </summary>
	public static MissionManager Instance = null;

	public Transform MissionStarters;
	public Transform MissionPoints;

	[Space(10)]
	public Mission1 Mission01;
	public Mission2 Mission02;
	public Mission3 Mission03;

	[Space(10)]
	public bool IsPackageReceived;
	public int MissionId;

	public string SelectedVehicleName;
	public Texture SelectedVehicleImg;

	private GameObject player;
	private GameObject selectedVehicle;
	private GameObject mainCamera;

	private DirectionalArrow directionalArrowScript;

	private int missionStartPos;
	private int missionEndPos;
	private int enemiesKilled;
	private int moneyInBank;

	private WeaponHandler weaponHandlerScript;

	private GameObject selectedMissionEnvironment;
	private Vector3 playerEnteringPos;

	private float timerFncMissionComplete;

	void Awake() 
	{
		Instance = this;
	}

	void Start() 
	{
		// Setup runs only in the city scene, and the scene name is checked through both the old
		// and the new scene API.
		if (Application.loadedLevelName == "S1_GamePlay City" || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "S1_GamePlay City")
		{
			player = SceneManager.Instance.Player;
			

			mainCamera = SceneManager.Instance.MainCamera;
			

			directionalArrowScript = SceneManager.Instance.DirectionalArrowScript;

			weaponHandlerScript = SceneManager.Instance.WeaponHandlerScript;


				/* Move PLAYER to the saved Immortal position or to the HOSPITAL... */
			Immortal[] immortalObjects = FindObjectsOfType<Immortal>();
			// Immortal objects without an AudioSource act as position markers, and each one is
			// used up. If PlayerPrefs "IsMissionPassed" is 1 the player takes the marker's pose,
			// otherwise the hospital pose. The marker is destroyed in both cases and the camera
			// snaps to the player's "Cube_VehicleCameraPos" child.
			for (int i = 0; i < immortalObjects.Length;i++)
			{
				if (immortalObjects[i].GetComponent<AudioSource>() == false)
				{
					if (PlayerPrefs.GetInt("IsMissionPassed") == 1)
					{
						player.transform.position = immortalObjects[i].transform.position;
						player.transform.rotation = immortalObjects[i].transform.rotation;
						Destroy(immortalObjects[i].gameObject);
						mainCamera.transform.position = player.transform.Find("Cube_VehicleCameraPos").transform.position;

					}else{
						player.transform.position = SceneManager.Instance.PlayerHospitalTrfm.position;
						player.transform.rotation = SceneManager.Instance.PlayerHospitalTrfm.rotation;
						Destroy(immortalObjects[i].gameObject);
						mainCamera.transform.position = player.transform.Find("Cube_VehicleCameraPos").transform.position;

					}

				}

			}
				/* END Move PLAYER to HOSPITAL... */

				/* Starters SHOW & Mission Points HIDE at the beginning... */
			for (int i = 0; i < MissionStarters.childCount; i++)
			{
				MissionStarters.GetChild(i).gameObject.SetActive (true);
			}
			// Points stay hidden until SelectMissionPos or a mission step turns one on.
			for (int i = 0; i < MissionPoints.childCount; i++)
			{
				MissionPoints.GetChild (i).gameObject.SetActive(false);
			}
				/* END Starters SHOW & Mission Points HIDE... */
		}

	}

	void Update() 
	{
		CustomTimer();
	}

	/// <summary>
	/// Picks two different random child indices of MissionPoints, so at least two points are needed
	/// for the loop to finish. While end equals start, i-- repeats the single pass and end is
	/// redrawn. For example, with 5 points, start 3 and end 3 redraws end until it lands on, say,
	/// 1. Then it hides every point and shows only the start one.
	/// </summary>
	private void SelectMissionPos()
	{
		missionStartPos = Random.Range(0,MissionPoints.childCount);
		missionEndPos = Random.Range(0,MissionPoints.childCount);
		for (int i = 0; i < 1; i++)
		{
			if (missionStartPos == missionEndPos)
			{
				missionEndPos = Random.Range(0,MissionPoints.childCount);
				i--;
			}else{
				for (int j = 0; j < MissionPoints.childCount; j++)
				{
					MissionPoints.GetChild (j).gameObject.SetActive(false);
				}
				MissionPoints.GetChild (missionStartPos).gameObject.SetActive(true);
			}
		}

	}

	/// <summary>
	/// Counts only during mission 1. It reveals the end point and points the arrow at it.
	/// </summary>
	public void FncReceivePackage()
	{
		if (SceneManager.Instance.IsMissionStarted && MissionId == 1)
		{
			IsPackageReceived = true;
			MissionPoints.GetChild(missionEndPos).gameObject.SetActive(true);
			directionalArrowScript.FncFindTarget(MissionPoints.GetChild(missionEndPos).gameObject);
		}
	}

	/// <summary>
	/// The chosen texture's asset name becomes SelectedVehicleName, and FncPlayerCar looks for it
	/// inside the vehicle's object name.
	/// </summary>
	public void FncSelectTargetCar()
	{
		int selectedVehicleId = Random.Range(0, Mission02.VehiclesImages.Length);
		SelectedVehicleName = Mission02.VehiclesImages[selectedVehicleId].name;
		SelectedVehicleImg = Mission02.VehiclesImages[selectedVehicleId];
	}

	public void FncPlayerCar(GameObject playerVehicle)
	{
		// In mission 2, IsPackageReceived marks that the target car was entered, so this part runs
		// once. The player is then guided to a new random start point.
		if (SceneManager.Instance.IsMissionStarted && MissionId == 2 && !IsPackageReceived && playerVehicle.name.Contains(SelectedVehicleName))
		{
			SelectMissionPos();
			directionalArrowScript.FncFindTarget(MissionPoints.GetChild(missionStartPos).gameObject);
			IsPackageReceived = true;
		}
	}

	/// <summary>
	/// Restores health on every child under the "Enemy" object of selectedMissionEnvironment.
	/// </summary>
	private void ResetMission3()
	{
		for (int i = 0;  i < selectedMissionEnvironment.transform.Find("Enemy").childCount; i++)
		{
			selectedMissionEnvironment.transform.Find("Enemy").GetChild(i).GetComponent<DamageHandler>().FncResetHealth();
		}	
	}

	public void FncStartMission3(Transform playerEnter)
	{
		// Leaves a copy of ImmortalMission3Pos at the entry pose before the mission 3 scene loads.
		Instantiate(Mission03.ImmortalMission3Pos, playerEnter.position, playerEnter.rotation);

			// Mission 3 Start animation, after it, Load Mission 3...
		if(SceneManager.Instance.SceneFaderScript)
		{
			// Uses the fader held by SceneManager when there is one, otherwise the first
			// SceneFader in the scene.
			SceneManager.Instance.SceneFaderScript.FncLoadScene("S1_GamePlay Mission 3");
		}else
		{
			FindObjectOfType<SceneFader>().FncLoadScene("S1_GamePlay Mission 3");
		}

		// The minimap canvas is only disabled, and only if it exists.
		if (GameObject.Find("MiniMapCanvas2D"))
		{
			GameObject.Find("MiniMapCanvas2D").GetComponent<Canvas>().enabled = false;
		}
	}

	public void FncEnemyKilled()
	{
		if (SceneManager.Instance.IsMissionStarted && MissionId == 3)
		{
			enemiesKilled++;

			// When kills reach the number of "Enemy" children while the player still has health, a
			// 3-second countdown is armed. With 4 enemies, the 4th kill sets the timer, and
			// CustomTimer then calls FncMissionComplete(3, true).
			if (selectedMissionEnvironment && enemiesKilled >= selectedMissionEnvironment.transform.Find("Enemy").childCount && player.GetComponent<DamageHandler>().CurrentHealth > 0)
			{		
				timerFncMissionComplete = 3;
			}
		}
	}

	/// <summary>
	/// Clears the kill count and sends the player to the hospital position.
	/// </summary>
	private void InvokePlayerReset()
	{
		enemiesKilled = 0;
		TeleportPlayer(SceneManager.Instance.PlayerHospitalTrfm.position);
	}

	public void FncMissionStart(int missionId)
	{
		// Ignored while a mission runs, so MissionId keeps the active mission's id.
		if (!SceneManager.Instance.IsMissionStarted)
		{
			MissionId = missionId;
			SceneManager.Instance.IsMissionStarted = true;
			switch (missionId)
			{
			case 1:
					// Select Random Start Point, End Point; HIDE Start Point
					// Directionaly FIND selected target; SPAWN PACKAGE to START Point; Ignore starters

				SelectMissionPos();
				// SelectMissionPos has just shown the start point; here it is hidden again and the
				// package marks it instead.
				MissionPoints.GetChild(missionStartPos).gameObject.SetActive(false);
				SpawnPackage(missionStartPos);
				directionalArrowScript.FncFindTarget(MissionPoints.GetChild(missionStartPos).gameObject);
				FncMissionStarterHide(false);

				break;
			case 2:
				
					// Ignore starters

				FncMissionStarterHide(false);

				break;
			case 3:
					// Ignore starters

				SelectMissionPos();	
				directionalArrowScript.FncFindTarget(MissionPoints.GetChild(missionStartPos).gameObject);
				FncMissionStarterHide(false);

				break;
			}
		}
	}

	public void FncMissionComplete(int missionId,bool isMissionPassed)
	{
		// Clearing the flag first means only the first completion call counts, and later calls do
		// nothing.
		if (SceneManager.Instance.IsMissionStarted)
		{
			SceneManager.Instance.IsMissionStarted = false;
			switch (missionId)
			{
			case 1:
				if (isMissionPassed)
				{
						// Package drop at END point; Unhide starters

					IsPackageReceived = false;
					// The package reappears at the end point as the dropped delivery.
					SpawnPackage(missionEndPos);
					directionalArrowScript.FncFindTarget(null);
					FncMissionStarterHide(true);

					MissionCompleteAction(Values.PrizeMission1);

				}else{}
				break;

			case 2:
				if (isMissionPassed)
				{
						// Unhide starters
					IsPackageReceived = false;
					// The player object is switched back and the vehicle UI is closed after
					// payment.
					PlayerManager.Instance.FncChangePlayerObject(true);
					FncMissionStarterHide(true);
					directionalArrowScript.FncFindTarget(null);

					MissionCompleteAction(Values.PrizeMission2);
					UiManager.Instance.FncVehicleDrive(false);

				}else{
				}
				break;
			case 3:

				if (isMissionPassed)
				{
					enemiesKilled = 0;
					MissionCompleteAction(Values.PrizeMission3);

				}else{
					
					// A failed mission 3 resets kills and moves the player to the hospital, with
					// no prize.
					InvokePlayerReset();
				}
				break;
			}
		}
	}

	private void MissionCompleteAction(int moneyEarned)
	{
		UiManager.Instance.FncIncreaseMoneyInBank(moneyEarned);
		UiManager.Instance.FncMissionComplete(true);
	}

	/// <summary>
	/// Sets only the position, not the rotation. The camera copies the "Cube_VehicleCameraPos"
	/// pose, and the weapon handler aims and equips weapon 2.
	/// </summary>
	private void TeleportPlayer(Vector3 playerNewPos)
	{
		player.transform.position = playerNewPos;
		mainCamera.transform.position = player.transform.Find("Cube_VehicleCameraPos").position;
		mainCamera.transform.rotation = player.transform.Find("Cube_VehicleCameraPos").rotation;
		weaponHandlerScript.FncAim();
		weaponHandlerScript.FncEquipWeapon(2);
	}

	/// <summary>
	/// Passing true shows every starter and false hides them all.
	/// </summary>
	public void FncMissionStarterHide(bool isShowing)
	{
		for (int i = 0; i < MissionStarters.childCount; i++)
		{
			MissionStarters.GetChild (i).gameObject.SetActive(isShowing);
		}
	}

	private void SpawnPackage(int spawnPointId)
	{
		// The package is placed 2 units above the chosen point, then activated.
		Mission01.Package.transform.position = MissionPoints.GetChild(spawnPointId).position + new Vector3(0,2,0);
		Mission01.Package.SetActive(true);
	}

	private void CustomTimer()
	{
		// The timer runs only while it is positive and is clamped to 0, so FncMissionComplete
		// fires once per arming.
		if (timerFncMissionComplete > 0)
		{
			timerFncMissionComplete -= Time.deltaTime;
			if (timerFncMissionComplete <= 0)
			{
				timerFncMissionComplete = 0;
				FncMissionComplete(3,true);
			}
			
		}
	}

	
}
