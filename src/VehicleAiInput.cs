/*
 * Feeds an EVP VehicleController steer, throttle and brake values each frame, driving it over a
 * graph of path points. Each point's AiPathPoints lists its linked points. On arrival within
 * DistFromTargetPoint the targets shift previous←current←next, and a random linked successor
 * becomes next. A helper object tracks the closest point on the previous-to-current segment so
 * steering can pull the car back onto that line. Non-Ground trigger contacts set braking, which
 * BrakeReverseTimer turns into a timed reverse before normal driving resumes. Start requires a
 * scene object named "VehicleDirectionHelpers", and Update requires a child named "Trigger".
 */
using UnityEngine;
using EVP;

public class VehicleAiInput : MonoBehaviour
{
    /// <summary>
    /// Starting node; it must carry AiPathPoints with at least one linked point.
    /// </summary>
    public Transform PathPoint;

    [SerializeField]
    private Transform prevTargetPoint, curTargetPoint, nextTargetPoint;

    public float MaxSpeed = 1;
    public float SlowDownSpeed = 0.1f;
    public float Acceleration = 10;
    public float steerChangeRate = 10f;
    public float throttleChangeRate = 3f;
    /// <summary>
    /// DistFromTargetPoint is the horizontal arrival radius. TargetDetectDist is how close to a
    /// target the car starts slowing before a sharp turn.
    /// </summary>
    public float DistFromTargetPoint = 5;
    public float TargetDetectDist = 10;
    public float BrakeTimePeriod = 3;
    public float ReverseTimePeriod = 3;


    public bool IsBraking, IsReversing;
    /// <summary>
    /// CurSpeed is the desired throttle, ramped by Move and copied into m_targetThrottle; it goes
    /// negative while reversing.
    /// </summary>
    public float RigidBodySpeed, CurSpeed;

    /// <summary>
    /// Steer runs from -1 to 1; throttle follows CurSpeed, which goes negative while reversing,
    /// except while WheelControl steers around an obstacle.
    /// </summary>
    public float m_targetSteer, m_targetThrottle, m_targetBrake;

    private VehicleController m_vehicle;

    private Transform[] pathPoints;
    /// <summary>
    /// After the first arrival this indexes the current target's LinkedPathPoints, not pathPoints.
    /// </summary>
    private int nextPathPoint = 1;

    Quaternion pathFollowerOrgRot;


    /// <summary>
    /// Position of the last contacted object in the vehicle's local space; its x sign picks the
    /// steering direction in WheelControl.
    /// </summary>
    [HideInInspector]
    public Vector3 CollidingObjectPos;

    bool isColliding;

    float brakeTimer;
    float reverseTimer;

    float rigidBodySpeed;

    int prevPathPoint, curPathPoint;
    private Transform pathMidPoint;

    // Use this for initialization
    void Start()
    {
        // The helper object tracks the projected line point each frame.
        GameObject go1 = new GameObject();
        go1.transform.parent = GameObject.Find("VehicleDirectionHelpers").transform;
        pathMidPoint = go1.transform;
        GetPathPoints();
    }


    void OnEnable()
    {

        // Taken in OnEnable, which runs before Start and the first Update.
        m_vehicle = GetComponent<VehicleController>();
    }

    // Update is called once per frame
    void Update()
    {

        RigidBodySpeed = m_vehicle.cachedRigidbody.velocity.magnitude;
        rigidBodySpeed = m_vehicle.cachedRigidbody.velocity.magnitude;

        // Order matters: steering reads pathMidPoint from the previous frame, the target shift
        // follows, then Move sets throttle from CurSpeed.
        GetSteerAngle();
        PathPointsFollowing();
        Move();

        BrakeReverseTimer();
        m_vehicle.steerInput = m_targetSteer;
        // Throttle eases at throttleChangeRate per second; with rate 3, going from 0 to 1 takes
        // about 0.33 s. Steer and brake apply at once.
        m_vehicle.throttleInput = Mathf.MoveTowards(m_vehicle.throttleInput, m_targetThrottle, throttleChangeRate * Time.deltaTime);
        m_vehicle.brakeInput = m_targetBrake;
        m_vehicle.handbrakeInput = 0;

        // Projects the "Trigger" child's position onto the previous-to-current segment.
        pathMidPoint.position = ClosestPointOnLine(prevTargetPoint.position, curTargetPoint.position, transform.Find("Trigger").position);
    }

    /// <summary>
    /// Projects vPoint onto segment vA–vB and clamps to its ends. Example: A(0,0,0), B(10,0,0),
    /// P(4,0,3) gives t=4 and returns (4,0,0); P(-2,0,1) gives t=-2 and returns A. If A equals B
    /// the direction is zero, t is 0, and A is returned.
    /// </summary>
    private Vector3 ClosestPointOnLine(Vector3 vA, Vector3 vB, Vector3 vPoint)
    {
        var vVector1 = vPoint - vA;
        var vVector2 = (vB - vA).normalized;

        var d = Vector3.Distance(vA, vB);
        var t = Vector3.Dot(vVector2, vVector1);

        if (t <= 0)
            return vA;

        if (t >= d)
            return vB;

        var vVector3 = vVector2 * t;

        var vClosestPoint = vA + vVector3;

        return vClosestPoint;
    }

