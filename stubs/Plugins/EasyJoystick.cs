// Stand-in for EasyTouch's EasyJoystick (asset-store library not available here): the type MovingJoystick refers to.
using UnityEngine;

public class EasyJoystick : MonoBehaviour
{
}
