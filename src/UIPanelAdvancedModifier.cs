/*
 * Each frame, sets the sibling UIPanel's clip softness and clip size as screen fractions, centred
 * at half the screen size.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIPanelAdvancedModifier : MonoBehaviour
{
	public int lineHeight;
	public float RelativeSoftClipX = 0;
	public float RelativeSoftClipY = 0;

	public float RelativeHeight;
	public float RelativeWidth;

	void Update()
	{
		// For example, 0.05 at 1920 wide gives 0.051 * 1920 = 97.92, which rounds to 98.
		GetComponent<UIPanel>().clipSoftness = new Vector2(Mathf.RoundToInt((RelativeSoftClipX + 0.001f) * Screen.width), Mathf.RoundToInt((RelativeSoftClipY + 0.001f) * Screen.height));
		GetComponent<UIPanel>().clipRange = new Vector4(Screen.width/2, Screen.height/2, Screen.width * RelativeWidth, Screen.height * RelativeHeight);
	}
}
