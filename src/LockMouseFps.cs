/*
 * Toggles the cursor lock each time keypad 5 is pressed.
 */
using UnityEngine;

public class LockMouseFps : MonoBehaviour 
{
	// Update is called once per frame
	void Update () 
	{
		if (UnityEngine.Input.GetKeyDown (KeyCode.Keypad5))
		{
			UnityEngine.Screen.lockCursor = !UnityEngine.Screen.lockCursor;
		}
	}
}
