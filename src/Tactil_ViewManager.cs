using UnityEngine;

// The touch area that turns the view: a finger that goes down in area (pixels, from the bottom left) and is not taken by another control
// moves _Axis by its motion each frame. It also shoots through _Shoot, by CurrentShootMode: after a long tap (EasyTouch's longTapTime, the
// finger still), or at once (MovingShootButton, the shoot button under the finger); None leaves shooting to the fixed button.
public class Tactil_ViewManager : MonoBehaviour
{
	public enum ShootMode { None, LongTapShoot, MovingShootButton }

	public Input_Axis _Axis;
	public Input_Button _Shoot;
	public GameObject longTapVisual;
	public Rect area = new Rect(400, 0, 100000, 100000);
	public float axisFactor = 0.2f;

	private ShootMode currentShootMode = ShootMode.None;
	private Gesture current;
	private float startTime;

	public ShootMode CurrentShootMode
	{
		get { return currentShootMode; }
		set { currentShootMode = value; }
	}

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
		if (current != null || !_gesture.IsInRect(area, false))
			return;
		current = _gesture;
		startTime = Time.time;
		if (currentShootMode == ShootMode.MovingShootButton)
			_Shoot.pressed = true;
	}

	void TouchDown(Gesture _gesture)
	{
		if (_gesture != current)
			return;
		_Axis.axis = _gesture.deltaPosition * axisFactor;
		if (currentShootMode == ShootMode.LongTapShoot && !_Shoot.pressed && Time.time - startTime >= EasyTouch.instance.longTapTime
			&& _gesture.swipe == EasyTouch.SwipeType.None)
		{
			_Shoot.pressed = true;
			if (longTapVisual != null) longTapVisual.SetActive(true);
		}
	}

	void TouchUp(Gesture _gesture)
	{
		if (_gesture != current)
			return;
		current = null;
		_Axis.axis = Vector3.zero;
		if (currentShootMode != ShootMode.None)
			_Shoot.pressed = false;
		DeactivateLongTapVisual();
	}

	void LateUpdate()
	{
		// the motion is read once, in the frame it was made
		if (_Axis != null) _Axis.axis = Vector3.zero;
	}

	public void DeactivateLongTapVisual()
	{
		if (longTapVisual != null) longTapVisual.SetActive(false);
	}
}
