using UnityEngine;

/// <summary>
/// On player-drivable cars: while this is the player's car and Btn_Nitro is held, the car is pushed
/// forward and the nitro drains, with the flame shown; an empty tank gives nothing until the button is
/// released. While it is not held, the nitro refills.
/// </summary>
public class VehicleNitro : MonoBehaviour
{
    #region Variables
    public GameObject NitroFlame;
    public float NitroTotal = 100f;
    public float DrainSpeed = 25f;
    public float RefillSpeed = 10f;

    private float nitroLeft = 100f;
    private Rigidbody rigidBody;
    #endregion

    private void Awake()
    {
        rigidBody = GetComponent<Rigidbody>();
        nitroLeft = NitroTotal;
    }

    private void FixedUpdate()
    {
        bool isPlayerVehicle = gameObject.tag == "PlayerVehicle";
        bool isNitroHeld = isPlayerVehicle && SceneManager.Instance.IsNitroOn;
        bool isNitroOn = isNitroHeld && nitroLeft > 0;

        if (isNitroOn)
        {
            rigidBody.velocity += transform.forward * SceneManager.Instance.VehicleNitroSpeed * Time.deltaTime;
            nitroLeft = Mathf.Max(nitroLeft - DrainSpeed * Time.deltaTime, 0);
        }
        else if (!isNitroHeld)
        {
            nitroLeft = Mathf.Min(nitroLeft + RefillSpeed * Time.deltaTime, NitroTotal);
        }

        if (NitroFlame)
        {
            NitroFlame.SetActive(isNitroOn);
        }
        if (isPlayerVehicle)
        {
            UiManager.Instance.FncNitroBar(nitroLeft / NitroTotal * 100f);
        }
    }
}
