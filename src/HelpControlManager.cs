/*
 * Builds a paged help slider from prefabs Tips_1 to Tips_N loaded from Resources, and wires each
 * page's Suivant, Precedent and Image buttons to send NextTips or PrevTips back to this object.
 * Every page starts hidden. EnableTips shows the first page, either at Start when no MainMenu is
 * assigned or when ShowTutoSlider hides the menu. NextTips and PrevTips read the current page
 * number from its instance name and swap which page is active. ShowMenu hides the slider and
 * restores the menu.
 */
using UnityEngine;

public class HelpControlManager : MonoBehaviour
{
	[SerializeField] private GameObject engrenage;
	public GameObject HelpControlSlider;
	private GameObject currentActiveTips;
	/// <summary>
	/// Number of pages loaded, and also the number of the last page, where NextTips stops.
	/// </summary>
	public int tipsNumber = 1;
	public Camera Camera2D;
	public GameObject MainMenu;
	public GameObject back_btn;
	public MainController mc;
	public bool isEnabled = false;
	public bool isCompet = false;

	/// <summary>
	/// Loop counter for Start, starting at 1 so the loaded names run Tips_1, Tips_2 and so on.
	/// </summary>
	int temp = 1;

	void Start()
    {
		while (temp <= tipsNumber) {
            GameObject InsObj = Resources.Load("Tips_" + temp) as GameObject;

			// The page lookups in NextTips and PrevTips expect each instance to be named
			// Tips_<n>(Clone).
			GameObject clone = NGUITools.AddChild(HelpControlSlider.gameObject, InsObj);

			clone.transform.FindChild ("Suivant").GetComponent<UIButtonMessage> ().target = this.gameObject;
			clone.transform.FindChild ("Suivant").GetComponent<UIButtonMessage> ().functionName = "NextTips";
			clone.transform.FindChild ("Suivant").GetComponent<UIAnchor> ().uiCamera = Camera2D;

			clone.transform.FindChild ("Precedent").GetComponent<UIButtonMessage> ().target = this.gameObject;
			clone.transform.FindChild ("Precedent").GetComponent<UIButtonMessage> ().functionName = "PrevTips";
			clone.transform.FindChild ("Precedent").GetComponent<UIAnchor> ().uiCamera = Camera2D;

			// Tapping the page image also advances, like Suivant.
			clone.transform.FindChild ("Image").GetComponent<UIButtonMessage> ().target = this.gameObject;
			clone.transform.FindChild ("Image").GetComponent<UIButtonMessage> ().functionName = "NextTips";

			clone.transform.FindChild ("Texte").GetComponent<UIAnchor> ().uiCamera = Camera2D;

            // Hidden until EnableTips, which takes child 0 to be Tips_1.
            clone.SetActive(false);
		
			temp++;
		}
		if (MainMenu == null) {
			EnableTips ();
		}
    }

	private void EnableTips()
	{
		// With no menu outside competition, both arrows are hidden. Otherwise Suivant is hidden
		// only when there is a single page, and the back button is shown.
		if (MainMenu == null && !isCompet) {
			HelpControlSlider.SetActive (true);
			HelpControlSlider.transform.GetChild (0).gameObject.SetActive (true);
			HelpControlSlider.transform.GetChild (0).gameObject.transform.FindChild ("Precedent").gameObject.SetActive (false);
			HelpControlSlider.transform.GetChild (0).gameObject.transform.FindChild ("Suivant").gameObject.SetActive (false);
			currentActiveTips = HelpControlSlider.transform.GetChild (0).gameObject;
		} else {
			HelpControlSlider.SetActive (true);
			HelpControlSlider.transform.GetChild (0).gameObject.SetActive (true);
			HelpControlSlider.transform.GetChild (0).gameObject.transform.FindChild ("Precedent").gameObject.SetActive (false);
			if (tipsNumber == 1) {
				HelpControlSlider.transform.GetChild (0).gameObject.transform.FindChild ("Suivant").gameObject.SetActive (false);
			}
			currentActiveTips = HelpControlSlider.transform.GetChild (0).gameObject;
			back_btn.SetActive (true);
		}
	}

	void NextTips()
	{
		string final = currentActiveTips.name;
		string[] splitted = final.Split (new char[] { '_' });
		
		// For example, "Tips_3(Clone)" splits into "Tips" and "3(Clone)", which gives 3.
		splitted[1] = splitted[1].Replace("(Clone)", string.Empty);
		
		int j = int.Parse(splitted[1]);
		
		// On the last page nothing changes. With tipsNumber 4 and j 3, Tips_4 is shown and its
		// Suivant is hidden.
		if (j != tipsNumber) {
			currentActiveTips.SetActive (false);
			HelpControlSlider.transform.FindChild ("Tips_" + (j + 1).ToString () + "(Clone)").gameObject.SetActive(true);
			if (j + 1 == tipsNumber) {
				HelpControlSlider.transform.FindChild ("Tips_" + (j + 1).ToString () + "(Clone)").gameObject.transform.FindChild ("Suivant").gameObject.SetActive (false);
			}
			currentActiveTips = HelpControlSlider.transform.FindChild ("Tips_" + (j + 1).ToString () + "(Clone)").gameObject;
		}
	}
	
	void PrevTips()
	{
		currentActiveTips.SetActive (false);
		string final = currentActiveTips.name;
		string[] splitted = final.Split (new char[] { '_' });
		
		splitted[1] = splitted[1].Replace("(Clone)", string.Empty);
		
		int j = int.Parse(splitted[1]);
		
		if (j - 1 == 0) {
			HelpControlSlider.transform.FindChild ("Tips_" + (j - 1).ToString () + "(Clone)").gameObject.transform.FindChild ("Precedent").gameObject.SetActive (false);
		}
		// For example, from Tips_2(Clone) this shows Tips_1(Clone) and makes it current.
		HelpControlSlider.transform.FindChild ("Tips_" + (j - 1).ToString () + "(Clone)").gameObject.SetActive(true);
		currentActiveTips = HelpControlSlider.transform.FindChild ("Tips_" + (j - 1).ToString () + "(Clone)").gameObject;
	}

	/// <summary>
	/// Hides the menu, opens the slider at page one, and marks it open through isEnabled.
	/// </summary>
	void ShowTutoSlider()
	{
		MainMenu.SetActive (false);
		back_btn.SetActive (true);
		isEnabled = true;
		EnableTips ();
	}
	
	/// <summary>
	/// Undoes ShowTutoSlider and clears mc.NavigationBusy. It relies on currentActiveTips having
	/// been set by EnableTips.
	/// </summary>
	public void ShowMenu()
	{
		engrenage.SetActive (true);
		mc.NavigationBusy = false;
		TopbarManager.GetInstance ().isBackVisible = false;
		back_btn.SetActive (false);
		MainMenu.SetActive (true);
		isEnabled = false;
		currentActiveTips.SetActive(false);
		HelpControlSlider.SetActive (false);
	}
}
