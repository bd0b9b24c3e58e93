/*
 * Drives an EVP vehicle around a looped chain of waypoints taken from the children of Path. Each
 * frame, Update first aims the steering target at the current waypoint, then UpdateBodyTest sets a
 * throttle that drops as the car turns or points away from the waypoint's facing, and eases the
 * inputs toward their targets. OnEnable fetches the controller and fills the waypoint array that
 * Start and Update depend on. A separate timer-driven random-driving routine also exists, and
 * collisions pull its timers forward.
 */
using UnityEngine;

public class VehicleInputHandler : MonoBehaviour
{
    float m_targetSteer;
    float m_nextSteerTime;
    float m_targetThrottle;
    float m_targetBrake;
    float m_nextThrottleTime;
    EVP.VehicleController m_vehicle;

    [Header("=====Rowan=====")]
    public Transform Path;
    public Transform CentreOfMass;
    Transform[] pathPoints;
    int curPathPoint;
    Rigidbody rigidBody;

    public float steerInterval = 2.0f;
    public float steerIntervalTolerance = 1.0f;
    public float steerChangeRate = 1.0f;
    [Range(0f, 1f)]
    public float steerStraightRandom = 0.4f;

    [Space(5)]
    public float throttleInterval = 5.0f;
    public float throttleIntervalTolerance = 2.0f;
    public float throttleChangeRate = 3.0f;
    [Range(0f, 1f)]
    public float throttleForwardRandom = 0.8f;

    public float MaxSteerAngle = 15f;
    public float DistFromTargetPoint = 10f;

    //============
    //Cautious driving params
    //============
    // how the turning rate affects caution
    float m_CautiousAngularVelocityFactor = 30f;
    // angle at which caution is at its maximum
    float m_CautiousMaxAngle = 50f;
    // at maximum caution, what is the fraction of the total power
    float m_CautiousSpeedFactor = 0.05f;
    /// <summary>
    /// Throttle used when no caution applies.
    /// </summary>
    float maxSpeed = 1f;

    private void OnEnable()
    {
        m_vehicle = GetComponent<EVP.VehicleController>();
        GetPathPoints();
    }
    private void Start()
    {
        rigidBody = m_vehicle.cachedRigidbody;
    }

    // Update is called once per frame
    void Update()
    {
        GetSteerAngle();
        UpdateBodyTest();
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (enabled && collision.contacts.Length > 0)
        {
            // Compares the car's facing with the first contact's normal.
            float dot = Vector3.Dot(transform.forward, collision.contacts[0].normal);

            // if hitting head on, chance that we should release W key
            if (dot > 0.8f || dot < -0.8f)
                m_nextThrottleTime -= throttleInterval * 0.5f;

            // A side hit brings the next steer choice forward instead.
            if (dot > -0.4f && dot < 0.4f)
                m_nextSteerTime -= steerInterval * 0.5f;
        }
    }

    void UpdateBodyOrg()
    {
        if (Time.time > m_nextSteerTime)
        {
            // random steer
            if (Random.value < steerStraightRandom)
            {
                m_targetSteer = 0.0f;
            }
            else
            {
                m_targetSteer = Random.Range(-1.0f, 1.0f);
            }

            // With interval 2 and tolerance 1, the next steer choice comes 1 to 3 seconds later.
            m_nextSteerTime = Time.time + steerInterval + Random.Range(-steerIntervalTolerance, steerIntervalTolerance);
        }

        if (Time.time > m_nextThrottleTime)
        {
            // random throttle
            float threshold = throttleForwardRandom;

            float vel = m_vehicle.cachedRigidbody.velocity.magnitude;

            // if car doesn't move and car doesn't go backward, limit going forward
            if (vel < 0.1f && m_targetBrake < 0.001f && m_targetThrottle >= 0f)
                threshold *= 0.4f;

            if (Random.value < threshold)
            {
                m_targetThrottle = Random.value;
                m_targetBrake = 0.0f;
            }
            else
            {
                // When nearly stopped, negative throttle reverses the car; when moving, it brakes
                // instead.
                if (vel < 0.5f)
                {
                    m_targetBrake = 0.0f;
                    m_targetThrottle = -Random.value;
                }
                else
                {
                    m_targetThrottle = 0.0f;
                    m_targetBrake = Random.value;
                }
            }
            m_nextThrottleTime = Time.time + throttleInterval + Random.Range(-throttleIntervalTolerance, throttleIntervalTolerance);
        }

        m_vehicle.steerInput = Mathf.MoveTowards(m_vehicle.steerInput, m_targetSteer, steerChangeRate * Time.deltaTime);
        m_vehicle.throttleInput = Mathf.MoveTowards(m_vehicle.throttleInput, m_targetThrottle, throttleChangeRate * Time.deltaTime);
        // Brake is applied at once, not eased like steer and throttle.
        m_vehicle.brakeInput = m_targetBrake;
        m_vehicle.handbrakeInput = 0f;
    }

    void UpdateBodyTest()
    {
        float angle = Vector3.Angle(pathPoints[curPathPoint].forward, transform.forward);
        float cautiousAmount = rigidBody.angularVelocity.magnitude * m_CautiousAngularVelocityFactor;
        // Caution is the larger of scaled turn rate and misalignment, mapped onto 0 to 1 over 0 to
        // 50 degrees. For example, 0.5 rad/s gives 15, a 25 degree angle wins, and the result is
        // 0.5.
        cautiousAmount = Mathf.InverseLerp(0.0f, m_CautiousMaxAngle, Mathf.Max(cautiousAmount, angle));
        // With caution 0.5 and maxSpeed 1, the throttle target is 0.525.
        float accel = Mathf.Lerp(maxSpeed, maxSpeed * m_CautiousSpeedFactor, cautiousAmount);

        m_targetThrottle = accel;

        // m_targetSteer was set by GetSteerAngle earlier in the same Update.
        m_vehicle.steerInput = Mathf.MoveTowards(m_vehicle.steerInput, m_targetSteer, steerChangeRate * Time.deltaTime);
        m_vehicle.throttleInput = Mathf.MoveTowards(m_vehicle.throttleInput, m_targetThrottle, throttleChangeRate * Time.deltaTime);
        // Brake keeps its last target, which stays zero unless the random routine has set it.
        m_vehicle.brakeInput = m_targetBrake;
        m_vehicle.handbrakeInput = 0f;
    }

    void GetPathPoints()
    {
        // Only direct children are used, in hierarchy order.
        pathPoints = new Transform[Path.childCount];

        for (int i = 0; i < pathPoints.Length; i++)
        {
            pathPoints[i] = Path.GetChild(i).GetComponent<Transform>();
        }
    }


    void GetSteerAngle()
    {
        // The waypoint is lowered to the car's height so that height differences don't affect
        // steering.
        Vector3 targetLocal = transform.InverseTransformPoint(new Vector3(pathPoints[curPathPoint].position.x, transform.position.y, pathPoints[curPathPoint].position.z)); //Find target local space
        // Gives the sine of the bearing to the target, so a target 45 degrees to the right gives
        // about 0.71.
        float steer = targetLocal.x / targetLocal.magnitude;
        m_targetSteer = Mathf.Clamp(steer, -1f, 1f);

        // The index advances after steering is computed, so the next waypoint takes effect on the
        // following frame.
        if (targetLocal.magnitude <= DistFromTargetPoint)
        {
            curPathPoint++;
            if (curPathPoint >= pathPoints.Length)
            {
                curPathPoint = 0;
            }
        }
    }
}
