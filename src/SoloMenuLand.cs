/*
 * Builds one land entry of the solo menu and handles starting one of its levels. The manager calls
 * Init with this land's data, the following land's data (or null) and the land count. Init fills
 * the titles and backgrounds, then compares the player's total stars with the land's requirement.
 * If the requirement is met, it shows the unlocked panel and sets the state of every level button
 * and of the next-land button; otherwise it shows the locked panel with the missing star count.
 * PlayLevel checks the player's air, then opens a confirmation popup whose callback loads the
 * chosen level.
 */
using UnityEngine;

public class SoloMenuLand : MonoBehaviour
{
	public string paramsUnlocked = "------- Unlocked -------";
		
	/// <summary>
	/// Référence sur le manager
	/// </summary>
	private SoloMenuManager manager;
		
	/// <summary>
	/// Cached in Awake; Init, PlayLevel and StartLoadingSoloLevel read it, so Init must run after
	/// Awake.
	/// </summary>
	private Localization _Loc;
		
	public GameObject unlocked;
	
	public UIStretch unlockedBackgroundStrech;
	
	public UILabel unlockedTitle;
	
	public UILabel unlockedPreviousTitle;
	
	public UILabel unlockedSubTitle;
	
	private NGUI_Label_SmoothAlpha unlockedPreviousTitleSmoothAlpha;
		
	/// <summary>
	/// Référence sur la SoloMenuLand du niveau suivant
	/// </summary>
	public SoloMenuLevel nextLand;
		
	/// <summary>
	/// Liste des SoloMenuLevel de cette land 
	/// </summary>
	public SoloMenuLevel[] levels;	
	
	/// <summary>
	/// Donnée de la land correspondante
	/// </summary>
	public SoloLandsData linkedLand;
	
	public string paramsLocked = "------- Locked -------";
	public GameObject locked;
	
	public UIStretch lockedBackgroundStrech;
	
	public UILabel lockedTitle;
	
	public UILabel lockedPreviousTitle;
	
	public UILabel lockedSubTitle;
	
	public UILabel lockedText;
	
	private NGUI_Label_SmoothAlpha lockedPreviousTitleSmoothAlpha;
				
	/// <summary>
	/// Monobehaviour's function
	/// </summary>
	private void Awake()
	{
		_Loc = Localization.instance;
		HideAll();
	}
		
	/// <summary>
	/// Hide both the locked and unlocked states
	/// </summary>
    private void HideAll()
    {
		if(unlocked != null){
		unlocked.SetActive(false);
		}
		if(locked != null){
		locked.SetActive(false);
		}
    }
	
	/// <summary>
	/// Setup this linkedLand with the given datas
	/// </summary>
	/// <param name="_manager"></param>
	/// <param name="_currentLand"></param>
	/// <param name="_nextLand"></param>
	/// <param name="_totalLands"></param>
	public void Init(SoloMenuManager _manager, SoloLandsData _currentLand, SoloLandsData _nextLand, int _totalLands)
	{
		manager = _manager;
		
		linkedLand = _currentLand;
		
		// The name starts with the land id followed by an underscore, e.g. id 3 gives
		// "3_LandTableElement".
		name = _currentLand.id+"_LandTableElement";
		
		// For land 2 of 5, this gives the localized, upper-cased "Land" word followed by " 2/5".
		SetTitles(_Loc.Get("Land").ToUpper() + " " + _currentLand.id + "/" + _totalLands);
		SetSubtitle(_currentLand.name + " (" + _currentLand.listLevels.Count + " " + _Loc.Get("Levels") + ")");
				
		int playerStars = GameData.GetInstance().datas.GetPlayerTotalStars();
		// Stars still missing, e.g. 30 required with 24 owned gives 6; zero or less means the land
		// is open.
		int separationStars = _currentLand.starsRequired -playerStars;
		
		// Both panels get the same texture, loaded from a resource named after the land plus
		// "_Background".
		unlockedBackgroundStrech.GetComponent<UITexture>().mainTexture = AssetBundleDownloader.LoadResource(_currentLand.name + "_Background", typeof(Texture)) as Texture;
		lockedBackgroundStrech.GetComponent<UITexture>().mainTexture = AssetBundleDownloader.LoadResource(_currentLand.name + "_Background", typeof(Texture)) as Texture;
		
		if(separationStars <= 0)
		{	
			ShowUnlocked();
			
			foreach (SoloLevelData item in _currentLand.listLevels)
			{
				SoloLevelData previousLevel = _currentLand.GetPreviousLevel(item);
				
				// if previous level exist and stars owned are lower than stars required, we lock the level
				if(previousLevel != null && previousLevel.starsCollected < item.starsRequired)
				{	
					levels[item.id - 1].ShowLockedState();
				}				
				else
				{	
					// we check if level already played or not to show correct sprite
					if(item.alreadyPlayed == false)
						levels[item.id-1].ShowNewState();
					else 
						levels[item.id-1].ShowNormalState(item.starsCollected);
				}
			}
			
			if(_nextLand != null)
			{
				if(_nextLand.starsRequired <= playerStars) // if land unlocked we show "new" sprite
				{	
					nextLand.ShowNewState();
				}
				else // if the next land is locked
				{
					// Assumes the next land has at least one level.
					if(_nextLand.listLevels[0].alreadyPlayed == false) // if the first level is not played yet, we show the locked sprite
					{					
						nextLand.ShowLockedState();
					}
					else // if the first level is already played
					{
						// Shows the normal state with the zero-star background sprite.
						nextLand.ShowNormalState(0);
					}
				}
			}
			else
			{
				nextLand.HideAll();
			}
			
		}
		else
		{
			ShowLocked();
			
			// The localized format string receives the missing star count, e.g. 6.
			lockedText.text = string.Format(Localization.instance.Get("LandLocked"), separationStars);
		}
	}
	//-------------------------------------------------------------------------/ 
			
