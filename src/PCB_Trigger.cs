/*
 * Turns trigger-collider events into SendMessage calls. Enter, stay and exit each have a mode and
 * an ElementsToCall that names the objects, the method and the argument. OnEnterOneTime and
 * OnExitOneTime fire only while their counter is zero, so each fires once until Reinit clears the
 * counters. The Always modes fire on every event, and OnStay fires on every physics step that an
 * object stays inside.
 */
using UnityEngine;

public class PCB_Trigger : MonoBehaviour 
{
	#region Enum
	public enum TriggerEnterType
	{
		None,
		OnEnterOneTime,
		OnEnterAlways
	}
	public enum TriggerStayType
	{
		None,
		OnStay,
	}
	public enum TriggerExitType
	{
		None,
		OnExitOneTime,
		OnExitAlways
	}
	#endregion
	
	#region Exposed variables
	public TriggerEnterType enterType;
	public TriggerStayType stayType;
	public TriggerExitType exitType;

	public ElementsToCall enterElementToCall;
	public ElementsToCall stayElementToCall;
	public ElementsToCall exitElementToCall;
	#endregion

	int enterNbr;		// à combien on va permettre à la méthode Enter d'être appelée
	int exitNbr;		// idem avec Exit

	void OnTriggerEnter (Collider other)
	{
		// In one-time mode the first collider to enter blocks every later entry, whichever object
		// it is.
		if (enterType == TriggerEnterType.OnEnterAlways || (enterType == TriggerEnterType.OnEnterOneTime && enterNbr == 0))
		{
			enterNbr++;
			CallObjects(enterElementToCall, other.gameObject);
		}
	}

	void OnTriggerStay (Collider other)
	{
		if (stayType == TriggerStayType.OnStay)
			CallObjects(stayElementToCall, other.gameObject);
	}

	void OnTriggerExit (Collider other)
	{
		if (exitType == TriggerExitType.OnExitAlways || (exitType == TriggerExitType.OnExitOneTime && exitNbr == 0))
		{
			exitNbr++;
			CallObjects(exitElementToCall, other.gameObject);
		}
	}

	void CallObjects (ElementsToCall _elements, GameObject _otherObject)
	{
		// If no objects are configured, or the method name is empty, an error is logged and
		// nothing is sent.
		if (_elements == null || _elements.objectsToCall.Length == 0)
		{
			DB_Debug.AddLogError("Aucun objet à appeller");
		}
		else if (_elements.functionToCall == string.Empty)
		{
			DB_Debug.AddLogError("Aucune fonction à appeller");
		}
		else
		{
			for (int i = 0; i < _elements.objectsToCall.Length; ++i)
			{
				// A null slot is logged and skipped, and the remaining objects are still called.
				if (_elements.objectsToCall[i] == null)
				{
					DB_Debug.AddLogError("Aucun objet à appeller");
				}
				else
				{
					// The argument is chosen by parameterType: none, this trigger's GameObject,
					// the entering collider's GameObject, or the MyParameter string, so a receiver
					// of MyParameter gets a string even when the value is numeric.
					switch (_elements.parameterType)
					{
						case ElementsToCall.ElementToCallParameterType.None:
							_elements.objectsToCall[i].SendMessage(_elements.functionToCall);
							break;
						case ElementsToCall.ElementToCallParameterType.ThisObject:
							_elements.objectsToCall[i].SendMessage(_elements.functionToCall, this.gameObject);
							break;
						case ElementsToCall.ElementToCallParameterType.OtherObject:
							_elements.objectsToCall[i].SendMessage(_elements.functionToCall, _otherObject);
							break;
						case ElementsToCall.ElementToCallParameterType.MyParameter:
							_elements.objectsToCall[i].SendMessage(_elements.functionToCall, _elements.MyParameter);
							break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Resets both one-time counters, so enter and exit can fire once more.
	/// </summary>
	public void Reinit ()
	{
		enterNbr = 0;
		exitNbr = 0;
	}
}
