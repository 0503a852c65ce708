using UnityEngine;

// The posture control of the touch HUD: a finger that goes down in its area (pixels, from the bottom left) is "used" (the view does not turn)
// and gives an axis, its offset from where it went down divided by swipeLength: past 1 up it stands, past 1 down it crouches.
public class Tactil_ActionManager : Input_Axis
{
	public bool used;
	public Rect area = new Rect(0, 400, 400, 400);
	public float swipeLength = 40f;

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
		if (current == null && _gesture.IsInRect(area, false))
		{
			current = _gesture;
			start = _gesture.position;
			used = true;
		}
	}

	void TouchDown(Gesture _gesture)
	{
		if (_gesture == current)
			axis = (_gesture.position - start) / swipeLength;
	}

	void TouchUp(Gesture _gesture)
	{
		if (_gesture == current)
		{
			current = null;
			used = false;
			axis = Vector3.zero;
		}
	}
}
