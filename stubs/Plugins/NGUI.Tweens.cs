// Stand-in for the NGUI 2.x user interface plug-in (Tasharen): the tween base and the alpha tween.
// A tween runs over frames (Time.deltaTime) while enabled; at its end it calls onFinished and sends
// callWhenFinished (with itself) to eventReceiver.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut }
	public enum Style { Once, Loop, PingPong }
	public delegate void OnFinished(UITweener tween);

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public float duration = 1f;
	public float delay = 0f;
	public GameObject eventReceiver;
	public string callWhenFinished;
	public OnFinished onFinished;

	float mFactor = 0f;
	float mDirection = 1f;
	float mWait = 0f;

	public float factor { get { return mFactor; } }

	void OnEnable() { mWait = delay; }

	void Update()
	{
		float dt = Time.deltaTime;
		if (mWait > 0f)
		{
			mWait -= dt;
			if (mWait > 0f) return;
			dt = -mWait;
		}
		mFactor += (duration > 0f ? dt / duration : 1f) * mDirection;

		bool finished = false;
		if (style == Style.Loop)
		{
			if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
			else if (mFactor < 0f) mFactor += Mathf.Ceil(-mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f) { mFactor = 2f - mFactor; mDirection = -1f; }
			else if (mFactor < 0f) { mFactor = -mFactor; mDirection = 1f; }
		}
		else if (mFactor >= 1f || mFactor <= 0f)
		{
			mFactor = Mathf.Clamp01(mFactor);
			finished = true;
		}
		Sample(mFactor);

		if (finished)
		{
			enabled = false;
			if (onFinished != null) onFinished(this);
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
		}
	}

	void Sample(float f)
	{
		// Plain polynomial curves: EaseIn squares the factor (0.5 gives 0.25), EaseOut mirrors it
		// (0.5 gives 0.75) and EaseInOut is smoothstep (0.5 gives 0.5). NGUI builds these eases
		// from sine curves, so the values in mid-tween differ from it, while 0 and 1 still map to
		// 0 and 1.
		switch (method)
		{
			case Method.EaseIn: f = f * f; break;
			case Method.EaseOut: f = 1f - (1f - f) * (1f - f); break;
			case Method.EaseInOut: f = f * f * (3f - 2f * f); break;
		}
		OnUpdate(f);
	}

	protected abstract void OnUpdate(float factor);

	// Runs forward (towards "to") or backward (towards "from") from where the tween is now.
	public void Play(bool forward)
	{
		mDirection = forward ? 1f : -1f;
		enabled = true;
	}

	public void Reset()
	{
		mFactor = mDirection > 0f ? 0f : 1f;
		Sample(mFactor);
	}

	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.mDirection = 1f;
		comp.style = Style.Once;
		comp.enabled = true;
		comp.mWait = comp.delay;
		return comp;
	}
}

// Fades the widget (or the panel) on this object.
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	public float alpha
	{
		get
		{
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) return w.alpha;
			UIPanel p = GetComponent<UIPanel>();
			return p != null ? p.alpha : 1f;
		}
		set
		{
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) w.alpha = value;
			UIPanel p = GetComponent<UIPanel>();
			if (p != null) p.alpha = value;
		}
	}

	protected override void OnUpdate(float factor) { alpha = Mathf.Lerp(from, to, factor); }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.alpha;
		comp.to = alpha;
		if (duration <= 0f)
		{
			comp.OnUpdate(1f);
			comp.enabled = false;
		}
		return comp;
	}
}
