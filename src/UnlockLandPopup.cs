/*
 * Popup announcing a land. It shows the land's name and background texture and calls registered
 * handlers when validated.
 */
using UnityEngine;

public class UnlockLandPopup : Popup {

	public UITexture landTexture;

	protected ObjectDelegate onValid;
	protected object validParameter;

	/// <summary>
	/// The texture is loaded by the land's name plus _Background. Handlers are added with +=, so
	/// calling Init twice fires the valid callback twice.
	/// </summary>
	public void Init(SoloLandsData _land, ObjectDelegate _onValid, object _validParameter, ObjectDelegate _onDestroy, object _destroyParameter) {
		message.text = "<h1> "+_land.name+" </h1>";
		landTexture.mainTexture = AssetBundleDownloader.LoadResource(_land.name+"_Background", typeof(Texture)) as Texture;
		RegisterOnValid(_onValid);
		validParameter = _validParameter;
		RegisterOnDestroy(_onDestroy);
		destroyParameter = _destroyParameter;
	}

	public void RegisterOnValid(ObjectDelegate _onValid) {
		
		onValid += _onValid;
	}
	
	public virtual void Validate() {
		
		DestroyPopup();
		
		if(onValid != null)
			onValid(validParameter);
	}
}
