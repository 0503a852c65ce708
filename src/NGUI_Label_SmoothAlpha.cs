/*
 * Label version of NGUI_ClignotementAlpha: moves the alpha of the UILabel on the same object
 * smoothly towards destAlpha.
 */
using UnityEngine;

public class NGUI_Label_SmoothAlpha : MonoBehaviour
{
	public float damping = 2f;

	public float destAlpha = 1f;

	private float alphaVelocity;

	private UILabel myLabel;

	private void Awake()
	{
		myLabel = GetComponent<UILabel>();
	}

	private void Update()
	{
		if (myLabel == null)
			return;

		Color c = myLabel.color;
		c.a = Mathf.SmoothDamp(c.a, destAlpha, ref alphaVelocity, Time.deltaTime * damping);
		myLabel.color = c;
	}
}
