// Stand-in for the NGUI 2.x user interface plug-in (Tasharen): the event camera and the controls that
// turn taps into messages (button message, checkbox, slider, pop-up list). Taps come from the host or
// a test through UICamera.Click.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	static List<UICamera> mList = new List<UICamera>();

	// The camera of the first event camera in the scene.
	public static Camera mainCamera
	{
		get
		{
			foreach (UICamera c in mList)
			{
				if (c != null && c.GetComponent<Camera>() != null) return c.GetComponent<Camera>();
			}
			return null;
		}
	}

	void OnEnable() { if (!mList.Contains(this)) mList.Add(this); }
	void OnDisable() { mList.Remove(this); }

	// A tap on go, as NGUI reports it to the object under the finger: OnPress(true), OnPress(false),
	// then OnClick. Returns false (and sends nothing) when go is missing or inactive.
	public static bool Click(GameObject go)
	{
		if (go == null || !go.activeInHierarchy) return false;
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		if (go != null && go.activeInHierarchy) go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		return true;
	}
}

// Sends functionName, with this button's GameObject as the argument, to target (this object when
// target is null; with includeChildren, to the target and every object under it).
public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease, OnDoubleClick }

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;
	public bool includeChildren = false;

	void OnClick() { if (enabled && trigger == Trigger.OnClick) Send(); }
	void OnDoubleClick() { if (enabled && trigger == Trigger.OnDoubleClick) Send(); }

	void OnPress(bool isPressed)
	{
		if (enabled && ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))) Send();
	}

	void OnHover(bool isOver)
	{
		if (enabled && ((isOver && trigger == Trigger.OnMouseOver) || (!isOver && trigger == Trigger.OnMouseOut))) Send();
	}

	void Send()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		GameObject go = target != null ? target : gameObject;
		if (includeChildren)
		{
			foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
			{
				t.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
			}
		}
		else go.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

// A toggle; with radioButtonRoot set, checking it unchecks the other checkboxes under that root.
// A change is reported to onStateChange and as functionName(state) to eventReceiver (or this object).
public class UICheckbox : MonoBehaviour
{
	public delegate void OnStateChange(bool state);

	public static UICheckbox current;

	public bool startsChecked = true;
	public Transform radioButtonRoot;
	public GameObject eventReceiver;
	public string functionName = "OnActivate";
	public OnStateChange onStateChange;

	bool mChecked;
	bool mStarted;

	public bool isChecked
	{
		get { return mStarted ? mChecked : startsChecked; }
		set { if (radioButtonRoot == null || value || !mStarted) Set(value); }
	}

	void Start()
	{
		mStarted = true;
		mChecked = false;
		if (startsChecked) Set(true);
	}

	void OnClick()
	{
		if (enabled) isChecked = !isChecked;
	}

	void Set(bool state)
	{
		if (!mStarted)
		{
			startsChecked = state;
			return;
		}
		if (mChecked == state) return;

		if (radioButtonRoot != null && state)
		{
			foreach (UICheckbox cb in radioButtonRoot.GetComponentsInChildren<UICheckbox>(true))
			{
				if (cb != this && cb.radioButtonRoot == radioButtonRoot && cb.mStarted && cb.mChecked) cb.Set(false);
			}
		}
		mChecked = state;

		current = this;
		if (onStateChange != null) onStateChange(state);
		if (!string.IsNullOrEmpty(functionName))
		{
			GameObject go = eventReceiver != null ? eventReceiver : gameObject;
			go.SendMessage(functionName, state, SendMessageOptions.DontRequireReceiver);
		}
		current = null;
	}
}

// A value from 0 to 1 (in numberOfSteps steps when above 1); a change is reported to onValueChange
// and as functionName(value) to eventReceiver (or this object).
public class UISlider : MonoBehaviour
{
	public delegate void OnValueChange(float val);

	public static UISlider current;

	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";
	public int numberOfSteps = 0;
	public OnValueChange onValueChange;

	[SerializeField] float rawValue = 1f;

	public float sliderValue
	{
		get
		{
			float val = rawValue;
			if (numberOfSteps > 1) val = Mathf.Round(val * (numberOfSteps - 1)) / (numberOfSteps - 1);
			return val;
		}
		set
		{
			float before = sliderValue;
			rawValue = Mathf.Clamp01(value);
			float after = sliderValue;
			if (before != after) Notify(after);
		}
	}

	void Notify(float val)
	{
		current = this;
		if (onValueChange != null) onValueChange(val);
		if (!string.IsNullOrEmpty(functionName))
		{
			GameObject go = eventReceiver != null ? eventReceiver : gameObject;
			go.SendMessage(functionName, val, SendMessageOptions.DontRequireReceiver);
		}
		current = null;
	}
}

// A choice among items; setting selection reports the new item to onSelectionChange and as
// functionName(item) to eventReceiver (or this object).
public class UIPopupList : MonoBehaviour
{
	public delegate void OnSelectionChange(string item);

	public static UIPopupList current;

	public List<string> items = new List<string>();
	public GameObject eventReceiver;
	public string functionName = "OnSelectionChange";
	public OnSelectionChange onSelectionChange;

	[SerializeField] string mSelected;

	public string selection
	{
		get { return mSelected; }
		set
		{
			if (mSelected == value) return;
			mSelected = value;
			current = this;
			if (onSelectionChange != null) onSelectionChange(value);
			if (!string.IsNullOrEmpty(functionName))
			{
				GameObject go = eventReceiver != null ? eventReceiver : gameObject;
				go.SendMessage(functionName, value, SendMessageOptions.DontRequireReceiver);
			}
			current = null;
		}
	}
}

// A text field: the text typed while it is selected reaches it as OnInput (from the host or a test)
// and goes to its label; the label's first text is a placeholder that the first input replaces.
public class UIInput : MonoBehaviour
{
	public UILabel label;

	bool mTyped;

	void OnInput(string input)
	{
		if (label == null) return;
		string text = mTyped ? label.text : "";
		foreach (char c in input)
		{
			if (c == '\b') { if (text.Length > 0) text = text.Substring(0, text.Length - 1); }
			else text += c;
		}
		label.text = text;
		mTyped = true;
	}
}
