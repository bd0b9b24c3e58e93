using UnityEngine;

//Handles what scripts are allowed to enable and disable themselves
public class VehicleScriptsHandler : MonoBehaviour {
	/// <summary>
	/// Public so it can be assigned before Awake. When left empty, Awake looks for the child
	/// instead.
	/// </summary>
	[HideInInspector] public GameObject Smoke;		//Smoke that comes from the wheels

	//PLAYER
	private MonoBehaviour[] monoBehaviours;         //Array of all MonoBehaviours

	//needed for findout where the player is
	//so we don't need to perform the "getcomponent" every time.
	private GameObject player;						

	//Needed to hold all audio related scripts and logic thats attached to the vehicle
	private GameObject audioHolder;  
 
	//if we only get the rigidbody when we need it we subject ourself to making
	//nuumerous call to get Gameobject to get the rigidbody
   	//we need a reference to the rigidBody so we can obtain the velocity
	//of the vehicle which is needed to after calculations acording to that
	//velocity.
	private Rigidbody rigidBody; 

	//need the audio component in subsiquent method and basicly in ever new frame
	//so we have to call get componen once and use it everywhere
	private AudioSource audioSource; 

	//for knowing which material is applied
	private Renderer brakeLightsMesh;
	//Material for brake lights when not braking
	private Material brakeOffLight;
	//Materilal wen pressed that vehicle is breaking
	private Material brakeOnLight;

	//Need it to calculate if we need to enable or disable certain scripts, and
	//which type of script.
	private float distFromPlayer;


    //Needed to remove these scripts if they exsist
	private EVP.VehicleController vehicleControllerScript;		//Edy's Vehicle Physics script
	private EVP.VehicleViewConfig vehicleViewConfigScript;	//Edy's Vehicle Physics script
	private EVP.VehicleAudio vehicleAudioScript;				//Edy's Vehicle Physics script
	private EVP.VehicleStandardInput vehicleStandardInputScript;	//Edy's Vehicle Physics script
	private EVP.VehicleTireEffects vehicleTireEffectsScript;		//Edy's Vehicle Physics script
	private EVP.RigidbodyPause rigidbodyPauseScript;				//Edy's Vehicle Physics script
    private BikeHandler bikeHandlerScript;
    private PlayerCollisionDetector playerCollisionDetectorScript;
    private VehicleDriverHandler vehicleDriverHandlerScript;
    private CarDriverHandler carDriverHandlerScript;            //Script that turns arms when driving    	
	private SimpleCarAiPointFollow simpleCarAiPointFollowScript;//Main Civilian vehicle script
    private VehicleNitro vehicleNitroScript;

	/// <summary>
	/// Order matters here. GetScripts must run first, because the audioHolder lookup and
	/// EnableCivilianVehicle both depend on the references it fills in.
	/// </summary>
	void Awake ()
	{
        //get all the scripts attached to the vehicle
        GetScripts (); 

        // if smoke has not already been assigned, try and find the child transform
        if (!Smoke) 
		{ 
			// Only runs when Smoke was not already assigned. The vehicle then needs a child named
			// "Smoke", or Find returns null and Awake throws.
			Smoke = transform.Find ("Smoke").gameObject; 
		}

        //store our audio component in a reference so that we don't have to
        //get the component everytime we want it in a new frame
        audioSource = GetComponent<AudioSource>();

        //Reference to the vehicles rigidbody
        rigidBody = GetComponent<Rigidbody>();

        //if the player driving script is on the gameobject get the Audio holder
        if (vehicleDriverHandlerScript)
        {   
            //find the GameObject that contains all the audio scripts
			audioHolder = transform.Find ("Audio").gameObject; 
		}

        //Make this vehicle a civilian vehicle 
        EnableCivilianVehicle();
    }

