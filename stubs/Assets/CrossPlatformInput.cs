// Stand-in for the standard assets' cross-platform joystick: the game only finds it as a fallback and hides its object.
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public class Joystick : MonoBehaviour { }
}
