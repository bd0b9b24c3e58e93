/*
 * Tracks which vehicle the player is standing near and which one they are in, and switches the
 * player between walking, driving a car and riding a bike. FncNearVehicle records the nearby
 * vehicle, and FncChangePlayerObject(false) makes it currentVehicle and sends the character to its
 * nearest mount point. FncGetVehicle then finishes boarding through FncGetBike or FncGetCar, and
 * FncPlayerIsOnBike completes a bike mount. Leaving goes through FncChangePlayerObject(true),
 * which only acts below a speed limit. For bikes, FncGetOffBike and FncPlayerLeftBike then restore
 * the walking player. Every step after the first relies on currentVehicle and bikeHandlerScript,
 * which the boarding branch sets.
 */
using UnityEngine;
using System.Linq;
using EVP;
using UnityEngine.SceneManagement;

public class PlayerManager : MonoBehaviour
{
    public static PlayerManager Instance;

    /// <summary>
    /// vehicleInRange is the candidate set by FncNearVehicle; currentVehicle is the vehicle being
    /// boarded or driven, and is null again after a car exit.
    /// </summary>
    private GameObject player, cam, vehicleInRange, currentVehicle, currentPlayerBike;
    private VehicleManager vehicleManager;
    private VehicleCameraController vehicleCameraControllerScript;
    /// <summary>
    /// Set only when boarding a bike and cleared when boarding a car, so the bike steps read the
    /// handler of the bike chosen last.
    /// </summary>
    private BikeHandler bikeHandlerScript;
    private TPSUserControl tpsUserControlScript;
    private PlayerHandler playerHandlerScript;



    /// <summary>
    /// Runs in Start, so SceneManager.Instance, which SceneManager sets in Awake, is already
    /// available for the camera and vehicle manager lookups.
    /// </summary>
    private void Start()
    {
        Instance = this;

        player = GameObject.FindGameObjectWithTag("Player");
        cam = SceneManager.Instance.MainCamera;
        vehicleManager = SceneManager.Instance.VehicleManagerScript;
        vehicleCameraControllerScript = cam.GetComponent<VehicleCameraController>();
        tpsUserControlScript = player.GetComponent<TPSUserControl>();
        playerHandlerScript = player.GetComponent<PlayerHandler>();

        // In the city gameplay scene the vehicle input is detached from any vehicle until the
        // player takes one.
        if (Application.loadedLevelName == "S1_GamePlay City" || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "S1_GamePlay City")
        {
            FindObjectOfType<VehicleStandardInput>().target = null;
        }

    }

    public GameObject CurrentVehicle
    {
        get
        {
            return currentVehicle;
        }
    }

    /// <summary>
    /// Passing null clears the candidate, and FncChangePlayerObject(false) then does nothing.
    /// </summary>
    public void FncNearVehicle(GameObject vehicle)
    {
        vehicleInRange = vehicle;
    }

