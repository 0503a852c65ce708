/*
 * Records this button's response in AccountPopup.responseCB on click and swaps its radio sprite.
 */
using UnityEngine;

public class AccountPopupRadioButton : MonoBehaviour 
{
	private UICheckbox checkbox;
	
	[SerializeField]
	private UISprite sprite;
	
	public bool response;
	
	void Awake()
	{
		// Cached once, because OnActivate reads it; Awake must run before any activation.
		checkbox = GetComponent<UICheckbox>();
	}
	
	void OnClick()
	{
		AccountPopup.responseCB = response;
	}
	
	void OnActivate()
	{
		if (checkbox.isChecked)
		{
			sprite.spriteName = "ui_radio_on";
		}
		else
		{
			sprite.spriteName = "ui_radio_off";
		}
	}
}
