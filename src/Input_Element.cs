/*
 * Maps one named game input, either a button or a two-axis stick, onto keyboard, touch or MOGA
 * controller sources, based on the manager's current mode. Init must run first, because it stores
 * the manager that UpdateInput and GetAxis read. Each UpdateInput polls the source for the active
 * mode. For buttons, it turns the polled level into start and stop callbacks that fire only when
 * the state changes. Reset clears the state, and GetAxis reports zero while the manager is locked.
 */
using UnityEngine;
using MogaLibrary;

[System.Serializable]
public class Input_Element
{
	/// <summary>
	/// Set only by Init; until then, UpdateInput and GetAxis dereference null.
	/// </summary>
	private										Input_Manager		_Manager;
	
	public 										string				name;
	public 										string				inputParameterName;
	public 										TypeInput			type;


	public 										string				paramsMobile = "------- Mobile -------";
	public										Input_Button		mobileButton;
	public										Input_Axis			mobileAxis;


	/// <summary>
	/// Current button state; StartPush and StopPush compare against it so their callbacks fire once
	/// per transition.
	/// </summary>
	private										bool				pushed = false;
	private										Vector2				axe;
	

	public enum TypeInput
	{
		Button,
		Axis
	}
	
	public 			void 				Init(Input_Manager _manager)
	{
		_Manager = _manager;
		switch (_Manager.CurrentMode)
		{
			case Input_Manager.InputMode.Keyboard :		InitPC();					break;
			case Input_Manager.InputMode.Tactil :			InitMobile();				break;
			case Input_Manager.InputMode.Moga :			InitMOGA();					break;
			default:		break;
		}
	}

	private			void				InitPC()
	{
		// In Keyboard mode, the on-screen touch controls are not needed, so their objects are
		// destroyed.
		if (mobileButton != null)	GameObject.Destroy(mobileButton.gameObject);
		if (mobileAxis != null)		GameObject.Destroy(mobileAxis.gameObject);
	}

	private			void				InitMOGA() {}

	private			void				InitMobile() {}

	/// <summary>
	/// Holding a button across many updates fires startCallback only on the first update.
	/// </summary>
	private			void				StartPush()
	{
		if (!pushed)
		{
			pushed = true;
			if (startCallback != null) startCallback();
		}
	}
	private			void				StopPush()
	{
		if (pushed)
		{
			pushed = false;
			if (stopCallback != null) stopCallback();
		}
	}

	public				bool				IsPushed()
	{
		return pushed;
	}

	/// <summary>
	/// Changes the state directly, without firing either callback.
	/// </summary>
	public				void				SetPushed(bool _value)
	{
		pushed = _value;
	}

	public				Vector2				GetAxis()
	{
		// The stored axis is kept while locked, so the last value reappears when the lock lifts.
		if (_Manager.IsLocked())
		{
			return Vector2.zero;
		}
		return axe;
	}

	public delegate void				BasicDelegate();
	
	public				BasicDelegate		startCallback;
	public				BasicDelegate		stopCallback;
	
	public				void				UpdateInput()
	{
		switch (_Manager.CurrentMode)
		{
			case Input_Manager.InputMode.Keyboard :		UpdatePCInput();			break;
			case Input_Manager.InputMode.Tactil :			UpdateMobileInput();		break;
			case Input_Manager.InputMode.Moga :			UpdateMOGAInput();			break;
			default:		break;
		}
	}

	private			void				UpdatePCInput()
	{
		switch (type)
		{
			case TypeInput.Axis :
				// The axis names are built from the parameter name; for example, "Move" reads
				// "Move_X" and "Move_Y".
				axe = new Vector2(Input.GetAxis(inputParameterName + "_X"), Input.GetAxis(inputParameterName + "_Y"));
				break;
				
			case TypeInput.Button :
				if (Input.GetButton(inputParameterName))
				{
					StartPush();
				}
				else
				{
					StopPush();
				}
				break;
		}
	}

	private			void				UpdateMobileInput()
	{
		switch (type)
		{
			case TypeInput.Axis :
				// Without an axis object, the previous value stays in place.
				if (mobileAxis != null)
				{
					// The Vector3 converts implicitly to a Vector2, so z is dropped.
					axe = mobileAxis.axis;
				}
				break;
				
			case TypeInput.Button :
				// A missing button object counts as released.
				if (mobileButton != null && mobileButton.pressed)
				{
					StartPush();
				}
				else
				{
					StopPush();
				}
				break;
		}
	}
	private			void				UpdateMOGAInput()
	{
		switch (type)
		{
			case TypeInput.Axis :
				axe = new Vector2(MogaInput.GetAxis(inputParameterName + "_X"), MogaInput.GetAxis(inputParameterName + "_Y"));
				break;
			
			case TypeInput.Button :
				if (MogaInput.GetButton(inputParameterName))
				{
					StartPush();
				}
				else
				{
					StopPush();
				}
				break;
		}
	}

	public			void				Reset()
	{
		switch (type)
		{
			case TypeInput.Axis :
				axe = Vector2.zero;
				break;
			
			case TypeInput.Button :
				// Routing through StopPush fires stopCallback if the button was held.
				StopPush();
				break;
		}
	}

}