    /// <summary>
    /// Previous and current both start at the start node, so the segment is a single point until
    /// the first arrival.
    /// </summary>
    void GetPathPoints()
    {
        pathPoints = PathPoint.GetComponent<AiPathPoints>().LinkedPathPoints;

        prevPathPoint = 0;
        prevTargetPoint = PathPoint;

        curPathPoint = 0;
        curTargetPoint = PathPoint;

        nextPathPoint = Random.Range(0, pathPoints.Length);
        nextTargetPoint = pathPoints[nextPathPoint].transform;
    }


    void PathPointsFollowing()
    {
        // 2D distance vehicle and target path point
        Vector3 tempVehiclePos = new Vector3(transform.position.x, 0, transform.position.z);
        Vector3 tempTargetPos = new Vector3(curTargetPoint.position.x, 0, curTargetPoint.position.z);

        // Arrival is measured horizontally.
        if (Vector3.Distance(tempVehiclePos, tempTargetPos) <= DistFromTargetPoint)
        {
            // assign new target path
            prevPathPoint = curPathPoint;
            prevTargetPoint = curTargetPoint;

            curPathPoint = nextPathPoint;
            curTargetPoint = nextTargetPoint;

            // The successor is drawn uniformly from the new current point's links, so the route
            // branches randomly.
            nextPathPoint = Random.Range(0, curTargetPoint.GetComponent<AiPathPoints>().LinkedPathPoints.Length);
            nextTargetPoint = curTargetPoint.GetComponent<AiPathPoints>().LinkedPathPoints[nextPathPoint];

        }
    }

    void GetSteerAngle()
    {
        Vector3 relativeVector = transform.InverseTransformPoint(new Vector3(curTargetPoint.position.x, transform.position.y, curTargetPoint.position.z));
        // x over magnitude is the sine of the horizontal angle to the target, from -1 to 1.
        // Example: a target 45° to the right gives about 0.71, which exceeds 0.6 and becomes full
        // lock 1.
        float newSteer = (relativeVector.x / relativeVector.magnitude);
        m_targetSteer = newSteer;

        Vector3 tempVehiclePos = new Vector3(transform.position.x, 0, transform.position.z);
        Vector3 tempMidPointPos = new Vector3(pathMidPoint.position.x, 0, pathMidPoint.position.z);
        Vector3 tempVehicleForwardPos = new Vector3(transform.forward.x, 0, transform.forward.z);
        Vector3 toMidPointDirection = (tempMidPointPos - tempVehiclePos).normalized;
        float midPointAngle = Vector3.Angle(toMidPointDirection, tempVehicleForwardPos);

        // If the line point lies between 2° and 150° off heading, the car steers toward it instead
        // of the target, pulling back onto the segment. In both branches values beyond ±0.6
        // saturate to full lock.
        if (midPointAngle > 2 && midPointAngle < 150)
        {
            Vector3 relativeMidVector = transform.InverseTransformPoint(new Vector3(pathMidPoint.position.x, transform.position.y, pathMidPoint.position.z));
            newSteer = (relativeMidVector.x / relativeMidVector.magnitude);
            m_targetSteer = newSteer;

            if (newSteer < -0.6)
            {
                m_targetSteer = -1;
            }
            if (newSteer > 0.6)
            {
                m_targetSteer = 1;
            }
        }
        else
        {
            if (newSteer < -0.6)
            {
                m_targetSteer = -1;
            }
            if (newSteer > 0.6)
            {
                m_targetSteer = 1;
            }
        }

        // Steps curPathPoint forward, wrapping at pathPoints.Length.
        if(relativeVector.magnitude <= DistFromTargetPoint)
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
        // CurSpeed only changes while at or below MaxSpeed. Both braking branches hand control to
        // WheelControl and return before CurSpeed is copied, so its throttle stands. The final
        // branch reverses toward -MaxSpeed.
        if (CurSpeed <= MaxSpeed)
        {
            if (!IsBraking && !IsReversing && !isColliding)
            {
                brakeTimer = 0;
                reverseTimer = 0;

                Vector3 tempVehiclePos = new Vector3(transform.position.x, 0, transform.position.z);
                Vector3 tempTargetPos = new Vector3(curTargetPoint.position.x, 0, curTargetPoint.position.z);
                Vector3 tempNextTargetPos = new Vector3(nextTargetPoint.position.x, 0, nextTargetPoint.position.z);
                Vector3 tempVehicleForwardPos = new Vector3(transform.forward.x, 0, transform.forward.z);

                Vector3 toTargetPointDirection = (tempTargetPos - tempVehiclePos).normalized;
                float toTargetAngle = Vector3.Angle(toTargetPointDirection, tempVehicleForwardPos);

                Vector3 toNextPointDirection = (tempNextTargetPos - tempVehiclePos).normalized;
                float toNextAngle = Vector3.Angle(toNextPointDirection, tempVehicleForwardPos);


                // The car accelerates only when facing within 10° of the target, and either the
                // next point is within 20° or the target is still beyond TargetDetectDist.
                // Example: with Acceleration 10 and MaxSpeed 1, CurSpeed reaches 1 in 0.1 s.
                if (toTargetAngle < 10)
                {
                    if (toNextAngle > 20)
                    {
                        if (Vector3.Distance(tempVehiclePos, tempTargetPos) <= TargetDetectDist)
                        {
                            SlowDown();
                        }
                        else
                        {
                            m_targetBrake = 0;
                            CurSpeed = Mathf.MoveTowards(CurSpeed, MaxSpeed, Acceleration * Time.deltaTime);
                        }
                    }
                    else
                    {
                        m_targetBrake = 0;
                        CurSpeed = Mathf.MoveTowards(CurSpeed, MaxSpeed, Acceleration * Time.deltaTime);
                    }
                }
                else
                {
                    SlowDown();
                }
            }
            else if (IsBraking && !IsReversing && isColliding)
            {
                WheelControl(CollidingObjectPos);
                return;
            }
            else if (IsBraking && !IsReversing && !isColliding)
            {
                WheelControl(CollidingObjectPos);
                return;
            }
            else
            {
                CurSpeed = Mathf.MoveTowards(CurSpeed, -MaxSpeed, Acceleration * Time.deltaTime);
            }
        }

        m_targetThrottle = CurSpeed;
    }

