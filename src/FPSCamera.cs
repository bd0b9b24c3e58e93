/*
 * Rotates a first-person camera from look input, but only while the WeaponHandler above it reports
 * aiming. Aim stores an input vector that keeps applying each frame until replaced. Update adds it
 * to target yaw and pitch, eases the real angles toward the targets, clamps them and rebuilds the
 * local rotation from the start rotation. Near the yaw limits, the whole root object turns as
 * well. FncResetRotation returns the camera to its start pose.
 */
using UnityEngine;

public class FPSCamera : MonoBehaviour
{
    public Vector2 SensitivityMult = new Vector2(0.1f, 0.1f);
    public Vector2 Sensitivity = new Vector2(15f, 15f);
    private Vector2 mouseDirection;
    private float rotationX = 0f;
    private float rotationY = 0f;
    private float rotationXtemp = 0f;
    private float rotationYtemp = 0f;
    public float MinimumX = -360f;//Min Left/Right look
    public float MaximumX = 360f;//Max Left/Right look
    public float MinimumY = -60f;//How much we can lowerdown
    public float MaximumY = 60f;//How much we can look up
    public float DelayMouse = 3f; //More value means mouse will move slower
    private Quaternion originalRotation;
    private WeaponHandler weaponHandlerScript;

    // Use this for initialization
    void Start()
    {
        originalRotation = transform.localRotation;
        weaponHandlerScript = GetComponentInParent<WeaponHandler>();
    }

    // Update is called once per frame
    void Update()
    {
        if (weaponHandlerScript.IsAiming)
        {
            //Move mouse
            rotationXtemp += mouseDirection.x * Sensitivity.x * SensitivityMult.x;
            rotationYtemp += mouseDirection.y * Sensitivity.y * SensitivityMult.y;

            //Smooth rotation by decreasing rotation by DelayMouse
            rotationX += (rotationXtemp - rotationX) / DelayMouse * Time.timeScale;
            rotationY += (rotationYtemp - rotationY) / DelayMouse * Time.timeScale;

            // A full turn resets both yaw values to 0, which keeps the numbers from growing.
            if (rotationX >= 360)
            {
                rotationX = 0;
                rotationXtemp = 0;
            }
            if (rotationX <= -360)
            {
                rotationX = 0;
                rotationXtemp = 0;
            }

            //Limit how much camera can go up/down/left/right
            rotationX = ClampAngle(rotationX, MinimumX + transform.root.rotation.y, MaximumX + transform.root.rotation.y);
            rotationY = ClampAngle(rotationY, MinimumY + transform.root.rotation.x, MaximumY + transform.root.rotation.x);
            // The pitch target is clamped too. Otherwise it could run past the limit, and a
            // reversed drag would not move the view until the target came back.
            rotationYtemp = ClampAngle(rotationYtemp, MinimumY + transform.root.rotation.x, MaximumY + transform.root.rotation.x);

            //Rotate camera direction
            Quaternion yQuaternion = Quaternion.AngleAxis(rotationX, Vector3.up);
            Quaternion xQuaternion = Quaternion.AngleAxis(rotationY, Vector3.left);

            //Perform camera ratation
            transform.localRotation = originalRotation * yQuaternion * xQuaternion;

            // With the default limits of plus or minus 360, this fires within 5 degrees of a full
            // turn and rotates the root about up by the raw input.
            if(rotationX <= MinimumX+5 || rotationX >= MaximumX-5)
            {
                transform.root.Rotate(Vector3.up, mouseDirection.x);
            }
        }
    }

    /// <summary>
    /// Wraps once by 360 before clamping: 370 becomes 10, and -400 becomes -40.
    /// </summary>
    static float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360f)
            angle += 360f;

        if (angle > 360f)
            angle -= 360f;

        return Mathf.Clamp(angle, min, max);
    }

    public void Aim(Vector2 direction)
    {
        mouseDirection = direction;
    }

    /// <summary>
    /// Zeroing the targets as well stops the easing from swinging the camera back to its old angle.
    /// </summary>
    public void FncResetRotation()
    {
        transform.localRotation = originalRotation;
        rotationX = 0;
        rotationY = 0;
        rotationXtemp = 0;
        rotationYtemp = 0;
    }
}
