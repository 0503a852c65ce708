using UnityEngine;

// Counts a label up (or down) from one number to another in duration seconds, after a delay.
[RequireComponent(typeof(UILabel))]
public class NGUI_Label_Compteur : MonoBehaviour
{
	public float duration = 1f;

	private UILabel label;
	private int from, to;
	private float startTime = -1f;

	public void ActiveCompteur(int _from, int _to, float _delay)
	{
		label = GetComponent<UILabel>();
		from = _from;
		to = _to;
		label.text = from.ToString();
		startTime = Time.time + _delay;
	}

	private void Update()
	{
		if (startTime < 0f || Time.time < startTime)
			return;
		float progress = duration > 0f ? Mathf.Clamp01((Time.time - startTime) / duration) : 1f;
		label.text = Mathf.RoundToInt(Mathf.Lerp(from, to, progress)).ToString();
		if (progress >= 1f)
			startTime = -1f;
	}
}
