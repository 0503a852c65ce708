/*
 * Validation popup with a cancel path and optional custom labels for its two buttons.
 */
using UnityEngine;

public class YesNoPopup : ValidationPopup {
	
	//----------------------------------Cancel--------
	protected Popup.ObjectDelegate onCancel;
	protected object cancelParameter;
	//------------------------------------------------

	[SerializeField] UILabel yesButtonLabel;
	[SerializeField] UILabel noButtonLabel;

	/// <summary>
	/// onCancel is assigned outright, replacing earlier RegisterOnCancel handlers, while the valid
	/// handler is added in ValidationPopup.Init.
	/// </summary>
	public void Init(string _title, string _text, ObjectDelegate _onValid, object _validParameter = null, ObjectDelegate _onCancel = null, object _cancelParameter = null
	                 , ObjectDelegate _onDestroy = null, object _destroyParameter = null) {
		
		onCancel = _onCancel;
		cancelParameter = _cancelParameter;
		
		base.Init(_title, _text, _onValid, _validParameter, _onDestroy, _destroyParameter);
	}
	
	public void RegisterOnCancel(ObjectDelegate _onCancel) {
		
		onCancel += _onCancel;
	}
	
	/// <summary>
	/// Like Validate, destroys the popup before calling the cancel handler with cancelParameter.
	/// </summary>
	public void Cancel() {
		
		DestroyPopup();
		
		if(onCancel != null)
			onCancel(cancelParameter);
	}

	/// <summary>
	/// The cancel label comes first in the argument order. Unassigned labels are skipped.
	/// </summary>
	public void SetButtonsLabel(string _cancelLabel, string _validLabel) {
		if(yesButtonLabel != null) {
			yesButtonLabel.text = _validLabel;
		}
		if(noButtonLabel != null) {
			noButtonLabel.text = _cancelLabel;
		}
	}
}
