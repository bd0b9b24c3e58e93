// Stand-in for the motorbike kit: written from the game's calls, it rides the bike's Rigidbody from the touch controls.
using UnityEngine;

/// <summary>
/// While enabled (the player rides) it drives the bike from the TouchInputManager axes; a ridden
/// bike that lies over reports the crash once.
/// </summary>
public class BikeControl : MonoBehaviour
{
    public float MaxSpeed = 20f;
    public float Acceleration = 6f;
    public float TurnDegreesPerMetre = 4f;
    public float GroundCheckDistance = 0.6f;
    [HideInInspector] public bool grounded;

    private Rigidbody rigidBody;
    private bool isCrashed;

    void Awake()
    {
        rigidBody = GetComponent<Rigidbody>();
    }

    void FixedUpdate()
    {
        grounded = Physics.Raycast(transform.position + Vector3.up * 0.1f, Vector3.down, GroundCheckDistance);

        if (Vector3.Angle(transform.up, Vector3.up) > 60f)
        {
            if (!isCrashed)
            {
                isCrashed = true;
                PlayerManager.Instance.FncPlayerBikeCrashed();
            }
            return;
        }
        isCrashed = false;

        float speed = Vector3.Dot(rigidBody.velocity, transform.forward);
        float throttle = TouchInputManager.Instance.GetAxis("Vertical");
        float target = throttle >= 0 ? MaxSpeed * throttle : MaxSpeed * 0.25f * throttle;
        speed = Mathf.MoveTowards(speed, target, Acceleration * Time.deltaTime);
        transform.Rotate(Vector3.up, TouchInputManager.Instance.GetAxis("Horizontal") * TurnDegreesPerMetre * speed * Time.deltaTime, Space.World);
        rigidBody.velocity = transform.forward * speed + new Vector3(0, rigidBody.velocity.y, 0);
    }
}

/// <summary>The rider's animation driver; the game only switches it on and off and reads its centre of mass.</summary>
public class BikeAnimation : MonoBehaviour
{
    public Transform CenterOfMass;
}
