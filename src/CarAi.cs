/*
 * Drives a physics car around a looping chain of waypoints taken from the children of Path, using
 * WheelCollider torque and steering. Each Update steers toward the current waypoint unless the
 * previous frame's raycast sensors saw an obstacle. It then applies drive or speed-limit braking,
 * sets the brake-light material, runs the sensors, which may brake and steer away, and checks
 * whether the car has been stuck long enough to teleport back. A car that barely moves is put into
 * a timed reverse, and BrakingSector takes over rear braking through IsInBrakeSector and the wheel
 * fields.
 */
using UnityEngine;

public class CarAi : MonoBehaviour
{

    public Transform Path;
    public Transform CentreOfMass;
    public WheelCollider WheelFl;
    public WheelCollider WheelFr;
    public WheelCollider WheelRl;
    public WheelCollider WheelRr;
    /// <summary>
    /// Speed in km/h, derived from the rear-left wheel's rpm and rounded in Move; BrakingSector
    /// reads it.
    /// </summary>
    public float CurSpeed;

    public float MaxSteerAngle = 15f;
    public float MaxTorque = 50;
    public float MaxSpeed = 150;
    public float MaxBrakeTorque = 100;
    public float DecelerationSpeed = 10;

    private Transform[] pathPoints;
    private int curPathPoint;
    public float DistFromTargetPoint = 10;
    public float FrontSensorsHeight;
    public float FrontSensorsLength = 5f;
    public float SideSensorsLength = 2;
    public float FrontSensorsStartPoint = 1;
    public float FrontSensorsSideDist = 1;
    public float FrontSensorsAngle = 30;
    /// <summary>
    /// Count of sensor rays that hit something other than "Ground" in the last Sensors call; a
    /// non-zero count suppresses path steering in the next Update.
    /// </summary>
    private int sensorFlag;
    private int firstDetectDirection;
    public float ObstacleAvoidSpeed = 10;
    public float WaitToReverse = 2;
    public float ReverseFor = 1.5f;
    public float RespawnWait = 5;

    public Renderer BrakingMesh;
    public Material IdleBrakingLight;
    public Material ActiveBrakingLight;

    public bool IsBraking;

    public bool IsInBrakeSector;

    public bool Reversing;
    /// <summary>
    /// Shared timer that counts stuck time toward WaitToReverse, then time spent reversing toward
    /// ReverseFor, and is reset at each switch.
    /// </summary>
    public float ReverseCounter;
    public float RespawnCounter;

    // Use this for initialization
    void Start()
    {
        GetPathPoints();
    }

    // Update is called once per frame
    void Update()
    {
        // sensorFlag still holds the previous frame's result, because Sensors runs later in this
        // method.
        if (sensorFlag == 0)
        {
            GetSteerAngle();
        }
        

        Move();

        BreakingEffect();

        Sensors();

        Respawn();
    }

    void GetPathPoints()
    {
        // Waypoints are the direct children of Path in hierarchy order, so Path needs at least one
        // child for GetSteerAngle and Respawn to index.
        pathPoints = new Transform[Path.childCount];
        for (int i = 0; i < pathPoints.Length; i++)
        {
            pathPoints[i] = Path.GetChild(i).GetComponent<Transform>();
        }
    }

    void GetSteerAngle()
    {

        // The target is lifted to the car's own height so the steer comes from the horizontal
        // offset, and x/magnitude lies in -1..1. For example, a waypoint at local (5, 0, 5) gives
        // 5/7.07 ≈ 0.71, which with MaxSteerAngle 15 is about 10.6 degrees to the right.
        Vector3 relVector = transform.InverseTransformPoint(new Vector3(pathPoints[curPathPoint].position.x, transform.position.y, pathPoints[curPathPoint].position.z));
        float steer = MaxSteerAngle * (relVector.x / relVector.magnitude);
        WheelFl.steerAngle = steer;
        WheelFr.steerAngle = steer;

        // Within DistFromTargetPoint the next child becomes the target, and the index wraps to 0
        // after the last one so the path loops.
        if (relVector.magnitude <= DistFromTargetPoint)
        {
            curPathPoint++;
            if (curPathPoint >= pathPoints.Length)
            {
                curPathPoint = 0;
            }
        }
    }

    

