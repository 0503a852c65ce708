/*
 * A yes/no popup that closes itself and passes the input label's text to the validation callback.
 */
using UnityEngine;

public class InputPopup : YesNoPopup
{
	public UILabel inputText;

	public override void Validate()
	{		
		DestroyPopup();
		if (onValid != null)
		{
			onValid(inputText.text);
		}
	}
}