    /// <summary>
    /// True means the player is trying to leave currentVehicle and false means they are trying to
    /// board vehicleInRange. A request that fails its speed or grounded check is dropped without
    /// any feedback.
    /// </summary>
    public void FncChangePlayerObject(bool isInVehicle)
    {
        if (isInVehicle)
        {
            
            // Leaving a bike only starts here, by turning the player mount off; FncGetOffBike and
            // FncPlayerLeftBike complete it. Bikes need to be grounded and moving at 1 unit per
            // second or less, while cars accept up to 5.
            if (currentVehicle.name.Contains("Bike"))
            {
                if (currentVehicle.GetComponent<BikeControl>().grounded)
                {
                    if (currentVehicle.GetComponent<Rigidbody>().velocity.magnitude <= 1)
                    {
                        bikeHandlerScript.FncActivateBikePlayerMount(false);
                    }
                }
            }
            else
            {
                if (currentVehicle.GetComponent<Rigidbody>().velocity.magnitude <= 5)
                {
                    vehicleManager.DisableVehicle(currentVehicle.GetComponent<VehicleController>());
                    // The car's left mount point is used as the exit spot. The identity rotation
                    // stands the player upright facing world forward, whatever the car's heading.
                    player.transform.position = currentVehicle.transform.Find("MountPos/LeftPos").transform.position;
                    player.transform.rotation = Quaternion.identity;
                    playerHandlerScript.FncActivatePlayer(true, null);
                    if (currentVehicle.GetComponent<VehicleDriverHandler>())
                    {
                        currentVehicle.GetComponent<VehicleDriverHandler>().FncPlayerDriving(false, false);
                    }
                    vehicleCameraControllerScript.FncTarget(player.transform, player.transform);
                    if (currentVehicle.GetComponent<VehicleScriptsHandler>())
                    {
                        currentVehicle.GetComponent<VehicleScriptsHandler>().FncChangeToCivilianVehicle();
                    }
                    // Cleared only after every call above that still reads the car.
                    currentVehicle = null;
                    SceneManager.Instance.IsPlayerDriving = false;
                    UiManager.Instance.FncChangeCharacterControls();
                }
            }
            
        }
        else if (vehicleInRange != null)
        {
            // Boarding is only allowed while the player's first child is active in the hierarchy.
            if (player.transform.GetChild(0).gameObject.activeInHierarchy)
            {
                // On entry, a bike is told apart by its BikeHandler component, while the exit
                // branch tests for "Bike" in the object name. Bike mount points sit under
                // Main/Body/MountPos and car mount points directly under MountPos.
                if (vehicleInRange.GetComponent<BikeHandler>())
                {
                    currentVehicle = vehicleInRange;
                    bikeHandlerScript = currentVehicle.GetComponent<BikeHandler>();
                    Vector3 _backPos = currentVehicle.transform.Find("Main/Body/MountPos/BackPos").position;
                    Vector3 _frontPos = currentVehicle.transform.Find("Main/Body/MountPos/FrontPos").position;
                    Vector3 _leftPos = currentVehicle.transform.Find("Main/Body/MountPos/LeftPos").position;
                    Vector3 _rightPos = currentVehicle.transform.Find("Main/Body/MountPos/RightPos").position;

                    float _backDist = Vector3.Distance(player.transform.position, _backPos);
                    float _frontDist = Vector3.Distance(player.transform.position, _frontPos);
                    float _leftDist = Vector3.Distance(player.transform.position, _leftPos);
                    float _rightDist = Vector3.Distance(player.transform.position, _rightPos);

                    // The array order left, right, front, back fixes the meaning of each index
                    // tested below.
                    float[] allDistances = new float[4] { _leftDist, _rightDist, _frontDist, _backDist };

                    float lowest = allDistances[0];

                    int index = 0;
                    // Strict less-than keeps the earliest entry on a tie. For example, {2.0, 1.5,
                    // 1.5, 3.0} gives index 1, the right mount.
                    for (int i = 0; i < allDistances.Length; i++)
                    {
                        if (allDistances[i] < lowest)
                        {
                            lowest = allDistances[i];
                            index = i;
                        }
                    }

                    // Only a walk target is handed over here. The vehicle itself is not enabled
                    // until FncGetVehicle runs.
                    if (index == 0)
                    {
                        tpsUserControlScript.FncRobot(true, currentVehicle.transform.Find("Main/Body/MountPos/LeftPos"));
                    }
                    if (index == 1)
                    {
                        tpsUserControlScript.FncRobot(true, currentVehicle.transform.Find("Main/Body/MountPos/RightPos"));
                    }
                    if (index == 2)
                    {
                        tpsUserControlScript.FncRobot(true, currentVehicle.transform.Find("Main/Body/MountPos/FrontPos"));
                    }
                    if (index == 3)
                    {
                        tpsUserControlScript.FncRobot(true, currentVehicle.transform.Find("Main/Body/MountPos/BackPos"));
                    }
                }
                else
                {
                    currentVehicle = vehicleInRange;
                    // Cleared so that a handler from a bike boarded earlier is not reused for this
                    // car.
                    bikeHandlerScript = null;
                    Vector3 _backPos = currentVehicle.transform.Find("MountPos/BackPos").position;
                    Vector3 _frontPos = currentVehicle.transform.Find("MountPos/FrontPos").position;
                    Vector3 _leftPos = currentVehicle.transform.Find("MountPos/LeftPos").position;
                    Vector3 _rightPos = currentVehicle.transform.Find("MountPos/RightPos").position;

                    float _backDist = Vector3.Distance(player.transform.position, _backPos);
                    float _frontDist = Vector3.Distance(player.transform.position, _frontPos);
                    float _leftDist = Vector3.Distance(player.transform.position, _leftPos);
                    float _rightDist = Vector3.Distance(player.transform.position, _rightPos);

                    float[] allDistances = new float[4] { _leftDist, _rightDist, _frontDist, _backDist };

                    float lowest = allDistances[0];

                    int index = 0;
                    for (int i = 0; i < allDistances.Length; i++)
                    {
                        if (allDistances[i] < lowest)
                        {
                            lowest = allDistances[i];
                            index = i;
                        }
                    }

                    if (index == 0)
                    {
                        tpsUserControlScript.FncRobot(true, currentVehicle.transform.Find("MountPos/LeftPos"));
                    }
                    if (index == 1)
                    {
                        tpsUserControlScript.FncRobot(true, currentVehicle.transform.Find("MountPos/RightPos"));
                    }
                    if (index == 2)
                    {
                        tpsUserControlScript.FncRobot(true, currentVehicle.transform.Find("MountPos/FrontPos"));
                    }
                    if (index == 3)
                    {
                        tpsUserControlScript.FncRobot(true, currentVehicle.transform.Find("MountPos/BackPos"));
                    }
                }
            }
            
        }
    }

