// Stand-in for the EasyTouch touch-gesture plug-in (and its EasyJoystick): gestures come from the
// host or a test through EasyTouch.FeedTouch, which raises the static events as a finger goes down,
// moves and lifts.
using System.Collections.Generic;
using UnityEngine;

public class Gesture
{
	internal Vector2 startPosition;
	public Vector2 position;
	public Vector2 deltaPosition;
	public EasyTouch.SwipeType swipe = EasyTouch.SwipeType.None;

	// Whether position lies in rect; a GUI rect counts y from the top of the screen.
	public bool IsInRect(Rect rect, bool guiRect)
	{
		Vector2 p = position;
		if (guiRect) p.y = Screen.height - p.y;
		return rect.Contains(p);
	}
}

public class EasyTouch : MonoBehaviour
{
	public enum SwipeType { None, Left, Right, Up, Down }

	public delegate void TouchStartHandler(Gesture gesture);
	public delegate void TouchDownHandler(Gesture gesture);
	public delegate void TouchUpHandler(Gesture gesture);
	public delegate void SwipeHandler(Gesture gesture);

	public static event TouchStartHandler On_TouchStart;
	public static event TouchDownHandler On_TouchDown;
	public static event TouchUpHandler On_TouchUp;
	public static event SwipeHandler On_Swipe;

	static EasyTouch mInstance;
	static Dictionary<int, Gesture> mFingers = new Dictionary<int, Gesture>();

	// Seconds a finger must stay down to make a long tap, and pixels it may move and still be still.
	public float longTapTime = 1f;
	public float StationnaryTolerance = 25f;

	// The scene's EasyTouch; one is made when none is there yet.
	public static EasyTouch instance
	{
		get
		{
			if (mInstance == null) mInstance = new GameObject("EasyTouch").AddComponent<EasyTouch>();
			return mInstance;
		}
	}

	void Awake() { if (mInstance == null) mInstance = this; }

	// One sample of finger `finger` at a screen position: down=true while it touches, false when it
	// lifts. Raises On_TouchStart on the first sample, On_TouchDown while down, On_Swipe once it has
	// moved past StationnaryTolerance, and On_TouchUp when it lifts.
	public static void FeedTouch(int finger, Vector2 position, bool down)
	{
		Gesture g;
		bool known = mFingers.TryGetValue(finger, out g);
		if (!known)
		{
			if (!down) return;
			g = new Gesture();
			g.startPosition = position;
			g.position = position;
			mFingers[finger] = g;
			if (On_TouchStart != null) On_TouchStart(g);
		}
		else
		{
			g.deltaPosition = position - g.position;
			g.position = position;
		}

		Vector2 moved = g.position - g.startPosition;
		if (moved.magnitude > instance.StationnaryTolerance)
		{
			if (Mathf.Abs(moved.x) > Mathf.Abs(moved.y)) g.swipe = moved.x > 0f ? SwipeType.Right : SwipeType.Left;
			else g.swipe = moved.y > 0f ? SwipeType.Up : SwipeType.Down;
			if (known && On_Swipe != null && g.deltaPosition != Vector2.zero) On_Swipe(g);
		}

		if (down)
		{
			if (On_TouchDown != null) On_TouchDown(g);
		}
		else
		{
			mFingers.Remove(finger);
			if (On_TouchUp != null) On_TouchUp(g);
		}
	}
}

// EasyTouch's on-screen joystick: the switches the scripts turn on and off.
public class EasyJoystick : MonoBehaviour
{
	public bool enable = true;
	public bool isActivated = true;
}
