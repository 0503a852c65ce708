/*
 * Extends ValidationPopup with three more choices (cancel, social login and guest), each kept as a
 * delegate paired with its own parameter. Init stores these, then passes the title, text, validate
 * and destroy handlers on to the base Init. Each choice method destroys the popup before it
 * invokes its callback, and skips the call when the callback is null.
 */
using UnityEngine;

public class ChoicePopup : ValidationPopup
{
	protected Popup.ObjectDelegate onCancel;
	protected object cancelParameter;
	
	protected Popup.ObjectDelegate onFacebook;
	protected object facebookParameter;
	
	protected Popup.ObjectDelegate onGuest;
	protected object guestParameter;
	
    #region external methods

	public void Init(string _title, string _text, Popup.ObjectDelegate _onValid, object _validParameter, Popup.ObjectDelegate _onCancel, object _cancelParameter, Popup.ObjectDelegate _onFacebook, object _facebookParameter,Popup.ObjectDelegate _onGuest, object _guestParameter, Popup.ObjectDelegate _onDestroy, object _destroyParameter)
	{
		DB_Debug.AddLog("init");
		onCancel = _onCancel;
		cancelParameter = _cancelParameter;
		
		onFacebook = _onFacebook;
		facebookParameter = _facebookParameter;
		
		onGuest = _onGuest;
		guestParameter = _guestParameter;
		
		Init(_title, _text, _onValid, _validParameter, _onDestroy, _destroyParameter);
	}
	
	public void RegisterOnCancel(Popup.ObjectDelegate _onCancel)
	{
		// Adds to the cancel handler instead of replacing it; a handler registered before Init is
		// lost, because Init assigns onCancel outright.
		onCancel += _onCancel;
	}
   
    #endregion

    #region messages received and sent

    public void Cancel()
    {
        DestroyPopup();
		
		if (onCancel != null)
			onCancel(cancelParameter);
    }
	
	public void Facebook()
    {
        DestroyPopup();
		
		if (onFacebook != null)
			onFacebook(facebookParameter);
    }
	
	public void Guest()
    {
        DestroyPopup();
		
		if (onGuest != null)
			onGuest(guestParameter);
    }

    #endregion
}
