/*
 * Slides and fades four groups of menu widgets in or out with iTween. Each public show or hide
 * method walks the children of the first object in each group and hands each child to
 * ProxyTweenPLAY2, along with an ease, a duration and start and end values. That helper creates a
 * follower object under this one, carrying hackonupdateparams aimed at the child. It records the
 * child's starting opacity once in hackRecInitValues, then starts a value tween whose update and
 * completion messages go to the follower. Vertical tweens are shifted by the child's anchor offset
 * from MasterObjectRefY, and fades use a 0 to 100 scale.
 */
using System.Collections;
using UnityEngine;

public class AnimationControllerMultiIndex : MonoBehaviour {
	
	/// <summary>
	/// Only element 0 of each group array is read, and its direct children are what get animated,
	/// so each array needs at least one entry.
	/// </summary>
	public GameObject[] Group_QUICKCHALLENGE;
	public GameObject[] Group_TITLE;
	public GameObject[] Group_FORM;
	public GameObject[] Group_BACKGROUND;
		
	void Start () {
	
	}
	
	private GameObject[] SELECT_GROUP;
	/// <summary>
	/// Passed to every tween as the vertical reference that anchor offsets are measured against; at
	/// 0 the offset is just the absolute anchor y.
	/// </summary>
	private float MasterObjectRefY;
	/// <summary>
	/// Read only by alpha tweens: when it is 1 they end at the recorded starting opacity instead of
	/// the passed target.
	/// </summary>
	private int sens;  // 0=out 1=in
	/// <summary>
	/// Moves quick-challenge, title and form children to negative targets with staggered durations
	/// of 1, 0.6 and 0.5 seconds, while the background fades from 100 to 0.
	/// </summary>
	public void outToUp() {
		foreach (Transform child in Group_QUICKCHALLENGE[0].transform) {
			Hashtable arg1 = new Hashtable();
			arg1.Add("easetype", iTween.EaseType.easeInOutQuad);
			arg1.Add("time", 1.0f);
			ProxyTweenPLAY2(arg1, -67f,   -150f, child.gameObject, MasterObjectRefY);
		}
		foreach (Transform child in Group_TITLE[0].transform) {
			Hashtable arg1 = new Hashtable();
			arg1.Add("easetype", iTween.EaseType.easeInOutQuad);
			arg1.Add("time", 0.6f);
			ProxyTweenPLAY2(arg1, 488f, -300f, child.gameObject, MasterObjectRefY);
		}
		foreach (Transform child in Group_FORM[0].transform) {
			Hashtable arg1 = new Hashtable();
			arg1.Add("easetype", iTween.EaseType.easeInOutQuad);
			arg1.Add("time", 0.5f);
			ProxyTweenPLAY2(arg1, -289f, -450f, child.gameObject, MasterObjectRefY);
		}
		foreach (Transform child in Group_BACKGROUND[0].transform) {
			Hashtable arg1 = new Hashtable();
			arg1.Add("easetype", iTween.EaseType.easeInOutQuad);
			// 250 / 1000f is float division giving 0.25 seconds; without the f suffix, integer
			// division would give 0.
			arg1.Add("time", 250 / 1000f);
			ProxyTweenPLAY2(arg1, 100f, 0f, child.gameObject, MasterObjectRefY, "alpha");
		}
	}
	/// <summary>
	/// Mirror of outToUp: same start values and durations, but positive targets, so the groups
	/// leave downward.
	/// </summary>
	public void outToDown() {
		foreach (Transform child in Group_QUICKCHALLENGE[0].transform) {
			Hashtable arg1 = new Hashtable();
			arg1.Add("easetype", iTween.EaseType.easeInOutQuad);
			arg1.Add("time", 1.0f);
			ProxyTweenPLAY2(arg1, -67f, 150f, child.gameObject, MasterObjectRefY);
		}
		foreach (Transform child in Group_TITLE[0].transform) {
			Hashtable arg1 = new Hashtable();
			arg1.Add("easetype", iTween.EaseType.easeInOutQuad);
			arg1.Add("time", 0.6f);
			ProxyTweenPLAY2(arg1, 488f, 300f, child.gameObject, MasterObjectRefY);
		}
		foreach (Transform child in Group_FORM[0].transform) {
			Hashtable arg1 = new Hashtable();
			arg1.Add("easetype", iTween.EaseType.easeInOutQuad);
			arg1.Add("time", 0.5f);
			ProxyTweenPLAY2(arg1, -289f, 450f, child.gameObject, MasterObjectRefY);
		}
		foreach (Transform child in Group_BACKGROUND[0].transform) {
			Hashtable arg1 = new Hashtable();
			arg1.Add("easetype", iTween.EaseType.easeInOutQuad);
			arg1.Add("time", 250 / 1000f);
			ProxyTweenPLAY2(arg1, 100f, 0f, child.gameObject, MasterObjectRefY, "alpha");
		}		
	}
	/// <summary>
	/// Fades quick-challenge and background in linearly over 0.3 seconds and brings title and form
	/// from offset starts back toward their places, for example title from 588 to -200.
	/// </summary>
	public void inFromUp() {
		foreach (Transform child in Group_QUICKCHALLENGE[0].transform) {
			Hashtable arg1 = new Hashtable();
			arg1.Add("easetype", iTween.EaseType.linear);
			arg1.Add("time", 300 / 1000f);
			ProxyTweenPLAY2(arg1, 0f, 100f, child.gameObject, MasterObjectRefY, "alpha");
		}
		foreach (Transform child in Group_TITLE[0].transform) {
			Hashtable arg1 = new Hashtable();
			arg1.Add("easetype", iTween.EaseType.easeInOutQuad);
			arg1.Add("time", 0.6f);
			ProxyTweenPLAY2(arg1, 588f, -200f, child.gameObject, MasterObjectRefY);
		}
		foreach (Transform child in Group_FORM[0].transform) {
			Hashtable arg1 = new Hashtable();
			arg1.Add("easetype", iTween.EaseType.easeInOutQuad);
			arg1.Add("time", 0.6f);
			ProxyTweenPLAY2(arg1, -189f, -350f, child.gameObject, MasterObjectRefY);
		}
		foreach (Transform child in Group_BACKGROUND[0].transform) {
			Hashtable arg1 = new Hashtable();
			arg1.Add("easetype", iTween.EaseType.linear);
			arg1.Add("time", 300 / 1000f);
			ProxyTweenPLAY2(arg1, 0f, 100f, child.gameObject, MasterObjectRefY, "alpha");
		}
	}
	/// <summary>
	/// Uses the same values as inFromUp; the integer targets -200 and -350 convert implicitly to
	/// float.
	/// </summary>
	public void inFromDown() {
		foreach (Transform child in Group_QUICKCHALLENGE[0].transform) {
			Hashtable arg1 = new Hashtable();
			arg1.Add("easetype", iTween.EaseType.linear);
			arg1.Add("time", 300 / 1000f);
			ProxyTweenPLAY2(arg1, 0f, 100f, child.gameObject, MasterObjectRefY, "alpha");
		}
		foreach (Transform child in Group_TITLE[0].transform) {
			Hashtable arg1 = new Hashtable();
			arg1.Add("easetype", iTween.EaseType.easeInOutQuad);
			arg1.Add("time", 0.6f);
			ProxyTweenPLAY2(arg1, 588f, -200, child.gameObject, MasterObjectRefY);
		}
		foreach (Transform child in Group_FORM[0].transform) {
			Hashtable arg1 = new Hashtable();
			arg1.Add("easetype", iTween.EaseType.easeInOutQuad);
			arg1.Add("time", 0.6f);
			ProxyTweenPLAY2(arg1, -189f, -350, child.gameObject, MasterObjectRefY);
		}
		foreach (Transform child in Group_BACKGROUND[0].transform) {
			Hashtable arg1 = new Hashtable();
			arg1.Add("easetype", iTween.EaseType.linear);
			arg1.Add("time", 300 / 1000f);
			ProxyTweenPLAY2(arg1, 0f, 100f, child.gameObject, MasterObjectRefY, "alpha");
		}
	}
	private void ProxyTweenPLAY2(Hashtable _href, float _from, float _to, GameObject _ref, float _YRef, string TweenType = "y") {
		// A new follower is created on every call, so each tween gets its own callback receiver.
		GameObject followerPanel = new GameObject();
		followerPanel.name = "_follower_"+_ref.name;
		followerPanel.transform.parent = this.gameObject.transform;
		followerPanel.AddComponent(typeof(hackonupdateparams));
		followerPanel.GetComponent<hackonupdateparams>().redirectTarget = _ref;
		followerPanel.GetComponent<hackonupdateparams>().TweenType = TweenType;
		
		//init
		if (_ref.GetComponent<hackRecInitValues>() == null) {
			// Starting opacity is captured only on an element's first tween, so later fades
			// restore the original value rather than a partly faded one. GetChild(0) requires the
			// element to have at least one child.
			_ref.AddComponent(typeof(hackRecInitValues));
			if (_ref.transform.GetChild(0).GetComponent<UISprite>()) {
				_ref.GetComponent<hackRecInitValues>().InitialAlpha = _ref.transform.GetChild(0).GetComponent<UISprite>().alpha;
			}
			if (_ref.transform.GetChild(0).GetComponent<UILabel>()) {
				_ref.GetComponent<hackRecInitValues>().InitialAlpha = _ref.transform.GetChild(0).GetComponent<UILabel>().alpha;
			}
			// The checks run in order and each overwrites InitialAlpha, so a UITexture wins over a
			// UILabel, which wins over a UISprite.
			if (_ref.transform.GetChild(0).GetComponent<UITexture>()) {
				_ref.GetComponent<hackRecInitValues>().InitialAlpha = _ref.transform.GetChild(0).GetComponent<UITexture>().alpha;
			}
		}
		
		followerPanel.GetComponent<hackonupdateparams>().TweenType = TweenType;
		float offsetReference = 0f;
		if (TweenType == "alpha") {
			// Example: an InitialAlpha of 0.8 gives a target of 80. The widget is set to the start
			// value first, so the fade begins from that value rather than from its current
			// opacity.
			if (sens == 1) {
				if (_ref.transform.GetChild(0).GetComponent<UISprite>()) {
					_to = (_ref.GetComponent<hackRecInitValues>().InitialAlpha)*100;
					_ref.transform.GetChild(0).GetComponent<UISprite>().alpha = _from;
				}
				if (_ref.transform.GetChild(0).GetComponent<UILabel>()) {
					_to = (_ref.GetComponent<hackRecInitValues>().InitialAlpha)*100;
					_ref.transform.GetChild(0).GetComponent<UILabel>().alpha = _from;
				}
				if (_ref.transform.GetChild(0).GetComponent<UITexture>()) {
					_to = (_ref.GetComponent<hackRecInitValues>().InitialAlpha)*100;
					_ref.transform.GetChild(0).GetComponent<UITexture>().alpha = _from;
				}
			} else {
				
			}
			// Fades work on absolute values, so no anchor shift is applied.
			offsetReference = 0f;
		} else {
			// Requires a UIAnchor on the element. Example: anchor y 20 and reference 0 give an
			// offset of 20, so the title's outToUp tween runs from 468 to -320 and the anchor is
			// snapped to 468 first. Mathf.Abs makes the shift the same whether the anchor sits
			// above or below the reference.
			offsetReference = Mathf.Abs(_ref.GetComponent<UIAnchor>().relativeOffset.y-_YRef);
			_ref.GetComponent<UIAnchor>().relativeOffset.y = _from-offsetReference;
		}
		// Hashtable.Add throws on a duplicate key, so each call needs a fresh table without these
		// keys; every caller builds a new one.
		_href.Add("from", _from-offsetReference);
		_href.Add("to", _to-offsetReference);
		// iTween sends the _onupdate and _oncomplete messages to the follower rather than to this
		// object, which is why the follower carries hackonupdateparams with redirectTarget.
		_href.Add("onupdate", "_onupdate");
		_href.Add("oncomplete", "_oncomplete");
		_href.Add("oncompletetarget", followerPanel);
		_href.Add("onupdatetarget", followerPanel);			
		iTween.ValueTo(followerPanel, _href);
	}	
	/// <summary>
	/// Simpler variant: the caller's table must already hold from and to. No opacity is recorded,
	/// no anchor offset is applied and TweenType is not set.
	/// </summary>
	private void ProxyTweenPLAY(Hashtable _href, GameObject _ref) {
		GameObject followerPanel = new GameObject();
		followerPanel.name = "_follower_"+_ref.name;
		followerPanel.transform.parent = this.gameObject.transform;
		followerPanel.AddComponent(typeof(hackonupdateparams));
		followerPanel.GetComponent<hackonupdateparams>().redirectTarget = _ref;
		_href.Add("onupdate", "_onupdate");
		_href.Add("oncomplete", "_oncomplete");
		_href.Add("oncompletetarget", followerPanel);
		_href.Add("onupdatetarget", followerPanel);
		iTween.ValueTo(followerPanel, _href);
	}
}
