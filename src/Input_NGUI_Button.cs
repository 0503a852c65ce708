using UnityEngine;

// An NGUI button of the HUD read as an input: pushed while NGUI reports it pressed. OnPressEvent tells the HUD editor which control was touched.
public class Input_NGUI_Button : Input_Button
{
	public delegate void PressDelegate(GameObject _button);

	public PressDelegate OnPressEvent;

	void OnPress(bool _isPressed)
	{
		pressed = _isPressed;
		if (_isPressed && OnPressEvent != null)
			OnPressEvent(gameObject);
	}

	void OnDisable()
	{
		pressed = false;
	}
}