    /// <summary>
    /// The two component checks are independent, so a vehicle carrying both BikeControl and
    /// VehicleController would run both boarding paths. Requires currentVehicle to be set.
    /// </summary>
    public void FncGetVehicle()
    {
        if (currentVehicle.GetComponent<BikeControl>())
        {
            FncGetBike();
        }

        if (currentVehicle.GetComponent<VehicleController>())
        {
            FncGetCar();
        }
    }

    public void FncGetBike()
    {
        // The angle between the bike's up axis and world up, in degrees.
        float ang = Vector3.Angle(currentVehicle.transform.up, Vector3.up);

        // A bike tilted more than 10 degrees, for example one lying on its side at 90, is lifted
        // 0.25 units. Its rotation is rebuilt from only the y and w quaternion components, which
        // drops the x and z parts that carry the tilt.
        if (ang > 10f)
        {
            currentVehicle.transform.position = new Vector3(currentVehicle.transform.position.x, (currentVehicle.transform.position.y + 0.25f), currentVehicle.transform.position.z);
            currentVehicle.transform.rotation = new Quaternion(0, currentVehicle.transform.rotation.y, 0, currentVehicle.transform.rotation.w);
        }


        // The civilian rider is then sent off with the "LeaveBike" trigger, and its BikeAnimation
        // is disabled so it stops driving the rider's pose.
        bikeHandlerScript.FncActivateBikePlayerMount(true);
        GameObject _civBike = bikeHandlerScript.BikeCivilian;
        _civBike.GetComponent<Animator>().SetTrigger("LeaveBike");
        _civBike.GetComponent<BikeAnimation>().enabled = false;

        if (currentVehicle.GetComponent<VehicleScriptsHandler>())
        {
            currentVehicle.GetComponent<VehicleScriptsHandler>().FncChangeToPlayerVehicle();
        }
    }
    /// <summary>
    /// Order matters here. The vehicle is enabled and the player attached to it first, then the
    /// mission and driver handlers are told, and only then are the driving flag and on-screen
    /// controls switched.
    /// </summary>
    public void FncGetCar()
    {
        vehicleManager.EnableVehicle(currentVehicle.GetComponent<VehicleController>());
        playerHandlerScript.FncActivatePlayer(false, currentVehicle.transform);
        MissionManager.Instance.FncPlayerCar(currentVehicle);

        if (currentVehicle.GetComponent<VehicleDriverHandler>())
        {
            currentVehicle.GetComponent<VehicleDriverHandler>().FncPlayerDriving(true, false);
        }

        SceneManager.Instance.IsPlayerDriving = true;
        UiManager.Instance.FncChangeCharacterControls();

        if (currentVehicle.GetComponent<VehicleScriptsHandler>())
        {
            currentVehicle.GetComponent<VehicleScriptsHandler>().FncChangeToPlayerVehicle();
        }
    }

