/*
 * Drives a car along the children of Path by steering toward the current point and translating
 * along its own forward axis, with CurSpeed measured per 1/60 s. Each Update runs in a fixed
 * order: spin the wheel meshes, set the brake lights, steer, advance the path index, move, then
 * run the brake and reverse timers. Trigger contact with anything not tagged Ground sets
 * IsBraking. After BrakeTimePeriod of braking the car reverses for ReverseTimePeriod, then drives
 * on. Move looks at the current and following path points to slow before sharp turns.
 */
using UnityEngine;

public class SimpleCarAi : MonoBehaviour
{
    public Transform Path;
    public Transform[] Wheels;
    public WheelCollider[] WheelColliders;

    /// <summary>
    /// Change of CurSpeed per second; at 0.2 the car goes from 0 to the default MaxSpeed of 0.4 in
    /// 2 s.
    /// </summary>
    public float Acceleration = 0.2f;
    /// <summary>
    /// Distance per 1/60 s; 0.4 is 24 units per second.
    /// </summary>
    public float MaxSpeed = 0.4f;
    public float TurnSpeed = 5f;

    public float CurSpeed;
    /// <summary>
    /// XZ distance at which the current point counts as reached; multiplied by DistMult (3 × 5 = 15
    /// by default) it is the radius for slowing before a turn.
    /// </summary>
    public float DistFromTargetPoint = 3f;
    public float DistMult = 5f;

    public Renderer BrakeLightsMesh;
    public Material BrakeOnLight;
    public Material BrakeOffLight;

    public float FrontSensorLength = 5f;
    public float FrontSensorStartPoint = 1f;
    public float FrontSensorHeight = 0.5f;

    public float BrakeTimePeriod = 3f;
    public float ReverseTimePeriod = 3f;

    public EndPointDecision FinalPointDecision;

    /// <summary>
    /// Set by trigger contacts and cleared by OnTriggerExit or BrakeReverseTimer.
    /// </summary>
    public bool IsBraking;
    public bool IsReversing;

    /// <summary>
    /// Local axis around which RotateWheels spins the wheel meshes.
    /// </summary>
    public WheelRotateAxis WheelAxis;
    public enum WheelRotateAxis
    {
        AxisX,
        AxisY,
        AxisZ,
    }

    private Transform[] pathPoints;
    /// <summary>
    /// Index of the point after curPathPoint, read by Move to judge the coming turn; since it
    /// starts at 1, Path needs at least two children.
    /// </summary>
    private int nextPathPoint = 1;
    /// <summary>
    /// True while the index counts down; only the ReverseLoop decision sets it.
    /// </summary>
    private bool reverseLooping;

    private float brakeTimer;
    private float reverseTimer;

    /// <summary>
    /// Index of the point the car steers toward and measures arrival against.
    /// </summary>
    private int curPathPoint;

    /// <summary>
    /// Degrees each wheel mesh turns per frame, not scaled by time or by speed.
    /// </summary>
    public float WheelRotateSpeed = 10f;

    // Use this for initialization
    void Start()
    {
        GetPathPoints();
    }	

	// Update is called once per frame
	void Update ()
    {
        // Order matters: Move reads the index PathPointsFollowing has just updated, and the timers
        // run after Move, so a flag change takes effect next frame.
        RotateWheels();
        BreakingEffect();

        GetSteerAngle();
        PathPointsFollowing();
        Move();
        BrakeReverseTimer();
    }

    void GetPathPoints()
    {
        pathPoints = new Transform[Path.childCount];

        for (int i = 0; i < pathPoints.Length; i++)
        {
            pathPoints[i] = Path.GetChild(i).GetComponent<Transform>();
        }
    }

    void GetSteerAngle()
    {
        Vector3 oldCarPos = new Vector3(transform.position.x, 0, transform.position.z);
        Vector3 oldTargetPos = pathPoints[curPathPoint].transform.position;
        Vector3 newTargetPos = new Vector3(oldTargetPos.x, 0, oldTargetPos.z);

        Quaternion turnTo = Quaternion.LookRotation(newTargetPos - oldCarPos, Vector3.up);
        // Slerp by deltaTime × TurnSpeed; at 5 and 60 fps each frame turns about 8% of the
        // remaining angle.
        transform.rotation = Quaternion.Slerp(transform.rotation, turnTo, Time.deltaTime * TurnSpeed);
    }

