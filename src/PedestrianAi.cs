/*
 * Moves a pedestrian along the child transforms of a route object, turning and stepping toward one
 * waypoint at a time through its CharacterController, and sets an Animator integer that picks
 * idle, walk or run. Start collects the waypoints and picks the first animation state. A spawner
 * can instead pass in a route, a start waypoint and a random direction through FncEnable. Each
 * frame the path step runs only while a route exists. Once the pedestrian is farther than
 * PedestrianHidDist from the player found in Start, it is parked far away and deactivated.
 */
using UnityEngine;

public class PedestrianAi : MonoBehaviour
{
    /// <summary>
    /// Parent whose children, in sibling order, are the waypoints; null means no path is followed.
    /// </summary>
    public Transform CivilianRoute;
    /// <summary>
    /// Must hold at least one material: with an empty array Random.Range(0, 0) yields index 0,
    /// which does not exist.
    /// </summary>
    public Material[] CivilianMaterials;

    /// <summary>
    /// Uses the nested EndPointDecision below, not the top-level enum of the same name.
    /// </summary>
    public EndPointDecision FinalPointDecision;
    public enum EndPointDecision
    {
        Loop,
        ReverseLoop,
        RespawnAtStartPos,
    }
    /// <summary>
    /// When true the waypoint index counts down; FncEnable sets it at random and the end-of-path
    /// handling flips it.
    /// </summary>
    public bool ReverseLoop;

    private GameObject player;
    private Transform spawnPosTrans;

    private Animator animator;
    private CharacterController characterController;
    private int civilianAnimState;
    private Vector3 moveDirection;

    private Transform[] pathPoints;
    private int curPathPoint;
    private int nextWayPoint ;

    /// <summary>
    /// Horizontal (XZ) distance at which a waypoint counts as reached; height differences are
    /// ignored.
    /// </summary>
    public float DistFromTargetWayPoint = 1f;
    public float PedestrianHidDist = 150f;

    /// <summary>
    /// Start sets this from WalkSpeed and FncCivilianAnimState sets it from WalkSpeed, RunSpeed or
    /// 0, so an inspector value would be overwritten.
    /// </summary>
    [HideInInspector]
    public float Speed = 2.0f;

    public float WalkSpeed = 1.5f;
    public float RunSpeed = 3f;

    /// <summary>
    /// Rate for both the rotation lerp and the moveDirection lerp; at 10 and 60 fps each frame
    /// closes about 17% of the gap.
    /// </summary>
    public float TurnSpeed = 10f;
    
    public class CivilianAnimations
    {
        public const int Idle = 0;
        public const int Walk = 1;
        public const int Run = 2;
    }

    // Use this for initialization
    void Awake()
    {
        // Integer Random.Range excludes its upper bound, so every index from 0 to Length-1 can
        // come up.
        transform.GetChild(0).GetComponent<Renderer>().material = CivilianMaterials[Random.Range(0, CivilianMaterials.Length)];

        animator = GetComponent<Animator>();
        characterController = GetComponent<CharacterController>();
    }