	/// <summary>
	/// Runs on every enable, so the wheel smoke always starts hidden when this component comes back
	/// on.
	/// </summary>
	void OnEnable ()
	{
        // If the player isn't assigned, assign it by it's tag
       if (player == null) { player = GameObject.FindGameObjectWithTag ("Player"); }

		// If the smoke is assigned, disable it
		if (Smoke) { Smoke.SetActive (false); }

	}

	//Called once before the first frame
	void Start ()
	{
		//if ther the script SimpleCarAiPointFollow is attached
		if(simpleCarAiPointFollowScript)
		{   
			//if there is a material on the brakelights 
			brakeLightsMesh = simpleCarAiPointFollowScript.BrakeLightsMesh;
			//a material that indicates thatn the traffic vehicle is breaking
			brakeOnLight = simpleCarAiPointFollowScript.BrakeOnLight;
			//a material that indicates that our vehicle is NOT breakin
			brakeOffLight = simpleCarAiPointFollowScript.BrakeOffLight;
		} 

        // If the player isn't assigned, assign it by it's tag
        if (player == null) { player = GameObject.FindGameObjectWithTag ("Player"); }

		//Measure the distance between the player and the traffic vehicle
		DistFromPlayer(); 
	}

    //at every new frame
	void Update ()
	{
		//Measure the distance between the player and the traffic vehicle
		DistFromPlayer(); 

        //Get the angle between the vehicle's outwards vector and global up
        var Angle = Vector3.Angle(transform.up, Vector3.up);

        //if the vehicle velo is under the fixedVelocityThreshhold (< 2f) In that
        // case if the vehicle has gone offground in a loop, the following if 
        //statement corrects this
        if (rigidBody.velocity.magnitude < 2f && Angle > 80f)
        {
            //Set Rotation To 0,Rotation.y exept if car flipped
            transform.rotation = new Quaternion(0f, transform.rotation.y, 0f, transform.rotation.w);
        }
        //if it is a bike set the engine sound volume down
        if (this.gameObject.name.Contains("Bike"))
        {
            //use the audiosource reference gathered in Awake
            audioSource.volume = 0.5f;
        }
	}

    /// <summary>
    /// The player-driving references are filled only when a VehicleDriverHandler is present.
    /// Otherwise they stay null, which is why later code checks vehicleDriverHandlerScript before
    /// touching them.
    /// </summary>
    private void GetScripts()
    {
        //Get all monoBehaviours on vehicle
        monoBehaviours = GetComponents<MonoBehaviour>();

        //Get the scripts attached to the gameobject so we can enable or disable.
        if (GetComponent<VehicleDriverHandler>()) 
		{ 
			//Get Standard Vehicle Physics Script if there is one
			vehicleControllerScript = GetComponent<EVP.VehicleController>(); 

			//Get Standard Vehicle Physics Script if there is one
			vehicleAudioScript = GetComponent<EVP.VehicleAudio>(); 

			//Get Standard Vehicle Physics Script if there is one
			vehicleStandardInputScript = GetComponent<EVP.VehicleStandardInput>(); 

			//Get Standard Vehicle Physics Script if there is one
			vehicleTireEffectsScript = GetComponent<EVP.VehicleTireEffects>(); 

			//Get Standard Vehicle Physics Script if there is one
			rigidbodyPauseScript = GetComponent<EVP.RigidbodyPause>(); 

            //Get player vehicle driving script (This script handles when a physical vehical can be enabled or disabled)
            vehicleDriverHandlerScript = GetComponent<VehicleDriverHandler>();

            //Get script that blends arms and hold steering wheel when inside vehicles
            carDriverHandlerScript = GetComponentInChildren<CarDriverHandler>();

            //Get script that handles the when to enable or disable the nitro particle effect
            vehicleNitroScript = GetComponent<VehicleNitro>();
        }

        if(GetComponent<BikeHandler>())
        {
            bikeHandlerScript = GetComponent<BikeHandler>();
        }

		//Get Standard Vehicle Physics Script if there is one
		vehicleViewConfigScript = GetComponent<EVP.VehicleViewConfig>(); 


        //Get vehicle collision detector (This script is enabled when the player gets close to a traffic vehicle)
        playerCollisionDetectorScript = GetComponent<PlayerCollisionDetector>();

		//The vehicle following waypoints script on the vehicle which makes it drive by itself on the streets.
		simpleCarAiPointFollowScript = GetComponent <SimpleCarAiPointFollow>(); 
    }

