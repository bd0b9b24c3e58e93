/*
 * Slows cars tagged "CarAi" by putting brake torque on the rear wheel colliders of the CarAi on
 * the collider's root object. The torque stays on while CurSpeed is above MinCarSpeed and is
 * released at or below it. IsInBrakeSector stops CarAi.Move from applying its own torque
 * meanwhile, and leaving the zone clears both flags and the brakes.
 */
using UnityEngine;

public class BrakingSector : MonoBehaviour
{
    public float MaxBrakeTorque;
    public float MinCarSpeed;

    void OnTriggerStay(Collider other)
    {
        if (other.tag == "CarAi")
        {
            var otherCarSpeed = other.transform.root.GetComponent<CarAi>().CurSpeed;

            // Example: with MinCarSpeed 40, a car at 55 km/h is braked on every physics step until
            // its rounded speed drops to 40, then released while it stays inside.
            if (otherCarSpeed > MinCarSpeed)
            {
                other.transform.root.GetComponent<CarAi>().IsInBrakeSector = true;

                other.transform.root.GetComponent<CarAi>().WheelRl.brakeTorque = MaxBrakeTorque;
                other.transform.root.GetComponent<CarAi>().WheelRr.brakeTorque = MaxBrakeTorque;
            }
            else
            {
                other.transform.root.GetComponent<CarAi>().IsInBrakeSector = false;

                other.transform.root.GetComponent<CarAi>().WheelRl.brakeTorque = 0;
                other.transform.root.GetComponent<CarAi>().WheelRr.brakeTorque = 0;
            }

            other.transform.root.GetComponent<CarAi>().IsBraking = true;

        }

    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "CarAi")
        {
            other.transform.root.GetComponent<CarAi>().IsInBrakeSector = false;

            other.transform.root.GetComponent<CarAi>().WheelRl.brakeTorque = 0;
            other.transform.root.GetComponent<CarAi>().WheelRr.brakeTorque = 0;

            other.transform.root.GetComponent<CarAi>().IsBraking = false;
        }
    }


}
