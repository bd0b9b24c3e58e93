/*
 * Moves a car by turning its transform toward a target point and translating it forward. On
 * reaching each point it picks the next target at random from that point's AiPathPoints links.
 * Move compares the current target with a look-ahead point to slow down for sharp turns. Trigger
 * contacts set IsBraking, and BrakeReverseTimer turns a long brake into a timed reverse before
 * normal driving resumes. Visual wheels spin a fixed angle per frame, and WheelControl passes
 * steer and throttle inputs to an EVP.VehicleController on the same object while a non-ground
 * collider is inside the trigger.
 */
using UnityEngine;

public class CarAiPoint : MonoBehaviour
{

    /// <summary>
    /// Starting point whose LinkedPathPoints supply the first target.
    /// </summary>
    public Transform PathPoint;
    public Transform[] Wheels;
    public WheelCollider[] WheelColliders;
    public float CurSpeed;
    public float Acceleration = 0.2f;
    /// <summary>
    /// Upper bound of CurSpeed in metres per 1/60 s; the default 0.4 equals 24 m/s.
    /// </summary>
    public float MaxSpeed = 0.4f;
    public float TurnSpeed = 5;
    public float DistFromTargetPoint = 3f;
    /// <summary>
    /// Scales DistFromTargetPoint into the range where a car nearing a sharp turn slows; the
    /// defaults give 3 × 5 = 15 m.
    /// </summary>
    public float DistMult = 5;
    public float FrontSensorLength = 5f;
    public float FrontSensorStartPoint = 1;
    public float FrontSensorHeight = 0.5f;
    public float BrakeTimePeriod = 3;
    public float ReverseTimePeriod = 3;
    public Renderer BrakeLightsMesh;
    public Material BrakeOnLight;
    public Material BrakeOffLight;
    public bool IsBraking;
    public bool IsReversing;
    public EndPointDecision FinalPointDecision;

    /// <summary>
    /// Candidate set the current target was drawn from; curPathPoint indexes it, while
    /// nextPathPoint indexes the target's own links.
    /// </summary>
    Transform[] pathPoints;
    Transform targetPoint;
    Transform nextTargetPoint;
    private int nextPathPoint = 1;


    private bool reverseLooping;
    
    float brakeTimer;
    float reverseTimer;

    int curPathPoint;

    public WheelRotateAxis WheelAxis;

    public float WheelRotateSpeed = 10;

    EVP.VehicleController m_vehicle;

    /// <summary>
    /// Per-second rates at which WheelControl moves the steer and throttle inputs toward their
    /// targets; at 1, a full steer from 0 takes one second.
    /// </summary>
    private float steerChangeRate = 1f;
    public float throttleChangeRate = 3f;

    float m_targetSteer;
    float m_nextSteerTime;
    float m_targetThrottle;
    float m_targetBrake;
    float m_nextThrottleTime;

    void OnEnable()
    {
        m_vehicle = GetComponent<EVP.VehicleController>();
    }

    void Start()
    {
        GetPathPoints();
    }


    // Update is called once per frame
    void Update()
    {
        RotateWheels();
        BrakingEffect();
        GetSteerAngle();
        PathPointsFollowing();

        Move();

        BrakeReverseTimer();
    }

    void GetPathPoints()
    {
        pathPoints = PathPoint.GetComponent<AiPathPoints>().LinkedPathPoints;

        // Integer Random.Range excludes its upper bound, so indices stay inside the array; every
        // point reached needs at least one link.
        curPathPoint = Random.Range(0, pathPoints.Length);
        targetPoint = pathPoints[curPathPoint].transform;

        nextPathPoint = Random.Range(0, targetPoint.GetComponent<AiPathPoints>().LinkedPathPoints.Length);
        nextTargetPoint = targetPoint.GetComponent<AiPathPoints>().LinkedPathPoints[nextPathPoint];

    }

    void GetSteerAngle()
    {
        Vector3 flatPos = new Vector3(transform.position.x, 0, transform.position.z);
        Vector3 PathPos = new Vector3(targetPoint.position.x, 0, targetPoint.position.z);
        // Heights are flattened so the car only yaws, and each frame Slerp covers a TurnSpeed ×
        // deltaTime fraction of the remaining angle, so the turn eases out as the car lines up.
        var _lookRotation = Quaternion.LookRotation((PathPos - flatPos), Vector3.up);

        transform.rotation = Quaternion.Slerp(transform.rotation, _lookRotation, Time.deltaTime * TurnSpeed);
    }


