/*
 * A login popup that closes itself and passes the email and password in a Hashtable to the
 * validation callback.
 */
using UnityEngine;
using System.Collections;

public class LoginPopup : YesNoPopup
{
	public UILabel email;

	public UILabel mdp;

	public override void Validate()
	{
		// A label still holding its literal "Email" or "Password" text counts as unfilled.
		if (email.text == "Email" ||
			mdp.text == "Password")
		{
			PopupBuilder.GetInstance().CreateValidationPopup().Init(
				Localization.instance.Get("LoginError"), 
				Localization.instance.Get("FieldsEmpty"),
				null, null
			);
			return;
		}
		
		DestroyPopup();
		if (onValid != null)
		{
			Hashtable ht = new Hashtable();
			ht.Add("Email", email.text);
            ht.Add("Mdp", mdp.text);
			onValid(ht);
		}
	}
}
