using UnityEngine;

public class VehicleDriverHandler : MonoBehaviour
{
    #region Variables
    public enum VehicleTypes
    {
        Moving,
        Stationary,
    }
    public VehicleTypes VehicleType;
    public GameObject PlayerDriver;
    public GameObject DummyDriver;
    #endregion

    #region Awake
    /// <summary>
    /// Moving vehicles start with a visible dummy driver. Stationary ones start empty until
    /// FncPlayerDriving is called.
    /// </summary>
    private void Awake()
    {
        switch (VehicleType)
        {
            case VehicleTypes.Moving:
                DummyDriver.SetActive(true);
                PlayerDriver.SetActive(false);
                break;
            case VehicleTypes.Stationary:
                DummyDriver.SetActive(false);
                PlayerDriver.SetActive(false);
                break;
            default:
                break;
        }
    }
    #endregion

    #region FncPlayerDriving
    /// <summary>
    /// We can use this function using the Unity events manager.
    /// We can disable or enable the dummy driver and the player driver.
    /// </summary>
    /// <param name="isPlayerDriving"></param>
    /// <param name="isCivilianDriving"></param>
    public void FncPlayerDriving(bool isPlayerDriving, bool isCivilianDriving)
    {
        // The player flag takes priority. If both flags are true, only the player driver is shown.
        if (isPlayerDriving)
        {
            PlayerDriver.SetActive(true);
            DummyDriver.SetActive(false);
        }
        // vehicle can be a civilian vehicle that can be attached to
        // the mission colliders.
        else if(isCivilianDriving)
        {
            PlayerDriver.SetActive(false);
            DummyDriver.SetActive(true);
        }
        else
        {
            PlayerDriver.SetActive(false);
            DummyDriver.SetActive(false);
        }
    }
    #endregion
}
