using UnityEngine;

/// <summary>
/// The player's motor on the player root: moves the body, turns it toward the move, jumps when
/// grounded and feeds the animator. Other scripts find the player by this component.
/// </summary>
public class TPSCharacter : MonoBehaviour
{
    #region Variables
    public float WalkSpeed = 2f;
    public float SprintSpeed = 5f;
    public float JumpPower = 6f;
    public float TurnSpeed = 10f;
    public float GroundCheckDistance = 0.3f;

    [HideInInspector]
    public bool IsGrounded;

    private Rigidbody rigidBody;
    private Animator animator;
    #endregion

    private void Awake()
    {
        rigidBody = GetComponent<Rigidbody>();
        animator = GetComponent<Animator>();
    }

    #region Move
    /// <summary>
    /// move is a world direction of length up to 1; a jump is taken only on the ground.
    /// </summary>
    public void Move(Vector3 move, bool sprint, bool jump)
    {
        if (move.magnitude > 1f)
        {
            move.Normalize();
        }

        IsGrounded = Physics.Raycast(transform.position + Vector3.up * 0.1f, Vector3.down, GroundCheckDistance);

        Vector3 velocity = move * (sprint ? SprintSpeed : WalkSpeed);
        velocity.y = rigidBody.velocity.y;
        if (jump && IsGrounded)
        {
            velocity.y = JumpPower;
        }
        rigidBody.velocity = velocity;

        float turn = 0f;
        if (move.sqrMagnitude > 0.0001f)
        {
            Vector3 localMove = transform.InverseTransformDirection(move);
            turn = Mathf.Atan2(localMove.x, localMove.z);
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(move), TurnSpeed * Time.deltaTime);
        }

        animator.SetFloat(HashIds.Instance.FloatForward, move.magnitude * (sprint ? 1f : 0.5f));
        animator.SetFloat(HashIds.Instance.FloatTurn, turn);
        animator.SetBool(HashIds.Instance.BoolGrounded, IsGrounded);
        animator.SetFloat(HashIds.Instance.FloatJump, IsGrounded ? 0f : rigidBody.velocity.y);
    }
    #endregion
}
