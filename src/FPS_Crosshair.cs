using UnityEngine;

// The crosshair sprite of the HUD, opened as the shot's dispersion grows: SetSize takes the precision (0..1).
public class FPS_Crosshair : MonoBehaviour
{
	public float minSize = 40f;
	public float maxSize = 120f;

	private UISprite crosshair;

	public void Init(UISprite _crosshair)
	{
		crosshair = _crosshair;
	}

	public void SetSize(float _size)
	{
		if (crosshair == null) return;
		float size = Mathf.Lerp(minSize, maxSize, Mathf.Clamp01(_size));
		crosshair.transform.localScale = new Vector3(size, size, 1);
	}
}
