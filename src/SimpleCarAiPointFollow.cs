/*
 * Drives an AI car along a chain of path points by moving its transform directly each physics
 * step. The car does not use wheel forces. FixedUpdate first raycasts ahead with DrawSensors,
 * which sets the braking flag and nudges the heading away from obstacles. It then spins the wheel
 * meshes and updates the brake lights. When a start point is set, it steers toward the current
 * target, advances the target once close enough, and translates forward at a speed that depends on
 * the braking and reversing state. BrakeReverseTimer runs last: it sounds the horn while braking
 * and, after a long enough stop, switches to a timed reverse. A spawner hands the car a start
 * point through FncEnable, and FncResetVehicle parks and deactivates it.
 */
using UnityEngine;

public class SimpleCarAiPointFollow : MonoBehaviour
{
    /// <summary>
    /// Only Moving lets FixedUpdate do anything; a Stationary vehicle is left where physics puts
    /// it.
    /// </summary>
    public enum VehicleTypes 
    {
        Moving, 
        Stationary
    };
    /// <summary>
    /// Chooses which local axis RotateWheels spins every wheel mesh around.
    /// </summary>
    public enum WheelRotateAxis
    {
        AxisX,
        AxisY,
        AxisZ
    }
    public VehicleTypes VehicleType;
    public Transform PathPoint;
    public Transform[] Wheels;
    public WheelCollider[] WheelColliders;
    /// <summary>
    /// Rate in speed units per second at which Move changes CurSpeed; with the 0.02 s default fixed
    /// step, 0.2 adds 0.004 per step, so 0 to the 0.4 maximum takes 100 steps, or 2 s.
    /// </summary>
    public float Acceleration = 0.2f;
    /// <summary>
    /// Distance moved per fixed step rather than per second, because Move translates by CurSpeed
    /// unscaled; 0.4 per 0.02 s step is 20 units per second.
    /// </summary>
    public float MaxSpeed = 0.4f;
    public float TurnSpeed = 5f;
    /// <summary>
    /// Horizontal radius around the current target within which PathPointsFollowing switches to the
    /// next point.
    /// </summary>
    public float DistFromTargetPoint = 3f;
    /// <summary>
    /// Within this horizontal distance of a target that starts a sharp turn, Move slows to 30
    /// percent of MaxSpeed.
    /// </summary>
    public float TargetDetectDist = 5f;
    public float VehicleHideDist = 150f;
    /// <summary>
    /// Degrees handed to AvoidSteer before it scales them by TurnSpeed and the time step.
    /// </summary>
    public float ObstacleAvoidSpeed = 10f;
    /// <summary>
    /// Seconds of continuous braking before BrakeReverseTimer switches to reversing.
    /// </summary>
    public float BrakeTimePeriod = 3f;
    /// <summary>
    /// Seconds spent reversing before both flags are cleared and normal driving resumes.
    /// </summary>
    public float ReverseTimePeriod = 3f;
    /// <summary>
    /// Minimum seconds between horn plays while braking.
    /// </summary>
    public float HornCoolTime = 3f;
    /// <summary>
    /// Index into the current target's linked points of the point to drive to after the current
    /// one.
    /// </summary>
    private int nextPathPoint = 1;
    public float WheelRotateSpeed = 10f;
    private float steerChangeRate = 1f;
    public float throttleChangeRate = 3f;
    /// <summary>
    /// Signed distance per fixed step along local forward: positive drives ahead, negative
    /// reverses, and braking holds it at 0.001 rather than 0.
    /// </summary>
    public float CurSpeed;
    public VehicleSensors SensorsData;
    public AudioClip HornSound;
    public Renderer BrakeLightsMesh;
    public Material BrakeOffLight;
    public Material BrakeOnLight;
    /// <summary>
    /// Recomputed by the sensor scan every step and cleared by BrakeReverseTimer when reversing
    /// begins.
    /// </summary>
    public bool IsBraking = false;
    public bool IsReversing = false;
    /// <summary>
    /// Set by the sensor scan when a front ray hits a Player-tagged object; this forces braking.
    /// </summary>
    public bool IsNearPlayer;
    /// <summary>
    /// Set from outside this class and cleared only by FncResetVehicle; while true FixedUpdate
    /// freezes the body and skips all driving.
    /// </summary>
    public bool IsPlayerNear;
    public EndPointDecision FinalPointDecision;

    GameObject player;
    Transform[] pathPoints;
    [SerializeField]
    Transform curTargetPoint;
    [SerializeField]
    Transform nextTargetPoint;


