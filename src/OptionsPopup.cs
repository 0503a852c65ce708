/*
 * Closes itself and passes the pseudo text and slider value to the validation callback in a
 * Hashtable.
 */
using UnityEngine;
using System.Collections;

public class OptionsPopup : YesNoPopup
{
	public UILabel pseudo;
	public UISlider slider;
	public override void Validate()
	{
		DestroyPopup();
		if (onValid != null)
		{		
			Hashtable ht = new Hashtable();
			ht.Add("Pseudo", pseudo.text);
			ht.Add("Sensitivity", slider.sliderValue);
			onValid(ht);
		}
	}
}
