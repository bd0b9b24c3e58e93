// Stand-in for the on-screen joystick asset (namespace CnControls): written from the game's calls.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CnControls
{
    public static class CnInputManager
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static float GetAxis(string axisName)
        {
            return axes.TryGetValue(axisName, out float value) ? value : 0f;
        }

        internal static void SetAxis(string axisName, float value)
        {
            axes[axisName] = value;
        }
    }

    /// <summary>
    /// Pointer down and drags set the two axes in [-1, 1] from the drag offset; pointer up (or the
    /// joystick being hidden) zeroes them.
    /// </summary>
    public class SensitiveJoystick : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
    {
        public float MovementRange = 50f;
        public string HorizontalAxisName = "Horizontal";
        public string VerticalAxisName = "Vertical";

        private Vector2 offset;

        public void OnPointerDown(PointerEventData eventData)
        {
            offset = Vector2.zero;
            SetAxes();
        }

        public void OnDrag(PointerEventData eventData)
        {
            offset += eventData.delta;
            if (offset.magnitude > MovementRange) offset = offset.normalized * MovementRange;
            SetAxes();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            offset = Vector2.zero;
            SetAxes();
        }

        void OnDisable()
        {
            offset = Vector2.zero;
            SetAxes();
        }

        void SetAxes()
        {
            CnInputManager.SetAxis(HorizontalAxisName, offset.x / MovementRange);
            CnInputManager.SetAxis(VerticalAxisName, offset.y / MovementRange);
        }
    }
}