    Rigidbody rigidBody;
    AudioSource audioSource;
    WheelCollider wheelCollider;
    bool reverseLooping;
    /// <summary>
    /// Seconds spent braking, reset whenever the car is not braking or is accelerating.
    /// </summary>
    float brakeTimer;
    float reverseTimer;
    float distToGround;
    /// <summary>
    /// Time.time after which the horn may sound again.
    /// </summary>
    float tempHornTime;
    int curPathPoint;
    /// <summary>
    /// Inverted single-layer masks; the sensors combine them with AND, so the rays hit every layer
    /// except 13 and 2.
    /// </summary>
    int layerMask1, layerMask2;
    EVP.VehicleController m_vehicle;
    EVP.RigidbodyPause rigidbodyPauseScript;

    // ---------------------------------
    Vector3 transPosXZ;
    /// <summary>
    /// Horizontal projections and dot products written only by Move; GetSteerAngle and
    /// PathPointsFollowing declare locals with the same names instead.
    /// </summary>
    Vector3 targetPointPosXZ;
    Vector3 nextTargetPointPosXZ;    
    Vector3 dirToPathPoint;      
    Vector3 dirFromAtoB;
    float dotVehicleDir;
    float dotFromAtoB;
    // -------------------------------
    int sensorFlag;
    /// <summary>
    /// Per-scan results of the front sensors; the straight rays set these, while the angled
    /// fallback rays only count in sensorFlag.
    /// </summary>
    bool isMidSensor;
    bool isRightSensor;
    bool isLeftSensor;
    // ------------------
    float m_targetSteer;
    float m_nextSteerTime;
    public WheelRotateAxis WheelAxis;
    float m_targetThrottle, m_targetBrake;
    float m_nextThrottleTime;

    /// <summary>
    /// Caches components in Awake so they are ready before OnEnable and Start run.
    /// </summary>
    void Awake()
    {
        rigidBody = GetComponent<Rigidbody>();
        audioSource = GetComponent<AudioSource>();
        rigidbodyPauseScript = GetComponent<EVP.RigidbodyPause>();
    }

    /// <summary>
    /// Runs on every activation, so a vehicle reused after FncResetVehicle picks up its controller
    /// again; the pause script is fetched only if Awake did not find it.
    /// </summary>
    void OnEnable()
    {
        m_vehicle = GetComponent<EVP.VehicleController>();

        if (!rigidbodyPauseScript)
        {
            rigidbodyPauseScript = GetComponent<EVP.RigidbodyPause>();
        }
    }

    /// <summary>
    /// Runs once per object lifetime, so a route set here covers only a PathPoint assigned in the
    /// inspector; later routes come through FncEnable.
    /// </summary>
    void Start()
    {
        if (!rigidBody)
        {
            rigidBody = GetComponent<Rigidbody>();
        }

        // The TPSCharacter lookup runs only if a Player-tagged object exists at start.
        if (GameObject.FindGameObjectWithTag("Player"))
        {
            player = FindObjectOfType<TPSCharacter>().gameObject;
        }

        // Half the collider's height, the downward ray length that IsGrounded adds 0.1 to.
        distToGround = GetComponent<Collider>().bounds.extents.y;

        if (PathPoint)
        {
            GetPathPoints();
        }

        // Move reads isGrounded from this first child wheel collider, so a moving vehicle needs at
        // least one.
        wheelCollider = GetComponentInChildren<WheelCollider>();
        // 1 << 13 sets only bit 13; the complement keeps all other layers.
        layerMask1 = 1 << 13;
        layerMask1 = ~layerMask1;
        layerMask2 = 1 << 2;
        layerMask2 = ~layerMask2;
    }
    /// <summary>
    /// Step order matters: the sensor scan sets IsBraking before Move reads it, and
    /// BrakeReverseTimer runs after Move, so a brake-to-reverse switch takes effect on the next
    /// step.
    /// </summary>
    void FixedUpdate()
    {
        if (VehicleType == VehicleTypes.Moving && gameObject.activeInHierarchy)
        {
            if (!IsPlayerNear)
            {
                // Timers reset while their state is off, so they only measure continuous braking
                // or reversing.
                if (!IsBraking)
                {
                    brakeTimer = 0f;
                }
                if (!IsReversing)
                {
                    reverseTimer = 0f;
                }

                DrawSensors();
                RotateWheels();
                BrakingEffect();
                // Without a start point the car still scans and animates but neither steers nor
                // moves.
                if (PathPoint)
                {
                    GetSteerAngle();
                    PathPointsFollowing();
                    Move();
                }

                BrakeReverseTimer();
            }
            else
            {
                // Multiplying by zero stops all drift and spin each step while the player flag
                // holds.
                rigidBody.velocity *= 0f;
                rigidBody.angularVelocity *= 0f;
            }
        }
        
    }

