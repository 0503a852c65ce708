/*
 * Awake caches the UICheckbox on the same object once, and OnActivate reads that cached checkbox,
 * so it relies on Awake having run and on that component being present.
 */
using UnityEngine;

public class ClickButtonLang : MonoBehaviour {
	
	private UICheckbox checkbox;
	
	[SerializeField]
	private GameObject toActivateBackground;
	
	[SerializeField]
	private GameObject toActivateButton;
	
	[SerializeField]
	private string lngCode;
	
	[SerializeField]
	private string lngName;

	private void Awake () {
		checkbox = GetComponent<UICheckbox>();
	}
	
	public void OnClick () {
		FontSwitcher.SwitchLanguage(lngCode);
		Localization.instance.currentLanguage = lngName;
	}
	
	void OnActivate() {
		// The background and the button always take the same checked state, never one without the
		// other.
		if (checkbox.isChecked) {
			toActivateBackground.SetActive(true);
			toActivateButton.SetActive(true);
		} else {
			toActivateBackground.SetActive(false);
			toActivateButton.SetActive(false);
		}
	}
}
