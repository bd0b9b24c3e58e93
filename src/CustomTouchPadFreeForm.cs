/*
 * Feeds touch drags to the vehicle camera and the first-person camera from SceneManager, which are
 * looked up only in the two named gameplay scenes. Each frame, the last drag delta is multiplied
 * by the aiming or normal factor and passed to both cameras' Aim, then reset to zero.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CustomTouchPadFreeForm : MonoBehaviour, IDragHandler {

    EVP.VehicleCameraController vehicleCameraControllerScript;
    FPSCamera fpsCameraScript;
    private Vector2 dragDelta;
    private float rotationX;
    private float rotationY;
    public float TouchSensMult = 0.5f;
    public float TouchSensMultAiming = 0.1f;

    void Start() {
        if (Application.loadedLevelName == "S1_GamePlay City" ||
            Application.loadedLevelName == "S1_GamePlay Mission 3" ||
            UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "S1_GamePlay City" ||
            UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "S1_GamePlay Mission 3") {
            vehicleCameraControllerScript = SceneManager.Instance.VehicleCameraControllerScript;
            fpsCameraScript = SceneManager.Instance.FpsCameraScript;
        }
    }

    void Update() {
        Vector2 dragDir = new Vector2(0, 0);
        dragDir = dragDelta;

        if (SceneManager.Instance.IsPlayerAiming) {
            // Example: a delta of (40, 10) becomes (4, 1) while aiming and (20, 5) otherwise.
            rotationX = dragDir.x * TouchSensMultAiming;
            rotationY = dragDir.y * TouchSensMultAiming;
        } else {
            rotationX = dragDir.x * TouchSensMult;
            rotationY = dragDir.y * TouchSensMult;
        }

        vehicleCameraControllerScript.Aim(new Vector2(rotationX, rotationY));
        fpsCameraScript.Aim(new Vector2(rotationX, rotationY));

        // Without this reset, the last drag would keep turning the cameras every frame after the
        // finger stops.
        dragDelta = new Vector2(0, 0);
    }

    public void OnDrag(PointerEventData data) {
        dragDelta = data.delta;
    }
}