    void PathPointsFollowing()
    {
        Vector3 flatPos = new Vector3(transform.position.x, 0, transform.position.z);
        Vector3 PathPos = new Vector3(targetPoint.position.x, 0, targetPoint.position.z);

        // Arrival is judged in the horizontal plane only, so a target above or below the car still
        // counts once it is within DistFromTargetPoint.
        if (Vector3.Distance(flatPos, PathPos) <= DistFromTargetPoint)
        {
            // The reached point's links become the new candidate set, and a fresh target and
            // look-ahead are drawn from them.
            pathPoints = targetPoint.GetComponent<AiPathPoints>().LinkedPathPoints;

            curPathPoint = Random.Range(0, pathPoints.Length);
            targetPoint = pathPoints[curPathPoint].transform;

            nextPathPoint = Random.Range(0, targetPoint.GetComponent<AiPathPoints>().LinkedPathPoints.Length);
            nextTargetPoint = targetPoint.GetComponent<AiPathPoints>().LinkedPathPoints[nextPathPoint];
        }
    }

    void Move()
    {
        // CurSpeed is metres moved per frame at 60 frames a second; Translate scales it by
        // deltaTime so the actual speed is the same at any frame rate.
        if (CurSpeed <= MaxSpeed)
        {
            // brakeTimer and reverseTimer are cleared only here, while driving normally, so
            // BrakeReverseTimer measures uninterrupted braking.
            if (IsBraking == false && IsReversing == false)
            {
                brakeTimer = 0;
                reverseTimer = 0;
                Vector3 flatPos = new Vector3(transform.position.x, 0, transform.position.z);
                Vector3 currentPathPos = new Vector3(targetPoint.position.x, 0, targetPoint.position.z);
                Vector3 nextPathPos = new Vector3(nextTargetPoint.position.x, 0, nextTargetPoint.position.z);

                Vector3 dir1 = (currentPathPos - flatPos).normalized;
                // val1 is the cosine of the angle between the heading and the target; above 0.95
                // means within about 18 degrees.
                float val1 = Vector3.Dot(dir1, transform.forward);

                Vector3 dir2 = (nextPathPos - currentPathPos).normalized;
                // val2 compares the leg after the target with the target point's own forward axis;
                // below 0.7, about 46 degrees, counts as a sharp turn.
                float val2 = Vector3.Dot(dir2, targetPoint.forward);

                if (val1 > 0.95f)
                {
                    if (val2 < 0.7f)
                    {
                        if (Vector3.Distance(flatPos, currentPathPos) <= DistFromTargetPoint * DistMult)
                        {
                            // With the defaults, near a sharp turn the speed heads for 0.3 × 0.4 =
                            // 0.12 (7.2 m/s) at 0.2 per second, so slowing from 0.4 takes 1.4 s.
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
                    // A car not yet facing its target also slows to 30 % of MaxSpeed while
                    // GetSteerAngle turns it.
                    CurSpeed = Mathf.MoveTowards(CurSpeed, MaxSpeed * 0.3f, Acceleration * Time.deltaTime);
                }

                transform.Translate(Vector3.forward * CurSpeed * Time.deltaTime * 60);
            }

            else if (IsBraking == true && IsReversing == false)
            {
                // Braking moves toward zero five times faster than acceleration, 1.0 per second
                // with the defaults, so 0.4 reaches 0 in 0.4 s.
                CurSpeed = Mathf.MoveTowards(CurSpeed, 0, Acceleration * 5 * Time.deltaTime);
                transform.Translate(Vector3.forward * CurSpeed * Time.deltaTime * 60);
            }
            else
            {
                // Runs whenever IsReversing is set, even if a trigger has also set IsBraking; with
                // the defaults it heads for -0.08, which is 4.8 m/s backwards.
                CurSpeed = Mathf.MoveTowards(CurSpeed, -MaxSpeed * 0.2f, Acceleration * Time.deltaTime);
                transform.Translate(Vector3.forward * CurSpeed * Time.deltaTime * 60);
            }
        }
        else
        {
            // A speed above MaxSpeed is never reduced here; the car keeps moving at half MaxSpeed
            // per 1/60 s.
            transform.Translate(Vector3.forward * MaxSpeed / 2 * Time.deltaTime * 60);
        }
    }

    void BrakingEffect()
    {
        // Once CurSpeed is exactly zero, any Rigidbody velocity is cleared so the body stays where
        // Translate left it; the null check lets BrakeLightsMesh stay unassigned.
        if (CurSpeed == 0)
        {
            transform.GetComponent<Rigidbody>().velocity = Vector3.zero;
        }
        if(BrakeLightsMesh != null)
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

    void Sensors()
    {
        Vector3 sensorPos = transform.position;
        sensorPos += transform.forward * FrontSensorStartPoint;
        sensorPos += transform.up * FrontSensorHeight;

        RaycastHit hit;
        // Any hit other than "Ground" within FrontSensorLength sets IsBraking; a miss or a ground
        // hit clears it.
        if (Physics.Raycast(sensorPos, transform.forward, out hit, FrontSensorLength))
        {
            if (hit.transform.tag != "Ground")
            {
                IsBraking = true;
                Debug.DrawLine(sensorPos, hit.point, Color.red);
            }
            else
            {
                IsBraking = false;
                Debug.DrawLine(sensorPos, hit.point, Color.blue);
            }
        }
        else
        {
            IsBraking = false;
        }

    }

    void BrakeReverseTimer()
    {
        if (IsBraking)
        {
            brakeTimer += Time.deltaTime;

            // With the defaults, 3 s of continuous braking switches the car to reversing, and the
            // second check then counts 3 s of reverse before clearing both flags. Both checks run
            // in the same call, so reverse timing starts in the frame of the switch.
            if (brakeTimer >= BrakeTimePeriod)
            {
                brakeTimer = 0;
                IsBraking = false;
                IsReversing = true;
            }
        }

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

    void RotateWheels()
    {
        // Each wheel mesh turns a fixed WheelRotateSpeed degrees per frame about the chosen local
        // axis, signed by CurSpeed; at zero speed it does not turn.
        switch (WheelAxis)
        {
            case WheelRotateAxis.AxisX:
                {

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
                            Wheels[i].transform.Rotate(Vector3.right * 0);
                        }
                    }
                    break;

                    
                }
            case WheelRotateAxis.AxisY:
                {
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
                }
            case WheelRotateAxis.AxisZ:
                {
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
    }

    void RotateWheelColliders()
    {
        // Applies WheelRotateSpeed as motor torque signed by CurSpeed, or zero torque when
        // stopped.
        if (WheelColliders.Length > 0)
        {
            for (int i = 0; i < WheelColliders.Length; i++)
            {
                if (CurSpeed > 0)
                {
                    WheelColliders[i].motorTorque = WheelRotateSpeed;
                }
                else if (CurSpeed < 0)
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

    void WheelControl(Vector3 relPointPos)
    {
        // An object on the left (negative local x) sets steer +1 and one on the right sets -1,
        // both with throttle 0.3; one exactly ahead only sets IsBraking and keeps the previous
        // targets.
        if (relPointPos.x < 0)
        {
            m_targetSteer = 1;
            m_targetThrottle = 0.3f;

        }
        else if (relPointPos.x > 0)
        {
            m_targetSteer = -1;
            m_targetThrottle = 0.3f;

        }
        else
        {
            IsBraking = true;
        }

        // Steer and throttle move gradually toward their targets, while brake input is copied from
        // m_targetBrake and the handbrake is held released.
        m_vehicle.steerInput = Mathf.MoveTowards(m_vehicle.steerInput, m_targetSteer, (steerChangeRate) * Time.deltaTime);
        m_vehicle.throttleInput = Mathf.MoveTowards(m_vehicle.throttleInput, m_targetThrottle, throttleChangeRate * Time.deltaTime);
        m_vehicle.brakeInput = m_targetBrake;
        m_vehicle.handbrakeInput = 0;
    }



    /// <summary>
    /// On every physics step with a non-ground collider inside this object's trigger, IsBraking
    /// stays set and the car steers away using the object's local position.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        if (other.tag != "Ground")
        {
            IsBraking = true;

            WheelControl(transform.InverseTransformPoint(other.transform.position));
        }



    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag != "Ground")
        {
            IsBraking = false;
        }
    }

    /// <summary>
    /// Local axis about which RotateWheels spins the wheel meshes.
    /// </summary>
    public enum WheelRotateAxis
    {
        AxisX,
        AxisY,
        AxisZ,
    }
}