    void Move()
    {
        // Circumference times rpm gives metres per minute, and ×60/1000 turns that into km/h. For
        // example, radius 0.35 at 300 rpm gives 2.199 × 300 × 60 / 1000 ≈ 39.6, rounded to 40.
        CurSpeed = 2 * Mathf.PI * WheelRl.radius * WheelRl.rpm * 60 / 1000;
        CurSpeed = Mathf.Round(CurSpeed);

        // Inside a brake sector this method leaves every wheel torque as last set, so
        // BrakingSector's brake torque is not overwritten here.
        if (IsInBrakeSector == false)
        {
            // Under the limit the rear wheels drive, backwards while Reversing, and the brakes
            // release; above it drive stops and DecelerationSpeed is applied as brake torque.
            if (CurSpeed <= MaxSpeed)
            {
                if (Reversing == false)
                {
                    WheelRl.motorTorque = MaxTorque;
                    WheelRr.motorTorque = MaxTorque;
                }
                else
                {
                    WheelRl.motorTorque =  -MaxTorque;
                    WheelRr.motorTorque = -MaxTorque;
                }


                WheelRl.brakeTorque = 0;
                WheelRr.brakeTorque = 0;

            }
            else
            {
                WheelRl.motorTorque = 0;
                WheelRr.motorTorque = 0;

                WheelRl.brakeTorque = DecelerationSpeed;
                WheelRr.brakeTorque = DecelerationSpeed;
            }
            
        }

    }

    void BreakingEffect()
    {
        if (IsBraking)
        {
            BrakingMesh.material = ActiveBrakingLight;
        }
        else
        {
            BrakingMesh.material = IdleBrakingLight;
        }
    }

