// Stand-in for the vehicle physics asset (namespace EVP): written from the game's calls, it drives a car's Rigidbody from its inputs.
using UnityEngine;

namespace EVP
{
    /// <summary>
    /// While enabled it drives its Rigidbody each fixed step: throttle speeds it up along its forward
    /// up to a top speed, negative throttle reverses, with none it coasts to a stop, brake and
    /// handbrake slow it, and steer turns it in proportion to its speed.
    /// </summary>
    public class VehicleController : MonoBehaviour
    {
        public float MaxSpeedForward = 25f;
        public float MaxSpeedReverse = 8f;
        public float Acceleration = 8f;
        public float BrakeDeceleration = 20f;
        public float CoastDeceleration = 2f;
        public float TurnDegreesPerMetre = 3f;

        [HideInInspector] public float steerInput;
        [HideInInspector] public float throttleInput;
        [HideInInspector] public float brakeInput;
        [HideInInspector] public float handbrakeInput;

        Rigidbody rigidBody;

        public Rigidbody cachedRigidbody
        {
            get
            {
                if (!rigidBody) rigidBody = GetComponent<Rigidbody>();
                return rigidBody;
            }
        }

        void FixedUpdate()
        {
            Rigidbody rb = cachedRigidbody;
            float speed = Vector3.Dot(rb.velocity, transform.forward);
            float dt = Time.deltaTime;

            if (throttleInput > 0 && speed < MaxSpeedForward)
                speed = Mathf.Min(speed + Acceleration * throttleInput * dt, MaxSpeedForward);
            else if (throttleInput < 0)
                speed = Mathf.MoveTowards(speed, -MaxSpeedReverse, Acceleration * -throttleInput * dt);
            else if (throttleInput == 0)
                speed = Mathf.MoveTowards(speed, 0, CoastDeceleration * dt);

            float brake = Mathf.Clamp01(brakeInput) + Mathf.Clamp01(handbrakeInput);
            speed = Mathf.MoveTowards(speed, 0, BrakeDeceleration * brake * dt);

            transform.Rotate(Vector3.up, Mathf.Clamp(steerInput, -1f, 1f) * TurnDegreesPerMetre * speed * dt, Space.World);
            rb.velocity = transform.forward * speed + new Vector3(0, rb.velocity.y, 0);
        }
    }

    /// <summary>Feeds its target from the game's touch controls while it has one.</summary>
    public class VehicleStandardInput : MonoBehaviour
    {
        public VehicleController target;

        void Update()
        {
            if (target == null || TouchInputManager.Instance == null) return;
            target.steerInput = TouchInputManager.Instance.GetAxis("Horizontal");
            target.throttleInput = TouchInputManager.Instance.GetAxis("Vertical");
            target.brakeInput = 0f;
        }
    }

    /// <summary>Makes a car the player's, or lets it go.</summary>
    public class VehicleManager : MonoBehaviour
    {
        VehicleStandardInput standardInput;
        VehicleCameraController cameraController;

        void Awake()
        {
            standardInput = GetComponent<VehicleStandardInput>();
            cameraController = FindObjectOfType<VehicleCameraController>();
        }

        public void EnableVehicle(VehicleController vehicle)
        {
            vehicle.enabled = true;
            RigidbodyPause pause = vehicle.GetComponent<RigidbodyPause>();
            if (pause) pause.pause = false;
            standardInput.target = vehicle;
            cameraController.FncTarget(vehicle.transform, vehicle.transform);
        }

        public void DisableVehicle(VehicleController vehicle)
        {
            standardInput.target = null;
            vehicle.steerInput = 0f;
            vehicle.throttleInput = 0f;
            vehicle.handbrakeInput = 0f;
            vehicle.brakeInput = 1f;
        }
    }

    /// <summary>
    /// Sits behind (south of) and above what it follows, looking at the other transform; the touch
    /// pad turns it around the target. It does not swing with the target, so the joystick's up stays
    /// the camera's forward.
    /// </summary>
    public class VehicleCameraController : MonoBehaviour
    {
        public Transform target;
        public Transform lookAtTarget;
        public float Distance = 6f;
        public float Height = 2.5f;

        float yaw, pitch;

        public void FncTarget(Transform follow, Transform lookAt)
        {
            target = follow;
            lookAtTarget = lookAt;
        }

        public void Aim(Vector2 direction)
        {
            yaw += direction.x;
            pitch = Mathf.Clamp(pitch - direction.y, -30f, 60f);
        }

        void LateUpdate()
        {
            if (target == null) return;
            Quaternion orbit = Quaternion.Euler(pitch, yaw, 0);
            transform.position = target.position + Vector3.up * Height + orbit * new Vector3(0, 0, -Distance);
            transform.LookAt((lookAtTarget != null ? lookAtTarget : target).position + Vector3.up);
        }
    }

    /// <summary>While paused its body is held still.</summary>
    public class RigidbodyPause : MonoBehaviour
    {
        public bool pause;

        Rigidbody rigidBody;

        void Awake()
        {
            rigidBody = GetComponent<Rigidbody>();
        }

        void FixedUpdate()
        {
            if (!pause) return;
            rigidBody.velocity = Vector3.zero;
            rigidBody.angularVelocity = Vector3.zero;
        }
    }

    public class VehicleAudio : MonoBehaviour { }
    public class VehicleTireEffects : MonoBehaviour { }
    public class VehicleViewConfig : MonoBehaviour { }
}
