/*
 * Collects the account sign-up fields, checks them, and hands them to the registered validation
 * callback as a Hashtable. Each failed check opens a separate error popup and returns, so this
 * popup stays open for the user to correct the fields.
 */
using UnityEngine;
using System.Collections;

public class AccountPopup : YesNoPopup
{
	public UILabel email;

	public UILabel login;

	public UILabel mdp;

	public UILabel verifMdp;

	/// <summary>
	/// This is static, so the value is shared by all instances and survives between popups.
	/// Validate sends it as the "Paintballer" entry, with the text "True" or "False".
	/// </summary>
	public static bool responseCB = false;

	public override void Validate()
	{
		if (string.Compare(mdp.text,verifMdp.text) != 0)
		{
			PopupBuilder.GetInstance().CreateValidationPopup().Init(
				Localization.instance.Get("AccountError"), 
				Localization.instance.Get("PasswordError1"),
				null, null
			);
			return;
		}
		// For example, "abc12" fails on length and "abc 123" fails on the space.
		if (mdp.text.Length < 6 || mdp.text.Contains(" "))
		{
			PopupBuilder.GetInstance().CreateValidationPopup().Init(
				Localization.instance.Get("AccountError"), 
				Localization.instance.Get("PasswordError2"),
				null, null
			);
			return;
		}
		if (!UnityTools.IsValid(email.text))
		{
			PopupBuilder.GetInstance().CreateValidationPopup().Init(
				Localization.instance.Get("AccountError"), 
				Localization.instance.Get("EmailError"),
				null, null
			);
			return;
		}

		if (onValid != null)
		{
			Hashtable ht = new Hashtable();
			ht.Add("Email", email.text);
            ht.Add("Login", login.text);
			ht.Add("Mdp", mdp.text);		
			ht.Add("Paintballer", responseCB.ToString());
			onValid(ht);
		}
	}
}
