using UnityEngine;

// Base of the in-game panels (IG_*) and of SettingsMenu. GUI_Manager shows and hides them; isVisible keeps
// whether a panel hidden by the pause comes back when the game resumes.
public class IG_Base : MonoBehaviour
{
	public bool isVisible;

	public virtual void Init()
	{
	}

	public virtual void Show()
	{
		isVisible = true;
		gameObject.SetActive(true);
	}

	public virtual void Hide(bool _keepVisible = false)
	{
		isVisible = _keepVisible;
		gameObject.SetActive(false);
	}
}
