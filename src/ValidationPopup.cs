/*
 * Popup with a confirm action whose handlers receive a stored parameter.
 */
using UnityEngine;

public class ValidationPopup : Popup {
	
	protected ObjectDelegate onValid;
	protected object validParameter;

	/// <summary>
	/// Adds the handler rather than replacing it, then passes the title, text and destroy callback
	/// on to Popup.Init.
	/// </summary>
	public void Init(string _title, string _text, ObjectDelegate _onValid, object _validParameter = null, ObjectDelegate _onDestroy = null, object _destroyParameter = null) {
		
		RegisterOnValid(_onValid);
		validParameter = _validParameter;

		base.Init(_title, _text, _onDestroy, _destroyParameter);
	}

	public void RegisterOnValid(ObjectDelegate _onValid) {
		
		onValid += _onValid;
	}
	
	/// <summary>
	/// Destroys the popup first, then calls the handlers if any are registered.
	/// </summary>
	public virtual void Validate() {

		DestroyPopup();
		
		if(onValid != null)
			onValid(validParameter);
	}
}
