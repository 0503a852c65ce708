/*
 * Stores a widget's starting alpha, which ProxyTweenPLAY2 records once.
 */
using UnityEngine;

public class hackRecInitValues : MonoBehaviour {

	public float InitialAlpha;

	public hackRecInitValues(){}

}