    void PathPointsFollowing()
    {
        // Arrival is tested in the XZ plane; cur moves one step in the current direction and next
        // is kept one step beyond it.
        if (Vector3.Distance(new Vector3(transform.position.x, 0, transform.position.z), new Vector3(pathPoints[curPathPoint].position.x, 0, pathPoints[curPathPoint].position.z)) <= DistFromTargetPoint)
        {
            if (!reverseLooping)
            {
                curPathPoint++;
                nextPathPoint = curPathPoint + 1;
            }
            else
            {
                curPathPoint--;
                nextPathPoint = curPathPoint - 1;
            }

            // Example with five points: arriving at 4 gives cur 5 and next 6. On Loop cur wraps to
            // 0 and next becomes (0 + 1) % 5 = 1 below; on ReverseLoop cur returns to 4 and next
            // becomes 3.
            if (curPathPoint >= pathPoints.Length)
            {
                switch (FinalPointDecision)
                {
                    case EndPointDecision.Loop:
                        curPathPoint = 0;
                        break;

                    case EndPointDecision.ReverseLoop:
                        reverseLooping = true;
                        curPathPoint = pathPoints.Length - 1;
                        break;

                    case EndPointDecision.Respawn:
                        curPathPoint = 0;
                        gameObject.transform.position = pathPoints[curPathPoint].transform.position;
                        break;
                }
            }

            // On ReverseLoop this resumes forward travel at 0, and next (now -2) is reset to 1
            // below.
            if (curPathPoint < 0 )
            {
                switch (FinalPointDecision)
                {
                    case EndPointDecision.Loop:
                        curPathPoint = 0;
                        break;

                    case EndPointDecision.ReverseLoop:
                        reverseLooping = false;
                        curPathPoint = 0;
                        break;

                    case EndPointDecision.Respawn:
                        curPathPoint = 0;
                        gameObject.transform.position = pathPoints[curPathPoint].transform.position;
                        break;
                }
            }

            // Covers next running off the end while cur is still valid: five points on Loop,
            // arriving at 3 gives cur 4 and next 5, which wraps to 0.
            if (nextPathPoint >= pathPoints.Length)
            {
                switch (FinalPointDecision)
                {
                    case EndPointDecision.Loop:
                        nextPathPoint = (curPathPoint + 1) % pathPoints.Length;
                        break;

                    case EndPointDecision.ReverseLoop:
                        nextPathPoint = curPathPoint - 1;
                        break;

                    case EndPointDecision.Respawn:
                        nextPathPoint = 1;
                        break;
                }
            }

            if (nextPathPoint < 0)
            {
                switch (FinalPointDecision)
                {
                    case EndPointDecision.Loop:
                        nextPathPoint = 1;
                        break;

                    case EndPointDecision.ReverseLoop:
                        nextPathPoint = 1;
                        break;

                    case EndPointDecision.Respawn:
                        nextPathPoint = 1;
                        break;
                }
            }
        }
    }

    void Move()
    {
        // Once CurSpeed exceeds MaxSpeed no speed update runs and the car moves at half MaxSpeed
        // per 1/60 s.
        if (CurSpeed <= MaxSpeed)
        {
            // Normal driving resets both timers, so they only add up over an unbroken stretch of
            // braking or reversing.
            if (!IsBraking && !IsReversing)
            {
                brakeTimer = 0;
                reverseTimer = 0;

                Vector3 dirFromAtoB = (new Vector3(pathPoints[curPathPoint].position.x, 0, pathPoints[curPathPoint].position.z) - new Vector3(transform.position.x, 0, transform.position.z)).normalized;
                // Above 0.95 the car faces the current point within about 18 degrees.
                float dotProd = Vector3.Dot(dirFromAtoB, transform.forward);

                Vector3 dirFromAtoB2 = (new Vector3(pathPoints[nextPathPoint].position.x, 0, pathPoints[nextPathPoint].position.z) - new Vector3(pathPoints[curPathPoint].position.x, 0, pathPoints[curPathPoint].position.z)).normalized;
                // Compares the next segment with the current point's own forward axis; below 0.7
                // (beyond about 45 degrees) counts as a turn, so the waypoints' rotations matter.
                float dotProd2 = Vector3.Dot(dirFromAtoB2, pathPoints[curPathPoint].forward);

                if (dotProd > 0.95f)
                {
                    if (dotProd2 < 0.7f)
                    {
                        // Within DistFromTargetPoint × DistMult of a turning point the target
                        // speed drops to 30% of MaxSpeed; 0.4 gives 0.12.
                        if (Vector3.Distance(new Vector3(transform.position.x, 0, transform.position.z), new Vector3(pathPoints[curPathPoint].position.x, 0, pathPoints[curPathPoint].position.z)) <= DistFromTargetPoint * DistMult)
                            CurSpeed = Mathf.MoveTowards(CurSpeed, MaxSpeed * 0.3f, Acceleration * Time.deltaTime);
                        else
                            CurSpeed = Mathf.MoveTowards(CurSpeed, MaxSpeed, Acceleration * Time.deltaTime);
                    }
                    else
                    {
                        CurSpeed = Mathf.MoveTowards(CurSpeed, MaxSpeed, Acceleration * Time.deltaTime);
                    }
                }
                else
                {
                    // Not yet facing the point: slow to the same 30% while steering catches up.
                    CurSpeed = Mathf.MoveTowards(CurSpeed, MaxSpeed * 0.3f, Acceleration * Time.deltaTime);
                }

                // Speed is distance per frame at 60 frames a second; scaled by deltaTime so the
                // actual speed is the same at any frame rate.
                transform.Translate(Vector3.forward * CurSpeed * Time.deltaTime * 60);
            }
            else if (IsBraking && !IsReversing)
            {
                // Braking pulls speed to 0 at five times Acceleration; 0.2 gives 1 per second, so
                // 0.4 stops in 0.4 s.
                CurSpeed = Mathf.MoveTowards(CurSpeed, 0, Acceleration * 5 * Time.deltaTime);

                transform.Translate(Vector3.forward * CurSpeed * Time.deltaTime * 60);

            }
            else
            {
                // Reverses toward 20% of MaxSpeed backwards; with 0.4 that is -0.08 units per
                // 1/60 s.
                CurSpeed = Mathf.MoveTowards(CurSpeed, -MaxSpeed * 0.2f, Acceleration * Time.deltaTime);

                transform.Translate(Vector3.forward * CurSpeed * Time.deltaTime * 60);
            }
        }
        else
        {
            transform.Translate(Vector3.forward * MaxSpeed / 2 * Time.deltaTime * 60);
        }
    }

