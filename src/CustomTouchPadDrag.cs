/*
 * Turns drag movement on a UI touch area into look input for the vehicle camera and the
 * first-person camera held by SceneManager. Those cameras are fetched only in the two gameplay
 * scenes checked in Start. OnDrag stores the latest delta. Update scales it, using a smaller
 * factor while aiming, sends it to both cameras and then clears it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CustomTouchPadDrag : MonoBehaviour, IDragHandler {
    EVP.VehicleCameraController vehicleCameraControllerScript;
    FPSCamera fpsCameraScript;
    private Vector2 dragDelta;
    private float rotationX;
    private float rotationY;
    public float TouchSensMult = 0.5f;
    public float TouchSensMultAiming = 0.1f;

    void Start ()
    {
        if(Application.loadedLevelName == "S1_GamePlay City" || Application.loadedLevelName == "S1_GamePlay Mission 3" ||
            UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "S1_GamePlay City" || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "S1_GamePlay Mission 3")
        {
            vehicleCameraControllerScript = SceneManager.Instance.VehicleCameraControllerScript;
            fpsCameraScript = SceneManager.Instance.FpsCameraScript;
        }
    }

    void Update () {
        Vector2 dragDir = dragDelta;

        if (SceneManager.Instance.IsPlayerAiming)
        {
            // Example: a delta of (20, -10) gives (2, -1) while aiming and (10, -5) otherwise.
            rotationX = dragDir.x * TouchSensMultAiming;
            rotationY = dragDir.y * TouchSensMultAiming;
        }
        else
        {
            rotationX = dragDir.x * TouchSensMult;
            rotationY = dragDir.y * TouchSensMult;
        }

        vehicleCameraControllerScript.Aim(new Vector2(rotationX, rotationY));
        fpsCameraScript.Aim(new Vector2(rotationX, rotationY));

        // Clearing makes each drag event count for one frame, so the view stops turning when the
        // finger stops.
        dragDelta = new Vector2(0, 0);
    }

    public void OnDrag(PointerEventData data)
    {
        dragDelta = data.delta;
    }
}
