using UnityEngine;

// The on-screen move joystick: a finger that goes down in its screen area (pixels, from the bottom left) gives an axis, its offset from where
// it went down divided by radius and held within 1, until it lifts. Nothing moves while joystick.enable is off.
public class Input_Joystick_EasyTouch : Input_Axis
{
	public EasyJoystick joystick;
	public Rect area = new Rect(0, 0, 400, 400);
	public float radius = 80f;

	private Gesture current;
	private Vector2 start;

	void OnEnable()
	{
		EasyTouch.On_TouchStart += TouchStart;
		EasyTouch.On_TouchDown += TouchDown;
		EasyTouch.On_TouchUp += TouchUp;
	}

	void OnDisable()
	{
		EasyTouch.On_TouchStart -= TouchStart;
		EasyTouch.On_TouchDown -= TouchDown;
		EasyTouch.On_TouchUp -= TouchUp;
		TouchUp(current);
	}

	void TouchStart(Gesture _gesture)
	{
		if (current == null && joystick.enable && _gesture.IsInRect(area, false))
		{
			current = _gesture;
			start = _gesture.position;
		}
	}

	void TouchDown(Gesture _gesture)
	{
		if (_gesture == current)
			axis = Vector2.ClampMagnitude((_gesture.position - start) / radius, 1);
	}

	void TouchUp(Gesture _gesture)
	{
		if (_gesture == current)
		{
			current = null;
			axis = Vector3.zero;
		}
	}
}
