// Stand-in for the iTween tweening plug-in (and its Visual Editor's iTweenEvent): each call adds an
// iTween component to the object, which runs over frames (Time.deltaTime) with its ease and loop
// type and sends its callbacks by name through SendMessage.
// Arguments read: time, speed (move), delay, easetype, looptype, islocal, from/to (ValueTo),
// position/rotation/scale or x/y/z, onstart, onupdate, oncomplete, their *target and *params.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInQuad, easeOutQuad, easeInOutQuad, easeOutCubic, easeOutQuart, easeInOutSine, easeOutExpo, easeInCirc, easeOutCirc, easeOutElastic }
	public enum LoopType { none, loop, pingPong }
	// Accepted under the key "transition"; it changes nothing here.
	public enum TransitionChooser { ScriptableTransition }

	enum Kind { Value, Move, Rotate, Scale }

	Kind mKind;
	Hashtable mArgs;
	float mTime, mDelay, mPercent;
	EaseType mEase;
	LoopType mLoop;
	bool mLocal, mStarted, mDone, mReverse;
	object mFrom, mTo;

	/// <summary>
	/// A missing from or to gives 0 here, and a missing onupdate only skips the callback; iTween's
	/// own ValueTo logs an error and starts no tween when any of the three is missing.
	/// </summary>
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Value); }
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale); }

	// Stops every tween running on target, at once.
	public static void Stop(GameObject target)
	{
		if (target == null) return;
		foreach (iTween t in target.GetComponents<iTween>()) t.Kill();
	}

	internal static iTween Launch(GameObject target, Hashtable args, int kind) { return Launch(target, args, (Kind)kind); }

	static iTween Launch(GameObject target, Hashtable args, Kind kind)
	{
		iTween t = target.AddComponent<iTween>();
		t.mKind = kind;
		t.mArgs = new Hashtable(args);
		t.mTime = args.Contains("time") ? ToFloat(args["time"]) : 1f;
		t.mDelay = args.Contains("delay") ? ToFloat(args["delay"]) : 0f;
		t.mEase = ParseEnum(args["easetype"], EaseType.easeOutExpo);
		t.mLoop = ParseEnum(args["looptype"], LoopType.none);
		t.mLocal = args.Contains("islocal") && (bool)args["islocal"];
		if (t.mDelay <= 0f) t.Begin();
		return t;
	}

	internal void Kill()
	{
		mDone = true;
		enabled = false;
		Destroy(this);
	}

	void Update()
	{
		if (mDone) return;
		float dt = Time.deltaTime;
		if (!mStarted)
		{
			mDelay -= dt;
			if (mDelay > 0f) return;
			dt = -mDelay;
			Begin();
			if (mDone) return;
		}
		mPercent += dt / mTime;
		if (mPercent < 1f)
		{
			Apply(Ease(mReverse ? 1f - mPercent : mPercent));
			return;
		}
		Apply(mReverse ? 0f : 1f);
		Callback("oncomplete");
		if (mDone) return;
		if (mLoop == LoopType.none) Kill();
		else
		{
			mPercent = 0f;
			if (mLoop == LoopType.pingPong) mReverse = !mReverse;
		}
	}

	// Reads the start values and takes over from tweens of the same kind on this object.
	void Begin()
	{
		mStarted = true;
		if (mKind != Kind.Value)
		{
			foreach (iTween t in GetComponents<iTween>())
			{
				if (t != this && t.mKind == mKind && t.mStarted && !t.mDone) t.Kill();
			}
		}
		Transform tr = transform;
		switch (mKind)
		{
			case Kind.Value:
				mFrom = Numeric(mArgs["from"]);
				mTo = Numeric(mArgs["to"]);
				break;
			case Kind.Move:
				mFrom = mLocal ? tr.localPosition : tr.position;
				mTo = Target((Vector3)mFrom, "position", mLocal ? 1 : 0);
				if (mArgs.Contains("speed") && !mArgs.Contains("time"))
				{
					float speed = ToFloat(mArgs["speed"]);
					mTime = speed > 0f ? Vector3.Distance((Vector3)mFrom, (Vector3)mTo) / speed : 0f;
				}
				break;
			case Kind.Rotate:
				mFrom = mLocal ? tr.localEulerAngles : tr.eulerAngles;
				// Euler angles are blended straight from start to end here, so going from 350 to
				// 10 degrees sweeps 340 degrees back; iTween's RotateTo takes the shorter way
				// round, here 20 degrees.
				mTo = Target((Vector3)mFrom, "rotation", mLocal ? 3 : 2);
				break;
			case Kind.Scale:
				mFrom = tr.localScale;
				mTo = Target((Vector3)mFrom, "scale", 4);
				break;
		}
		Callback("onstart");
		if (!mDone && mTime <= 0f)
		{
			Apply(1f);
			Callback("oncomplete");
			Kill();
		}
	}

	// The end point: the named Vector3 (or a Transform's matching value), else x/y/z over start.
	Vector3 Target(Vector3 start, string key, int use)
	{
		object v = mArgs[key];
		Transform t = v as Transform;
		if (t != null)
		{
			switch (use)
			{
				case 0: return t.position;
				case 1: return t.localPosition;
				case 2: return t.eulerAngles;
				case 3: return t.localEulerAngles;
				default: return t.localScale;
			}
		}
		if (v is Vector3) return (Vector3)v;
		Vector3 r = start;
		if (mArgs.Contains("x")) r.x = ToFloat(mArgs["x"]);
		if (mArgs.Contains("y")) r.y = ToFloat(mArgs["y"]);
		if (mArgs.Contains("z")) r.z = ToFloat(mArgs["z"]);
		return r;
	}

	void Apply(float f)
	{
		object value = null;
		if (mFrom is float) value = (float)mFrom + ((float)mTo - (float)mFrom) * f;
		else if (mFrom is Vector3) value = (Vector3)mFrom + ((Vector3)mTo - (Vector3)mFrom) * f;
		else if (mFrom is Vector2) value = (Vector2)mFrom + ((Vector2)mTo - (Vector2)mFrom) * f;
		else if (mFrom is Color) value = (Color)mFrom + ((Color)mTo - (Color)mFrom) * f;

		Transform tr = transform;
		switch (mKind)
		{
			case Kind.Move:
				if (mLocal) tr.localPosition = (Vector3)value; else tr.position = (Vector3)value;
				break;
			case Kind.Rotate:
				if (mLocal) tr.localEulerAngles = (Vector3)value; else tr.eulerAngles = (Vector3)value;
				break;
			case Kind.Scale:
				tr.localScale = (Vector3)value;
				break;
		}
		if (mKind == Kind.Value) Send("onupdate", value);
		else Callback("onupdate");
	}

	void Callback(string key) { Send(key, mArgs[key + "params"]); }

	void Send(string key, object param)
	{
		string method = mArgs[key] as string;
		if (string.IsNullOrEmpty(method)) return;
		GameObject target = mArgs[key + "target"] as GameObject;
		if (target == null) target = gameObject;
		if (param == null) target.SendMessage(method, SendMessageOptions.DontRequireReceiver);
		else target.SendMessage(method, param, SendMessageOptions.DontRequireReceiver);
	}

	float Ease(float t)
	{
		switch (mEase)
		{
			case EaseType.linear: return t;
			case EaseType.easeInQuad: return t * t;
			case EaseType.easeOutQuad: return 1f - (1f - t) * (1f - t);
			case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
			case EaseType.easeOutCubic: return 1f - Mathf.Pow(1f - t, 3f);
			case EaseType.easeOutQuart: return 1f - Mathf.Pow(1f - t, 4f);
			case EaseType.easeInOutSine: return (1f - Mathf.Cos(Mathf.PI * t)) / 2f;
			case EaseType.easeInCirc: return 1f - Mathf.Sqrt(1f - t * t);
			case EaseType.easeOutCirc: return Mathf.Sqrt(1f - (t - 1f) * (t - 1f));
			case EaseType.easeOutElastic:
				return t <= 0f ? 0f : Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * 10f - 0.75f) * (2f * Mathf.PI / 3f)) + 1f;
			default: return 1f - Mathf.Pow(2f, -10f * t);
		}
	}

	static object Numeric(object v)
	{
		if (v is Vector3 || v is Vector2 || v is Color) return v;
		return ToFloat(v);
	}

	static float ToFloat(object v)
	{
		return v == null ? 0f : Convert.ToSingle(v, System.Globalization.CultureInfo.InvariantCulture);
	}

	static T ParseEnum<T>(object v, T fallback) where T : struct
	{
		if (v is T) return (T)v;
		T r;
		if (v is string && Enum.TryParse((string)v, out r)) return r;
		return fallback;
	}
}

// iTween Visual Editor add-on: a tween set up on an object (type and arguments) that Play starts.
public class iTweenEvent : MonoBehaviour
{
	public enum TweenType { ValueTo, MoveTo, RotateTo, ScaleTo }

	public TweenType type = TweenType.MoveTo;
	public Hashtable values = new Hashtable();

	iTween mTween;

	public void Play()
	{
		Stop();
		mTween = iTween.Launch(gameObject, values, (int)type);
	}

	public void Stop()
	{
		if (mTween != null) mTween.Kill();
		mTween = null;
	}
}
