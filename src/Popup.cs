/*
 * A base popup that fills its title and message labels. On DestroyPopup it notifies its manager,
 * then its own callback, then destroys its game object.
 */
using UnityEngine;

public class Popup : MonoBehaviour
{
	public UILabel title;
	
	public UILabel message;
	
	public void Init(string _title, string _text)
	{
		// Either label may be absent, and a null label is skipped.
		if(title != null)
		{
			title.text = _title;
        }
        
		if(message != null)
        {
			message.text = _text;
		}
    }
    
	protected ObjectDelegate onDestroy;
	protected object destroyParameter;
	
	public void Init(string _title, string _text, ObjectDelegate _onDestroy, object _destroyParameter)
	{
		destroyParameter = _destroyParameter;
		// Uses +=, so repeated Init or Register calls add callbacks instead of replacing them, and
		// all of them fire on destroy.
		RegisterOnDestroy(_onDestroy);
		Init(_title, _text);
	}

	/// <summary>
	/// Destroies the popup.
	/// </summary>
	public void DestroyPopup()
	{
		if (onDestroyForManager != null)
		{
			onDestroyForManager(this);
		}
		if (onDestroy != null)
		{
			onDestroy(destroyParameter);
		}
		DestroyObject(gameObject);
	}
	
	public void RegisterOnDestroy(ObjectDelegate _onDestroy)
	{
		onDestroy += _onDestroy;
	}
	
	protected PopupDelegate onDestroyForManager;
	public void RegisterManager(PopupDelegate _onDestroy)
	{
		onDestroyForManager += _onDestroy;
	}
		
	public delegate void ObjectDelegate(object _param);
	public delegate void PopupDelegate(Popup _popup);
}
