/*
 * Scene-wide registry and shared state, reached through the static Instance that Awake sets. It
 * fills in the player, cameras and helper scripts that were not assigned in the inspector, and it
 * holds flags such as IsPlayerDriving that other managers read and write. In the city gameplay
 * scene, Update also runs a countdown that requests an interstitial advert. The class name hides
 * Unity's own SceneManager, so the engine type is always written fully qualified.
 */
using EVP;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so other scripts should only read it from Start or later.
    /// </summary>
    public static SceneManager Instance = null;

    public GameObject Player;
    public GameObject Environment, BulletPlayer, BulletEnemy;
    public GameObject BulletHole, BulletSmoke, BulletWound;
    public GameObject MainCamera, FpsCamera;
    public Transform PlayerHospitalTrfm;
    public int MissionId;   

    [Space]
    public bool IsMissionStarted;    
    public bool IsPlayerAiming, IsPlayerDriving, IsNitroOn;

    [Space(10), Separator("Scripts")]
    public DirectionalArrow DirectionalArrowScript;
    public FPSCamera FpsCameraScript;
    public SceneFader SceneFaderScript;
    public VehicleCameraController VehicleCameraControllerScript;
    public VehicleManager VehicleManagerScript;
    public WeaponHandler WeaponHandlerScript;

    public float VehicleNitroSpeed = 10f;
    public float AdStartTimer = 120f;
    /// <summary>
    /// The value AdStartTimer is reset to after each advert and held at while a mission runs.
    /// </summary>
    public float ResetTimer = 120;

    private void Awake()
    {
        Instance = this;

        // A Player reference that is missing or inactive in the hierarchy is replaced by a lookup
        // of the "Player" tag. FpsCamera is handled the same way below.
        if (!Player)
        {
            Player = GameObject.FindGameObjectWithTag("Player");
        }
        else if(!Player.activeInHierarchy)
        {
            Player = GameObject.FindGameObjectWithTag("Player");
        }

        if (!MainCamera)
        {
            MainCamera = GameObject.FindGameObjectWithTag("MainCamera");
        }

        if (!FpsCamera)
        {
            FpsCamera = GameObject.FindGameObjectWithTag("FpsCamera");
        }
        else if (!FpsCamera.activeInHierarchy)
        {
            FpsCamera = GameObject.FindGameObjectWithTag("FpsCamera");
        }

        if (Application.loadedLevelName == "S1_GamePlay City" || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "S1_GamePlay City")
        {

            DirectionalArrowScript = GameObject.FindGameObjectWithTag("DirectionalArrow").GetComponent<DirectionalArrow>();
            VehicleManagerScript = FindObjectOfType<VehicleManager>();
        }

        // The FPSCamera script lives on the parent of the FpsCamera object, not on the object
        // itself.
        FpsCameraScript = FpsCamera.transform.parent.GetComponent<FPSCamera>();
        SceneFaderScript = FindObjectOfType<SceneFader>();
        VehicleCameraControllerScript = MainCamera.GetComponent<VehicleCameraController>();
        WeaponHandlerScript = Player.GetComponent<WeaponHandler>();
    }

    private void Start()
    {
        // The main camera starts at the pose of the player's last child.
        MainCamera.transform.position = Player.transform.GetChild(Player.transform.childCount - 1).position;
        MainCamera.transform.rotation = Player.transform.GetChild(Player.transform.childCount - 1).rotation;
    }

    private void Update()
    {
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "S1_GamePlay City")
        {
            #region AD-START-TIMER
            // With the 120-second defaults, the timer counts down only while no mission is
            // running. In the frame it reaches 0 or less, it is reset to 120 and an advert is
            // requested.
            if (AdStartTimer > 0 && !IsMissionStarted)
            {
                AdStartTimer = FncTimer(AdStartTimer, false, ResetTimer);
            }

            if (AdStartTimer <= 0)
            {
                AdStartTimer = FncTimer(AdStartTimer, true, ResetTimer);
                UiManager.Instance.FncTimerInterstitialAdvert();
            }

            // While a mission runs the timer is held at the reset value, so a full countdown
            // restarts once the mission ends.
            if (AdStartTimer < ResetTimer && IsMissionStarted)
            {
                AdStartTimer = ResetTimer;
            }

            Debug.Log("Timer " + AdStartTimer);
            #endregion
        }
    }

    /// <summary>
    /// Either subtracts this frame's deltaTime or returns resetValue, and it does not touch any
    /// field itself.
    /// </summary>
    public float FncTimer(float tFactor, bool resetTimer, float resetValue)
    {
        if (!resetTimer)
        {
            tFactor -= Time.deltaTime;
        }
        else
        {
            tFactor = resetValue;
        }
        return tFactor;
    }
}
