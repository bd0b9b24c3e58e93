/*
 * Makes a wheel mesh follow its WheelCollider each frame, spinning by rpm and yawing by steer
 * angle. It places the mesh on the ground hit below, or at full suspension drop when nothing is
 * hit.
 */
using UnityEngine;

public class WheelControl : MonoBehaviour
{
    public WheelCollider MyWheelCollider;

    void Update()
    {
        // rpm / 60 * 360 converts revolutions per minute to degrees per second; 60 rpm spins 360
        // degrees each second.
        transform.Rotate(MyWheelCollider.rpm / 60 * 360 * Time.deltaTime, 0, 0);

        transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, MyWheelCollider.steerAngle - transform.localEulerAngles.z, transform.localEulerAngles.z);

        RaycastHit hitTemp;
        Vector3 wheelPosition;
        if (Physics.Raycast(MyWheelCollider.transform.position, -MyWheelCollider.transform.up, out hitTemp, MyWheelCollider.radius + MyWheelCollider.suspensionDistance))
        {
            wheelPosition = hitTemp.point + MyWheelCollider.transform.up * MyWheelCollider.radius;
        }
        else
        {
            wheelPosition = MyWheelCollider.transform.position - MyWheelCollider.transform.up * MyWheelCollider.suspensionDistance;
        }

        transform.position = wheelPosition;
    }
}
