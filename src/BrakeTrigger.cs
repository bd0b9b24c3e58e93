/*
 * Flags the parent vehicle as braking while a collider stays inside this trigger, and clears the
 * flag when one leaves; colliders tagged "Ground" and objects carrying a VehicleSpawner are
 * ignored. The flag is set on each of three controller types that exists up the parent chain.
 */
using UnityEngine;

public class BrakeTrigger : MonoBehaviour
{
    void OnTriggerStay(Collider other)
    {
        // Unity's Object-to-bool conversion makes this comparison true when the other object has
        // no VehicleSpawner component.
        if (other.tag != "Ground" && other.GetComponent<VehicleSpawner>()== false )
        {
            if (GetComponentInParent<SimpleCarAiPointFollow>())
            {
                GetComponentInParent<SimpleCarAiPointFollow>().IsBraking = true;
            }

            if (GetComponentInParent<CarAiPoint>())
            {
                GetComponentInParent<CarAiPoint>().IsBraking = true;
            }

            if (GetComponentInParent<VehicleAiInput>())
            {
                GetComponentInParent<VehicleAiInput>().IsBraking = true;

                // The position is in this trigger's local space, so a negative x means the object
                // lies to the trigger's left.
                GetComponentInParent<VehicleAiInput>().CollidingObjectPos = transform.InverseTransformPoint(other.transform.position);
            }
        }

    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag != "Ground" && other.GetComponent<VehicleSpawner>() == false)
        {
            if (GetComponentInParent<SimpleCarAiPointFollow>())
            {
                GetComponentInParent<SimpleCarAiPointFollow>().IsBraking = false;
            }

            if (GetComponentInParent<CarAiPoint>())
            {
                GetComponentInParent<CarAiPoint>().IsBraking = false;
            }

            if (GetComponentInParent<VehicleAiInput>())
            {
                GetComponentInParent<VehicleAiInput>().IsBraking = false;
            }
        }
    }
}
