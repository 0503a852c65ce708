/*
 * Does nothing until Begin is called. Begin slides the UIAnchor relativeOffset from `from` to `to`
 * with one iTween value tween per axis. When AlphaTween is set, it also tweens the UISprite alpha
 * from AlphaFrom to AlphaTo and then deactivates the whole GameObject. All tweens share duration,
 * delay, ease and loop type. The Y tween's completion removes this component when the loop type is
 * "none".
 */
using UnityEngine;
using System.Collections;

public class TweenAnchorPositionInstantiable : MonoBehaviour
{
	public Vector2 from;

	public Vector2 to;

	public float duration;

	public float delay;

	public bool AlphaTween;

	public float AlphaFrom;

	public float AlphaTo;

	private Hashtable HT_temp;

	public string _looptype = "none";

	public string _easetype = "easeOutCubic";

	private void Awake()
	{
	}

	public void Begin()
	{
		// The fade uses the same duration and delay as the movement, so the object is hidden about
		// when the slide ends.
		if (AlphaTween)
		{
			HT_temp = new Hashtable();
			HT_temp.Add("from", AlphaFrom);
			HT_temp.Add("to", AlphaTo);
			HT_temp.Add("time", duration);
			HT_temp.Add("delay", delay);
			HT_temp.Add("easetype", _easetype);
			HT_temp.Add("onupdate", "AlphaUpdate");
			HT_temp.Add("oncomplete", "AlphaComplete");
			HT_temp.Add("looptype", _looptype);
			iTween.ValueTo(gameObject, HT_temp);
		}

		// Unlike startAnimation in the other class, this does not snap the offset to `from` first,
		// so the first frame is set by the tween.
		HT_temp = new Hashtable();
		HT_temp.Add("from", from.x);
		HT_temp.Add("to", to.x);
		HT_temp.Add("time", duration);
		HT_temp.Add("delay", delay);
		HT_temp.Add("easetype", _easetype);
		HT_temp.Add("onupdate", "relativeOffsetXUpdate");
		HT_temp.Add("looptype", _looptype);
		iTween.ValueTo(gameObject, HT_temp);

		HT_temp = new Hashtable();
		HT_temp.Add("from", from.y);
		HT_temp.Add("to", to.y);
		HT_temp.Add("time", duration);
		HT_temp.Add("delay", delay);
		HT_temp.Add("easetype", _easetype);
		HT_temp.Add("onupdate", "relativeOffsetYUpdate");
		// Only Y reports completion, because X runs on identical timing.
		HT_temp.Add("oncomplete", "OnComplete");
		HT_temp.Add("looptype", _looptype);
		iTween.ValueTo(gameObject, HT_temp);
	}

	private void AlphaUpdate(float value)
	{
		gameObject.transform.GetComponent<UISprite>().alpha = value;
	}

	private void AlphaComplete()
	{
		// Deactivating hides the element and its children, but this component is still attached to
		// the object.
		gameObject.SetActive(false);
	}

	private void relativeOffsetXUpdate(float value)
	{
		gameObject.transform.GetComponent<UIAnchor>().relativeOffset.x = value;
	}

	private void relativeOffsetYUpdate(float value)
	{
		gameObject.transform.GetComponent<UIAnchor>().relativeOffset.y = value;
	}

	private void OnComplete()
	{
		// Looping tweens keep the component, since they never finish on their own.
		if (_looptype == "none")
		{
			Destroy(this);
		}
	}
}
