/*
 * Opens and closes the community panel, showing the player profile when it opens and returning to
 * the main menu when it closes.
 */
using UnityEngine;

public class UI_Community : MonoBehaviour 
{
	[SerializeField]
	private GameObject communityPan;

    [SerializeField]
    private UI_PlayerProfile profile;

	private TopbarManager topbar;

	public static UI_Community instance;

	private void Awake()
	{
		// Each Awake overwrites the static reference, so the last instance awakened is the one
		// reached through instance.
		instance = this;
	}

	private void Start () 
	{
		topbar = FindObjectOfType<TopbarManager>();
	}

	/// <summary>
	/// Activates the UI.
	/// </summary>
	public void Activate()
	{
		communityPan.SetActive(true);
        ShowPlayerProfile();
	}

	public void Deactivate()
	{
		// The main menu is shown before the community panel is hidden.
		MainMenu.GetInstance().Show();
		communityPan.SetActive(false);
	}

    private void ShowPlayerProfile()
    {
        // The profile object is activated before Initialize, so its Awake has already cached
        // GameData when Initialize reads from it.
        profile.gameObject.SetActive(true);
        profile.Initialize();
    }

    private void HidePlayerProfile()
    {
        profile.gameObject.SetActive(false);
    }

	private void OnBackPressed()
	{
		Deactivate();
	}
}