    void BreakingEffect()
    {
        // CurSpeed is exactly 0 at start and whenever MoveTowards reaches 0; the object then needs
        // a Rigidbody, looked up on every such frame.
        if (CurSpeed == 0)
        {
            GetComponent<Rigidbody>().velocity = Vector3.zero;
        }

        // Brake lights are optional; with a mesh assigned, its material follows IsBraking each
        // frame.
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

    void Sensors()
    {
        Vector3 sensorStartPos = transform.position;
        sensorStartPos += transform.forward * FrontSensorStartPoint;
        sensorStartPos += transform.up * FrontSensorHeight;

        RaycastHit hit;

        if(Physics.Raycast(sensorStartPos, transform.forward, out hit, FrontSensorLength))
        {
            if(hit.transform.tag != "Ground")
            {
                IsBraking = true;
                Debug.DrawLine(sensorStartPos, hit.point, Color.red);
            }
            else
            {
                IsBraking = false;
                Debug.DrawLine(sensorStartPos, hit.point, Color.blue);
            }
        }
        else
        {
            IsBraking = false;
        }
    }

    void BrakeReverseTimer()
    {
        // Example with the defaults: after 3 s of braking the car switches to reversing, and after
        // 3 more seconds both flags clear and normal driving resumes.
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

        // Also runs in the same call right after the switch, so reverseTimer already gains this
        // frame's deltaTime.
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
        // Each wheel turns forward or backward by the sign of CurSpeed; at exactly 0 it does not
        // turn.
        switch (WheelAxis)
        {
            case WheelRotateAxis.AxisX:
                for (int i = 0; i < Wheels.Length; i++)
                {
                    if (CurSpeed > 0) {
                        Wheels[i].transform.Rotate(Vector3.right * WheelRotateSpeed);
                    }
                    else if (CurSpeed < 0) {
                        Wheels[i].transform.Rotate(Vector3.right * -WheelRotateSpeed);
                    }
                    else {
                        Wheels[i].transform.Rotate(Vector3.right * 0);
                    }
                }
                break;

            case WheelRotateAxis.AxisY:
                for (int i = 0; i < Wheels.Length; i++) 
                {
                    if (CurSpeed > 0) {
                        Wheels[i].transform.Rotate(Vector3.up * WheelRotateSpeed);
                    } 
                    else if (CurSpeed < 0) {
                        Wheels[i].transform.Rotate(Vector3.up * -WheelRotateSpeed);
                    }
                    else {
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

    void RotateWheelColliders()
    {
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

    void OnTriggerStay(Collider other)
    {
        // Sets the flag on each physics step while overlapping, even during reversing; Move's
        // reverse branch handles both flags being true.
        if(other.tag != "Ground")
            IsBraking = true;
    }

    void OnTriggerExit(Collider other)
    {
        // Any one such collider leaving clears the flag even if another is still inside; that one
        // sets it again on its next OnTriggerStay.
        if(other.tag != "Ground")
            IsBraking = false;
    }
}

[System.Serializable]
public class VehicleSensors
{
    public float FrontSensorsHeight;
    public float FrontSensorsLength = 5f;
    public float SideSensorsLength = 2f;
    public float FrontSensorsStartPoint = 1f;
    public float FrontSensorsSideDist = 1f;
    public float FrontSensorsAngle = 30f;
}

/// <summary>
/// What a car does after the last point of its path.
/// </summary>
public enum EndPointDecision
{
    /// <summary>
    /// Go back to the first point and keep going forward.
    /// </summary>
    Loop,
    /// <summary>
    /// Turn around at the last point and run back to the first, then forward again.
    /// </summary>
    ReverseLoop,
    /// <summary>
    /// Teleport to the first point and start over.
    /// </summary>
    Respawn
}