    /// <summary>
    /// Re-reads vehicleInRange and uses bikeHandlerScript from the boarding branch, so it must
    /// follow FncChangePlayerObject(false) for the same bike. It swaps the civilian rider for the
    /// player rider and points the camera at the bike's CenterOfMass.
    /// </summary>
    public void FncPlayerIsOnBike()
    {
        currentVehicle = vehicleInRange;
        playerHandlerScript.FncActivatePlayer(false, currentVehicle.GetComponent<BikeHandler>().BikePlayerMount.transform);
        currentVehicle.GetComponent<BikeControl>().enabled = true;

        GameObject _civBike = bikeHandlerScript.BikeCivilian;
        _civBike.SetActive(false);

        currentPlayerBike = bikeHandlerScript.BikePlayer;
        currentPlayerBike.SetActive(true);
        currentPlayerBike.transform.GetChild(0).gameObject.SetActive(true);
        SceneManager.Instance.DirectionalArrowScript.FncRidingBike(true);
        vehicleCameraControllerScript.FncTarget(currentVehicle.transform, currentPlayerBike.GetComponent<BikeAnimation>().CenterOfMass);
        SceneManager.Instance.IsPlayerDriving = true;
        UiManager.Instance.FncChangeCharacterControls();
    }

    /// <summary>
    /// Stops the bike and hands it back to BikeHandler with the "Vehicle" tag. It also hides the
    /// rider model and smoke, and returns the camera and controls to the walking player.
    /// </summary>
    public void FncGetOffBike(Transform bikeMountPos)
    {
        currentVehicle.GetComponent<Rigidbody>().velocity = Vector3.zero;
        currentVehicle.GetComponent<BikeControl>().enabled = false;        
        currentVehicle.GetComponent<BikeHandler>().enabled = true;        
        bikeHandlerScript.BikePlayer.transform.GetChild(0).gameObject.SetActive(false);
        currentVehicle.tag = "Vehicle";
        currentVehicle.transform.Find("Smoke").gameObject.SetActive(false);
        SceneManager.Instance.DirectionalArrowScript.FncRidingBike(false);
        vehicleCameraControllerScript.FncTarget(player.transform, player.transform);
        SceneManager.Instance.IsPlayerDriving = false;
        UiManager.Instance.FncChangeCharacterControls();
    }

    /// <summary>
    /// Places the re-activated player at the given mount transform.
    /// </summary>
    public void FncPlayerLeftBike(Transform bikeMountPos)
    {
        playerHandlerScript.FncActivatePlayer(true, null);
        player.transform.position = bikeMountPos.position;
        player.transform.rotation = bikeMountPos.rotation;
        // A dot product below 0.8 means the player's up axis is tilted more than about 37 degrees,
        // as on a fallen bike. The player is then reset to the identity rotation, which also drops
        // their heading.
        if (Vector3.Dot(player.transform.up, Vector3.up) < 0.8f)
        {
            player.transform.rotation = Quaternion.Euler(0, 0, 0);
        }            
    }

    /// <summary>
    /// Only the camera, driving flag and controls are switched here, and the player object is left
    /// as it is.
    /// </summary>
    public void FncPlayerBikeCrashed()
    {
        vehicleCameraControllerScript.FncTarget(player.transform, player.transform);
        SceneManager.Instance.IsPlayerDriving = false;
        UiManager.Instance.FncChangeCharacterControls();
    }
}
