/*
 * Holds an on-screen button state that Input_Element polls in Tactil mode.
 */
using UnityEngine;

public class Input_Button : MonoBehaviour
{
	public bool											pressed = false;
}
