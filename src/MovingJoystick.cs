/*
 * Holds a joystick's name, axis and value, and converts the axis into an angle.
 */
using UnityEngine;

public class MovingJoystick
{
	public string joystickName;
	public Vector2 joystickAxis;
	public Vector2 joystickValue;
	public EasyJoystick joystick;
	
	public MovingJoystick(){}
	
	public float Axis2Angle(bool inDegree = true){
		// Measured from +y toward +x: an axis of (1,0) gives 90 degrees.
		float angleRad = Mathf.Atan2(joystickAxis.x, joystickAxis.y);
		if(inDegree) return (angleRad * Mathf.Rad2Deg);
		return angleRad;
	}
}