    //THis method disables all the scripts on the vehicle expect for the scripts enabled
    //In this method
    private void EnableCivilianVehicle  ()
    {
	    // Disable all other scripts on the vehicle
        for (int i = 0; i < monoBehaviours.Length; i++)
        {
            // This loop also disables this script, so it has to be re-enabled below. Without that,
            // Update and the distance reset would stop.
            monoBehaviours[i].enabled = false;
        }

        //Enable this script which is responsible for disabling the rest
        //and make the vehicle a civilian vehicle
        this.enabled = true;
        //Change the script that handels the vehicle
        simpleCarAiPointFollowScript.enabled = true;

        //if the vehicle has the script that handles the player driving the vehicle
        if (vehicleDriverHandlerScript) 
        {
            // audioHolder is only looked up in Awake for vehicles with a VehicleDriverHandler, so
            // it is only touched inside this check.
            audioHolder.SetActive(true);
            rigidbodyPauseScript.enabled = true;
            // Unpaused so the AI-driven body keeps simulating. FncChangeToCivilianVehicle and
            // FncMakePlayerDefaultVehicle set pause back to true.
            rigidbodyPauseScript.pause = false;
            // Input stays off so the AI alone steers. FncChangeToPlayerVehicle turns it back on.
            vehicleStandardInputScript.enabled = false;
            vehicleViewConfigScript.enabled = true;
            vehicleAudioScript.enabled = true;
            vehicleDriverHandlerScript.enabled = true;
        }

        //if vehecicle has the script that handles the player driving the bike
        if (bikeHandlerScript)
        {
            bikeHandlerScript.enabled = true;
            // Expects the first child to hold BikeCivilian, BikePlayer and BikePlayerMount. The
            // civilian rider is shown and both player rider models are hidden.
            transform.GetChild(0).Find("BikeCivilian").gameObject.SetActive(true);
            transform.GetChild(0).Find("BikePlayer").GetChild(0).gameObject.SetActive(false);
            transform.GetChild(0).Find("BikePlayerMount").GetChild(0).gameObject.SetActive(false);
            transform.GetChild(0).Find("BikeCivilian").GetComponent<BikeAnimation>().enabled = true;
        }

        // Enabled in civilian mode so the vehicle can react when the player gets close.
        playerCollisionDetectorScript.enabled = true; 
	}

    /// <summary>
    /// Called from Start and every Update. It needs both player and simpleCarAiPointFollowScript to
    /// be assigned. A player that is inactive in the hierarchy skips the check entirely.
    /// </summary>
    private void DistFromPlayer()
    {
        // If the player is active within the scene (not dead)
        if (player.activeInHierarchy)
        {
            //Measure the distance between player and traffic vehicle
            distFromPlayer = Vector3.Distance(player.transform.position, transform.position);

            //If the player is outside the view area, change to civilian vehicle to reset it and save performance 
            if (distFromPlayer > simpleCarAiPointFollowScript.VehicleHideDist) { FncChangeToCivilianVehicleAndReset(); }
        }
    }

	//for when we change to a tatic vehicle from a civilian vehicle
	//We switch the material of the brake lights.
	public void FncBrakingEffect (bool isBraking)
	{
		// brakeLightsMesh is set in Start and only when SimpleCarAiPointFollow exists. Calls made
		// before Start, or on vehicles without it, change nothing.
		if(brakeLightsMesh)
		{
			//update our renderer's material
			if (isBraking) { brakeLightsMesh.material = brakeOnLight; } 
			else { brakeLightsMesh.material = brakeOffLight; }
		}
	}

