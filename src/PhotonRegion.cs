using UnityEngine;

public class PhotonRegion : MonoBehaviour {
	
	[SerializeField]
	private UICheckbox checkbox;
	
	[SerializeField]
	private GameObject activeGroup;
	
	[SerializeField]
	private CloudServerRegion region;
	
	private UISprite inactiveSprite;


	private void Awake()
	{
		inactiveSprite = GetComponent<UISprite>();	
	}

	private void Start()
	{
		checkbox.isChecked = PlayerPrefs.HasKey("PreferedRegion") && PlayerPrefs.GetInt("PreferedRegion") == (int)region;
	}
	/// <summary>
	/// Appelé quand le group est cliqué.
	/// </summary>
	private void OnClick()
	{
		checkbox.isChecked = true;
		UI_Multiplayer.instance.OnRegionSelected((int)region);
	}

	/// <summary>
	/// Appelé quand le groupe est activé
	/// </summary>
	private void OnActivate()
	{
		activeGroup.SetActive(checkbox.isChecked);
		inactiveSprite.alpha = checkbox.isChecked ? 0 : 1;
	}

}
