using CnControls;
using UnityEngine;

/// <summary>
/// Reads the on-screen joystick relative to the main camera and drives TPSCharacter; sprinting
/// drains stamina. In robot mode the player walks by itself to a vehicle's mount point.
/// </summary>
public class TPSUserControl : MonoBehaviour
{
    #region Variables
    public float PlayerTotalStamina = 10f;
    public float PlayerCurStamina = 10f;
    public float StaminaDrainSpeed = 1f;
    public float RobotStopDistance = 0.3f;

    private TPSCharacter character;
    private Transform mainCamera;
    private Transform robotTarget;
    private bool isSprinting;
    private bool isJumping;
    #endregion

    private void Awake()
    {
        character = GetComponent<TPSCharacter>();
        mainCamera = GameObject.FindGameObjectWithTag("MainCamera").transform;
    }

    private void Update()
    {
        if (robotTarget)
        {
            UpdateRobot();
            return;
        }

        float h = CnInputManager.GetAxis(Names.Horizontal);
        float v = CnInputManager.GetAxis(Names.Vertical);
        Vector3 camForward = Vector3.Scale(mainCamera.forward, new Vector3(1, 0, 1)).normalized;
        Vector3 move = v * camForward + h * mainCamera.right;

        bool sprint = isSprinting && PlayerCurStamina > 0 && move.sqrMagnitude > 0;
        if (sprint)
        {
            PlayerCurStamina = Mathf.Max(PlayerCurStamina - StaminaDrainSpeed * Time.deltaTime, 0);
            if (PlayerCurStamina <= 0)
            {
                isSprinting = false;
            }
            UiManager.Instance.FncPlayerStamina(PlayerCurStamina, PlayerTotalStamina);
        }

        character.Move(move, sprint, isJumping);
        isJumping = false;
    }

    /// <summary>
    /// Walks toward the mount point on the ground plane; on arrival the vehicle is entered.
    /// </summary>
    private void UpdateRobot()
    {
        Vector3 toTarget = robotTarget.position - transform.position;
        toTarget.y = 0;
        if (toTarget.magnitude <= RobotStopDistance)
        {
            robotTarget = null;
            character.Move(Vector3.zero, false, false);
            PlayerManager.Instance.FncGetVehicle();
            return;
        }
        character.Move(toTarget.normalized, false, false);
    }

    #region Fnc
    public void FncSprint(bool isSprint)
    {
        isSprinting = isSprint;
    }

    public void FncJump()
    {
        isJumping = true;
    }

    public void FncRobot(bool isRobot, Transform target)
    {
        robotTarget = isRobot ? target : null;
    }
    #endregion
}
