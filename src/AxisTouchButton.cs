/*
 * Turns pointer enter and exit on a UI element into drive and steer input for the
 * TouchInputManager on the object tagged GameController. The inspector's axis type and sign select
 * one of four calls: vertical positive races, vertical negative reverses, horizontal positive
 * steers right and horizontal negative steers left. Enter sends true and exit sends false. Each
 * call also passes the sign as an int, the sensitivity and the axis name. Disabling the element
 * releases every direction and notifies the manager.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class AxisTouchButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	public enum AxisTypes { Horizontal, Vertical }
	public AxisTypes AxisType;
	/// <summary>
	/// Positive and Negative cast to 1 and -1. For example, Horizontal with Negative calls
	/// FncSteerLeft(true, -1, 3, "Horizontal") on enter with the default sensitivity.
	/// </summary>
	public enum AxisValues { Positive = 1, Negative = -1}
	public AxisValues AxisValue = AxisValues.Positive;
	public float Sensitivity = 3f;
	private TouchInputManager touchInputManagerScript;

    private void Start()
    {
		// Looked up once in Start, so the GameController object with TouchInputManager must exist
		// by then.
		touchInputManagerScript = GameObject.FindGameObjectWithTag("GameController").GetComponent<TouchInputManager>();
    }

    public void OnPointerEnter(PointerEventData data)
    {
        if (AxisType.ToString() == "Vertical" && AxisValue == AxisValues.Positive)
        {
            touchInputManagerScript.FncRace(true, (int)AxisValue, Sensitivity, AxisType.ToString());
        }
        if (AxisType.ToString() == "Vertical" && AxisValue == AxisValues.Negative)
        {
            touchInputManagerScript.FncReverse(true, (int)AxisValue, Sensitivity, AxisType.ToString());
        }
        if (AxisType.ToString() == "Horizontal" && AxisValue == AxisValues.Positive)
        {
            touchInputManagerScript.FncSteerRight(true, (int)AxisValue, Sensitivity, AxisType.ToString());
        }
        if (AxisType.ToString() == "Horizontal" && AxisValue == AxisValues.Negative)
        {
            touchInputManagerScript.FncSteerLeft(true, (int)AxisValue, Sensitivity, AxisType.ToString());
        }
    }

    public void OnPointerExit(PointerEventData data)
    {
        if (AxisType.ToString() == "Vertical" && AxisValue == AxisValues.Positive)
        {
            touchInputManagerScript.FncRace(false, (int)AxisValue, Sensitivity, AxisType.ToString());
        }
        if (AxisType.ToString() == "Vertical" && AxisValue == AxisValues.Negative)
        {
            touchInputManagerScript.FncReverse(false, (int)AxisValue, Sensitivity, AxisType.ToString());
        }
        if (AxisType.ToString() == "Horizontal" && AxisValue == AxisValues.Positive)
        {
            touchInputManagerScript.FncSteerRight(false, (int)AxisValue, Sensitivity, AxisType.ToString());
        }
        if (AxisType.ToString() == "Horizontal" && AxisValue == AxisValues.Negative)
        {
            touchInputManagerScript.FncSteerLeft(false, (int)AxisValue, Sensitivity, AxisType.ToString());
        }
    }

    void OnDisable()
    {
		// Unity's object test is false before Start has assigned the manager or after it is
		// destroyed, so an early disable sends nothing.
		if(touchInputManagerScript)
		{
			VehicleControlsDisabled();
			touchInputManagerScript.FncVehicleUiDisabled();
		}
    }

	void VehicleControlsDisabled()
	{
		// Releases all four directions with value 0, whatever this button's own axis, so no input
		// stays held after the element is hidden.
		touchInputManagerScript.FncRace(false, 0, Sensitivity, AxisType.ToString());
        touchInputManagerScript.FncReverse(false, 0, Sensitivity, AxisType.ToString());
        touchInputManagerScript.FncSteerRight(false, 0, Sensitivity, AxisType.ToString());
        touchInputManagerScript.FncSteerLeft(false, 0, Sensitivity, AxisType.ToString());
	}

}
