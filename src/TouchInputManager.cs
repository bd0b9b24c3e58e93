/*
 * Turns on-screen drive buttons into smoothed "Horizontal" and "Vertical" axis values that vehicle
 * code reads through GetAxis. The UI buttons report their press state, target value and ramp rate
 * through FncRace, FncReverse, FncSteerRight and FncSteerLeft. Each frame, Update moves both
 * values toward their targets while Fire1 is held and back toward zero otherwise.
 */
using UnityEngine;

public class TouchInputManager : MonoBehaviour
{
    public static TouchInputManager Instance;

    private bool isRace, isReverse, isSteerRight, isSteerLeft;
    private float horizontalAxisPosFinalValue, horizontalAxisNegFinalValue, verticalAxisPositiveFinalValue,
        verticalAxisNegativeFinalValue, horizontalAxisCurrentValue, verticalAxisCurrentValue;
    /// <summary>
    /// Ramp rates in axis units per second. They are shared by each pair of opposite buttons, so
    /// the last button to report sets the rate for both directions.
    /// </summary>
    private float sensitivityX, sensitivityY;
    private string axisName;

    private void Awake()
    {
        Instance = this;
    }

    private void Update()
    {
        // While Fire1 is held, forward wins over reverse and right wins over left, and a value
        // with no active button eases back to zero. For example, a sensitivity of 2 with a target
        // of 1 rises from 0 to 1 in 0.5 seconds. A sensitivity of 0 freezes the value where it is.
        if (Input.GetButton("Fire1"))
        {

            if (isRace)
            {
                verticalAxisCurrentValue = Mathf.MoveTowards(verticalAxisCurrentValue, verticalAxisPositiveFinalValue, sensitivityY * Time.deltaTime);
            }
            else if (isReverse)
            {
                verticalAxisCurrentValue = Mathf.MoveTowards(verticalAxisCurrentValue, verticalAxisNegativeFinalValue, sensitivityY * Time.deltaTime);
            }
            else
            {
                verticalAxisCurrentValue = Mathf.MoveTowards(verticalAxisCurrentValue, 0f, sensitivityY * Time.deltaTime);
            }

            if (isSteerRight)
            {
                horizontalAxisCurrentValue = Mathf.MoveTowards(horizontalAxisCurrentValue, horizontalAxisPosFinalValue, sensitivityX * Time.deltaTime);
            }
            else if (isSteerLeft)
            {
                horizontalAxisCurrentValue = Mathf.MoveTowards(horizontalAxisCurrentValue, horizontalAxisNegFinalValue, sensitivityX * Time.deltaTime);
            }
            else
            {
                horizontalAxisCurrentValue = Mathf.MoveTowards(horizontalAxisCurrentValue, 0f, sensitivityX * Time.deltaTime);
            }
        }
        else
        {
            horizontalAxisCurrentValue = Mathf.MoveTowards(horizontalAxisCurrentValue, 0, sensitivityX * Time.deltaTime);
            verticalAxisCurrentValue = Mathf.MoveTowards(verticalAxisCurrentValue, 0, sensitivityY * Time.deltaTime);
        }
    }

    public void FncRace(bool _pointerOver, float _axisValue, float _sensitivity, string _axisName)
    {
        isRace = _pointerOver;
        verticalAxisPositiveFinalValue = _axisValue;
        sensitivityY = _sensitivity;
        axisName = _axisName;
    }

    public void FncReverse(bool _pointerOver, float _axisValue, float _sensitivity, string _axisName)
    {
        isReverse = _pointerOver;
        verticalAxisNegativeFinalValue = _axisValue;
        sensitivityY = _sensitivity;
        axisName = _axisName;
    }

    public void FncSteerRight(bool _pointerOver, float _axisValue, float _sensitivity, string _axisName)
    {
        isSteerRight = _pointerOver;
        horizontalAxisPosFinalValue = _axisValue;
        sensitivityX = _sensitivity;
        axisName = _axisName;
    }

    public void FncSteerLeft(bool _pointerOver, float _axisValue, float _sensitivity, string _axisName)
    {
        isSteerLeft = _pointerOver;
        horizontalAxisNegFinalValue = _axisValue;
        sensitivityX = _sensitivity;
        axisName = _axisName;
    }

    /// <summary>
    /// Matches the names exactly, and any other name returns 0.
    /// </summary>
    public float GetAxis(string _axisName)
    {
        if (_axisName == "Horizontal")
        {
            return horizontalAxisCurrentValue;
        }
        if (_axisName == "Vertical")
        {
            return verticalAxisCurrentValue;
        }
        return 0;
    }

    /// <summary>
    /// Snaps both axes to zero immediately instead of letting Update ease them down.
    /// </summary>
    public void FncVehicleUiDisabled()
    {
        verticalAxisCurrentValue = 0;
        horizontalAxisCurrentValue = 0;
    }
}
