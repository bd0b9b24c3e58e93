/*
 * Drives an enemy soldier every frame. It applies gravity through its CharacterController, and a
 * plain distance check against the cached player sets its warn state. It then runs the behaviour
 * for that state. Undetected soldiers follow a looping route of waypoints, wander toward random
 * points, or stand and turn in place. A soldier that sees the player faces it, starts a slowed
 * firing animation and pushes nearby Enemy-tagged soldiers into the warned state through
 * FncSoldierWarnState. Awake sorts animation names into groups, and Start picks one clip from each
 * group, so Awake must run first. FncReset restores the saved start pose and clears the detection
 * state.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stationary soldiers idle and turn in place when undetected; Patrol soldiers follow EnemyRoute,
/// or wander randomly when it is unset.
/// </summary>
public enum EnemyType1
{
    Stationary,
    Patrol
}
public class EnemyMarine : MonoBehaviour
{
    public EnemyType1 UnitType;
    public Transform EnemyRoute;
    public Material[] SoldierMaterials;
    public GameObject Bullet;
    public GameObject EnemyBulletSpawner;

    public Vector2 Offset = Vector2.zero;
    /// <summary>
    /// IsSoldierAlive gates all behaviour in UpdateBody after gravity. While IsSoldierWarned is
    /// true the alert cooldown timer runs.
    /// </summary>
    public bool IsPlayerDetected, IsSoldierWarned, IsSoldierAlive = true, IsGrounded;
    public float LifeTimeBullet = 4f;
    /// <summary>
    /// ComradeWarnDistance is the radius for warning other soldiers and is also drawn as a gizmo. A
    /// warned soldier returns to undetected after ComradeWarnTime seconds, and its warned flag
    /// clears after twice that.
    /// </summary>
    public float PlayerDetectDistance = 20f, ComradeWarnDistance = 10f, ComradeWarnTime = 5f;
    /// <summary>
    /// Each axis of a bullet's direction gets a random integer in [-Spread, Spread) plus Offset,
    /// scaled by 0.001.
    /// </summary>
    public int Spread = 10;
    public Vector3 EyeSightScale = new Vector3(35, 35, 20);
    public bool CanDrawGizmos;


    private GameObject player;
    private GameObject[] enemySoldiers;

    private Animation animation;
    private List<string> idleAnims = new List<string>();
    private List<string> walkAnims = new List<string>();
    private List<string> runAnims = new List<string>();
    private List<string> crouchIdleAnims = new List<string>();
    private List<string> fireAnims = new List<string>();

    private bool isShootingOn;

    /// <summary>
    /// timeTillAlertCoolDown accumulates seconds only while IsSoldierWarned is true.
    /// </summary>
    private float distanceFromPlayer, timeTillAlertCoolDown;
    /// <summary>
    /// animationState picks the branch in the wander routines: 0 walks toward the target, 1 idles.
    /// </summary>
    private int soldierWarnState, animationState;
    private Vector3 startPos;
    private Quaternion startRot;
    private float startSpeed;

    /// <summary>
    /// These index the animation name lists; they are chosen once in Start, so a soldier keeps the
    /// same clip variants.
    /// </summary>
    private int randIdleAnim, randWalkAnim, randRunAnim, randCrouchIdleAnim, randFireAnim;

    /// <summary>
    /// fallvelocity is the downward speed, negative while falling and zeroed on landing.
    /// </summary>
    private float fallvelocity;
    private Vector3 moveDirection;
    /// <summary>
    /// Slip is the lerp rate for moveDirection and for path turning. Speed scales every
    /// CharacterController move.
    /// </summary>
    public float GravityMult = 1f; public float Slip = 10; public float Speed = 1.5f;
    public float DistanceToGround = 0.1f;


    public int SoldierWarnState { get => soldierWarnState; }

    public Transform Myself;

    public AudioClip[] footstepSound;

    public Vector3 targetPosition;
    /// <summary>
    /// timethink counts frames, not seconds, until the next random target is chosen.
    /// </summary>
    public int timethink;
    private CharacterController characterController;
    private bool isGrounded;


    /// <summary>
    /// Filled from EnemyRoute's children in hierarchy order. curPathPoint indexes the smooth
    /// follower and nextWayPoint the instant one.
    /// </summary>
    private Transform[] pathPoints;
    private int curPathPoint;
    private int nextWayPoint;
    public float DistFromTargetWayPoint = 1f;


    void Awake()
    {
        // Matching is by substring, so a state can join several lists; a name containing "Crouch
        // Idle" also contains "Idle" and lands in idleAnims too.
        foreach (AnimationState state in GetComponent<Animation>())
        {
            if (state.name.Contains("Idle"))
            {
                idleAnims.Add(state.name);
            }

            if (state.name.Contains("Walk"))
            {
                walkAnims.Add(state.name);
            }

            if (state.name.Contains("Run"))
            {
                runAnims.Add(state.name);
            }

            if (state.name.Contains("Crouch Idle"))
            {
                crouchIdleAnims.Add(state.name);
            }

            if (state.name.Contains("Firing1"))
            {
                fireAnims.Add(state.name);
            }
        }

        //Save original position for reset when player is dead
        startPos = transform.position;
        // Rotation and Speed are saved with position so FncReset can restore all three.
        startRot = transform.rotation;
        startSpeed = Speed;
        timethink = 0;
        // Only the first object tagged Player is cached; UpdateBody reads its position every
        // frame.
        player = GameObject.FindGameObjectWithTag("Player");
    }

    void OnEnable()
    {
        // The integer Random.Range excludes its upper bound, giving an index into
        // SoldierMaterials. One material goes to body, equipment and helmet so they match.
        int randVal = Random.Range(0, SoldierMaterials.Length);
        transform.Find("marine_body_low").GetComponent<Renderer>().material = SoldierMaterials[randVal];
        transform.Find("marine_eq_low").GetComponent<Renderer>().material = SoldierMaterials[randVal];
        transform.Find("marine_helmet_low").GetComponent<Renderer>().material = SoldierMaterials[randVal];
    }

    // Use this for initialization
    void Start()
    {
        if(Myself == null)
        {
            Myself = gameObject.transform;
        }
        characterController = GetComponent<CharacterController>();
        animation = GetComponent<Animation>();

        SelectRandomAnimations();
        // PlayQueued starts the idle clip once whatever is playing has finished.
        animation.PlayQueued(idleAnims[randIdleAnim]);

        if(EnemyRoute != null)
        {
            GetPathPoints();
        }
    }

    // Update is called once per frame
    void Update()
    {

        UpdateBody();
    }

    void UpdateBody()
    {
        // One ground check feeds both the public flag and the private one used below.
        IsGrounded = isGrounded = GroundChecking();
        if (!isGrounded)
        {
            // Falls at 90 units per second squared times GravityMult; landing resets fallvelocity,
            // so each fall starts from rest.
            fallvelocity = fallvelocity - 90 * GravityMult * Time.deltaTime;
            moveDirection.y = fallvelocity;
            // While airborne the controller moves by the full moveDirection, so horizontal motion
            // carries on during the fall.
            characterController.Move(moveDirection * Speed * Time.deltaTime);
        }
        else
        {
            fallvelocity = 0;
        }

        if (IsSoldierAlive)
        {
            distanceFromPlayer = Vector3.Distance(transform.position, player.transform.position);
            // Detection here is purely distance. Leaving range only turns EnemySeePlayer into
            // EnemyCannotSeePlayer, so an EnemyWarned state set by a comrade survives until its
            // own timeout.
            if (distanceFromPlayer <= PlayerDetectDistance) soldierWarnState = Values.EnemySeePlayer;
            else if (soldierWarnState == Values.EnemySeePlayer) soldierWarnState = Values.EnemyCannotSeePlayer;
            if (IsSoldierWarned)
            {
                // Example with ComradeWarnTime 5: UpdateSoldierWarned drops the state to
                // undetected at 5 s, but the flag stays set until 10 s. During that gap
                // WarnOtherSoldiers skips this soldier.
                timeTillAlertCoolDown += Time.deltaTime;

                //Reset warning state after cooldown
                if (timeTillAlertCoolDown > ComradeWarnTime * 2)
                {
                    timeTillAlertCoolDown = 0;
                    IsSoldierWarned = false;
                }
            }

            switch (soldierWarnState)
            {
                case Values.EnemyCannotSeePlayer:
                    UpdatePlayerUndetected();
                    IsPlayerDetected = false;
                    isShootingOn = false;

                    break;
                case Values.EnemyWarned:
                    UpdateSoldierWarned();
                    IsPlayerDetected = false;
                    // Setting the flag every warned frame keeps the cooldown timer above running.
                    IsSoldierWarned = true;
                    isShootingOn = false;

                    break;
                case Values.EnemySeePlayer:
                    UpdatePlayerDetected();
                    IsPlayerDetected = true;
                    // Seeing the player clears the warned flag. Once the player leaves range,
                    // neighbours can warn this soldier again.
                    IsSoldierWarned = false;
                    break;
            }
        }
    }


    /// <summary>
    /// Wanders: every 100–499 frames it picks a random point in a ±200 square and chooses walk or
    /// idle (Random.Range(0, 2) gives 0 or 1). It turns smoothly toward the point and moves by the
    /// lerped direction.
    /// </summary>
    void UpdateOrg()
    {
        if (timethink <= 0)
        {
            targetPosition = new Vector3(Random.Range(-200, 200), 0, Random.Range(-200, 200));
            timethink = Random.Range(100, 500);
            animationState = Random.Range(0, 2);
        }
        else
        {
            timethink -= 1;
        }

        // Flattening the target to the soldier's own height keeps LookRotation from pitching the
        // body.
        targetPosition.y = transform.position.y;
        Quaternion wantedRot = Quaternion.LookRotation((targetPosition - transform.position).normalized);
        transform.rotation = Quaternion.Lerp(transform.rotation, wantedRot, Time.deltaTime * 5);

        switch (animationState)
        {
            case 0: //walk
                animation.CrossFade(walkAnims[randWalkAnim], 0.3f);
                Vector3 dir = (targetPosition - transform.position).normalized;
                moveDirection = Vector3.Lerp(moveDirection, dir, Time.deltaTime * Slip);
                break;

            case 1: //idle
                animation.CrossFade(idleAnims[randIdleAnim], 0.3f);
                moveDirection = Vector3.zero;
                break;
        }

        // The vertical component is replaced by fallvelocity, which is 0 when grounded, so the
        // walk stays level.
        moveDirection.y = fallvelocity;
        characterController.Move(moveDirection * Speed * Time.deltaTime);
    }

    void UpdatePlayerUndetected()
    {
        // A Patrol soldier without a route falls back to random wandering.
        if (UnitType == EnemyType1.Patrol)
        {
            if (EnemyRoute == null)
            {
                UpdateOrg();
            }
            else
            {
                UpdateFollowPathSmoothRot();
            }
        }
        else if (UnitType == EnemyType1.Stationary)
        {
            UpdateStationary();
        }
    }

    void UpdateSoldierWarned()
    {
        // Compares the shared timer with ComradeWarnTime. Example: at 3 s of a 5 s window the
        // soldier still idles facing the player; past 5 s it returns to undetected.
        if (timeTillAlertCoolDown < ComradeWarnTime)
        {
            //Look toward player and wait till cooldown resets
            LookForPlayer();
        }
        else
        {
            //Reset states
            soldierWarnState = Values.EnemyCannotSeePlayer;
            IsPlayerDetected = false;
        }
    }

    void UpdatePlayerDetected()
    {
        PlayerDetected();
    }

    void GetPathPoints()
    {
        // The array is sized to the route's child count, and each child becomes one waypoint.
        pathPoints = new Transform[EnemyRoute.childCount];

        for (int i = 0; i < pathPoints.Length; i++)
        {
            //Connect the points
            pathPoints[i] = EnemyRoute.GetChild(i).GetComponent<Transform>();
        }
    }

    void UpdateFollowPathSmoothRot()
    {
        Vector3 target = new Vector3(pathPoints[curPathPoint].transform.position.x, 0, pathPoints[curPathPoint].transform.position.z);
        target.y = transform.position.y;
        Quaternion wantedRot = Quaternion.LookRotation((target - transform.position).normalized);
        transform.rotation = Quaternion.Lerp(transform.rotation, wantedRot, Time.deltaTime * Slip);

        // Arrival uses horizontal distance only. Stepping past the last waypoint wraps to 0, so
        // the route loops.
        if (Vector3.Distance(new Vector3(transform.position.x, 0, transform.position.z), new Vector3(pathPoints[curPathPoint].transform.position.x, 0, pathPoints[curPathPoint].transform.position.z)) <= DistFromTargetWayPoint)
        {
            curPathPoint++;

            if (curPathPoint >= pathPoints.Length)
            {
                curPathPoint = 0;
            }
        }

        Vector3 dir = (target - transform.position).normalized;
        moveDirection = Vector3.Lerp(moveDirection, dir, Time.deltaTime * Slip);
        characterController.Move(moveDirection * Speed * Time.deltaTime);
        // Walk animation is cross-faded every frame; crossfading to a clip already playing keeps
        // it going.
        animation.CrossFade(walkAnims[randWalkAnim], 0.3f);
    }

    /// <summary>
    /// Turns instantly to face the waypoint and translates the transform directly, without the
    /// CharacterController.
    /// </summary>
    void UpdateFollowPathInstantRot()
    {
        //Set path travel direction
        transform.LookAt(EnemyRoute.GetChild(nextWayPoint)); //Instant rotation
        //Always set mode Walk
        transform.Translate(Vector3.forward * Speed * Time.deltaTime);
        animation.CrossFade(walkAnims[randWalkAnim], 0.3f);

        //Set next campoint when done
        float dist = Vector3.Distance(transform.position, EnemyRoute.transform.GetChild(nextWayPoint).position);
        // Uses full 3D distance, unlike the smooth follower's horizontal check.
        if (dist < DistFromTargetWayPoint)
        {
            nextWayPoint++;
        }

        if (nextWayPoint >= EnemyRoute.childCount)
        {
            nextWayPoint = 0;
        }
    }


    /// <summary>
    /// Random.Range(1, 2) on integers always yields 1, so this soldier only idles. It turns toward
    /// a new random point every 100–499 frames, and the walk case is not reached.
    /// </summary>
    void UpdateStationary()
    {
        if (timethink <= 0)
        {
            targetPosition = new Vector3(Random.Range(-200, 200), 0, Random.Range(-200, 200));
            timethink = Random.Range(100, 500);
            animationState = Random.Range(1, 2);
        }
        else
        {
            timethink -= 1;
        }

        targetPosition.y = transform.position.y;
        Quaternion wantedRot = Quaternion.LookRotation((targetPosition - transform.position).normalized);
        transform.rotation = Quaternion.Lerp(transform.rotation, wantedRot, Time.deltaTime * 5);

        switch (animationState)
        {
            case 0: //walk
                animation.CrossFade(walkAnims[randWalkAnim], 0.3f);
                Vector3 dir = (targetPosition - transform.position).normalized;
                moveDirection = Vector3.Lerp(moveDirection, dir, Time.deltaTime * Slip);
                break;

            case 1: //idle
                animation.CrossFade(idleAnims[randIdleAnim], 0.3f);
                // With horizontal motion zeroed, only fallvelocity moves the controller.
                moveDirection = Vector3.zero;
                break;
        }

        moveDirection.y = fallvelocity;
        characterController.Move(moveDirection * Speed * Time.deltaTime);
    }

    void OnDrawGizmos()
    {

        if (CanDrawGizmos)
        {
            Gizmos.color = Color.green;
            Gizmos.DrawWireSphere(transform.position, ComradeWarnDistance);
        }
    }

    /// <summary>
    /// Grounded if the controller reports so, or if a ray from the collider's bounds centre hits
    /// within DistanceToGround + 0.1 below. Without a collider it returns false.
    /// </summary>
    public bool GroundChecking() //to check ground. if false gravity will pull the player down
    {
        if (GetComponent<Collider>())
        {
            if (characterController.isGrounded)
            {
                return true;
            }

            if (Physics.Raycast(GetComponent<Collider>().bounds.center,
                    -Vector3.up,
                    out RaycastHit hit,
                    DistanceToGround + 0.1f))
            {
                return true;
            }
        }

        return false;
    }


    /// <summary>
    /// Runs every frame while the player is within range: aim and fire, then alert neighbours.
    /// </summary>
    void PlayerDetected()
    {
        ShootAtPlayer();
        WarnOtherSoldiers();
    }
    void ShootAtPlayer()
    {
        // LookAt turns the whole soldier, including pitch, toward the player's position. The
        // spawner aims separately so bullets leave along its forward.
        transform.LookAt(player.transform.position);
        EnemyBulletSpawner.transform.LookAt(player.transform.position);

        // isShootingOn latches, so the firing clip is picked and started once per detection. It is
        // cleared when the state leaves EnemySeePlayer. The clip plays at a tenth of normal speed.
        if (isShootingOn == false)
        {
            isShootingOn = true;
            randFireAnim = Random.Range(0, fireAnims.Count);
            animation.CrossFade(fireAnims[randFireAnim], 0.3f);
            animation[fireAnims[randFireAnim]].speed = 0.1f;
        }

        moveDirection = Vector3.zero;
    }

    void WarnOtherSoldiers()
    {
        //Warn nearby soldiers
        enemySoldiers = GameObject.FindGameObjectsWithTag("Enemy");

        for (int i = 0; i < enemySoldiers.Length; i++)
        {
            //Don't alert itself
            if (enemySoldiers[i] != gameObject)
            {
                float dist = Vector3.Distance(this.transform.position, enemySoldiers[i].transform.position);

                //Is close to warn
                if (dist < ComradeWarnDistance)
                {
                    //Look for sleeping enemy and warn them
                    if (enemySoldiers[i].GetComponent<EnemyMarine>() != null &&
                        enemySoldiers[i].GetComponent<EnemyMarine>().SoldierWarnState == Values.EnemyCannotSeePlayer &&
                        !enemySoldiers[i].GetComponent<EnemyMarine>().IsSoldierWarned)
                    {
                        enemySoldiers[i].GetComponent<EnemyMarine>().FncSoldierWarnState(Values.EnemyWarned);
                    }
                }
            }
        }
    }

    void TakeCover()
    {
    }

    void LookForPlayer()
    {
        animation.CrossFade(idleAnims[randIdleAnim], 0.3f);
        transform.LookAt(player.transform.position);
    }

    /// <summary>
    /// Each index lies in [0, Count) of its list.
    /// </summary>
    private void SelectRandomAnimations()
    {
        randIdleAnim = Random.Range(0, idleAnims.Count);
        randWalkAnim = Random.Range(0, walkAnims.Count);
        randRunAnim = Random.Range(0, runAnims.Count);
        randCrouchIdleAnim = Random.Range(0, crouchIdleAnims.Count);
        randFireAnim = Random.Range(0, fireAnims.Count);
    }

    public void FncFireEnemyBullet()
    {
        if (Bullet)
        {
            Vector3 spawnPos = EnemyBulletSpawner.transform.position;
            GameObject bulletTemp = Instantiate(Bullet, spawnPos, EnemyBulletSpawner.transform.rotation);
            // Example with Offset zero and forward (0,0,1): random values (3,-5,7) give
            // (0.003,-0.005,1.007). Unity normalizes it as the new forward, so the bullet deviates
            // by well under a degree.
            bulletTemp.transform.forward = EnemyBulletSpawner.transform.forward + new Vector3(Random.Range(-Spread, Spread) + Offset.x, Random.Range(-Spread, Spread) + Offset.y, Random.Range(-Spread, Spread)) * 0.001f;
            // Each bullet is destroyed LifeTimeBullet seconds after spawning.
            Destroy(bulletTemp, LifeTimeBullet);
        }
    }
    public void FncReset()
    {
        curPathPoint = 0;
        timethink = 0;
        // The controller keeps its own position, so it is switched off while the transform is set.
        characterController.enabled = false;
        transform.position = startPos; //Set start position back
        transform.rotation = startRot; //Set start rotation back
        characterController.enabled = true;
        fallvelocity = 0;
        Speed = startSpeed;
        timethink = 0;
        IsSoldierAlive = true;
        IsPlayerDetected = false;
        isShootingOn = false;
        // Returning to undetected makes the next UpdateBody resume patrol, wander or idle
        // behaviour.
        soldierWarnState = Values.EnemyCannotSeePlayer;
        animation.PlayQueued(idleAnims[randIdleAnim]);
        timethink = 0;
    }

    public void FncSoldierWarnState(int warnState)
    {
        // Sets the state directly. UpdateBody overrides it on the next frame if the player is
        // within PlayerDetectDistance.
        soldierWarnState = warnState;
    }

}
