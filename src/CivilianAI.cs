/*
 * Moves a pedestrian along the child transforms of a route, turning smoothly toward each point. At
 * the route's ends it wraps, reverses or jumps back to the first point. An integer animation state
 * sets both the speed and the animator's CivilianAnimState parameter. Spawners supply a route, a
 * start index and their own transform through FncEnable. When the player is farther than
 * PedestrianHidDist, the pedestrian is moved away, deactivated and its spawner marked free.
 * Without a route, it does not move.
 */
using UnityEngine;

public class CivilianAI : MonoBehaviour
{
    /// <summary>
    /// These values go straight into the CivilianAnimState animator integer and into the speed
    /// switch in FncCivilianAnimState.
    /// </summary>
    public class CivilianAnimations
    {
        public const int Idle = 0;
        public const int Walk = 1;
        public const int Run = 2;
    }
    private GameObject player;
    public Transform CivilianRoute;
    public enum EndPointDecision { Loop, ReverseLoop, RespawnAtStartPos };
    public EndPointDecision FinalPointDecision;
    /// <summary>
    /// True walks toward lower indices. FncEnable picks it at random, and the route ends flip it.
    /// </summary>
    public bool ReverseLoop;
    private Transform spawnPosTrans;
    private Animator animator;
    private int civilianAnimState;
    private Vector3 moveDirection;
    private Transform[] pathPoints;
    private int curPathPoint;
    private int nextWayPoint;
    /// <summary>
    /// Measured on the horizontal plane, so a height difference does not prevent arrival.
    /// </summary>
    public float DistFromTargetWayPoint = 1f;
    public float PedestrianHidDist = 150f;
    [HideInInspector]
    public float Speed = 2f;
    public float WalkSpeed = 1.5f;
    public float RunSpeed = 3f;
    public float TurnSpeed = 10f;

    private void Awake()
    {
        animator = GetComponent<Animator>();
    }

    /// <summary>
    /// Runs on every activation, so a reused pedestrian walks at WalkSpeed again.
    /// </summary>
    private void OnEnable()
    {
        FncCivilianAnimState(CivilianAnimations.Walk);
    }

    void Start()
    {
        // HidePedestrian reads this every frame, so a TPSCharacter must be in the scene.
        player = FindObjectOfType<TPSCharacter>().gameObject;

        if(CivilianRoute != null)
        {
            GetPathPoints();
            civilianAnimState = CivilianAnimations.Walk;
        }
        else
        {
            civilianAnimState = CivilianAnimations.Idle;
        }

        Speed = WalkSpeed;
    }


    void Update()
    {
        if (animator != null && CivilianRoute != null)
        {
            UpdateFollowPathSmoothRot();
        }

        // Runs even without a route, so idle pedestrians are also hidden once far away.
        HidePedestrian();

        if (Input.GetKeyDown(KeyCode.U))
        {
            FncCivilianAnimState(CivilianAnimations.Idle);
        }
        if (Input.GetKeyDown(KeyCode.I))
        {
            FncCivilianAnimState(CivilianAnimations.Walk);
        }
        if (Input.GetKeyDown(KeyCode.O))
        {
            FncCivilianAnimState(CivilianAnimations.Run);
        }
    }

    /// <summary>
    /// A pedestrian from a spawner (spawnPosTrans, set by FncEnable) marks it free, so it can spawn
    /// a pedestrian again; one placed in the scene has no spawner to free.
    /// </summary>
    private void HidePedestrian()
    {
        float dist = Vector3.Distance(transform.position, player.transform.position);

        if (dist > PedestrianHidDist)
        {
            CivilianRoute = null;
            curPathPoint = 0;
            transform.position = new Vector3(1000, 1000, 1000);//Spawn outside map
            if (spawnPosTrans) spawnPosTrans.GetComponent<PedestrianSpawner>().IsPedestrianSpawned = false;
            gameObject.SetActive(false);
        }
    }

    public int CurPathPoint
    {
        get { return curPathPoint; }
        set { curPathPoint = value; }
    }

    /// <summary>
    /// Child order under the route is the walking order. This must run again whenever CivilianRoute
    /// changes, as FncEnable does.
    /// </summary>
    private void GetPathPoints()
    {
        pathPoints = new Transform[CivilianRoute.childCount];

        for (int i = 0; i < pathPoints.Length; i++)
        {
            pathPoints[i] = CivilianRoute.GetChild(i).GetComponent<Transform>();
        }
    }