    /// <summary>
    /// The start point itself becomes the first target, and the point after it is drawn at random
    /// from the start point's links; curPathPoint restarts at 0.
    /// </summary>
    void GetPathPoints()
    {
        if (PathPoint)
        {
            pathPoints = PathPoint.GetComponent<AiPathPoints>().LinkedPathPoints;
        }
        curPathPoint = 0;
        curTargetPoint = PathPoint;
        // Random.Range with integers excludes the upper bound, so the index is always valid for a
        // non-empty array.
        nextPathPoint = Random.Range(0, pathPoints.Length);
        nextTargetPoint = pathPoints[nextPathPoint].transform;
    }

    /// <summary>
    /// Turns the car gradually toward its target, or toward world forward when stopped; each call
    /// closes a Time.deltaTime times TurnSpeed fraction of the remaining angle.
    /// </summary>
    void GetSteerAngle()
    {
        // While the car moves (it moves by Translate, so its body's velocity stays zero)
        if (CurSpeed != 0)
        {
            Vector3 transPosXZ = new Vector3(transform.position.x, 0f, transform.position.z);
            Vector3 targetPointPosXZ = new Vector3(curTargetPoint.position.x, 0f, curTargetPoint.position.z);

            // Both positions are flattened to y = 0, so the look rotation has no pitch and the car
            // stays level.
            Quaternion targetRot = Quaternion.LookRotation(targetPointPosXZ - transPosXZ, Vector3.up);
            
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRot, Time.deltaTime * TurnSpeed);
        }
        else
        {
            // Euler(zero) is the identity rotation, so a stopped car slowly turns back to face
            // world +Z.
            Quaternion idleRotation = Quaternion.Euler(Vector3.zero);

            transform.rotation = Quaternion.Slerp(transform.rotation, idleRotation, Time.deltaTime * TurnSpeed);
        }

    }

    /// <summary>
    /// Arrival is tested on horizontal distance only, so a target's height never blocks the switch
    /// to the next point.
    /// </summary>
    void PathPointsFollowing()
    {
        Vector3 transPosXZ = new Vector3(transform.position.x, 0f, transform.position.z);
        Vector3 targetPointPosXZ = new Vector3(curTargetPoint.position.x, 0f, curTargetPoint.position.z);



        if (Vector3.Distance(transPosXZ, targetPointPosXZ) <= DistFromTargetPoint)
        {
            curPathPoint = nextPathPoint;
            curTargetPoint = nextTargetPoint;
            // The following point is picked at random from the new target's links, so routes
            // branch wherever a point links to more than one; the list must not be empty.
            nextPathPoint = Random.Range(0, curTargetPoint.GetComponent<AiPathPoints>().LinkedPathPoints.Length);
            nextTargetPoint = curTargetPoint.GetComponent<AiPathPoints>().LinkedPathPoints[nextPathPoint];
        }
    }

    /// <summary>
    /// Picks a target speed from the state flags and path geometry, eases CurSpeed toward it with
    /// MoveTowards, and translates the transform by it in local space.
    /// </summary>
    void Move()
    {
        // Halving any grounded velocity above 0.3 each step damps physics drift, since the car
        // moves by translation.
        if (wheelCollider.isGrounded)
        {
            if (rigidBody.velocity.magnitude > 0.3f)
            {
                rigidBody.velocity *= 0.5f;
            }
        }

        // If CurSpeed ever exceeds MaxSpeed, for example after MaxSpeed is lowered, the last
        // branch moves at half MaxSpeed and leaves CurSpeed unchanged.
        if (CurSpeed <= MaxSpeed)
        {
            if (!IsBraking && !IsReversing) //Accelerating
            {
                brakeTimer = 0f;
                reverseTimer = 0f;
                transPosXZ = new Vector3(transform.position.x, 0f, transform.position.z);
                targetPointPosXZ = new Vector3(curTargetPoint.position.x, 0f, curTargetPoint.position.z);
                nextTargetPointPosXZ = new Vector3(nextTargetPoint.position.x, 0f, nextTargetPoint.position.z);

                dirToPathPoint = (targetPointPosXZ - transPosXZ).normalized;
                
                // A dot above 0.95 means the car is within about 18 degrees of facing its target.
                dotVehicleDir = Vector3.Dot(dirToPathPoint, transform.forward);

                // dot betwwn CurPath point forward and dir from A to B
                dirFromAtoB = (nextTargetPointPosXZ - targetPointPosXZ).normalized;
                // Compares the leg from the current point to the next one with the current point's
                // forward; below 0.7, about 45 degrees, the route turns sharply there.
                dotFromAtoB = Vector3.Dot(dirFromAtoB, curTargetPoint.forward);
                // Adaptive spe. when vehicle dir is almost same as path point forward dir
                if (dotVehicleDir > 0.95f)
                {
                    // With MaxSpeed 0.4, a sharp turn within TargetDetectDist drops the goal to
                    // 0.12 per step, and any other aligned case aims for the full 0.4.
                    if(dotFromAtoB < 0.7f)
                    {
                        if (Vector3.Distance(transPosXZ, targetPointPosXZ) <= TargetDetectDist)
                        {
                            CurSpeed = Mathf.MoveTowards(CurSpeed, MaxSpeed * 0.3f, Acceleration * Time.deltaTime);
                        }
                        else
                        {
                            CurSpeed = Mathf.MoveTowards(CurSpeed, MaxSpeed, Acceleration * Time.deltaTime);
                        }
                    }
                    else
                    {
                        CurSpeed = Mathf.MoveTowards(CurSpeed, MaxSpeed, Acceleration * Time.deltaTime);
                    }
                    
                }
                else
                {
                    // A car not yet facing its target creeps at 30 percent of MaxSpeed while
                    // GetSteerAngle turns it.
                    CurSpeed = Mathf.MoveTowards(CurSpeed, MaxSpeed * 0.3f, Acceleration * Time.deltaTime);
                }                
                transform.Translate(Vector3.forward * CurSpeed);
            }
            else if (IsBraking && !IsReversing)// Braking
            {
                // Decelerates five times faster toward 0.001, a positive value, so the car creeps
                // and the wheels keep spinning forward while braking.
                CurSpeed = Mathf.MoveTowards(CurSpeed, 0.001f, Acceleration * 5f * Time.deltaTime);

                transform.Translate(Vector3.forward * CurSpeed);
            }
            else // Reverse
            {
                // Reverses toward 20 percent of MaxSpeed, which is -0.08 per step for a MaxSpeed
                // of 0.4.
                CurSpeed = Mathf.MoveTowards(CurSpeed, -MaxSpeed * 0.2f, Acceleration * Time.deltaTime);

                transform.Translate(Vector3.forward * CurSpeed);
            }
        }
        else
        {
            transform.Translate(Vector3.forward * MaxSpeed / 2);
        }
        

    }

    /// <summary>
    /// A stopped car also has its body velocity zeroed; the brake light material follows IsBraking
    /// when a mesh is assigned.
    /// </summary>
    void BrakingEffect()
    {
        if (CurSpeed == 0)
        {
            rigidBody.velocity = Vector3.zero;
        }

        if (BrakeLightsMesh)
        {
            if (IsBraking)
            {
                BrakeLightsMesh.material = BrakeOnLight;
            }
            else
            {
                BrakeLightsMesh.material = BrakeOffLight;
            }
        }
    }

    /// <summary>
    /// Casts a middle ray and two side rays forward from a point offset by FrontSensorsStartPoint
    /// and FrontSensorsHeight. It brakes only if all three straight rays are blocked or the player
    /// is seen, and otherwise steers away from whichever side hit.
    /// </summary>
    void DrawSensors()
    {
        sensorFlag = 0;
        // IsNearPlayer and the three front flags are rebuilt from scratch every scan.
        IsNearPlayer = false;
        isMidSensor = isRightSensor = isLeftSensor = false;

        float sensitivity = 0f;
        Vector3 sensStartPos = transform.position;

        RaycastHit hit;

        Vector3 rightAngleSensor = Quaternion.AngleAxis(SensorsData.FrontSensorsAngle, transform.up) * transform.forward;
        Vector3 leftAngleSensor = Quaternion.AngleAxis(-SensorsData.FrontSensorsAngle, transform.up) * transform.forward;

        // Mid Sensor
        sensStartPos += transform.forward * SensorsData.FrontSensorsStartPoint;
        sensStartPos += transform.up * SensorsData.FrontSensorsHeight;
        // The middle ray is one unit longer than the side rays, and unlike them it counts Player
        // hits as blocking.
        if (Physics.Raycast(sensStartPos, transform.forward, out hit, SensorsData.FrontSensorsLength + 1f, layerMask1 & layerMask2))
        {
            if (hit.transform.tag != "Ground" && hit.transform.tag != "VehicleSpawner")
            {
                isMidSensor = true;
                Debug.DrawLine(sensStartPos, hit.point, Color.red);
            }
            if (hit.transform.tag == "Player")
            {
                IsNearPlayer = true;
            }
        }
        else
        {
            isMidSensor = false;
        }

        // Right Sensor
        sensStartPos += transform.right * SensorsData.FrontSensorsSideDist;
        // The right ray starts from the middle ray's raised start point moved sideways by
        // FrontSensorsSideDist.
        if (Physics.Raycast(sensStartPos, transform.forward, out hit, SensorsData.FrontSensorsLength, layerMask1 & layerMask2))
        {
            
            // IsBraking here is the previous step's value, so while braking sensitivity stays 0
            // and AvoidSteer turns by nothing.
            if (hit.transform.tag != "Ground" && hit.transform.tag != "VehicleSpawner" && hit.transform.tag != "Player")
            {
                sensorFlag++;
                isRightSensor = true;
                Debug.DrawLine(sensStartPos, hit.point, Color.white);
                if (!IsBraking)
                {
                    sensitivity = -ObstacleAvoidSpeed;
                }
                
            }
            if (hit.transform.tag == "Player")
            {
                IsNearPlayer = true;
            }
        }

        else if (Physics.Raycast(sensStartPos, rightAngleSensor, out hit, SensorsData.FrontSensorsLength, layerMask1 & layerMask2))
        {
            // The angled ray is tried only when the straight one misses; it steers but cannot set
            // isRightSensor, so it never causes braking.
            if (hit.transform.tag != "Ground" && hit.transform.tag != "VehicleSpawner" && hit.transform.tag != "Player")
            {
                sensorFlag++;
                Debug.DrawLine(sensStartPos, hit.point, Color.white);
                if (!IsBraking)
                {
                    sensitivity = -ObstacleAvoidSpeed;
                }
                
            }
        }
        else
        {
            isRightSensor = false;
        }

        // Left sensor
        sensStartPos = transform.position;
        // The left ray start is rebuilt from the position, because the right offset was added to
        // the shared start point.
        sensStartPos += (transform.forward * SensorsData.FrontSensorsStartPoint);
        sensStartPos += transform.up * SensorsData.FrontSensorsHeight;
        sensStartPos += -transform.right * SensorsData.FrontSensorsSideDist;

        if (Physics.Raycast(sensStartPos, transform.forward, out hit, SensorsData.FrontSensorsLength, layerMask1 & layerMask2))
        {
            if (hit.transform.tag != "Ground" && hit.transform.tag != "VehicleSpawner" && hit.transform.tag != "Player")
            {
                sensorFlag++;
                isLeftSensor = true;
                Debug.DrawLine(sensStartPos, hit.point, Color.white);
                if (!IsBraking)
                {
                    // The left result is assigned after the right, so when both sides hit, the car
                    // turns right by ObstacleAvoidSpeed.
                    sensitivity = ObstacleAvoidSpeed;
                }
                
            }
            if (hit.transform.tag == "Player")
            {
                IsNearPlayer = true;
            }
        }
        else if (Physics.Raycast(sensStartPos, leftAngleSensor, out hit, SensorsData.FrontSensorsLength, layerMask1 & layerMask2))
        {            
            if (hit.transform.tag != "Ground" && hit.transform.tag != "VehicleSpawner" && hit.transform.tag != "Player")
            {
                sensorFlag++;
                Debug.DrawLine(sensStartPos, hit.point, Color.white);
                if (!IsBraking)
                {
                    sensitivity = ObstacleAvoidSpeed;
                }                
            }
        }
        else
        {
            isLeftSensor = false;
        }

        // Seeing the player brakes regardless of the other rays; otherwise all three straight rays
        // must be blocked.
        if (!IsNearPlayer)
        {
            if (isMidSensor && isRightSensor && isLeftSensor)            
            {
                IsBraking = true; 
            }
            else
            {
                IsBraking = false;
            }
        }
        else
        {
            IsBraking = true;
        }

        // sensorFlag is non-zero only if some side ray, straight or angled, hit a counted object.
        if (sensorFlag != 0)
        {
            AvoidSteer(sensitivity);
        }
    }

    /// <summary>
    /// A two-ray variant with no middle ray and no layer mask that brakes when both sides are
    /// blocked or the player is seen. Its right ray starts from the position with no forward or
    /// height offset, unlike the left one.
    /// </summary>
    void DrawSensorsNew()
    {
        sensorFlag = 0;
        IsNearPlayer = false;
        isRightSensor = isLeftSensor = false;

        float sensitivity = 0f;
        Vector3 sensStartPos = transform.position;

        
        // RIGHT SENSOR
        sensStartPos += transform.right * SensorsData.FrontSensorsSideDist;

        if (Physics.Raycast(sensStartPos, transform.forward, out RaycastHit hit1, SensorsData.FrontSensorsLength))
        {
            if (hit1.transform.tag != "Ground" && hit1.transform.tag != "VehicleSpawner" && hit1.transform.tag != "Player")
            {
                sensorFlag++;
                isRightSensor = true;
                Debug.DrawLine(sensStartPos, hit1.point, Color.white);
                if (!IsBraking)
                {
                    sensitivity = -ObstacleAvoidSpeed;
                }
            }
            if (hit1.transform.tag == "Player")
            {
                IsNearPlayer = true;
            }
        }
        else
        {
            isRightSensor = false;
        }

        // Left sensor
        sensStartPos = transform.position;
        sensStartPos += (transform.forward * SensorsData.FrontSensorsStartPoint);
        sensStartPos += transform.up * SensorsData.FrontSensorsHeight;
        sensStartPos += -transform.right * SensorsData.FrontSensorsSideDist;

        if (Physics.Raycast(sensStartPos, transform.forward, out RaycastHit hit2, SensorsData.FrontSensorsLength))
        {
            if (hit2.transform.tag != "Ground" && hit2.transform.tag != "VehicleSpawner" && hit2.transform.tag != "Player")
            {
                sensorFlag++;
                isLeftSensor = true;
                Debug.DrawLine(sensStartPos, hit2.point, Color.white);
                if (!IsBraking)
                {
                    sensitivity = ObstacleAvoidSpeed;
                }                
            }
            if (hit2.transform.tag == "Player")
            {
                IsNearPlayer = true;
            }
        }        
        else
        {
            isLeftSensor = false;
        }

        if (!IsNearPlayer)
        {
            if(isRightSensor && isLeftSensor)
            {
                IsBraking = true;

                // This variant plays the horn on every call that brakes, with no cooldown of its
                // own, unless the pause script reports a pause.
                if (!rigidbodyPauseScript.pause)
                {
                    audioSource.PlayOneShot(HornSound);
                }
            }
            else
            {
                IsBraking = false;
            }
        }
        else //Player Near
        {
            IsBraking = true;

            if (!rigidbodyPauseScript.pause)
            {
                audioSource.PlayOneShot(HornSound);
            }
        }

        if(sensorFlag != 0)
        {
            AvoidSteer(sensitivity);
        }
            
    }

    /// <summary>
    /// Lerp from zero equals sensitivity times TurnSpeed times Time.deltaTime, clamped to
    /// sensitivity; with 10, 5 and 0.02 that gives 1 degree per step. Negative values turn the car
    /// left about its up axis.
    /// </summary>
    void AvoidSteer(float sensitivity)
    {
        float steerValue = Mathf.Lerp(0, sensitivity, TurnSpeed * Time.deltaTime);
        transform.Rotate(Vector3.up, steerValue);
    }

    /// <summary>
    /// A weighted variant: straight side hits add plus or minus 1, angled and sideways rays add
    /// plus or minus 0.5, and spawners are recognised by component instead of tag. IsBraking
    /// follows the first middle ray alone.
    /// </summary>
    void SensorsB()
    {
        sensorFlag = 0;
        float sensitivity = 0f;
        Vector3 sensStartPos = transform.position;

        RaycastHit hit;

        Vector3 rightAngleSensor = Quaternion.AngleAxis(SensorsData.FrontSensorsAngle, transform.up) * transform.forward;
        Vector3 leftAngleSensor = Quaternion.AngleAxis(-SensorsData.FrontSensorsAngle, transform.up) * transform.forward;

        // Mid Sensor
        sensStartPos += transform.forward * SensorsData.FrontSensorsStartPoint;
        sensStartPos += transform.up * SensorsData.FrontSensorsHeight;
        if (Physics.Raycast(sensStartPos, transform.forward, out hit, SensorsData.FrontSensorsLength))
        {
            if (hit.transform.tag != "Ground" && !hit.transform.GetComponent<VehicleSpawner>())
            {
                sensorFlag++;
                IsBraking = true;
                Debug.DrawLine(sensStartPos, hit.point, Color.red);
            }   
            else
            {
                IsBraking = false;
            }
        }
        else
        {
            IsBraking = false;
        }

        // Right Sensor
        sensStartPos += transform.right * SensorsData.FrontSensorsSideDist;
        if (Physics.Raycast(sensStartPos, transform.forward, out hit, SensorsData.FrontSensorsLength))
        {
            if (hit.transform.tag != "Ground" && !hit.transform.GetComponent<VehicleSpawner>())
            {
                sensorFlag++;
                sensitivity -= 1f;
                Debug.DrawLine(sensStartPos, hit.point, Color.white);
            }
        }
            
        else if (Physics.Raycast(sensStartPos, rightAngleSensor, out hit, SensorsData.FrontSensorsLength))
        {
            if (hit.transform.tag != "Ground" && !hit.transform.GetComponent<VehicleSpawner>())
            {
                sensorFlag++;
                sensitivity -= 0.5f;
                Debug.DrawLine(sensStartPos, hit.point, Color.white);
            }
        }

        // Left sensor
        sensStartPos = transform.position;
        sensStartPos += (transform.forward * SensorsData.FrontSensorsStartPoint);
        sensStartPos += transform.up * SensorsData.FrontSensorsHeight;
        sensStartPos += -transform.right * SensorsData.FrontSensorsSideDist;

        if (Physics.Raycast(sensStartPos, transform.forward, out hit, SensorsData.FrontSensorsLength))
        {
            if(hit.transform.tag != "Ground" && !hit.transform.GetComponent<VehicleSpawner>())
            {
                sensorFlag++;
                sensitivity += 1f;
                Debug.DrawLine(sensStartPos, hit.point, Color.white);
            }
            
        }

        else if (Physics.Raycast(sensStartPos, leftAngleSensor, out hit, SensorsData.FrontSensorsLength))
        {
            if(hit.transform.tag != "Ground" && !hit.transform.GetComponent<VehicleSpawner>())
            {
                sensorFlag++;
                sensitivity += 0.5f;
                Debug.DrawLine(sensStartPos, hit.point, Color.white);
            }            
        }


        // Sideways rays from the car's centre use SideSensorsLength; an obstacle on the right
        // pushes the value left.
        if (Physics.Raycast(transform.position, transform.right, out hit, SensorsData.SideSensorsLength))
        {            
            if (hit.transform.tag != "Ground" && !hit.transform.GetComponent<VehicleSpawner>())
            {
                sensorFlag++;
                sensitivity -= 0.5f;
                Debug.DrawLine(transform.position, hit.point, Color.white);
            }
        }
        if (Physics.Raycast(transform.position, -transform.right, out hit, SensorsData.SideSensorsLength))
        {            
            if (hit.transform.tag != "Ground" && !hit.transform.GetComponent<VehicleSpawner>())
            {
                sensorFlag++;
                sensitivity += 0.5f;
                Debug.DrawLine(transform.position, hit.point, Color.white);
            }
        }

        sensStartPos = transform.position;
        sensStartPos += (transform.forward * SensorsData.FrontSensorsStartPoint);
        sensStartPos += transform.up * SensorsData.FrontSensorsHeight;
        if (Physics.Raycast(sensStartPos, transform.forward, out hit, SensorsData.FrontSensorsLength))
        {
            if (hit.transform.tag != "Ground" && !hit.transform.GetComponent<VehicleSpawner>())
            {
                sensorFlag++;
                // When the side rays balance or miss, the direction comes from the sign of the hit
                // surface normal's world x.
                if (sensitivity == 0)
                {
                    if (hit.normal.x < 0)
                    {
                        sensitivity = -1f;

                    }
                    else
                    {
                        sensitivity = 1f;
                    }
                }
                Debug.DrawLine(sensStartPos, hit.point, Color.white);
            }
            
        }

    }


    /// <summary>
    /// Runs after Move each step; it keeps the horn cooldown and the brake-then-reverse sequence,
    /// with defaults of 3 s braking followed by 3 s reversing.
    /// </summary>
    void BrakeReverseTimer()
    {
        if (IsBraking)
        {
            // The cooldown restarts even when no horn plays, so without a pause script the horn
            // stays silent.
            if (tempHornTime < Time.time)
            {
                if (rigidbodyPauseScript)
                {
                    if (!rigidbodyPauseScript.pause)
                    {
                        audioSource.PlayOneShot(HornSound);
                    }
                }
                tempHornTime = HornCoolTime + Time.time;
            }
            
        }
        // FixedUpdate calls this only while IsPlayerNear is false, so here the check reduces to
        // IsBraking.
        if (IsBraking && !IsPlayerNear)
        {
            brakeTimer += Time.deltaTime;
            if (brakeTimer >= BrakeTimePeriod)
            {
                brakeTimer = 0;
                IsBraking = false;
                IsReversing = true;
            }


        }
        // During reverse the sensors may set IsBraking again; Move still reverses because its
        // braking branch requires IsReversing to be false.
        if (IsReversing)
        {

            reverseTimer += Time.deltaTime;

            if (reverseTimer >= ReverseTimePeriod)
            {
                reverseTimer = 0;
                IsBraking = false;
                IsReversing = false;
            }
        }
    }


    /// <summary>
    /// Spins every wheel mesh by a fixed WheelRotateSpeed degrees per step, using only the sign of
    /// CurSpeed, not its size.
    /// </summary>
    void RotateWheels()
    {
        switch (WheelAxis)
        {
            case WheelRotateAxis.AxisX:
                for (int i = 0; i < Wheels.Length; i++)
                {
                    if (CurSpeed > 0)
                    {
                        Wheels[i].transform.Rotate(Vector3.right * WheelRotateSpeed);
                    }
                    else if (CurSpeed < 0)
                    {
                        Wheels[i].transform.Rotate(Vector3.right * -WheelRotateSpeed);
                    }
                    else
                    {
                        // A zero rotation leaves the wheel as it is.
                        Wheels[i].transform.Rotate(Vector3.right * 0);
                    }
                }
                break;
            case WheelRotateAxis.AxisY:
                for (int i = 0; i < Wheels.Length; i++)
                {
                    if (CurSpeed > 0)
                    {
                        Wheels[i].transform.Rotate(Vector3.up * WheelRotateSpeed);
                    }
                    else if (CurSpeed < 0)
                    {
                        Wheels[i].transform.Rotate(Vector3.up * -WheelRotateSpeed);
                    }
                    else
                    {
                        Wheels[i].transform.Rotate(Vector3.up * 0);
                    }
                }
                break;
            case WheelRotateAxis.AxisZ:
                for (int i = 0; i < Wheels.Length; i++)
                {
                    if (CurSpeed > 0)
                    {
                        Wheels[i].transform.Rotate(Vector3.forward * WheelRotateSpeed);
                    }
                    else if (CurSpeed < 0)
                    {
                        Wheels[i].transform.Rotate(Vector3.forward * -WheelRotateSpeed);
                    }
                    else
                    {
                        Wheels[i].transform.Rotate(Vector3.forward * 0);
                    }
                }
                break;
        }
                
    }

    /// <summary>
    /// Sets each wheel collider's motor torque to plus or minus WheelRotateSpeed from the sign of
    /// CurSpeed, or to zero when stopped.
    /// </summary>
    void RotateWheelColliders()
    {
        if (WheelColliders.Length > 0)
        {
            for (int i = 0; i < WheelColliders.Length; i++)
            {
                if(CurSpeed > 0)
                {
                    WheelColliders[i].motorTorque = WheelRotateSpeed;
                }
                else if(CurSpeed < 0)
                {
                    WheelColliders[i].motorTorque = -WheelRotateSpeed;
                }
                else
                {
                    WheelColliders[i].motorTorque = 0;
                }
            }
        }
    }

    /// <summary>
    /// Casts a ray downward from the centre just past the collider's half height, so it reports
    /// ground only within 0.1 below the bottom.
    /// </summary>
    bool IsGrounded()
    {
        return Physics.Raycast(transform.position, -Vector3.up, distToGround + 0.1f);
    }

    /// <summary>
    /// Returns the car to its spawner's pool: it frees the spawner, clears the route and all flags,
    /// releases any driver, then parks the car far away and deactivates it. The start point must
    /// carry a VehicleSpawner.
    /// </summary>
    public void FncResetVehicle()
    {
        if (PathPoint)
        {
            PathPoint.GetComponent<VehicleSpawner>().IsVehicleSpawned = false;
        }
        

        PathPoint = null;
        curTargetPoint = null;
        nextTargetPoint = null;
        IsBraking = false;
        IsNearPlayer = false;
        IsPlayerNear = false;
        IsReversing = false;

        // The handler is asked with false and true before the object is deactivated.
        if(GetComponent<VehicleDriverHandler>() != null)
        {
            GetComponent<VehicleDriverHandler>().FncPlayerDriving(false, true);
        }

        transform.position = new Vector3(1000, 1000, 1000);
        transform.rotation = Quaternion.identity;
        // An inactive object gets no FixedUpdate, and a null PathPoint also stops driving until
        // FncEnable supplies a new start.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Sets the start point and rebuilds the route from it; the point must have an AiPathPoints
    /// component with a non-empty link list.
    /// </summary>
    public void FncEnable(Transform tranfm)
    {
        PathPoint = tranfm;
        GetPathPoints();
    }

    /// <summary>
    /// Switching to Stationary makes FixedUpdate skip all work, including sensors and timers.
    /// </summary>
    public void FncCanVehicleMove(bool isVehicleTypeMoving)
    {
        if (isVehicleTypeMoving)
        {
            VehicleType = VehicleTypes.Moving;
        }
        else
        {
            VehicleType = VehicleTypes.Stationary;
        }
    }

}
