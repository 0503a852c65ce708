/*
 * Holds an on-screen axis value that Input_Element copies as its axis in Tactil mode.
 */
using UnityEngine;

public class Input_Axis : MonoBehaviour
{
	public							Vector3				axis;
}
