/*
 * Drives a CharacterController along the children of VehicleRoute in order. Start copies them into
 * an array, and each Update turns toward the current waypoint, advances once within
 * DistFromTargetWayPoint on the ground plane, and moves along a smoothed heading. After the last
 * waypoint the index wraps to 0, where the vehicle is teleported or drives back. The route needs
 * at least one child, since index 0 is read every frame.
 */
using UnityEngine;


[RequireComponent(typeof(CharacterController))]
[RequireComponent(typeof(Animation))]
public class VehicleHandler : MonoBehaviour
{
    #region Variables
    public bool RespawnInsteadLoop = true;

    public Transform VehicleRoute;

    public float DistFromTargetWayPoint = 1;
    public float Speed = 10;
    public float Slip = 10;

    private Animation animation;
    private CharacterController characterController;
    private Vector3 moveDirection;
    private int randVehicle;
    private Transform[] pathPoints;
    private int curPathPoint;
    #endregion

    #region Start / Update / Awake
    private void Awake()
    {
        characterController = GetComponent<CharacterController>();
    }

    void Start()
    {
        if (VehicleRoute != null) GetPathPoints();
    }

    void Update()
    {
        if (VehicleRoute != null) UpdateFollowPathSmoothRot();       
    }
    #endregion

    #region GetPathPoints
    void GetPathPoints()
    {
        pathPoints = new Transform[VehicleRoute.childCount];

        for (int i = 0; i < pathPoints.Length; i++)
        {
            pathPoints[i] = VehicleRoute.GetChild(i).GetComponent<Transform>(); 
        }
    }
    #endregion
    #region UpdateFollowPathSmoothRot
    void UpdateFollowPathSmoothRot()
    {

        var lookPos = new Vector3(pathPoints[curPathPoint].transform.position.x, 0, pathPoints[curPathPoint].transform.position.z);
        lookPos.y = transform.position.y;
        var rotation = Quaternion.LookRotation((lookPos - transform.position).normalized);
        // The Lerp factor is deltaTime times Slip: with Slip 10 at 60 frames per second it is
        // about 0.17, closing roughly a sixth of the remaining turn each frame.
        transform.rotation = Quaternion.Lerp(transform.rotation, rotation, Time.deltaTime * Slip);



        if (Vector3.Distance(new Vector3(transform.position.x, 0, transform.position.z), new Vector3(pathPoints[curPathPoint].position.x, 0, pathPoints[curPathPoint].position.z)) <= DistFromTargetWayPoint)
        {
            curPathPoint++;
            if (curPathPoint >= (pathPoints.Length))
            {
                curPathPoint = 0;
                if (RespawnInsteadLoop)
                {
                    // The controller is off for the teleport, or its next Move would put the
                    // vehicle back.
                    characterController.enabled = false;
                    gameObject.transform.position = pathPoints[curPathPoint].transform.position;
                    characterController.enabled = true;
                }
            }
            // The move below heads for the new target, not the one just reached.
            lookPos = new Vector3(pathPoints[curPathPoint].position.x, transform.position.y, pathPoints[curPathPoint].position.z);
        }

        var direction = (lookPos - transform.position).normalized;

        // The heading eases toward the target the same way, so the vehicle drifts through corners,
        // and since moveDirection starts at zero it speeds up over the first frames.
        moveDirection = Vector3.Lerp(moveDirection, direction, Time.deltaTime * Slip);

        // With Speed 10 and a full-length heading this covers 10 units per second; lookPos shares
        // the vehicle's height, so there is no vertical motion.
        characterController.Move(moveDirection * Speed * Time.deltaTime);

    }
    #endregion
}
