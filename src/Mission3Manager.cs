/*
 * Sets up mission 3 by activating one random mission environment and moving the player and camera
 * into it, then counts enemy kills and reports the result through UiManager after a delay.
 * FncEnemyKilled and the fail path of FncMissionComplete only arm timers; CustomTimer, run each
 * frame from Update, makes the UI call when a timer runs out.
 */
using UnityEngine;

public class Mission3Manager : MonoBehaviour
{
    public static Mission3Manager Instance;

    public GameObject[] MissionEnvironments;

    private GameObject player;
    private GameObject mainCamera;
    private GameObject selectedMissionEnvironment;
    private int enemiesKilled;
    private int moneyInBank;
    private float timerFncMissionComplete;
    private float timerLoadScene;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        // Setup runs only in the scene named S1_GamePlay Mission 3; elsewhere player and
        // selectedMissionEnvironment stay unset.
        if (Application.loadedLevelName == "S1_GamePlay Mission 3" || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "S1_GamePlay Mission 3")
        {
            player = GameObject.FindGameObjectWithTag("Player");

            if (SceneManager.Instance.MainCamera)
            {
                mainCamera = SceneManager.Instance.MainCamera;
            }
            else
            {
                mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
            }

            //Deactivate all mission environments
            for (int i = 0; i < MissionEnvironments.Length; i++)
            {
                MissionEnvironments[i].SetActive(false);
            }

            //Activate a random mission environment
            int rndMissionIndex = Random.Range(0, MissionEnvironments.Length);
            // The chosen environment's first child gives the player's start position and rotation,
            // and the player's last child then gives the camera's.
            selectedMissionEnvironment = MissionEnvironments[rndMissionIndex];
            selectedMissionEnvironment.SetActive(true);

            //Moves the player to the selected mission environment
            player.transform.position = selectedMissionEnvironment.transform.GetChild(0).position;
            player.transform.rotation = selectedMissionEnvironment.transform.GetChild(0).rotation;

            //Moves the main camera to the new player position
            mainCamera.transform.position = player.transform.GetChild(player.transform.childCount - 1).position;
            mainCamera.transform.rotation = player.transform.GetChild(player.transform.childCount - 1).rotation;
        }
    }

    private void Update()
    {
        CustomTimer();
    }

    public void FncEnemyKilled()
    {
        enemiesKilled++;

        // The mission is won once kills reach the number of children under the environment's Enemy
        // object while the player is still alive, e.g. with 5 enemies the fifth kill arms a
        // 2-second timer; later kills re-arm it.
        if (enemiesKilled >= selectedMissionEnvironment.transform.Find("Enemy").childCount && player.GetComponent<DamageHandler>().CurrentHealth > 0)
        {
            //Add some delay before showing the complete info
            timerFncMissionComplete = 2;
        }
    }

    public void FncMissionComplete(bool isMissionPassed)
    {
        //So we know that the mission is complete
        PlayerPrefs.SetInt("MissionStatus", 1);

        // A pass awards Values.PrizeMission3 at once, while a fail waits 5 seconds before the UI
        // shows the result; MissionStatus is stored as 1 either way.
        if (isMissionPassed)
        {
            PlayerPrefs.SetInt("IsMissionPassed", 1);

            MissionCompleteAction(Values.PrizeMission3);
        }
        else
        {
            PlayerPrefs.SetInt("IsMissionPassed", 0);

            //Add some delay before showing the complete info
            timerLoadScene = 5;
        }
    }

    private void MissionCompleteAction(int moneyEarned)
    {
        UiManager.Instance.FncIncreaseMoneyInBank(moneyEarned);

        UiManager.Instance.FncMissionComplete(true);
    }

    //The timer is to add some delay before showing the complete info
    private void CustomTimer()
    {
        if (timerFncMissionComplete > 0)
        {
            // Time.deltaTime is scaled, so both countdowns follow Time.timeScale.
            timerFncMissionComplete -= Time.deltaTime;

            if (timerFncMissionComplete <= 0)
            {
                timerFncMissionComplete = 0;

                // The win goes through FncMissionComplete so the PlayerPrefs flags are written
                // before the prize and the UI call.
                FncMissionComplete(true);
            }
        }

        if (timerLoadScene > 0)
        {
            timerLoadScene -= Time.deltaTime;

            if (timerLoadScene <= 0)
            {
                timerLoadScene = 0;

                UiManager.Instance.FncMissionComplete(false);
            }
        }
    }
}