    void Sensors()
    {
        // Both values restart at zero each call. sensitivity sums a signed weight that AvoidSteer
        // turns into a steer angle: negative steers left, positive steers right.
        sensorFlag = 0;
        float sensitivity = 0;

        Vector3 sensorPos = transform.position;
        RaycastHit hit;

        Vector3 frontRightDir = Quaternion.AngleAxis(FrontSensorsAngle, transform.up) * transform.forward;
        Vector3 frontLeftDir = Quaternion.AngleAxis(-FrontSensorsAngle, transform.up) * transform.forward;


        //Front Right sensor
        sensorPos += transform.forward * FrontSensorsStartPoint;
        sensorPos += transform.up * FrontSensorsHeight;

        // This first ray starts at the centre of the front, before any sideways offset, and it
        // alone decides sensor braking; a miss or a "Ground" hit releases the rear brakes and
        // clears IsBraking.
        if (Physics.Raycast(sensorPos, transform.forward, out hit, FrontSensorsLength))
        {
            if (hit.transform.tag != "Ground")
            {
                sensorFlag++;

                WheelRl.brakeTorque = DecelerationSpeed;
                WheelRr.brakeTorque = DecelerationSpeed;
                IsBraking = true;

                Debug.DrawLine(sensorPos, hit.point, Color.red);
            }
            else
            {
                IsBraking = false;

                WheelRl.brakeTorque = 0;
                WheelRr.brakeTorque = 0;
            }

        }
        else
        {
            IsBraking = false;

            WheelRl.brakeTorque = 0;
            WheelRr.brakeTorque = 0;
        }

        // The angled ray is tried only when the straight one misses, and a straight hit weighs
        // twice as much as an angled one.
        sensorPos += transform.right * FrontSensorsSideDist;

        if (Physics.Raycast(sensorPos, transform.forward, out hit, FrontSensorsLength))
        {
            if (hit.transform.tag != "Ground")
            {
                sensorFlag++;
                sensitivity--;

                Debug.DrawLine(sensorPos, hit.point, Color.white);
            }
        }
        else if (Physics.Raycast(sensorPos, frontRightDir, out hit, FrontSensorsLength))
        {
            if (hit.transform.tag != "Ground")
            {
                sensorFlag++;
                sensitivity -= 0.5f;

                Debug.DrawLine(sensorPos, hit.point, Color.white);
            }
        }

        //Front left sensor
        sensorPos = transform.position;
        sensorPos += transform.forward * FrontSensorsStartPoint;
        sensorPos += transform.up * FrontSensorsHeight;
        sensorPos -= transform.right * FrontSensorsSideDist;

        if (Physics.Raycast(sensorPos, transform.forward, out hit, FrontSensorsLength))
        {
            if (hit.transform.tag != "Ground")
            {
                sensorFlag++;
                sensitivity++;
                Debug.DrawLine(sensorPos, hit.point, Color.white);
            }
        }
        else if (Physics.Raycast(sensorPos, frontLeftDir, out hit, FrontSensorsLength))
        {
            if (hit.transform.tag != "Ground")
            {
                sensorFlag++;
                sensitivity += 0.5f;
                Debug.DrawLine(sensorPos, hit.point, Color.white);
            }
        }

        //Right side sensor
        if (Physics.Raycast(transform.position, transform.right, out hit, SideSensorsLength))
        {
            if (hit.transform.tag != "Ground")
            {
                sensorFlag++;
                sensitivity -= 0.5f;
                Debug.DrawLine(transform.position, hit.point, Color.white);
            }
        }

        //Left side sensor
        if (Physics.Raycast(transform.position, -transform.right, out hit, SideSensorsLength))
        {
            if (hit.transform.tag != "Ground")
            {
                sensorFlag++;
                sensitivity += 0.5f;
                Debug.DrawLine(transform.position, hit.point, Color.white);
            }
        }

        // Example: a straight front-right hit (-1) plus a left side hit (+0.5) sum to -0.5, so
        // with ObstacleAvoidSpeed 10 the front wheels turn 5 degrees left.
        sensorPos = transform.position;
        //Front center sensor
        sensorPos += transform.forward * FrontSensorsStartPoint;
        sensorPos += transform.up * FrontSensorsHeight;

        if (Physics.Raycast(sensorPos, transform.forward, out hit, FrontSensorsLength))
        {
            if (hit.transform.tag != "Ground")
            {
                sensorFlag++;

                // When the other rays cancel out or saw nothing, the hit surface's normal picks
                // the side: a normal pointing to the car's left steers fully left, otherwise fully
                // right.
                if (sensitivity == 0)
                {
                    if (transform.InverseTransformDirection(hit.normal).x < 0)
                    {
                        sensitivity = -1f;
                    }
                    else
                    {
                        sensitivity = 1f;
                    }
                }
                Debug.DrawLine(sensorPos, hit.point, Color.white);
            }
        }


        // After WaitToReverse seconds below 2 m/s the car starts reversing; any faster frame
        // before then restarts the count.
        if (GetComponent<Rigidbody>().velocity.magnitude < 2 && !Reversing)
        {
            ReverseCounter += Time.deltaTime;
            if (ReverseCounter >= WaitToReverse)
            {
                ReverseCounter = 0;
                Reversing = true;
            }
        }
        else if (!Reversing)
        {
            ReverseCounter = 0;
        }

        if (Reversing)
        {
            // When backing up, the front wheels must turn the other way to swing the nose away
            // from an obstacle, so the weight is negated.
            sensitivity *= -1;
            ReverseCounter += Time.deltaTime;

            if (ReverseCounter >= ReverseFor)
            {
                ReverseCounter = 0;
                Reversing = false;
            }
        }

        // Only a ray hit overrides steering; with no hits the wheels keep the angle set by
        // GetSteerAngle.
        if (sensorFlag != 0)
        {
            AvoidSteer(sensitivity);
        }
    }

    void AvoidSteer(float sensitivity)
    {
        WheelFl.steerAngle = ObstacleAvoidSpeed * sensitivity;
        WheelFr.steerAngle = ObstacleAvoidSpeed * sensitivity;
    }

    /// <summary>
    /// Uses the same under-2 m/s test as the reverse logic, but while Reversing its counter neither
    /// grows nor resets, so stuck time before and after a reverse adds up toward RespawnWait.
    /// </summary>
    void Respawn()
    {
        if (GetComponent<Rigidbody>().velocity.magnitude < 2 && !Reversing)
        {
            RespawnCounter += Time.deltaTime;

            if (RespawnCounter >= RespawnWait)
            {
                // The car goes back to the waypoint before its current target, with index 0
                // wrapping to the last one; yaw and pitch are kept and only the roll angle is
                // zeroed.
                if (curPathPoint == 0)
                {
                    transform.position = pathPoints[pathPoints.Length - 1].position;
                }
                else
                {
                    transform.position = pathPoints[curPathPoint - 1].position;
                }
                RespawnCounter = 0;

                transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, 0);

            }
        }
        else if (!Reversing)
        {
            RespawnCounter = 0;
        }
    }
}
