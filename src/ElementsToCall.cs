using System;
using UnityEngine;

[Serializable]
public class ElementsToCall
{
    #region Enum
    public enum ElementToCallParameterType
	{
		None,
		ThisObject,				// le PCB_Trigger (exemple : touch.sendMessage("targetHit", this.gameObject)
		OtherObject,			// l'objet qui entre dans la trigger (exemple : PCB_Trigger.sendMessage("targetHit", other.gameObject)
		MyParameter				// le paramètre décrit dans "MyParameter"
	}
    #endregion

    #region Exposed variables
    public GameObject[] objectsToCall;
    public string functionToCall;
    public ElementToCallParameterType parameterType;
    public string MyParameter;			// string or float or int or whatever...
    #endregion
}