	public void ShowLocked()
	{
		if(locked != null)
		{
			locked.SetActive(true);
		}
		if(unlocked != null)
		{
			unlocked.SetActive(false);
		}
	}
	//-------------------------------------------------------------------------/ 
			
	public void ShowUnlocked()
	{
		if(locked != null)
		{
			locked.SetActive(false);
		}
		if(unlocked != null)
		{
			unlocked.SetActive(true);
		}
	}
	//-------------------------------------------------------------------------/ 

	public void ShowPreviousTitle()
	{
	}
	//-------------------------------------------------------------------------/ 

	public void HidePreviousTitle()
	{
	}
	//-------------------------------------------------------------------------/ 

	public void SetTitles(string _title)
	{
		if(unlockedTitle != null)
		{
			unlockedTitle.text = _title;
		}
		if(unlockedPreviousTitle != null)
		{
			unlockedPreviousTitle.text = _title;
		}
		
		if(lockedTitle != null)
		{
			lockedTitle.text = _title;
		}
		if(lockedPreviousTitle != null)
		{
			lockedPreviousTitle.text = _title;
		}
	}
	//-------------------------------------------------------------------------/ 

	public void SetSubtitle(string _subtitle)
	{
		if(unlockedSubTitle != null)
		{
			unlockedSubTitle.text = _subtitle;
		}
		if(lockedSubTitle != null)
		{
			lockedSubTitle.text = _subtitle;
		}
	}
	//-------------------------------------------------------------------------/ 
			
	public void SetBackgroundAnchorParent(UIWidget _widget)
	{
		// Both backgrounds stretch against the same widget; the manager passes its background
		// sprite before calling Init.
		if(unlockedBackgroundStrech != null)
		{
			unlockedBackgroundStrech.widgetContainer = _widget;
		}
		
		if(lockedBackgroundStrech != null)
		{
			lockedBackgroundStrech.widgetContainer = _widget;
		}
	}
	//-------------------------------------------------------------------------/ 
		
	public void PlayLevel(GameObject _sender)
	{
		GameData gameData = GameData.GetInstance();
		
		// Playing is allowed with any air left, or with an unlimited tank regardless of air.
		if(gameData.datas.player.AirActual > 0 || gameData.datas.player.currentTank.unlimited)
		{
			string[] separator = { "_" };
			
			// The level id is read from the start of the button's grandparent name, split on "_"
			// with empty pieces dropped; int.Parse throws if that piece is not a number.
			string[] splitName = 
				_sender.transform.parent.parent.gameObject.name.Split(separator, System.StringSplitOptions.RemoveEmptyEntries);
			int id = int.Parse(splitName[0]);
			
			// The id is passed along with the callback, and StartLoadingSoloLevel casts it back to
			// an int.
			PopupBuilder.GetInstance().CreateYesNoPopup().Init(
									linkedLand.name, 
									string.Format(_Loc.Get("DoWantStartLevel"), id),
									StartLoadingSoloLevel,
									id,
									null,
									null);
		}
		else
		{
			// Seconds until the next air refill: the delay in minutes times 60, minus the time
			// elapsed since the last update. For example, a 10-minute delay with 125 s elapsed
			// gives 475 s, shown as 7 minutes 55 seconds.
			System.TimeSpan time = System.DateTime.Now.Subtract(gameData.datas.player.lastPlayerAirUpdate);
			float delayRemaining = gameData.datas.gameInfos.airUpdateDelayMin*60 - (float)time.TotalSeconds;
			
			int minutes = (int)(delayRemaining/60);
			int seconds = (int)(delayRemaining-minutes*60);
			PopupBuilder.GetInstance().CreateAirWarningPopup().Init(
									Localization.instance.Get("CantPlaySolo"), 
									string.Format(Localization.instance.Get("NotEnoughAir"), minutes, seconds));
		}
	}
	//-------------------------------------------------------------------------/

	private void StartLoadingSoloLevel(object _levelId)
	{
		// The argument must be a boxed int, or the cast throws.
		SoloLevelData data = linkedLand.GetLevelWithID((int)_levelId);
		GameData.GetInstance().SendJoinGame();
		Loader.GetInstance().LoadMap(data.sceneName, linkedLand.name + " " + _Loc.Get("level") + " " + data.id, string.Empty, Loader.LoadingTypes.Menu, linkedLand.id, string.Empty, false);
	}

	//-------------------------------------------------------------------------/ 
			
	public void NextLand()
	{
		// The manager moves to the land whose id is one higher, provided that id does not exceed
		// the land count.
		manager.NextLand();
	}
	//-------------------------------------------------------------------------/ 
		
}
