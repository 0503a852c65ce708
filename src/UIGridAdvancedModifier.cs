/*
 * Every frame, even in the editor, sets the attached UIGrid's cell width to a fraction of the
 * screen width.
 */
using UnityEngine;

/// <summary>
/// Allows to control with greater precision grid widgets.
/// </summary>
[ExecuteInEditMode]
public class UIGridAdvancedModifier : MonoBehaviour {

	public float relativeHorizontalWidth;

	// Update is called once per frame
	void Update () {
		// Zero leaves cellWidth as set elsewhere; for example, 0.25 on a 1080-pixel-wide screen
		// gives 270.
		if(relativeHorizontalWidth  != 0)
			gameObject.GetComponent<UIGrid>().cellWidth = Mathf.RoundToInt(relativeHorizontalWidth * Screen.width);
	}
}
