/*
 * Slides the element by tweening its UIAnchor relativeOffset from `from` to `to`, using two iTween
 * value tweens (one per axis) that write through named update callbacks. Both tweens share the
 * same time, delay, ease and loop type, so they stay in step. Only the Y tween reports completion.
 * Its handler either removes this component or replays the slide after pause_time. Start launches
 * the slide only when playOnStart is set; otherwise other code must call startAnimation.
 */
using UnityEngine;
using System.Collections;

public class TweenAnchorPosition : MonoBehaviour
{
	public Vector2 from;

	public Vector2 to;

	public float duration;

	public float delay;

	public float pause_time;

	public bool TweenAlpha;

	public string _looptype = "none";

	public string _easetype = "easeOutCubic";

	public bool playOnStart = true;

	public bool destroyOnComplete = true;

	private Hashtable HT_temp = new Hashtable();

	private void Start()
	{
		StartAnim();
	}

	private void StartAnim()
	{
		if (playOnStart)
		{
			startAnimation();
		}
	}

	public void startAnimation()
	{
		// Snap to the start position first so a replay after a pause jumps back to `from` instead
		// of easing from wherever it stopped.
		gameObject.transform.GetComponent<UIAnchor>().relativeOffset.x = from.x;
		gameObject.transform.GetComponent<UIAnchor>().relativeOffset.y = from.y;

		HT_temp = new Hashtable();
		HT_temp.Add("from", from.x);
		HT_temp.Add("to", to.x);
		HT_temp.Add("time", duration);
		HT_temp.Add("delay", delay);
		HT_temp.Add("easetype", _easetype);
		// iTween finds this callback by its method name on the GameObject, so it must match the
		// method below exactly.
		HT_temp.Add("onupdate", "TweenAnchorPositionrelativeOffsetXUpdate");
		HT_temp.Add("looptype", _looptype);
		iTween.ValueTo(gameObject, HT_temp);

		HT_temp = new Hashtable();
		HT_temp.Add("from", from.y);
		HT_temp.Add("to", to.y);
		HT_temp.Add("time", duration);
		HT_temp.Add("delay", delay);
		HT_temp.Add("easetype", _easetype);
		HT_temp.Add("onupdate", "TweenAnchorPositionrelativeOffsetYUpdate");
		// X has no completion callback; Y ends at the same moment and stands in for both.
		HT_temp.Add("oncomplete", "TweenAnchorPositionOnComplete");
		HT_temp.Add("looptype", _looptype);
		iTween.ValueTo(gameObject, HT_temp);
	}

	private void TweenAnchorPositionrelativeOffsetXUpdate(float value)
	{
		gameObject.transform.GetComponent<UIAnchor>().relativeOffset.x = value;
	}

	private void TweenAnchorPositionrelativeOffsetYUpdate(float value)
	{
		gameObject.transform.GetComponent<UIAnchor>().relativeOffset.y = value;
	}

	private void TweenAnchorPositionOnComplete()
	{
		// Remove the component only after a single, non-repeating run. With pause_time 2, the
		// slide instead replays 2 seconds after each finish and the component is kept.
		if (destroyOnComplete && _looptype == "none" && pause_time == 0)
		{
			Destroy(this);
		}
		if (pause_time != 0 && _looptype == "none")
		{
			Invoke("startAnimation", pause_time);
		}
	}
}