    //Civilian follows this path
    void UpdateFollowPathSmoothRot()
    {
        // An index outside the cached array, such as a start index past the route's length, skips
        // movement entirely.
        if (curPathPoint >= 0 && curPathPoint < pathPoints.Length)
        {
            Vector3 targetPos = new Vector3(pathPoints[curPathPoint].transform.position.x, 0, pathPoints[curPathPoint].transform.position.z);//Keep on horizontal plane
            targetPos.y = transform.position.y;
            Quaternion newRot = Quaternion.LookRotation((targetPos - transform.position).normalized); //Rotate around y axis from current y axis to another y axis. Based on this
            // Covers a share of the remaining turn each frame: about 0.17 at 60 frames per second
            // with TurnSpeed 10.
            transform.rotation = Quaternion.Lerp(transform.rotation, newRot, Time.deltaTime * TurnSpeed);
            //Distance of objects based on horizontal plane
            float distToTargetWayPoint = Vector3.Distance(new Vector3(transform.position.x, 0, transform.position.z), new Vector3(pathPoints[curPathPoint].position.x, 0, pathPoints[curPathPoint].position.z));
            if (distToTargetWayPoint <= DistFromTargetWayPoint)//When ai gets to a waypoint
            {
                if (ReverseLoop == true)
                {
                    curPathPoint--;
                }
                else
                {
                    curPathPoint++;
                }

                // Trace with four points and the ReverseLoop choice: reaching point 3 makes the
                // index 4. Direction then flips and the target is 3 again, which is already in
                // reach, so the next frame moves on to 2, then 1, 0, and -1.
                if (curPathPoint >= pathPoints.Length)
                {
                    switch (FinalPointDecision)
                    {
                        case EndPointDecision.Loop:
                            curPathPoint = 0;
                            break;
                        case EndPointDecision.ReverseLoop:
                            ReverseLoop = true;
                            curPathPoint = pathPoints.Length - 1;
                            break;
                        case EndPointDecision.RespawnAtStartPos:
                            curPathPoint = 0;
                            gameObject.transform.position = pathPoints[curPathPoint].transform.position;
                            break;
                    }
                }
                // Every choice resumes forward travel from index 0 after walking backward past the
                // first point. RespawnAtStartPos also teleports there.
                if (curPathPoint < 0)
                {
                    switch (FinalPointDecision)
                    {
                        case EndPointDecision.Loop:
                            ReverseLoop = false;
                            curPathPoint = 0;
                            break;
                        case EndPointDecision.ReverseLoop:
                            ReverseLoop = false;
                            curPathPoint = 0;
                            break;
                        case EndPointDecision.RespawnAtStartPos:
                            ReverseLoop = false;
                            curPathPoint = 0;
                            gameObject.transform.position = pathPoints[curPathPoint].transform.position;
                            break;
                    }
                }
            }

            Vector3 moveDiff = (targetPos - transform.position).normalized; //Direction of street trans
            moveDirection = Vector3.Lerp(moveDirection, moveDiff, Time.deltaTime * TurnSpeed); //Smooth turn on corners
            // Motion follows the pedestrian's own forward axis, so the smoothed rotation above is
            // what steers it.
            transform.Translate(Vector3.forward * Speed * Time.deltaTime);
            animator.SetInteger("CivilianAnimState", civilianAnimState);
        }
    }

    //Civilian walks directly to next waypoint
    void UpdateFollowPathInstantRot()
    {
        // Faces the next point directly, including any height difference, and wraps to the first
        // child after the last.
        transform.LookAt(CivilianRoute.GetChild(nextWayPoint));
        transform.Translate(Vector3.forward * Speed * Time.deltaTime);
        animator.SetInteger("CivilianAnimState", civilianAnimState);

        float distToTargetWayPoint = Vector3.Distance(transform.position, CivilianRoute.transform.GetChild(nextWayPoint).position);
        if (distToTargetWayPoint < DistFromTargetWayPoint)
        {
            nextWayPoint++;
        }
        if (nextWayPoint >= CivilianRoute.childCount)
        {
            nextWayPoint = 0;
        }
    }

    /// <summary>
    /// Random.Range(0, 2) returns 0 or 1, so the walking direction is an even coin flip.
    /// </summary>
    public void FncEnable(Transform selfTrans, Transform civilianRoute, int pathPoint)
    {
        spawnPosTrans = selfTrans;
        CivilianRoute = civilianRoute;
        GetPathPoints();
        curPathPoint = pathPoint;

        int decision = Random.Range(0, 2);

        if (decision == 0)
        {
            ReverseLoop = false;
        }
        else
        {
            ReverseLoop = true;
        }
    }

    /// <summary>
    /// Values other than the three constants are stored and sent to the animator but leave Speed
    /// unchanged.
    /// </summary>
    public void FncCivilianAnimState(int animState)
    {
        civilianAnimState = animState;

        switch (civilianAnimState)
        {
            case CivilianAnimations.Idle:
                Speed = 0f;
                break;
            case CivilianAnimations.Walk:
                Speed = WalkSpeed;
                break;
            case CivilianAnimations.Run:
                Speed = RunSpeed;
                break;
        }
    }
}
