using UnityEngine;

// Sprint by double tap on the move joystick: a second touch in its area within doubleTapTime of the first pushes it until that finger lifts.
public class Input_Tactil_Button_DoubleTap : Input_Button
{
	public float doubleTapTime = 0.3f;

	private Input_Joystick_EasyTouch joystick;
	private float lastTapTime = -1f;
	private Gesture current;

	void Awake()
	{
		joystick = GetComponent<Input_Joystick_EasyTouch>();
	}

	void OnEnable()
	{
		EasyTouch.On_TouchStart += TouchStart;
		EasyTouch.On_TouchUp += TouchUp;
	}

	void OnDisable()
	{
		EasyTouch.On_TouchStart -= TouchStart;
		EasyTouch.On_TouchUp -= TouchUp;
		pressed = false;
	}

	void TouchStart(Gesture _gesture)
	{
		if (!_gesture.IsInRect(joystick.area, false))
			return;
		if (lastTapTime >= 0 && Time.time - lastTapTime <= doubleTapTime)
		{
			current = _gesture;
			pressed = true;
		}
		lastTapTime = Time.time;
	}

	void TouchUp(Gesture _gesture)
	{
		if (_gesture == current)
		{
			current = null;
			pressed = false;
		}
	}
}
