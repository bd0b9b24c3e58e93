/*
 * Runs the game's on-screen interface in the main menu, level select and gameplay scenes. Awake
 * switches the canvas children on, looks up every panel, button and text by name, then hides most
 * of them again to suit the loaded scene. Update handles the back key, the countdown timers, the
 * tutorial hints, the drive button and the stamina bar in the two gameplay scenes. Buttons and
 * sliders all go through FncBtnPress and FncSldrPress, which switch on the object's name. Bank
 * money, owned guns, settings and the first-run flag are kept in PlayerPrefs, and PauseGame is the
 * shared step that stops time and audio whenever a modal panel opens.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UiManager : MonoBehaviour {

	#region Variables

	/// <summary>
	/// Awake assigns this on every run, so the UiManager that wakes last is the one other scripts
	/// reach. BuyNewSniper also calls FncMissionComplete through this field rather than through
	/// this.
	/// </summary>
	public static UiManager Instance = null;
	/// <summary>
	/// ButtonPopup passes this to Mathf.MoveTowards as units per second, multiplied by unscaled
	/// delta time, so the pulse keeps moving while PauseGame holds timeScale at 0.
	/// </summary>
	public int			BtnAnimSpeed		= 5;
	/// <summary>
	/// When the array has entries, FncLoadingHints picks one at random. When it is empty,
	/// FncLoadingHints falls back to seven built-in hint strings.
	/// </summary>
	public string[]		Hints;
	/// <summary>
	/// ButtonPopup moves each button between its base size minus BtnPopdownScale and its base size
	/// plus BtnPopupScale.
	/// </summary>
	public float		BtnPopupScale		= 1.5f;			// For popup button effect
	public float		BtnPopdownScale		= 1.5f;			// For popdown button effect
	/// <summary>
	/// Measured in seconds of scaled time. While isVideoAdShown is set, Update adds to
	/// timeSinceVideoAdShown and shows the store video button again once this value is reached (120
	/// s by default).
	/// </summary>
	public float        VideoAdCoolDownTime = 120;
	/// <summary>
	/// How long each tutorial hint stays on screen before CustomTimer moves tutorialHintId on. It
	/// counts down in scaled time, so it does not advance while the game is paused.
	/// </summary>
	public float		TutorialHintDelayTime = 5;
	/// <summary>
	/// Only PauseGame writes this field. It mirrors whether Time.timeScale was last set to 0 or to
	/// 1.
	/// </summary>
	public bool			IsGamePaused;

	// GameObjects
	GameObject player;
	GameObject mainCamera;
	GameObject fpsCamera;
	GameObject minimap;
	GameObject pnlMainMenu;
	GameObject pnlSelectLevel;
	GameObject pnlGamePlay;
	GameObject pnlMissionComplete;
	GameObject pnlPause;
	GameObject pnlSceneFader;
	GameObject pnlQuit;
	GameObject pnlSettings;
	GameObject pnlTimerAdvertLoading;
	GameObject pnlAdvertLoading;
	GameObject pnlResult;
	GameObject pnlBtnsMsnStart;
	GameObject pnlBtnsPass;
	GameObject pnlBtnsFail;
	GameObject pnlWeaponStore;
	GameObject pnlBuyGun;
	GameObject pnlGunMessage;
	GameObject pnlBuyGunMessage;
	GameObject pnlRateUs;
	/// <summary>
	/// PauseGame hides whichever of these two control panels matches the player state and restores
	/// it on resume. FncChangeCharacterControls swaps them when the player gets into or out of a
	/// vehicle.
	/// </summary>
	GameObject pnlCharacterControl;
	GameObject pnlVehicleControl;
	/// <summary>
	/// GetGameOjects takes hint1 to hint6 from this panel's first six children by index, so the
	/// child order in the hierarchy sets the order of the tutorial.
	/// </summary>
	GameObject pnlTutorial;
	GameObject sldrZoom;
	/// <summary>
	/// Has two children that Update toggles. Child 0 shows while the player's first child is
	/// inactive (driving); child 1 shows while the player is on foot.
	/// </summary>
	GameObject btnDrive;
	GameObject btnAim;
	GameObject btnWatchVideoStore;
	GameObject rImgGangsters;
	GameObject rImgWeapons;
    GameObject hint1;
    GameObject hint2;
    GameObject hint3;
    GameObject hint4;
    GameObject hint5;
    GameObject hint6;
   
	/// <summary>
	/// Starts true. Btn_StartMission for missions 1 and 2, and Btn_HidePnlMsn in the city scene,
	/// set it to false. While it is false, Update calls IAS_Manager.ResetMainBanners every frame
	/// until FncIasAdvertChanged(true) arrives.
	/// </summary>
	bool isIasAdvertChanged = true;

	// GamePlay GameObjects
	Vector2 btnNextSize;
	/// <summary>
	/// Base sizes that ButtonPopup pulses around, together with btnNextSize.
	/// </summary>
	Vector2 btnSaveMeSize;
	Button btnNextLevel;
	Button btnReplay;
	Button btnSaveMe;

	// Data Types
	Image imgArmor;
	Image imgHealth;
	Image imgNitroBarFg;
	Image imgGamePlay;
	RawImage rImgMissionObject;
	RawImage rImgMissionTargetTop;
	Slider sldrVignette;
	Slider sldrColor;
	Text txtMissionComplete;
	Text txtTime;
	Text txtSoldiers;
	Text txtGamePlayMoney;
	Text txtMoneyInBank;
	Text txtTotalMoney;
	Text txtPickedMoney;
	Text txtResult;
	Text txtMissionDetail;
	Text txtReward;
	Text txtRewardValue;
	Text txtSaveMeAd;
	Text txtWatchVideoAdStore;
	Text txtLoadingHint;
	Toggle tglRain;
	Vector3 bannerMissionCompletePos;
    Vector3 rImgHand;
    Vector3 rImgArrow;

    // Bool Types
    bool		isAiming;
	bool 		isAdvertShown;
	bool		isPopup;
	bool        isVideoAdShown;
	/// <summary>
	/// Set by FncVehicleDrive. When the player stops aiming, Update shows the drive button again
	/// only if this is true.
	/// </summary>
	bool		isPlayerNear;
	bool		isPlayerDriving;
    /// <summary>
    /// A one-shot trigger. PlayTutorial clears it as soon as it shows a hint, and CustomTimer sets
    /// it again when the hint delay runs out.
    /// </summary>
    bool        isTutorialOn;
    bool        canMoveToNewPos;

	// Time
    float       timeSinceVideoAdShown        = 0;
	float 		totalMissionTime	= 0;
	float 		timeSinceEnemiesKilled      = 0;
	float 		timeSinceAdvert             = 0;
	float 		timeBtnPopup		= 0;
	float 		waitTime			= 0;
	/// <summary>
	/// Seconds of unscaled time left before CustomTimer hides the advert loading panels.
	/// InvokeShowAd sets it to 1 and CrShowAd sets it to 3.
	/// </summary>
	float 		timerPnlAdvert 		= 0;
	/// <summary>
	/// Counted down in scaled time. Btn_HidePnlMsn sets it to 3 in the city scene, and the mission
	/// starter is shown again when it reaches zero.
	/// </summary>
	float 		timerShowMissionStarter 	= 0;
	/// <summary>
	/// When this countdown reaches zero, CustomTimer clears the store video text.
	/// </summary>
	float		timerVideoAdTxt		= 0;
	float		timehandChangeDir	= 0;
    /// <summary>
    /// Seconds left on the current tutorial hint. PlayTutorial sets it and CustomTimer counts it
    /// down.
    /// </summary>
    float       timerTutorial       = 0;

	// Int Types
	int 		totalSoldiers		= 0;
	int 		soldiersRemaining	= 0;
	/// <summary>
	/// Set by FncMissionStart. Btn_StartMission and FncMissionComplete read it to pick the mission;
	/// 1, 2 and 3 are the only values with their own cases.
	/// </summary>
	int 		missionType			= 3;
	int			clickCount			= 0;
    /// <summary>
    /// Amount waiting between FncPickedMoney and FncAddPickedMoney. A second pickup before it is
    /// credited replaces the first amount instead of adding to it.
    /// </summary>
    int         pickedMoney         = 0;
    /// <summary>
    /// Runs from 0 to 6. Values 0 to 5 show hint1 to hint6, and 6 closes the tutorial panel without
    /// starting a new timer, which ends the sequence.
    /// </summary>
    int         tutorialHintId      = 0;

	// String Types
	string		methodName			= string.Empty;

	// Settings
	float		vignetteVal;
	bool		isRainOn			= true;

	// Scripting Objects
	SceneFader 		sceneFaderScript;
	WeaponHandler 	weaponHandlerScript;
	TPSUserControl 	tpsUserControlScript;

	/// <summary>
	/// Static, so the value carries over between scene loads. Only FncStatusAdmobInterstitialAd
	/// writes it.
	/// </summary>
	static bool _isInterstitialAdLoaded = false;

    #endregion


    #region Tutorial Handling

    /// <summary>
    /// Called every frame in gameplay scenes, but does work only on the frame isTutorialOn is set,
    /// and clears the flag at once. It hides all hints, shows the one for tutorialHintId and starts
    /// timerTutorial; CustomTimer then increments the id and re-arms the flag. Example: id 0 shows
    /// hint1; about 5 s of unpaused play later the id becomes 1 and hint2 appears on the next
    /// frame.
    /// </summary>
    void PlayTutorial()
    {
        if (isTutorialOn)
        {
            isTutorialOn = false;
            pnlTutorial.SetActive(true);
            HideTutorialHints();
            switch (tutorialHintId)
            {
                case 0:
                    hint1.SetActive(true);
                    timerTutorial = TutorialHintDelayTime;
                    break;
                case 1:
                    hint2.SetActive(true);
                    timerTutorial = TutorialHintDelayTime;
                    break;
                case 2:
                    hint3.SetActive(true);
                    timerTutorial = TutorialHintDelayTime;
                    break;
                case 3:
                    hint4.SetActive(true);
                    timerTutorial = TutorialHintDelayTime;
                    break;
                case 4:
                    hint5.SetActive(true);
                    timerTutorial = TutorialHintDelayTime;
                    break;
                case 5:
                    hint6.SetActive(true);
                    timerTutorial = TutorialHintDelayTime;
                    break;
                // This case sets no timer, so CustomTimer never re-arms isTutorialOn and the
                // tutorial stays closed.
                case 6:
                    pnlTutorial.SetActive(false);
                    break;
            }
        }
    }

    void HideTutorialHints()
    {
        hint1.SetActive(false);
        hint2.SetActive(false);
        hint3.SetActive(false);
        hint4.SetActive(false);
        hint5.SetActive(false);
        hint6.SetActive(false);
    }
    #endregion

    #region Initialising
    /// <summary>
    /// FirstGameRun has to run before Start reads isTutorialOn. EnableAllChildObjects has to run
    /// before GetGameOjects because GameObject.Find only returns active objects;
    /// EnableDisableObjects then hides most of them again.
    /// </summary>
    void Awake () {
        FirstGameRun();
        Instance = this;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		// timeScale carries over between scene loads, and several scene-loading buttons sit on
		// paused panels, so it is reset to 1 here.
		Time.timeScale = 1;
		EnableAllChildObjects();
		GetGameOjects ();
		EnableDisableObjects ();

    }

	/// <summary>
	/// Runs after every Awake, so all the fields that GetGameOjects fills are ready.
	/// FncIncreaseMoneyInBank(0) only refreshes the money labels from PlayerPrefs and leaves the
	/// balance unchanged.
	/// </summary>
	void Start(){
		FncIncreaseMoneyInBank (0);
		GunStateCheck ();
		LevelStateCheck();
		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name == "S1_GamePlay City") {
			pnlTimerAdvertLoading.SetActive (false);

		}

        // In the gameplay scenes the GameAudio source plays at 0.2 and hints 2 to 4 start hidden.
        // In the menu scenes it plays at full volume 1.
        if (Application.loadedLevelName == "S1_GamePlay City" ||
            Application.loadedLevelName == "S1_GamePlay Mission 3" ||
            UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "S1_GamePlay City" ||
            UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "S1_GamePlay Mission 3")
        {
            hint2.gameObject.SetActive(false);
            hint3.gameObject.SetActive(false);
            hint4.gameObject.SetActive(false);
            if (GameObject.FindGameObjectWithTag("GameAudio"))
            {
                GameObject.FindGameObjectWithTag("GameAudio").GetComponent<AudioSource>().volume = 0.2f;
            }
        }
        else
        {
            if (GameObject.FindGameObjectWithTag("GameAudio"))
            {
                GameObject.FindGameObjectWithTag("GameAudio").GetComponent<AudioSource>().volume = 1;
            }
        }
        // Reads imgGamePlay and tglRain, so it has to follow GetGameOjects.
        GameSettings ();

		// If no first-run tutorial was armed this run, the tutorial panel and all its hints are
		// closed.
		if (!isTutorialOn)
		{
			HideTutorialHints();
			pnlTutorial.SetActive(false);
		}

        // Requests an interstitial early so that one is likely to be loaded by the first
        // ShowInterstitial call.
        AdmobManager.instance.RequestInterstitial(false);

    }
    #endregion
    #region Called Functions
    /// <summary>
    /// The N key prints this object's name. Quiting runs in every scene; the rest of the block
    /// needs the player references that GetGameOjects fills only in the gameplay scenes.
    /// </summary>
    void Update () {

		if (Input.GetKeyDown (KeyCode.N))
        {
            print(name);
        }

        Quiting ();
		if (Application.loadedLevelName == "S1_GamePlay City" || 
            Application.loadedLevelName == "S1_GamePlay Mission 3" ||
            UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "S1_GamePlay City" ||
            UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "S1_GamePlay Mission 3")
        {
			CustomTimer ();
            PlayTutorial();
			// The player's first child being active means on foot. On foot, the drive button hides
			// while aiming and comes back only if a vehicle is near. While driving, stamina
			// refills at one unit per second of scaled time until it reaches the total. It can
			// pass the total by up to one frame's delta, and the fill shows current divided by
			// total, for example 3 / 10 = 0.3.
			if (player.transform.GetChild (0).gameObject.activeInHierarchy) {
				if (weaponHandlerScript.IsAiming) {
					btnDrive.SetActive (false);
				} else {
					if (isPlayerNear) {
						btnDrive.SetActive (true);
					}
				}
				btnDrive.transform.GetChild (0).gameObject.SetActive (false);
				btnDrive.transform.GetChild (1).gameObject.SetActive (true);
			} else {
				btnDrive.SetActive (true);
				btnDrive.transform.GetChild (0).gameObject.SetActive (true);
				btnDrive.transform.GetChild (1).gameObject.SetActive (false);
				if (tpsUserControlScript.PlayerCurStamina < tpsUserControlScript.PlayerTotalStamina) {
					tpsUserControlScript.PlayerCurStamina += Time.deltaTime;
				}
				imgArmor.fillAmount = tpsUserControlScript.PlayerCurStamina / tpsUserControlScript.PlayerTotalStamina;
			}
            // Example with the default 120: the store video button reappears after roughly 120 s
            // of unpaused play. The timer then resets to 0 and isVideoAdShown is cleared.
            if (isVideoAdShown)
            {
                if (timeSinceVideoAdShown >= VideoAdCoolDownTime)
                {
                    isVideoAdShown = false;
                    timeSinceVideoAdShown = 0;
                    btnWatchVideoStore.SetActive(true);
                }
                timeSinceVideoAdShown += Time.deltaTime;
            }

            
        }
        if (!isIasAdvertChanged)
        {
            IAS_Manager.Instance.ResetMainBanners();
        }
    }

    /// <summary>
    /// Acts only in the city scene. The first time, when the FirstGameRun key is below 1, DeleteAll
    /// wipes every saved key. It then seeds 20 money, rain on, the vignette and colour values, and
    /// arms the tutorial at hint 0.
    /// </summary>
    void FirstGameRun()
    {
        if (Application.loadedLevelName == "S1_GamePlay City" || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "S1_GamePlay City")
        {
            isTutorialOn = false;
            if (PlayerPrefs.GetInt("FirstGameRun", 0) < 1)
            {
                PlayerPrefs.DeleteAll();
                PlayerPrefs.SetInt("FirstGameRun", 1);
                PlayerPrefs.SetInt("MoneyInBank", 20);

                // Color32 alpha 100 converts to a float alpha of 100/255, about 0.392. That value
                // is stored as the default vignette.
                Color tempColor = new Color32(0, 0, 0, 100);
                float vigVal = tempColor.a;

                PlayerPrefs.SetInt("KeyRain", 1);
                PlayerPrefs.SetFloat("KeyVignetteVal", vigVal);
                PlayerPrefs.SetFloat("KeyColorVal", 1.5f);
                // tutorial
                tutorialHintId = 0;
                isTutorialOn   = true;
                
            }
        }
    }

	/// <summary>
	/// If KeyVignetteVal is missing, the image's current alpha is used. If KeyRain is missing it
	/// counts as 1 (rain on). The toggle and the gameplay image are then brought in line with the
	/// saved values.
	/// </summary>
	void GameSettings()
	{
		vignetteVal = PlayerPrefs.GetFloat("KeyVignetteVal", imgGamePlay.color.a);
		if (PlayerPrefs.GetInt("KeyRain", 1) == 1)
		{
			isRainOn = true;
		}
		else
		{
			isRainOn = false;
		}
		tglRain.isOn = isRainOn;
		imgGamePlay.color = new Color (imgGamePlay.color.r, imgGamePlay.color.g, imgGamePlay.color.b, vignetteVal);
	}

	/// <summary>
	/// Sets Instance only when no instance is recorded yet.
	/// </summary>
	void CheckForObjectRedundancy()
	{
		if (Instance == null)
		{
			Instance = this;
		}
	}

	/// <summary>
	/// Activates the direct children of this object, then the children of its first child, so the
	/// GameObject.Find lookups in GetGameOjects can reach objects nested two levels under child 0.
	/// </summary>
	void EnableAllChildObjects(){
		for (int i = 0; i < transform.childCount; i++) {
			transform.GetChild (i).gameObject.SetActive (true);
		}
		for (int i = 0; i < transform.GetChild (0).childCount; i++) {
			transform.GetChild (0).GetChild (i).gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// The player, its WeaponHandler and TPSUserControl, the minimap and the FPS camera are looked
	/// up only in the two gameplay scenes. Every other name is looked up in all scenes. Any scene
	/// using this canvas needs an active object with each name, or the chained GetComponent call
	/// fails.
	/// </summary>
	void GetGameOjects(){
		if (Application.loadedLevelName == "S1_GamePlay City" || 
            Application.loadedLevelName == "S1_GamePlay Mission 3" ||
            UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "S1_GamePlay City" ||
            UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "S1_GamePlay Mission 3")
        {
			player 					= GameObject.FindGameObjectWithTag("Player");
			weaponHandlerScript   	= player.GetComponent<WeaponHandler> (); 
			tpsUserControlScript 	= player.GetComponent<TPSUserControl> (); 
			minimap              	= GameObject.Find("MiniMapCanvas2D");
			fpsCamera            	= GameObject.FindGameObjectWithTag("FpsCamera");
        }
		mainCamera					= GameObject.FindGameObjectWithTag("MainCamera");                  
		sceneFaderScript   			= GetComponentInChildren<SceneFader>();
		pnlMainMenu					= GameObject.Find("Pnl_MainMenu");                 
		pnlGamePlay					= GameObject.Find("Pnl_GamePlay");
		pnlMissionComplete			= GameObject.Find("Pnl_MissionComplete") ;          
		pnlPause					= GameObject.Find("Pnl_Pause") ;
		pnlSceneFader				= GameObject.Find("Pnl_SceneFader") ;
		pnlQuit						= GameObject.Find("Pnl_Quit") ;  
		pnlSettings					= GameObject.Find("Pnl_Settings") ;
		pnlAdvertLoading			= GameObject.Find("Pnl_AdvertLoading") ;
		pnlTimerAdvertLoading		= GameObject.Find("Pnl_TimerAdvertLoading");
		pnlResult					= GameObject.Find("Pnl_Result");
		pnlBtnsMsnStart				= GameObject.Find("Pnl_BtnsMsnStart");
		pnlBtnsPass					= GameObject.Find("Pnl_ButtonsPass");
		pnlBtnsFail					= GameObject.Find("Pnl_ButtonsFail");
		pnlWeaponStore				= GameObject.Find("Pnl_WeaponStore");
		pnlBuyGun					= GameObject.Find("Pnl_BuyGun");
		pnlBuyGunMessage			= GameObject.Find("Pnl_BuyGunMessage");
		pnlGunMessage				= GameObject.Find("Pnl_GunMessage");
		pnlRateUs					= GameObject.Find("Pnl_RateUs");
		pnlCharacterControl			= GameObject.Find("Pnl_CharacterControl");
		pnlVehicleControl			= GameObject.Find("Pnl_VehicleControl");
        pnlTutorial                 = GameObject.Find("Pnl_Tutorial");
        // The hints are taken by child index, so adding or reordering children of Pnl_Tutorial
        // changes which panel each hint field refers to.
        hint1						= pnlTutorial.transform.GetChild(0).gameObject;
        hint2						= pnlTutorial.transform.GetChild(1).gameObject;
        hint3						= pnlTutorial.transform.GetChild(2).gameObject;
        hint4						= pnlTutorial.transform.GetChild(3).gameObject;
        hint5						= pnlTutorial.transform.GetChild(4).gameObject;
        hint6						= pnlTutorial.transform.GetChild(5).gameObject;
		btnDrive					= GameObject.Find("Btn_Drive");
		btnAim						= GameObject.Find("Btn_Aim");
		btnWatchVideoStore			= GameObject.Find("Btn_WatchVideoStore");
		btnNextLevel				= GameObject.Find("Btn_NextLevel").GetComponent<Button>();
		imgArmor                    = GameObject.Find("Img_ArmorFg").GetComponent<Image>();
		imgHealth                   = GameObject.Find("Img_HealthFg").GetComponent<Image>();
		imgNitroBarFg               = GameObject.Find("Img_NitroFg").GetComponent<Image>();
		imgGamePlay					= pnlGamePlay.GetComponent<Image>();
		rImgMissionObject			= GameObject.Find("RImg_MissionObject").GetComponent<RawImage>();
		rImgMissionTargetTop		= GameObject.Find("RImg_MissionTargetTop").GetComponent<RawImage>();
		rImgGangsters				= GameObject.Find("RImg_Gangsters");
		rImgWeapons					= GameObject.Find("RImg_Weapons");
		sldrZoom					= GameObject.Find("Sldr_Zoom");
		sldrVignette                = GameObject.Find("Sldr_Vignette").GetComponent<Slider>();
		sldrColor                   = GameObject.Find("Sldr_ColorSat").GetComponent<Slider>();
		txtMissionComplete          = GameObject.Find("Txt_MissionComplete").GetComponent<Text>();
		txtGamePlayMoney            = GameObject.Find("Txt_GamePlayMoney").GetComponent<Text>();
		txtMoneyInBank              = GameObject.Find("Txt_MoneyInBank").GetComponent<Text>();
		txtTotalMoney               = GameObject.Find("Txt_TotalMoneyVal").GetComponent<Text>();
		txtPickedMoney              = GameObject.Find("Txt_PickedMoney").GetComponent<Text>();  
		txtSoldiers                 = GameObject.Find("Txt_Soldiers").GetComponent<Text>();
		// These four texts are found by path under Pnl_Result, so they keep working even when
		// another object elsewhere shares their leaf name.
		txtResult					= pnlResult.transform.Find ("Img_Holder/Img_Title/Txt_Result").GetComponent<Text> ();
		txtMissionDetail			= pnlResult.transform.Find ("Img_Holder/RImg_GangsterHolder/Txt_MissionDetail").GetComponent<Text> ();
		txtReward					= pnlResult.transform.Find ("Img_RewardHolder/MissionReward/Txt_Reward").GetComponent<Text> ();
		txtRewardValue				= pnlResult.transform.Find ("Img_RewardHolder/MissionReward/RewardValue/Txt_RewardVal").GetComponent<Text>();
		txtWatchVideoAdStore        = GameObject.Find("Txt_WatchVideoAdStore").GetComponent<Text>();
		txtLoadingHint				= GameObject.Find("Txt_LoadingHint").GetComponent<Text>();
		tglRain						= GameObject.Find("Tgl_Rain").GetComponent<Toggle>();

	}

	/// <summary>
	/// Hides every modal panel and the drive and aim buttons, and blanks the three status texts. It
	/// then picks the main menu or gameplay panel from the scene name. In the level select scene
	/// both are hidden, and in any other scene they are left as they are. Finally it hides the
	/// mission picture frames.
	/// </summary>
	void EnableDisableObjects(){
		pnlMissionComplete.SetActive(false);
		pnlPause.SetActive (false);
		pnlQuit.SetActive (false);
		pnlSettings.SetActive (false);
		pnlWeaponStore.SetActive (false);
		pnlBuyGun.SetActive (false);
		pnlBuyGunMessage.SetActive (false);
		pnlGunMessage.SetActive (false);
		pnlVehicleControl.SetActive(false);
		pnlRateUs.SetActive (false);
		pnlTimerAdvertLoading.SetActive (false);
		btnDrive.SetActive (false);
		btnAim.SetActive (false);
		txtWatchVideoAdStore.text = string.Empty;
		txtPickedMoney.text = string.Empty;
		txtLoadingHint.text = string.Empty;
		switch (Application.loadedLevelName) {
		case "S0_MainMenu":
			pnlMainMenu.SetActive (true);
			pnlGamePlay.SetActive(false);
			break;
		case "S0_SelectLevel":
			pnlMainMenu.SetActive (false);
			pnlGamePlay.SetActive(false);
			break;
		case "S1_GamePlay City":
			pnlMainMenu.SetActive (false);
			pnlGamePlay.SetActive (true);
			pnlCharacterControl.SetActive (true);
			break;
		case "S1_GamePlay Mission 3":
			pnlMainMenu.SetActive (false);
			pnlGamePlay.SetActive (true);
			pnlCharacterControl.SetActive (true);
			break;
		default:
			break;
		}
		ShowMissionObjects (false, 0);	
	}

	/// <summary>
	/// Escape key-up opens the quit panel and pauses. Pressing it again closes the panel, but
	/// resumes only if no pause, mission, store or settings panel is open, so leaving the quit
	/// dialog over the pause menu keeps the game paused.
	/// </summary>
	void Quiting(){
		if (Input.GetKeyUp (KeyCode.Escape)) {
			if (pnlQuit.activeInHierarchy) {
				if (!pnlPause.activeInHierarchy && !pnlMissionComplete.activeInHierarchy && !pnlWeaponStore.activeInHierarchy && !pnlSettings.activeInHierarchy)
				{
					PauseGame (false);
				}
				pnlQuit.SetActive (false);
				
			} else {
				PauseGame (true);
				pnlQuit.SetActive (true);
			}
		}
	}

	/// <summary>
	/// The shared pause step. Audio tagged GameAudio is paused and unpaused so it keeps its
	/// position, while every other AudioSource is disabled and enabled. The AudioListener is
	/// switched off as well. In gameplay scenes it hides the minimap and the active control panel,
	/// stops rifle fire, sprint and nitro, and restores the matching control panel on resume.
	/// </summary>
	void PauseGame(bool isPaused)
	{
		IsGamePaused = isPaused;
		// The canvas is enabled on both paths, so any modal panel opened after this call is drawn.
		GetComponent<Canvas> ().enabled = true;
		AudioSource[] audios = FindObjectsOfType<AudioSource> ();
		if (IsGamePaused) {
			for (int i = 0; i < audios.Length; i++) {
				if(audios[i].gameObject.tag == "GameAudio")
				{
					audios [i].Pause ();
				}
				else 
				{
					audios [i].enabled = false;
				}
			}
			Time.timeScale = 0;
            txtWatchVideoAdStore.text = string.Empty;
            if (Application.loadedLevelName == "S1_GamePlay City" ||
                Application.loadedLevelName == "S1_GamePlay Mission 3" ||
                UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "S1_GamePlay City" ||
                UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "S1_GamePlay Mission 3")
            {
				if (minimap) {
					minimap.GetComponent<Canvas> ().enabled = false;
				}
				if (player.transform.GetChild (0).gameObject.activeInHierarchy) {
					pnlCharacterControl.SetActive (false);
				} else {
					pnlVehicleControl.SetActive (false);
				}
				weaponHandlerScript.FncShootRifle (false);
				player.GetComponent<TPSUserControl> ().FncSprint (false);
				SceneManager.Instance.IsNitroOn = false;
			}
			FindObjectOfType<AudioListener> ().enabled = false;
		} else {
			for (int i = 0; i < audios.Length; i++) {
				if(audios[i].gameObject.tag == "GameAudio")
				{
					audios [i].UnPause ();
				}
				else 
				{
					audios [i].enabled = true;
				}
			}
            Time.timeScale = 1;
			if (Application.loadedLevelName == "S1_GamePlay City" || 
                Application.loadedLevelName == "S1_GamePlay Mission 3" ||
                UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "S1_GamePlay City" ||
                UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "S1_GamePlay Mission 3")
            {
				if (minimap) {
					minimap.GetComponent<Canvas> ().enabled = true;
				}
				if (player.transform.GetChild (0).gameObject.activeInHierarchy) {
					pnlCharacterControl.SetActive (true);
				} else {
					pnlVehicleControl.SetActive (true);
				}
			}
			FindObjectOfType<AudioListener> ().enabled = true;
		}
	}

	/// <summary>
	/// Counts totalMissionTime down in scaled time while a mission runs and soldiers remain.
	/// Example: 125.4 s gives min 2 and sec 5, shown as "02:05". Between 10 and 59 s it shows "00:"
	/// plus the seconds. Under 10 s the text turns red and tilts by a random whole angle from -5 to
	/// 4 degrees each frame. At zero it disables the next level button, pauses and reports a failed
	/// mission.
	/// </summary>
	void Timer()
	{
		if (SceneManager.Instance.IsMissionStarted && soldiersRemaining > 0)
		{
			totalMissionTime -= Time.deltaTime;
			if (totalMissionTime >= 60)
			{
				txtTime.color = new Color(255, 255, 255);
				txtTime.rectTransform.rotation = Quaternion.Euler(0, 0, 0);

				int min = (int)totalMissionTime / 60;
				int sec = (int)totalMissionTime % 60;
				if (min <= 9) {
					if (sec <= 9) {
						txtTime.text = "0" + min + ":0" + sec;
					} else {
						txtTime.text = "0" + min + ":" + sec;
					}

				} else {
					if (sec <= 9) {
						txtTime.text = min + ":0" + sec;
					} else {
						txtTime.text = min + ":" + sec;
					}
				}
			}else if(totalMissionTime >= 10 && totalMissionTime < 60)
			{
				txtTime.text = "00:" + (int)totalMissionTime;
				txtTime.color = new Color(255, 255, 255);
				txtTime.rectTransform.rotation = Quaternion.Euler(0, 0, 0);
			}
			else
			{
				txtTime.text = "00:0" + (int)totalMissionTime;
				txtTime.color = new Color(255, 0, 0);
				txtTime.rectTransform.rotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(-5, 5));
			}
			if (totalMissionTime <= 0)
			{
				totalMissionTime = 0;
				btnNextLevel.interactable = false;
				PauseGame (true);
				FncMissionComplete(false);
			}
		}
	}

	/// <summary>
	/// Always fades to the city scene, whatever levelId is, and stores a zero-based id. Example:
	/// Btn_Level (3) stores CurrentLevelId 2.
	/// </summary>
	void LoadLevel(int levelId)
	{
		sceneFaderScript.FncLoadScene ("S1_GamePlay City");
		PlayerPrefs.SetInt("CurrentLevelId", levelId - 1);

	}

	/// <summary>
	/// Runs only in the level select scene. Child 0 is always unlocked by hiding its lock icon
	/// (child 1). Each child i from 1 to NumberOfLevels-1 is clickable only when i is at most
	/// UnlockedLevelId, which counts as 0 when missing. Example: UnlockedLevelId 2 unlocks children
	/// 1 and 2 and locks the rest with their lock icons shown.
	/// </summary>
	void LevelStateCheck()
	{
		if (Application.loadedLevelName == "S0_SelectLevel" || 
            UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "S0_SelectLevel")
        {
            GameObject.Find("Pnl_Content").transform.GetChild(0).GetChild(1).gameObject.SetActive(false);

            for (int i = 1; i < Values.NumberOfLevels; i++)
            {
                if (i <= PlayerPrefs.GetInt("UnlockedLevelId"))
                {
                    GameObject.Find("Pnl_Content").transform.GetChild(i).GetComponent<Button>().interactable = true;
                    GameObject.Find("Pnl_Content").transform.GetChild(i).GetChild(1).gameObject.SetActive(false);
                }
                else
                {
                    GameObject.Find("Pnl_Content").transform.GetChild(i).GetComponent<Button>().interactable = false;
                    GameObject.Find("Pnl_Content").transform.GetChild(i).GetChild(1).gameObject.SetActive(true);
                }
            }
        }
	}

	/// <summary>
	/// Pulses both buttons in unscaled time. While isPopup is set they shrink toward base minus
	/// BtnPopdownScale, and reaching that size clears it. They then grow toward base plus
	/// BtnPopupScale, and reaching that size sets it again. The exact == tests work because
	/// MoveTowards returns the target exactly once within one step. Example: base 200, scales 1.5
	/// and speed 5 give a 198.5 to 201.5 range crossed in 0.6 s.
	/// </summary>
	void ButtonPopup()
	{
		if (isPopup) {
			btnSaveMe.GetComponent<RectTransform>().sizeDelta = new Vector2(Mathf.MoveTowards(btnSaveMe.GetComponent<RectTransform> ().sizeDelta.x, btnSaveMeSize.x - BtnPopdownScale, BtnAnimSpeed * Time.unscaledDeltaTime), Mathf.MoveTowards(btnSaveMe.GetComponent<RectTransform> ().sizeDelta.y, btnSaveMeSize.y - BtnPopdownScale, BtnAnimSpeed * Time.unscaledDeltaTime));
			btnNextLevel.GetComponent<RectTransform>().sizeDelta = new Vector2(Mathf.MoveTowards(btnNextLevel.GetComponent<RectTransform> ().sizeDelta.x, btnNextSize.x - BtnPopdownScale, BtnAnimSpeed * Time.unscaledDeltaTime), Mathf.MoveTowards(btnNextLevel.GetComponent<RectTransform> ().sizeDelta.y, btnNextSize.y - BtnPopdownScale, BtnAnimSpeed * Time.unscaledDeltaTime));
		} else {
			btnSaveMe.GetComponent<RectTransform>().sizeDelta = new Vector2(Mathf.MoveTowards(btnSaveMe.GetComponent<RectTransform> ().sizeDelta.x, btnSaveMeSize.x + BtnPopupScale, BtnAnimSpeed * Time.unscaledDeltaTime), Mathf.MoveTowards(btnSaveMe.GetComponent<RectTransform> ().sizeDelta.y, btnSaveMeSize.y + BtnPopupScale, BtnAnimSpeed * Time.unscaledDeltaTime));
			btnNextLevel.GetComponent<RectTransform>().sizeDelta = new Vector2(Mathf.MoveTowards(btnNextLevel.GetComponent<RectTransform> ().sizeDelta.x, btnNextSize.x + BtnPopupScale, BtnAnimSpeed * Time.unscaledDeltaTime), Mathf.MoveTowards(btnNextLevel.GetComponent<RectTransform> ().sizeDelta.y, btnNextSize.y + BtnPopupScale, BtnAnimSpeed * Time.unscaledDeltaTime));
		}

		if (btnSaveMe.GetComponent<RectTransform> ().sizeDelta == new Vector2 (btnSaveMeSize.x - BtnPopdownScale, btnSaveMeSize.y - BtnPopdownScale) || btnNextLevel.GetComponent<RectTransform> ().sizeDelta == new Vector2 (btnNextSize.x - BtnPopdownScale, btnNextSize.y - BtnPopdownScale)) {
			isPopup = false;
		} else if (btnSaveMe.GetComponent<RectTransform> ().sizeDelta == new Vector2 (btnSaveMeSize.x + BtnPopupScale, btnSaveMeSize.y + BtnPopupScale) || btnNextLevel.GetComponent<RectTransform> ().sizeDelta == new Vector2 (btnNextSize.x + BtnPopupScale, btnNextSize.y + BtnPopupScale)) {
			isPopup = true;
		}
	}

	/// <summary>
	/// Shows only while RateUsPopup is 0 or missing. Btn_RateUs sets it to 1, and Btn_Resume hides
	/// the panel.
	/// </summary>
	void RateUsDialog()
	{
		if (PlayerPrefs.GetInt ("RateUsPopup") == 0) {
			pnlRateUs.SetActive (true);
			PauseGame (true);
		}
	}

	/// <summary>
	/// Shows the interstitial, then sets timerPnlAdvert to 1 so CustomTimer hides the loading panel
	/// after one unscaled second, which also works while paused. It then requests the next ad.
	/// </summary>
	void InvokeShowAd(){
        AdmobManager.instance.ShowInterstitial();
        timerPnlAdvert = 1;
		AdmobManager.instance.RequestInterstitial(false);
	}

	/// <summary>
	/// Called through Invoke three seconds after Btn_NextLevel. Invoke counts scaled time, which is
	/// why that button resumes the game first.
	/// </summary>
	void InvokeShowMissionStarter(){
		MissionManager.Instance.FncMissionStarterHide (true);
	}

	void HideGangsterImages()
	{
		rImgGangsters.transform.GetChild (0).gameObject.SetActive (false);
		rImgGangsters.transform.GetChild (1).gameObject.SetActive (false);
		rImgGangsters.transform.GetChild (2).gameObject.SetActive (false);
	}

	/// <summary>
	/// Shows or hides the parents of both mission pictures. Mission 2 uses the vehicle
	/// MissionManager has just picked. Id 0 and ids above 3 show the frames but keep whatever
	/// textures they already had.
	/// </summary>
	void ShowMissionObjects(bool isMissionOn, int missionId)
	{
		if (isMissionOn) {
			rImgMissionObject.transform.parent.gameObject.SetActive (true);
			rImgMissionTargetTop.transform.parent.gameObject.SetActive (true);
			switch (missionId) {
			case 0:
				// no mission is active
				break;
			case 1:
				rImgMissionObject.texture = MissionManager.Instance.Mission01.ImgMission1;
				rImgMissionTargetTop.texture = MissionManager.Instance.Mission01.ImgMission1;
				break;
			case 2:
				rImgMissionObject.texture = MissionManager.Instance.SelectedVehicleImg;
				rImgMissionTargetTop.texture = MissionManager.Instance.SelectedVehicleImg;
				break;
			case 3:
				rImgMissionObject.texture = MissionManager.Instance.Mission03.ImgMission3;
				rImgMissionTargetTop.texture = MissionManager.Instance.Mission03.ImgMission3;
				break;
			default:
				break;
			}
		} else {
			rImgMissionObject.transform.parent.gameObject.SetActive (false);
			rImgMissionTargetTop.transform.parent.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Hides all three gangster pictures, then shows child id-1 for ids 1 to 3. Any other id leaves
	/// every picture hidden.
	/// </summary>
	void ChangeGangster(int gangsterId)
	{
		HideGangsterImages ();
		switch (gangsterId) {
		case 1:
			rImgGangsters.transform.GetChild (0).gameObject.SetActive (true);
			break;
		case 2:
			rImgGangsters.transform.GetChild (1).gameObject.SetActive (true);
			break;
		case 3:
			rImgGangsters.transform.GetChild (2).gameObject.SetActive (true);
			break;
		default:
			break;
		}
	}
	#endregion
	#region Accessible Functions
	/// <summary>
	/// Reuses the mission-complete panel as a paused briefing and records missionId for
	/// Btn_StartMission and FncMissionComplete. For mission 2, FncSelectTargetCar has to run before
	/// ShowMissionObjects reads SelectedVehicleImg. The TotalMoney row is hidden and only the start
	/// buttons are shown.
	/// </summary>
	public void FncMissionStart(int missionId){
		MissionManager.Instance.FncMissionStarterHide (false);
		pnlMissionComplete.SetActive (true);
		PauseGame (true);
		pnlAdvertLoading.SetActive (false);
		missionType = missionId;
		txtMissionComplete.text = "MISSION";
		ChangeGangster (missionType);
		switch (missionId) {
		case 1:
			txtResult.text = "PACKAGE DELIVERY";
			txtMissionDetail.text = "I want you to deliver a package for me. You will find the location of package on map. Go get it and deliver it at the desired location.";
			txtReward.text = "REWARD";
			txtRewardValue.text = Values.PrizeMission1.ToString();
			ShowMissionObjects (true, 1);
			break;
		case 2:
			MissionManager.Instance.FncSelectTargetCar ();
			txtResult.text = "VEHICLE DELIVERY";
			txtMissionDetail.text = "Hey man! my clients need a car. I don't know how but find this car and deliver it to the client.";
			txtReward.text = "REWARD";
			txtRewardValue.text = Values.PrizeMission2.ToString();
			ShowMissionObjects (true, 2);
			break;
		case 3:
			txtResult.text = "GANG WAR";
			txtMissionDetail.text = "Listen man! we finally traced the notorious gangsters threatening the city. I want you to teach them a lesson they won't forget, wipe them out.";
			txtReward.text = "REWARD";
			txtRewardValue.text = Values.PrizeMission3.ToString();
			ShowMissionObjects (true, 3);
			break;
		default:
			break;
		}
		pnlResult.transform.Find ("Img_RewardHolder/TotalMoney").gameObject.SetActive (false);
		pnlBtnsMsnStart.SetActive (true);
		pnlBtnsPass.SetActive (false);
		pnlBtnsFail.SetActive (false);
	}

    public void ShowVideoAdPanel()
    {
        FindObjectOfType<RewardedAdsPlacement>().VideoAdStatus(true);
    }

	/// <summary>
	/// Shows the timer advert panel first. CrShowAd then shows the ad and sets the countdown that
	/// hides the panel.
	/// </summary>
	public void FncTimerInterstitialAdvert(){
		pnlTimerAdvertLoading.SetActive (true);
		StartCoroutine (CrShowAd ());
	}

	/// <summary>
	/// The 3 s timerPnlAdvert countdown in CustomTimer uses unscaled time, but WaitForSeconds
	/// counts scaled time. If the game is paused, the ad therefore waits until play resumes, while
	/// the panel is already gone.
	/// </summary>
	IEnumerator CrShowAd()
	{
		timerPnlAdvert = 3;
		yield return new WaitForSeconds (2f);
        FncShowAdmobInterstitialAd();
        yield return new WaitForSeconds (0.5f);
		FncLoadAdmobInterstitialAd();
		Debug.Log ("ad shown and loaded");
	}

	/// <summary>
	/// Shows the advert loading panel and an interstitial, then clears IsMissionStarted. It fills
	/// the result texts for the missionType recorded by FncMissionStart; a failure shows "0". The
	/// bank is not credited here, since the reward is only written as text. Finally it pauses and
	/// shows the panel with the pass or fail buttons.
	/// </summary>
	public void FncMissionComplete(bool isMissionPassed){
        
        pnlAdvertLoading.SetActive (true);
		isAdvertShown = true;
        
        InvokeShowAd();
		
		pnlResult.transform.Find ("Img_RewardHolder/TotalMoney").gameObject.SetActive (true);
		if (SceneManager.Instance.IsMissionStarted) {
			SceneManager.Instance.IsMissionStarted = false;
		}
		ChangeGangster (missionType);
		ShowMissionObjects (false, 0);
		if (isMissionPassed) {
			txtMissionComplete.text = "MISSION PASSED";
			switch (missionType) {
			case 1:
				txtResult.text = "PACKAGE DELIVERY";
				txtMissionDetail.text = "Thanks man, we really needed this item. Here's your money, good bye.";
				txtReward.text = "Money Earned";
				txtRewardValue.text = Values.PrizeMission1.ToString();
				break;
			case 2:
				txtResult.text = "VEHICLE DELIVERY";
				txtMissionDetail.text = "You just reached on time, we were about to leave. Here take your money and get out.";
				txtReward.text = "Money Earned";
				txtRewardValue.text = Values.PrizeMission2.ToString();
				break;
			case 3:
				txtResult.text = "GANG WAR";
				txtMissionDetail.text = "Hey man, you saved our lives. Thanks for cleaning the turf from those goons. Here is a small reward for your hard work.";
				txtReward.text = "Money Earned";
				txtRewardValue.text = Values.PrizeMission3.ToString();
				break;
			default:
				break;
			}
			pnlBtnsMsnStart.SetActive (false);
			pnlBtnsPass.SetActive (true);
			pnlBtnsFail.SetActive (false);
		} else {
			txtMissionComplete.text = "MISSION FAILED";
			switch (missionType) {
			case 1:
				txtResult.text = "PACKAGE DELIVERY";
				txtMissionDetail.text = "Hey! where is my package, don't tell me you have lost it.";
				txtReward.text = "Money Earned";
				txtRewardValue.text = "0";
				break;
			case 2:
				txtResult.text = "VEHICLE DELIVERY";
				txtMissionDetail.text = "What! you can't find a single car in this whole city. Get lost and don't come back.";
				txtReward.text = "Money Earned";
				txtRewardValue.text = "0";
				break;
			case 3:
				txtResult.text = "GANG WAR";
				txtMissionDetail.text = "I think it's time for you to retire before you get hurt.";
				txtReward.text = "Money Earned";
				txtRewardValue.text = "0";
				break;
			default:
				break;
			}
			pnlBtnsMsnStart.SetActive (false);
			pnlBtnsPass.SetActive (false);
			pnlBtnsFail.SetActive (true);
		}
		PauseGame (true);
		pnlMissionComplete.SetActive (true);
	}

	/// <summary>
	/// Expects health on a 0 to 100 scale; dividing by 100f keeps it a float. Example: 75 fills the
	/// bar to 0.75.
	/// </summary>
	public void FncPlayerHealth(int playerHealth)
	{
		imgHealth.fillAmount = playerHealth / 100f;
	}

	public void FncPlayerStamina(float playerCurStamina, float playerTotalStamina)
	{
		imgArmor.fillAmount = playerCurStamina / playerTotalStamina;
	}

	/// <summary>
	/// Decrements with no lower limit and rewrites the counter. Example: 5 of 8 remaining becomes
	/// "4 / 8".
	/// </summary>
	public void FncSoldierKilled()
	{
		soldiersRemaining--;
		txtSoldiers.text = soldiersRemaining + " / " + totalSoldiers;
	}

	/// <summary>
	/// Reads IsPlayerDriving on SceneManager, so this call has to come after that flag has been
	/// updated.
	/// </summary>
	public void FncChangeCharacterControls(){
		if (SceneManager.Instance.IsPlayerDriving) {
			pnlCharacterControl.SetActive (false);
			pnlVehicleControl.SetActive (true);
		} else {
			pnlCharacterControl.SetActive (true);
			pnlVehicleControl.SetActive (false);
		}
	}

	/// <summary>
	/// Reads, adds, writes and reads back the bank, treating a missing key as 0. Negative amounts
	/// are how purchases pay, and 0 only refreshes the labels. Example: 20 + 50 writes 70 and shows
	/// "$ 70" on all three labels, with the gameplay label turned red.
	/// </summary>
	public void FncIncreaseMoneyInBank(int moneyEarned)
	{
		int tempGoldInBank = PlayerPrefs.GetInt ("MoneyInBank");
		tempGoldInBank += moneyEarned;
		PlayerPrefs.SetInt ("MoneyInBank", tempGoldInBank);
		tempGoldInBank = PlayerPrefs.GetInt ("MoneyInBank");
		string tempString = "$ " + tempGoldInBank;
		txtTotalMoney.text = txtMoneyInBank.text = txtGamePlayMoney.text = tempString;
		txtGamePlayMoney.color = new Color (1, 0, 0);
	}

	/// <summary>
	/// Fills the gang-war result texts and hides the mission pictures. Unlike FncMissionComplete,
	/// it neither pauses nor opens the panel.
	/// </summary>
	public void FncMission3Completed(bool isMissionPassed)
	{
		ChangeGangster (missionType);
		rImgMissionObject.transform.parent.gameObject.SetActive (false);
		rImgMissionTargetTop.transform.parent.gameObject.SetActive (false);
		if (isMissionPassed) {
			txtMissionComplete.text = "Mission Passed";
			txtMissionComplete.text = "Mission";
			txtResult.text = "Gang War";
			txtMissionDetail.text = "Hey man, you saved our lives. Thanks for cleaning the turf from those goons. Here is a small reward for your hard work.";
			txtReward.text = "Money Earned";
			txtRewardValue.text = Values.PrizeMission3.ToString();
		} else {
			txtMissionComplete.text = "Mission Failed";
			txtMissionComplete.text = "Mission";
			txtResult.text = "Gang War";
			txtMissionDetail.text = "I think it's time for you to retire before you get hurt.";
			txtReward.text = "Money Earned";
			txtRewardValue.text = "0";
		}
	}

	/// <summary>
	/// Shows the picked amount with its animation but does not bank it. FncAddPickedMoney credits
	/// it and resets it to 0.
	/// </summary>
	public void FncPickedMoney(int money)
	{
		pickedMoney = money;
		txtPickedMoney.gameObject.SetActive (true);
		txtPickedMoney.GetComponent<Animator> ().SetBool (HashIds.Instance.BoolAnimatePickedMoney, true);
		txtPickedMoney.text = "$ " + pickedMoney;
	}

	public void FncAddPickedMoney()
	{
		FncIncreaseMoneyInBank (pickedMoney);
		pickedMoney = 0;
	}

	/// <summary>
	/// Acts only in the city scene. isPlayerNear is stored so Update can bring the button back
	/// after the player stops aiming.
	/// </summary>
	public void FncVehicleDrive(bool showDriveBtn){
		if (Application.loadedLevelName == "S1_GamePlay City" || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "S1_GamePlay City") {
			isPlayerNear = showDriveBtn;
			if (showDriveBtn) {
				btnDrive.SetActive (true);
			} else {
				btnDrive.SetActive (false);
			}
		}
	}

	/// <summary>
	/// Maps nitro on a 0 to 100 scale to the bar's x scale. Example: 40 gives 0.4.
	/// </summary>
	public void FncNitroBar(float nitroValue){
		imgNitroBarFg.rectTransform.localScale = new Vector3 (nitroValue / 100.0f, 1f, 1f);
	}

	public void FncLoadingHints(){
		// The integer Random.Range excludes its upper bound, so the result is 0 to Length-1, or 0
		// to 6 when the fallback list is used.
		int hintId = Random.Range (0, Hints.Length > 0 ? Hints.Length : 7);
		if (Hints.Length > 0) {
			txtLoadingHint.text = Hints [hintId];
		} else {
			switch (hintId) {
			case 0:
				txtLoadingHint.text = "Hint: Complete missions to earn money.";
				break;
			case 1:
				txtLoadingHint.text = "Hint: You can earn money by hitting civilian vehicles with your vehicle.";
				break;
			case 2:
				txtLoadingHint.text = "Hint: To snatch a vehicle get close to it.";
				break;
			case 3:
				txtLoadingHint.text = "Hint: Hit civilians to get their money.";
				break;
			case 4:
				txtLoadingHint.text = "Hint: Drag on the centre of the screen to view around.";
				break;
			case 5:
				txtLoadingHint.text = "Hint: Earn extra money by watching videos.";
				break;
            case 6:
                txtLoadingHint.text = "Hint: To jump double tap on sprint button.";
                break;
            default:
				break;
			}
		}


	}
    //Used With third party IAS
	public void FncIasAdvertChanged(bool isAdvertChanged)
	{
		isIasAdvertChanged = isAdvertChanged;
	}

	/// <summary>
	/// While aiming, the weapon button toggles aim instead of switching weapons. Otherwise every
	/// weapon icon is hidden and GetNextWeaponId picks the next owned weapon. Each case checks
	/// ownership and aiming again, falling back one slot if either check fails. The aim button
	/// shows for ids 2 to 5 and hides for 0 and 1. Example: on fists owning only gun 2 gives pistol
	/// icon 2, equip 2 and aim on.
	/// </summary>
	void ChangeGamePlayWeapon(int weaponId)
	{
		if (!SceneManager.Instance.IsPlayerAiming) {
			for (int i = 0; i < rImgWeapons.transform.childCount; i++) {
				rImgWeapons.transform.GetChild (i).gameObject.SetActive (false);
			}
			switch (GetNextWeaponId (weaponId)) {
			case 1:
				if (PlayerPrefs.GetInt ("StateGun1") == 1) {
					rImgWeapons.transform.GetChild (1).gameObject.SetActive (true);
					weaponHandlerScript.FncEquipWeapon (1);
					btnAim.SetActive (false);
				} else {
					rImgWeapons.transform.GetChild (0).gameObject.SetActive (true);
					weaponHandlerScript.FncEquipWeapon (0);
					btnAim.SetActive (false);
				}
				break;
			case 2:
				if (PlayerPrefs.GetInt ("StateGun2") == 1 && !weaponHandlerScript.IsAiming) {
					rImgWeapons.transform.GetChild (2).gameObject.SetActive (true);
					weaponHandlerScript.FncEquipWeapon (2);
					btnAim.SetActive (true);
				} else {
					rImgWeapons.transform.GetChild (1).gameObject.SetActive (true);
					weaponHandlerScript.FncEquipWeapon (1);
					btnAim.SetActive (false);
				}
				break;
			case 3:
				if (PlayerPrefs.GetInt ("StateGun3") == 1 && !weaponHandlerScript.IsAiming) {
					rImgWeapons.transform.GetChild (3).gameObject.SetActive (true);
					weaponHandlerScript.FncEquipWeapon (3);
					btnAim.SetActive (true);
				} else {
					rImgWeapons.transform.GetChild (2).gameObject.SetActive (true);
					weaponHandlerScript.FncEquipWeapon (2);
					btnAim.SetActive (true);
				}
				break;
			case 4:
				if (PlayerPrefs.GetInt ("StateGun4") == 1 && !weaponHandlerScript.IsAiming) {
					rImgWeapons.transform.GetChild (4).gameObject.SetActive (true);
					weaponHandlerScript.FncEquipWeapon (4);
					btnAim.SetActive (true);
				} else {
					rImgWeapons.transform.GetChild (3).gameObject.SetActive (true);
					weaponHandlerScript.FncEquipWeapon (3);
					btnAim.SetActive (true);
				}
				break;
			case 5:
				// Case 5 only follows from weapon 4. Weapon 5 is equipped only if a sixth icon
				// child exists; otherwise the cycle wraps back to fists.
				if (!weaponHandlerScript.IsAiming) {
					if (5 < rImgWeapons.transform.childCount) {
						rImgWeapons.transform.GetChild (5).gameObject.SetActive (true);
						weaponHandlerScript.FncEquipWeapon (5);
						btnAim.SetActive (true);
					} else {
						rImgWeapons.transform.GetChild (0).gameObject.SetActive (true);
						weaponHandlerScript.FncEquipWeapon (0);
						btnAim.SetActive (false);
					}

				} else {
					rImgWeapons.transform.GetChild (4).gameObject.SetActive (true);
					weaponHandlerScript.FncEquipWeapon (4);
					btnAim.SetActive (true);
				}
				break;
			default:
				rImgWeapons.transform.GetChild (0).gameObject.SetActive (true);
				weaponHandlerScript.FncEquipWeapon (0);
				btnAim.SetActive (false);
				break;
			}
		} else {
			weaponHandlerScript.FncAim ();

		}
	}

	/// <summary>
	/// Finds the next owned gun above the current one by checking StateGun1 to StateGun4 in order,
	/// and returns 0 (fists) when none is owned. Id 4 always returns 5. Example: current 1 owning
	/// only gun 4 gives 4; current 3 without gun 4 gives 0.
	/// </summary>
	int GetNextWeaponId(int curWeaponId)
	{
		switch (curWeaponId) {
		case 0:
			if (PlayerPrefs.GetInt ("StateGun1") == 1) {
				return 1;
			} else if (PlayerPrefs.GetInt ("StateGun2") == 1) {
				return 2;
			} else if (PlayerPrefs.GetInt ("StateGun3") == 1) {
				return 3;
			} else if (PlayerPrefs.GetInt ("StateGun4") == 1) {
				return 4;
			}
			break;
		case 1:
			if (PlayerPrefs.GetInt ("StateGun2") == 1) {
				return 2;
			} else if (PlayerPrefs.GetInt ("StateGun3") == 1) {
				return 3;
			} else if (PlayerPrefs.GetInt ("StateGun4") == 1) {
				return 4;
			}
			break;
		case 2:
			if (PlayerPrefs.GetInt ("StateGun3") == 1) {
				return 3;
			} else if (PlayerPrefs.GetInt ("StateGun4") == 1) {
				return 4;
			}
			break;
		case 3:
			if (PlayerPrefs.GetInt ("StateGun4") == 1) {
				return 4;
			}
			break;
		case 4:
			return 5;
		default:
			break;
		}
		return 0;
	}

	/// <summary>
	/// false ends the mission as passed. true swaps the mission panel for the buy message and shows
	/// the second of the two message variants under its child 1.
	/// </summary>
	void BuyNewSniper(bool shouldBuyNewGun)
	{
		if (!shouldBuyNewGun) {
			Instance.FncMissionComplete(true);
		}else{
		pnlBuyGunMessage.SetActive (true);
		pnlMissionComplete.SetActive (false);
		pnlBuyGunMessage.transform.GetChild (1).GetChild (1).gameObject.SetActive (false);
		pnlBuyGunMessage.transform.GetChild (1).GetChild (2).gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// Stores the gun id for BuyGun, then equips it if owned or opens its buy panel. Buy panel
	/// child indices 0 to 4 are hidden, then the child at gunId is shown.
	/// </summary>
	void GunChange(int gunId)
	{
		PlayerPrefs.SetInt ("TempGunId", gunId);
		// Clears the store's video text so an old ad message does not stay under the gun panel.
		txtWatchVideoAdStore.text = string.Empty;
		switch (gunId) {
		case 1:
			// For an owned gun this only changes CurrentGunId and redraws the store labels. The
			// in-game weapon is not re-equipped here.
			if(PlayerPrefs.GetInt("StateGun1") == 1)
			{
				PlayerPrefs.SetInt("CurrentGunId", gunId);
				GunStateCheck();
			}
			else
			{
				pnlBuyGun.SetActive(true);
				for (int i = 0; i <= Values.NumberOfGuns; i++) {
					pnlBuyGun.transform.GetChild(i).gameObject.SetActive(false);
				}
				pnlBuyGun.transform.GetChild(gunId).gameObject.SetActive(true);
			}
			break;
		case 2:
			if(PlayerPrefs.GetInt("StateGun2") == 1)
			{
				PlayerPrefs.SetInt("CurrentGunId", gunId);
				GunStateCheck();
			}
			else
			{
				pnlBuyGun.SetActive(true);
				for (int i = 0; i <= Values.NumberOfGuns; i++) {
					pnlBuyGun.transform.GetChild(i).gameObject.SetActive(false);
				}
				pnlBuyGun.transform.GetChild(gunId).gameObject.SetActive(true);
			}
			break;
		case 3:
			if(PlayerPrefs.GetInt("StateGun3") == 1)
			{
				PlayerPrefs.SetInt("CurrentGunId", gunId);
				GunStateCheck();
			}
			else
			{
				pnlBuyGun.SetActive(true);
				for (int i = 0; i <= Values.NumberOfGuns; i++) {
					pnlBuyGun.transform.GetChild(i).gameObject.SetActive(false);
				}
				pnlBuyGun.transform.GetChild(gunId).gameObject.SetActive(true);
			}
			break;
		case 4:
			if(PlayerPrefs.GetInt("StateGun4") == 1)
			{
				PlayerPrefs.SetInt("CurrentGunId", gunId);
				GunStateCheck();
			}
			else
			{
				pnlBuyGun.SetActive(true);
				for (int i = 0; i <= Values.NumberOfGuns; i++) {
					pnlBuyGun.transform.GetChild(i).gameObject.SetActive(false);
				}
				pnlBuyGun.transform.GetChild(gunId).gameObject.SetActive(true);
			}
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Does nothing unless the store is visible, which is why Btn_WeaponStore activates the panel
	/// before calling it. The labels are written in overwrite order: price, then OWNED for each
	/// owned gun, then EQUIPPED for the current one. Every lock icon is switched on first and then
	/// cleared for owned guns.
	/// </summary>
	void GunStateCheck()
	{
		if (pnlWeaponStore.activeInHierarchy) {
			txtMoneyInBank.text = "$ " + PlayerPrefs.GetInt("MoneyInBank");
			GameObject.Find("Btn_Gun (1)").transform.GetChild(2).GetChild(0).GetComponent<Text>().text =  "$ " + Values.PriceGun1;
			GameObject.Find("Btn_Gun (2)").transform.GetChild(2).GetChild(0).GetComponent<Text>().text =  "$ " + Values.PriceGun2;
			GameObject.Find("Btn_Gun (3)").transform.GetChild(2).GetChild(0).GetComponent<Text>().text =  "$ " + Values.PriceGun3;
			GameObject.Find("Btn_Gun (4)").transform.GetChild(2).GetChild(0).GetComponent<Text>().text =  "$ " + Values.PriceGun4;
			for (int i = 0; i < Values.NumberOfGuns; i++) {
				GameObject.Find ("Pnl_ContentGuns").transform.GetChild (i).GetChild (1).gameObject.SetActive (true);
			}
			if (PlayerPrefs.GetInt ("StateGun1") == 1) {
				GameObject.Find ("Btn_Gun (1)").transform.GetChild (1).gameObject.SetActive (false);
				GameObject.Find ("Btn_Gun (1)").transform.GetChild (2).GetChild (0).GetComponent<Text> ().text = "OWNED";
			}
			if (PlayerPrefs.GetInt ("StateGun2") == 1) {
				GameObject.Find ("Btn_Gun (2)").transform.GetChild (1).gameObject.SetActive (false);
				GameObject.Find ("Btn_Gun (2)").transform.GetChild (2).GetChild (0).GetComponent<Text> ().text = "OWNED";
			}
			if (PlayerPrefs.GetInt ("StateGun3") == 1) {
				GameObject.Find ("Btn_Gun (3)").transform.GetChild (1).gameObject.SetActive (false);
				GameObject.Find ("Btn_Gun (3)").transform.GetChild (2).GetChild (0).GetComponent<Text> ().text = "OWNED";
			}
			if (PlayerPrefs.GetInt ("StateGun4") == 1) {
				GameObject.Find ("Btn_Gun (4)").transform.GetChild (1).gameObject.SetActive (false);
				GameObject.Find ("Btn_Gun (4)").transform.GetChild (2).GetChild (0).GetComponent<Text> ().text = "OWNED";
			}
			// CurrentGunId holds the gun id 1 to 4 that GunChange writes; case N labels Btn_Gun (N).
			switch (PlayerPrefs.GetInt ("CurrentGunId")) {
			case 1:
				if (PlayerPrefs.GetInt ("StateGun1") == 1) {
					GameObject.Find ("Btn_Gun (1)").transform.GetChild (2).GetChild (0).GetComponent<Text> ().text = "EQUIPPED";
				}
				break;
			case 2:
				if (PlayerPrefs.GetInt ("StateGun2") == 1) {
					GameObject.Find ("Btn_Gun (2)").transform.GetChild (2).GetChild (0).GetComponent<Text> ().text = "EQUIPPED";
				}
				break;
			case 3:
				if (PlayerPrefs.GetInt ("StateGun3") == 1) {
					GameObject.Find ("Btn_Gun (3)").transform.GetChild (2).GetChild (0).GetComponent<Text> ().text = "EQUIPPED";
				}
				break;
			case 4:
				if (PlayerPrefs.GetInt ("StateGun4") == 1) {
					GameObject.Find ("Btn_Gun (4)").transform.GetChild (2).GetChild (0).GetComponent<Text> ().text = "EQUIPPED";
				}
				break;
			default:
				break;
			}
		}
	}

	/// <summary>
	/// Spends the price and marks the gun owned only when the bank covers it. The prices are the
	/// Values.PriceGun ones that GunStateCheck shows. The independent ifs are safe
	/// because TempGunId keeps one value.
	/// </summary>
	void BuyGun()
	{

		// On success, the lock icon index is gunId-1 because content children start at 0 while gun
		// ids start at 1. The price is taken through FncIncreaseMoneyInBank, so every money label
		// updates. GunChange then runs with the gun now owned and makes it the current gun.
		// Example: bank 500 and price 300 leave 200; a bank exactly equal to the price is allowed.
		if (PlayerPrefs.GetInt ("TempGunId") == 1) {
			if(PlayerPrefs.GetInt("MoneyInBank") >= Values.PriceGun1)
			{
				GameObject.Find ("Pnl_ContentGuns").transform.GetChild (0).GetChild (1).gameObject.SetActive (false);
				FncIncreaseMoneyInBank(-Values.PriceGun1);
				PlayerPrefs.SetInt ("StateGun1", 1);
				pnlBuyGun.SetActive (false);
				GunChange (1);
			}
			else
			{
				pnlGunMessage.SetActive (true);
				pnlGunMessage.transform.GetChild (0).GetComponent<Text> ().text = "You don't have enough money";
			}
		}
		if (PlayerPrefs.GetInt ("TempGunId") == 2) {
			if(PlayerPrefs.GetInt("MoneyInBank") >= Values.PriceGun2)
			{
				GameObject.Find ("Pnl_ContentGuns").transform.GetChild (1).GetChild (1).gameObject.SetActive (false);
				FncIncreaseMoneyInBank(-Values.PriceGun2);
				PlayerPrefs.SetInt ("StateGun2", 1);
				pnlBuyGun.SetActive (false);
				GunChange (2);
			}
			else
			{
				pnlGunMessage.SetActive (true);
				pnlGunMessage.transform.GetChild (0).GetComponent<Text> ().text = "You don't have enough money";
			}
		}
		if (PlayerPrefs.GetInt ("TempGunId") == 3) {
			if(PlayerPrefs.GetInt("MoneyInBank") >= Values.PriceGun3)
			{
				GameObject.Find ("Pnl_ContentGuns").transform.GetChild (2).GetChild (1).gameObject.SetActive (false);
				FncIncreaseMoneyInBank(-Values.PriceGun3);
				PlayerPrefs.SetInt ("StateGun3", 1);
				pnlBuyGun.SetActive (false);
				GunChange (3);
			}
			else
			{
				pnlGunMessage.SetActive (true);
				pnlGunMessage.transform.GetChild (0).GetComponent<Text> ().text = "You don't have enough money";
			}
		}
		if (PlayerPrefs.GetInt ("TempGunId") == 4) {
			if(PlayerPrefs.GetInt("MoneyInBank") >= Values.PriceGun4)
			{
				GameObject.Find ("Pnl_ContentGuns").transform.GetChild (3).GetChild (1).gameObject.SetActive (false);
				FncIncreaseMoneyInBank(-Values.PriceGun4);
				PlayerPrefs.SetInt ("StateGun4", 1);
				pnlBuyGun.SetActive (false);
				GunChange (4);
			}
			else
			{
				pnlGunMessage.SetActive (true);
				pnlGunMessage.transform.GetChild (0).GetComponent<Text> ().text = "You don't have enough money";
			}
		}

	}

	#region Button Press Function
	/// <summary>
	/// Every button calls this with itself, and the action is chosen by the GameObject's name. A
	/// button renamed in a scene falls through to the default case and does nothing.
	/// </summary>
	public void FncBtnPress(Button btnName){
		switch (btnName.name) {
		case "Btn_MainMenu":
			sceneFaderScript.FncLoadScene ("S0_MainMenu");
			break;
		case "Btn_Next":
			PauseGame (false);
			pnlMissionComplete.SetActive (false);
            break;
		case "Btn_SelectLevel":
			sceneFaderScript.FncLoadScene ("S0_SelectLevel");
			break;
		// Shows the interstitial before the fade starts, then requests a new one for the next
		// showing.
		case "Btn_GameScene1":
            AdmobManager.instance.ShowInterstitial();

            sceneFaderScript.FncLoadScene ("S1_GamePlay City");

            AdmobManager.instance.RequestInterstitial(false);
            break;
		case "Btn_Back":
			sceneFaderScript.FncLoadScene ("S0_MainMenu");
			break;
		case "Btn_MoreGames":
			Application.OpenURL ("https://store.example/developer?id=studio");
			break;
		case "Btn_Fire":
			weaponHandlerScript.FncShootPistol ();
			break;
		// Besides toggling aim, this moves the tutorial straight from hint 3 to hint 4 when hint 3
		// is on screen.
		case "Btn_Aim":
			weaponHandlerScript.FncAim ();
            if (hint3.gameObject.activeInHierarchy)
            {
                hint3.gameObject.SetActive(false);
                hint4.gameObject.SetActive(true);
            }
            break;
		case "Btn_Rotate":
			weaponHandlerScript.FncEquipWeapon (1);
			break;
		// When driving, this calls FncChangePlayerObject(true); on foot it passes false. Both
		// calls happen only in the city scene.
		case "Btn_Drive":
			if (SceneManager.Instance.IsPlayerDriving) {
				if (Application.loadedLevelName == "S1_GamePlay City" || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "S1_GamePlay City") {
					PlayerManager.Instance.FncChangePlayerObject (true);
				}
			} else {
				if (Application.loadedLevelName == "S1_GamePlay City" || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "S1_GamePlay City") {
					PlayerManager.Instance.FncChangePlayerObject (false);
				}
			}
			break;
		case "Btn_SteerLeft":
			weaponHandlerScript.FncEquipWeapon (2);
			break;
		case "Btn_SteerRight":
			weaponHandlerScript.FncEquipWeapon (3);
			break;
		case "Btn_Sprint":

			break;
		case "Btn_Pause":
			PauseGame (true);
			pnlPause.SetActive (true);
			break;
		case "Btn_Resume":
			PauseGame (false);
			pnlPause.SetActive (false);
			pnlRateUs.SetActive (false);
			break;
		// Missions 1 and 2 also reset the banners and set isIasAdvertChanged to false, so Update
		// keeps resetting them. Mission 3 skips both.
		case "Btn_StartMission":
			switch (missionType) {
			case 1:
				MissionManager.Instance.FncMissionStart (1);
				IAS_Manager.Instance.ResetMainBanners ();
				isIasAdvertChanged = false;
				break;
			case 2:
				MissionManager.Instance.FncMissionStart (2);
				IAS_Manager.Instance.ResetMainBanners ();
				isIasAdvertChanged = false;
				break;
			case 3:
				MissionManager.Instance.FncMissionStart (3);
				break;
			default:
				break;
			}
			PauseGame (false);
			pnlMissionComplete.SetActive (false);
			break;
		// The mission starter appears three seconds after resuming. In the Mission 3 scene this
		// also fades back to the city.
		case "Btn_NextLevel":
			Invoke ("InvokeShowMissionStarter", 3f);
			PauseGame (false);
			pnlMissionComplete.SetActive (false);
			AdmobManager.instance.RequestInterstitial(false);
			if (Application.loadedLevelName == "S1_GamePlay Mission 3" || UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name == "S1_GamePlay Mission 3") {
				FindObjectOfType<SceneFader> ().FncLoadScene ("S1_GamePlay City");
			}
            break;
		// Turns the next level button back on; Timer disables it when time runs out.
		case "Btn_ReplayLevel":
			btnNextLevel.interactable = true;
			PauseGame (false);
			pnlMissionComplete.SetActive (false);
			AdmobManager.instance.RequestInterstitial(false);
			break;
		case "Btn_SaveMe":
		
			break;
		case "Btn_WatchVideoPlay":

			break;
		case "Btn_WatchVideoStore":

			break;
		// In the city scene the mission starter comes back after 3 s and banner resetting starts.
		// In the Mission 3 scene the fader returns to the city.
		case "Btn_HidePnlMsn":
			if (Application.loadedLevelName == "S1_GamePlay City" || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "S1_GamePlay City") {
				timerShowMissionStarter = 3f;
			}
			PauseGame (false);
			pnlMissionComplete.SetActive (false);
			rImgMissionObject.transform.parent.gameObject.SetActive (false);
			rImgMissionTargetTop.transform.parent.gameObject.SetActive (false);
			AdmobManager.instance.RequestInterstitial(false);
			if (Application.loadedLevelName == "S1_GamePlay Mission 3" || UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name == "S1_GamePlay Mission 3") {
				sceneFaderScript.FncLoadScene ("S1_GamePlay City");
			}
			if (Application.loadedLevelName == "S1_GamePlay City" || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "S1_GamePlay City") {
				IAS_Manager.Instance.ResetMainBanners ();
				isIasAdvertChanged = false;
			}

			break;
		case "Btn_QuitYes":
			Application.Quit ();
			break;
		// Uses the same rule as Quiting: the game resumes only when no other modal panel is
		// holding the pause.
		case "Btn_QuitNo":
			if(!pnlPause.activeInHierarchy && !pnlMissionComplete.activeInHierarchy && !pnlWeaponStore.activeInHierarchy && !pnlSettings.activeInHierarchy)
			{
				PauseGame (false);
			}
			pnlQuit.SetActive (false);
			break;
		// Saving RateUsPopup as 1 stops RateUsDialog from showing again.
		case "Btn_RateUs":
			Application.OpenURL ("https://store.example/apps/details?id=com.example.game");
			PlayerPrefs.SetInt ("RateUsPopup", 1);
			break;
		case "Btn_Settings":
			PauseGame (true);
			pnlSettings.SetActive (true);
			break;

		// Saves the vignette value and the rain toggle state, then resumes the game. The vignette
		// was already applied live by the slider.
		case "Btn_ApplySettings":
			pnlSettings.SetActive (false);
			PlayerPrefs.SetFloat ("KeyVignetteVal", vignetteVal);
			isRainOn = tglRain.isOn;
			if (isRainOn)
			{
				PlayerPrefs.SetInt("KeyRain", 1);
			}
			else
			{
				PlayerPrefs.SetInt("KeyRain", 0);
			}
			PauseGame (false);
			break;
		// Applies alpha 100/255, about 0.39, and turns rain on. Nothing is saved until
		// Btn_ApplySettings; Btn_CloseSettings reloads the saved values instead.
		case "Btn_ResetSettings":
			imgGamePlay.color = new Color32(0,0,0,100);
			vignetteVal = imgGamePlay.color.a;
			sldrVignette.value = vignetteVal;
			isRainOn = true;
			tglRain.isOn = isRainOn;
			break;
		// GameSettings reloads the saved values, so unsaved slider and toggle changes are undone
		// on close.
		case "Btn_CloseSettings":
			pnlSettings.SetActive (false);
			GameSettings ();
			PauseGame (false);
			break;
		// LoadLevel turns each number into a zero-based CurrentLevelId before loading the city
		// scene.
		case "Btn_Level (1)":
			LoadLevel (1);
			break;
		case "Btn_Level (2)":
			LoadLevel (2);
			break;
		case "Btn_Level (3)":
			LoadLevel (3);
			break;
		case "Btn_Level (4)":
			LoadLevel (4);
			break;
		case "Btn_Level (5)":
			LoadLevel (5);
			break;
		case "Btn_Level (6)":
			LoadLevel (6);
			break;
		case "Btn_Level (7)":
			LoadLevel (7);
			break;
		case "Btn_Level (8)":
			LoadLevel (8);
			break;
		case "Btn_Level (9)":
			LoadLevel (9);
			break;
		case "Btn_Level (10)":
			LoadLevel (10);
			break;
		case "Btn_Level (11)":
			LoadLevel (11);
			break;
		case "Btn_Level (12)":
			LoadLevel (12);
			break;
		case "Btn_Level (13)":
			LoadLevel (13);
			break;
		case "Btn_Level (14)":
			LoadLevel (14);
			break;
		case "Btn_Level (15)":
			LoadLevel (15);
			break;

		case "Btn_Gun (1)":
			GunChange (1);
			break;
		case "Btn_Gun (2)":
			GunChange (2);
			break;
		case "Btn_Gun (3)":
			GunChange (3);
			break;
		case "Btn_Gun (4)":
			GunChange (4);
			break;
		// Each button passes the weapon id it stands for, and ChangeGamePlayWeapon moves on to the
		// next owned weapon from there.
		case "Btn_Fist":
			ChangeGamePlayWeapon (0);
			break;
		case "Btn_Bat":
			ChangeGamePlayWeapon (1);
			break;
		case "Btn_Pistol":
			ChangeGamePlayWeapon (2);
			break;
		case "Btn_Shotgun":
			ChangeGamePlayWeapon (3);
			break;
		case "Btn_M15":
			ChangeGamePlayWeapon (4);
			break;
		// The store has to be active before GunStateCheck runs, or that method returns without
		// drawing labels.
		case "Btn_WeaponStore":
			FncIncreaseMoneyInBank (0);
			PauseGame (true);
			pnlWeaponStore.SetActive (true);
			GunStateCheck ();
			pnlWeaponStore.SetActive (true);
			pnlBuyGunMessage.SetActive (false);
			break;
		case "Btn_HidePnlWeapon":
			PauseGame (false);
			pnlWeaponStore.SetActive (false);
			break;
		case "Btn_BuyGun":
			BuyGun ();
			break;
		case "Btn_BackGun":
			pnlBuyGun.SetActive (false);
			pnlGunMessage.SetActive (false);
			break;
		default:
			break;
		}
	}
	#endregion

	#region Slider Press Function
	/// <summary>
	/// The vignette slider sets the gameplay image alpha as it moves. The value is saved only by
	/// Btn_ApplySettings.
	/// </summary>
	public void FncSldrPress(Slider sldr){
		switch (sldr.name) {
		case "Sldr_Vignette":
			vignetteVal = sldr.value;
			imgGamePlay.color = new Color (imgGamePlay.color.r, imgGamePlay.color.g, imgGamePlay.color.b, vignetteVal);
			break;
		case "Sldr_ColorSat":
			break;
		default:
			break;
		}
	}

	#endregion

	/// <summary>
	/// Stores a delay and a method name. CountdownTimer counts the delay down in unscaled time and
	/// stops at 0.
	/// </summary>
	void SetCountdownTimer(string targetMethodName, float delayTime)
	{
		waitTime = delayTime;
		methodName = targetMethodName;
	}

	void CountdownTimer(){
		if (waitTime > 0)
		{
			waitTime -= Time.unscaledDeltaTime;

			if (waitTime <= 0)
			{
				waitTime = 0;
			}
		}
	}

	/// <summary>
	/// Runs four separate countdowns. The advert one uses unscaled time, so it finishes even while
	/// paused. The mission starter, video text and tutorial timers use scaled time and stop during
	/// a pause. When the tutorial timer ends it advances tutorialHintId and re-arms PlayTutorial.
	/// </summary>
	void CustomTimer(){
		if (timerPnlAdvert > 0) {
			timerPnlAdvert -= Time.unscaledDeltaTime;
			if (timerPnlAdvert <= 0) {
				timerPnlAdvert = 0;
				pnlAdvertLoading.SetActive (false);
				if (UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name == "S1_GamePlay City") {
					pnlTimerAdvertLoading.SetActive (false);
				}
			}
		}

		if (timerShowMissionStarter > 0) {
			timerShowMissionStarter -= Time.deltaTime;
			if (timerShowMissionStarter <= 0) {
				timerShowMissionStarter = 0;
				MissionManager.Instance.FncMissionStarterHide (true);
			}
		}

		if (timerVideoAdTxt > 0) {
			timerVideoAdTxt -= Time.deltaTime;
			if (timerVideoAdTxt <= 0) {
				timerVideoAdTxt = 0;
				txtWatchVideoAdStore.text = string.Empty;
			}
		}

        //tutorial
        if (timerTutorial > 0) {
			timerTutorial -= Time.deltaTime;
			if (timerTutorial <= 0) {
				timerTutorial = 0;
			    tutorialHintId++;
                isTutorialOn = true;
            }
		}
	}

	#region Admob Ad Functions

	/// <summary>
	/// Records whether an interstitial is ready in the static field shared across scenes.
	/// </summary>
	public void FncStatusAdmobInterstitialAd(bool isReady)
	{
		_isInterstitialAdLoaded = isReady;
	}

	public void FncLoadAdmobInterstitialAd()
	{
        AdmobManager.instance.RequestInterstitial(false);
	}

	public void FncShowAdmobInterstitialAd()
	{
        AdmobManager.instance.ShowInterstitial();
	}

	#endregion
    #endregion
}