    void SlowDown()
    {
        // Targets closer than 10 apart brake above speed 2, others above 5. Braking also scales
        // rigidbody velocity by 0.9 each frame.
        if (Vector3.Distance(curTargetPoint.position, nextTargetPoint.position) < 10)
        {
            if (rigidBodySpeed > 2)
            {
                m_targetBrake = 1;
                GetComponent<Rigidbody>().velocity *= 0.9f;
            }
            else
            {
                m_targetBrake = 0;
            }
        }
        else
        {
            if (rigidBodySpeed > 5)
            {
                m_targetBrake = 1;
                GetComponent<Rigidbody>().velocity *= 0.9f;
            }
            else
            {
                m_targetBrake = 0;
            }
        }

        // CurSpeed drops toward SlowDownSpeed at twenty times Acceleration.
        CurSpeed = Mathf.MoveTowards(CurSpeed, SlowDownSpeed, Acceleration * 20 * Time.deltaTime);
    }

    /// <summary>
    /// Braking lasts BrakeTimePeriod, then reversing lasts ReverseTimePeriod. While a contact
    /// persists, OnTriggerStay sets IsBraking again, so the cycle can restart.
    /// </summary>
    void BrakeReverseTimer()
    {
        if (IsBraking)
        {
            brakeTimer += Time.deltaTime;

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

    /// <summary>
    /// Steers away from the side the obstacle lies on: x&lt;0 steers right, x&gt;0 steers left,
    /// both at low throttle. An obstacle dead ahead gives full reverse throttle.
    /// </summary>
    void WheelControl(Vector3 relPointPos)
    {
        if (relPointPos.x < 0)
        {
            if (rigidBodySpeed > 5)
            {
                m_targetBrake = 1;
            }
            else
            {
                m_targetBrake = 0;
            }

            m_targetSteer = 1;
            m_targetThrottle = 0.1f;
        }
        else if (relPointPos.x > 0)
        {
            if (rigidBodySpeed > 5)
            {
                m_targetBrake = 1;
            }
            else
            {
                m_targetBrake = 0;
            }

            m_targetSteer = -1;
            m_targetThrottle = 0.1f;
        }
        else
        {
            if (rigidBodySpeed > 5)
            {
                m_targetBrake = 1;
            }
            else
            {
                m_targetBrake = 0;
            }

            m_targetBrake = 0;
            m_targetThrottle = -1;
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.tag != "Ground")
        {
            isColliding = true;
            IsBraking = true;

            // Stored in local space so WheelControl can test which side the obstacle is on.
            CollidingObjectPos = transform.InverseTransformPoint(other.transform.position);
        }

        //Player is detected
        if(other.GetComponent<TPSCharacter>())
        {
            // For the player the car holds the braking branch with isColliding false, so
            // WheelControl uses the last recorded position.
            isColliding = false;
            IsBraking = true;
        }
    }

    private void OnTriggerExit(Collider Other)
    {
        if (Other.tag != "Ground")
        {
            // Leaving any non-Ground contact ends braking at once, and Move resumes normal
            // driving.
            isColliding = false;
            IsBraking = false;
        }
    }
}