    void Start()
    {      
        // The player is looked up once and HidePedestrian reads it every frame, so a TPSCharacter
        // must exist when Start runs.
        player = GameObject.FindObjectOfType<TPSCharacter>().gameObject;

        if (CivilianRoute != null)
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

    // Update is called once per frame
    void Update()
    {
        // HidePedestrian nulls the route, which stops path following from then on.
        if (animator != null && CivilianRoute != null)
            UpdateFollowPathSmoothRot();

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

    void HidePedestrian()
    {
        float dist = Vector3.Distance(transform.position, player.transform.position);

        if(dist > PedestrianHidDist)
        {
            CivilianRoute = null;
            curPathPoint = 0;
            transform.position = new Vector3(1000, 1000, 1000);

            // Only a pedestrian from a spawner (spawnPosTrans, set by FncEnable) frees it; one
            // placed in the scene has no spawner.
            if (spawnPosTrans) spawnPosTrans.GetComponent<PedestrianSpawner>().IsPedestrianSpawned = false;
            gameObject.SetActive(false);
        }
    }

    public int CurPathPoint
    {
        get
        {
            return curPathPoint;
        }

        set
        {
            curPathPoint = value;
        }
    }

    void GetPathPoints()
    {
        pathPoints = new Transform[CivilianRoute.childCount];

        for (int i = 0; i < pathPoints.Length; i++)
        {
            pathPoints[i] = CivilianRoute.GetChild(i).GetComponent<Transform>();
        }
    }

    void UpdateFollowPathSmoothRot()
    {
        // An index outside the waypoint array skips movement entirely and only prints the child
        // count and index.
        if (curPathPoint >= 0 && curPathPoint < pathPoints.Length)
        {
            Vector3 targetPoint = new Vector3(pathPoints[curPathPoint].transform.position.x, 0, pathPoints[curPathPoint].transform.position.z);
            // The target is put at the pedestrian's own height so the look rotation and move
            // direction stay horizontal.
            targetPoint.y = transform.position.y;

            Quaternion turnTo = Quaternion.LookRotation((targetPoint - transform.position).normalized);

            transform.rotation = Quaternion.Lerp(transform.rotation, turnTo, Time.deltaTime * TurnSpeed);

            if (Vector3.Distance(new Vector3(transform.position.x, 0, transform.position.z), new Vector3(pathPoints[curPathPoint].position.x, 0, pathPoints[curPathPoint].position.z)) <= DistFromTargetWayPoint)
            {
                // FOR LOOP
                if (ReverseLoop)
                {
                    curPathPoint--;
                }
                else
                {
                    curPathPoint++;
                }

                // Example with four waypoints moving forward: reaching index 3 makes it 4. Loop
                // goes back to 0, ReverseLoop turns around at 3, and RespawnAtStartPos teleports
                // to waypoint 0 with a new material.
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

                            gameObject.transform.GetChild(0).GetComponent<Renderer>().material = CivilianMaterials[Random.Range(0, CivilianMaterials.Length)];
                            gameObject.transform.position = pathPoints[curPathPoint].transform.position;
                            break;
                    }
                }

                // REVERSE LOOP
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

                            gameObject.transform.GetChild(0).GetComponent<Renderer>().material = CivilianMaterials[Random.Range(0, CivilianMaterials.Length)];
                            gameObject.transform.position = pathPoints[curPathPoint].transform.position;
                            break;
                    }
                }
            }

            // targetPoint was taken before the index changed, so on an arrival frame the step
            // still heads for the reached waypoint; the new target applies next frame.
            Vector3 moveDiff = (targetPoint - transform.position).normalized;
            moveDirection = Vector3.Lerp(moveDirection, moveDiff, Time.deltaTime * TurnSpeed);

            // With Speed 0 (idle) the pedestrian still turns but stays in place.
            characterController.Move(moveDirection * Speed * Time.deltaTime);
            animator.SetInteger("CivilianAnimState", civilianAnimState);
        }
        else
        {
            print("Error: " + CivilianRoute.childCount + " | " + curPathPoint);
        }
    }

    void UpdateFollowPathInstantRot()
    {
        transform.LookAt(CivilianRoute.GetChild(nextWayPoint));

        transform.Translate(Vector3.forward * Speed * Time.deltaTime);
        animator.SetInteger("CivilianAnimState", civilianAnimState);

        float dist = Vector3.Distance(transform.position, CivilianRoute.transform.GetChild(nextWayPoint).position);

        if (dist < DistFromTargetWayPoint)
        {
            nextWayPoint++;
        }

        if (nextWayPoint >= CivilianRoute.childCount)
        {
            nextWayPoint = 0;
        }
    }

    /// <summary>
    /// Stores the spawner's transform so HidePedestrian can release it, then loads the route's
    /// waypoints. pathPoint must be below the route's child count.
    /// </summary>
    public void FncEnable(Transform selfTrans, Transform civilianRoute, int pathPoint)
    {
        spawnPosTrans = selfTrans;
        CivilianRoute = civilianRoute;
        GetPathPoints();
        curPathPoint = pathPoint;

        // Random.Range(0, 2) returns 0 or 1, giving each direction an even chance.
        int makeReverse = Random.Range(0, 2);

        if(makeReverse == 0)
        {
            ReverseLoop = false;
        }
        else
        {
            ReverseLoop = true;
        }
    }

    /// <summary>
    /// Values other than the three constants still reach the animator but leave Speed unchanged.
    /// </summary>
    public void FncCivilianAnimState(int animState)
    {
        civilianAnimState = animState;

        switch (civilianAnimState)
        {
            case CivilianAnimations.Idle:
                Speed = 0;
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