	//called from ChangeVehicleColliderTag.cs
	public void FncChangeToPlayerVehicle ()
	{
		// The tag marks player mode. Both civilian methods set it back to "Vehicle".
		this.gameObject.tag = "PlayerVehicle"; 
		Smoke.SetActive (true);

		//Enable all MonoBehaviours on standard asset vehicle
		for (int i = 0; i < monoBehaviours.Length; i++)
		{
			// This enables every behaviour, including SimpleCarAiPointFollow. The AI is switched
			// off below, so that step must stay after this loop.
			monoBehaviours[i].enabled = true;
		}

		//Make the simpleCarAiPointFollowScript store the waypoints that lies ahead of the Traffic vehicle
		simpleCarAiPointFollowScript.FncCanVehicleMove (true);
		//In short - make the vehicle not drive by it self (disable AI)
		simpleCarAiPointFollowScript.enabled = false;


		//If there is an vehicle Physics script 
		if (vehicleDriverHandlerScript)
		{

			//Enable the GameObject which contains all the audio information.
			audioHolder.SetActive (true);

			//Wont let the vehicle "sleep"
			rigidbodyPauseScript.pause = false;

			//we need the following if we are inside the vehicle
			vehicleAudioScript.enabled = true;
			// Player input is only on while the player drives. Civilian mode turns it off again.
			vehicleStandardInputScript.enabled = true;

            //when the player enters the player controlled vehicle the arms that are touching the steering wheel
            //should be placed in their right position.
            carDriverHandlerScript.FncResetHandsRot();
        }
	}

	//called from Change Vehicle ColliderTag.cs
	//Makes the vehicle drive by it self
	public void FncChangeToCivilianVehicle()
	{
		// Unlike FncChangeToCivilianVehicleAndReset, this leaves the component enabled states as
		// they are and only stops audio and motion.
		this.gameObject.tag = "Vehicle"; 
		Smoke.SetActive (false);

		//Disable the audio component
		if (vehicleAudioScript) vehicleAudioScript.enabled = false;

		//If there is an vehicle Physics script
		if (vehicleDriverHandlerScript) 
		{
			// Only vehicles with a VehicleDriverHandler have audioHolder assigned, so it is
			// handled inside this check.
			audioHolder.SetActive (false);

			//stop the vehicle from moving.
			rigidBody.velocity = rigidBody.velocity * 0;

			//stop the vehicle from rotating
			rigidBody.angularVelocity = rigidBody.angularVelocity * 0;

			//prevent it from keep the vehicle awake, this might cause it to have
			//a rigidbody that has not awoken.
			rigidbodyPauseScript.pause = true; 
		} 
	}

	//Called form PolicemenDriveToPlot.cs
	//This method turns off the standard assets vehicle physics script on the vehicle when
	//the player is distans away from it
	public void FncChangeToCivilianVehicleAndReset()
	{
		// Restores civilian mode fully, because EnableCivilianVehicle re-runs the disable-all
		// pass, and then lets the AI reset the vehicle's position.
		this.gameObject.tag = "Vehicle"; 
		Smoke.SetActive (false);

		//Make the vehicle a civilian vehicle again
		EnableCivilianVehicle (); 

		//if the Vehicle Follow script exist, reset the vehicle.
		if (simpleCarAiPointFollowScript) { simpleCarAiPointFollowScript.FncResetVehicle (); }
	}

	//This method is called from VehicleNitro.cs when the users hits the G-key next to the 
	//Dolla dolla bill. 
	public void FncMakePlayerDefaultVehicle()
	{
		//Disable the audio script so that the buzzing of a vehicle doesent play when the 
		//user exits the vehicle
		vehicleAudioScript.enabled = false;

		//Pause the rigidbody so that it wont keep the vehicle from "sleeping" when
		//its not in play
		rigidbodyPauseScript.pause = true;

		//exit the vehicle
		vehicleDriverHandlerScript.FncPlayerDriving(false, false);

		//Disable the smoke effect
		Smoke.SetActive(false);
	}
}
