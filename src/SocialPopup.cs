/*
 * Popup offering social actions. Each action destroys the popup before acting: one opens a page in
 * the browser, and one sends a Facebook app request whose callback only logs the result.
 */
using UnityEngine;
using Facebook;

public class SocialPopup : Popup {
	//----------------------------------Cancel--------
	protected Popup.ObjectDelegate onRefill;
	protected Popup.ObjectDelegate onSuscribe5000psi;
	protected Popup.ObjectDelegate onSuscribeUnlimited6;
	protected Popup.ObjectDelegate onCancel;
	protected object cancelParameter;
	protected object RefillParameter;
	protected object Suscribe5000psiParameter;
	protected object SuscribeUnlimited6Parameter;
	//---------------------------------

	private GameData _Data;
	private Localization _Loc;

	public static bool waitForFacebook = false;

	/// <summary>
	/// Caches GameData and Localization; InviteFriends reads its request message from the latter.
	/// </summary>
	void Awake() {
		_Data = GameData.GetInstance();
		_Loc = Localization.instance;
	}

	public void Init(string _title, string _text, ObjectDelegate _onValid, object _validParameter, ObjectDelegate _onDestroy, object _destroyParameter) {

	}

	public virtual void LikePage() {
		DestroyPopup();
		Application.OpenURL("https://m.facebook.com/ExampleGamePage");
	}


	private void InviteFriendsCallback(FBResult _result) {
		DB_Debug.AddLog("InviteFriendsCallback result : "+_result.Text+" Error : "+_result.Error);
	}

	public virtual void InviteFriends() {
		DestroyPopup();
		FacebookDelegate _callback = InviteFriendsCallback;
		// Sends the localized TryThisGame text as the request message, leaving the other request
		// fields null or empty.
		FB.AppRequest( _Loc.Get("TryThisGame"),
	              null, string.Empty, null, null,
	              string.Empty, string.Empty, _callback);
	}

	/// <summary>
	/// Destroys the popup first, then calls onCancel with cancelParameter if a handler is set.
	/// </summary>
	public void Cancel() {
		
		DestroyPopup();
		
		if(onCancel != null)
			onCancel(cancelParameter);
	}
}
