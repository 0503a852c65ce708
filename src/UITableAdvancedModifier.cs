/*
 * Each frame, in edit mode too, rewrites the horizontal padding of the UITable on the same
 * GameObject and copies its vertical padding back unchanged.
 */
using UnityEngine;

// A class to modify uitable values since the UITable class itself cannot do so.
[ExecuteInEditMode()]
public class UITableAdvancedModifier : MonoBehaviour {

	// how far horizontally do you want the padding, using fraction of screen width divided by 2
	public float relativeHorizontalPadding;

	// Update is called once per frame
	void Update () {
		// At zero the table's own padding is kept; for example, 0.1 on a 1920-pixel-wide screen
		// gives RoundToInt(0.1*1920/2) = 96.
		if( relativeHorizontalPadding != 0f )
		{
			// modify the padding to use a relative value
			gameObject.GetComponent<UITable>().padding = new Vector2( 
				Mathf.RoundToInt(relativeHorizontalPadding*Screen.width / 2f), 
				gameObject.GetComponent<UITable>().padding.y);
		}
	}
}
