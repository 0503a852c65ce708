/*
 * Rules shared by the solo modes (Mode_Shoot, Mode_Exploration, Mode_Parcours, Mode_Escorte), one in
 * each level scene. Start finds the land from Loader's int parameter and the level from the scene's
 * name, then shows the mode's rules popup, whose validation starts the game: the player is activated,
 * the targets' hits come through TargetManager.OnHitTargetsNbrChange and the timer runs. CompleteLevel
 * stops the player, counts the stars from the mode's thresholds (oneStar, twoStars, threeStars) and
 * saves them on the server; the mode shows the results, then ShowRewardGUI the earnings, and the
 * screens' buttons restart, go to the next level or back to the menu.
 */
using UnityEngine;
using System;

public enum TypeModeSolo
{
	Shoot,
	Exploration,
	Parcours,
	Escorte
}

/// <summary>
/// What one more star asks for; each mode reads the values its stars count.
/// </summary>
[Serializable]
public class StarThreshold
{
	public int minHitTargetsPercentRequired;	// part of the level's targets hit
	public int minPrecisionRequired;			// part of the balls that hit a target
	public float maxElapsedTimeRequired;		// seconds
	public float minRemainingTimeRequired;		// seconds left (Parcours)
	public int minVIPImpactRequired;			// most impacts the VIP may take (Escort)
}

public abstract class Mode_Base : MonoBehaviour
{
	public static Mode_Base Instance;

	public string baseModeParams = "------- Solo rules -------";
	public TargetManager[] targetManagers = new TargetManager[0];
	public StarThreshold oneStar = new StarThreshold();
	public StarThreshold twoStars = new StarThreshold();
	public StarThreshold threeStars = new StarThreshold();

	protected TypeModeSolo currentMode;
	protected GUI_Manager _guiManager;
	protected Localization _Loc;
	protected SoloLandsData currentLand;
	protected SoloLevelData currentMap;

	private bool playing;
	private float startTime;
	private float endTime;
	private int wonStars;
	private int previousStars;
	private int previousTotalStars;

	protected virtual void Awake()
	{
		Instance = this;
		SetCurrentTypeModeSolo();
	}

	protected virtual void Start()
	{
		_guiManager = GUI_Manager.GetInstance();
		_Loc = Localization.instance;
		currentLand = GameData.GetInstance().datas.GetSoloLandByID(Loader.GetInstance().GetIntParameter());
		currentMap = currentLand.GetLevelWithSceneName(Application.loadedLevelName);

		Init();
		ShowRules();
	}

	private void Update()
	{
		if (playing)
			UpdateTimer();
	}

	protected abstract void SetCurrentTypeModeSolo();

	protected virtual void Init()
	{
		for (int i = 0; i < targetManagers.Length; i++)
		{
			targetManagers[i].OnHitTargetsNbrChange += OnTargetGetHit;
		}

		InitGUI();
	}

	protected abstract void InitGUI();

	protected abstract void ShowRules();

	/// <summary>
	/// The rules popup's validation.
	/// </summary>
	public void ValidRules(object _param)
	{
		StartGame();
	}

	protected virtual void StartGame()
	{
		SoloPlayerManager.Instance.ActivePlayerView();
		SoloPlayerManager.Instance.ActivePlayer();

		startTime = Time.time;
		playing = true;
	}

	protected virtual void CompleteLevel()
	{
		playing = false;
		endTime = Time.time;

		for (int i = 0; i < targetManagers.Length; i++)
		{
			targetManagers[i].Deactivate();
		}
		SoloPlayerManager.Instance._player.DesactivatePlayer();

		previousStars = currentMap.starsCollected;
		previousTotalStars = GameData.GetInstance().datas.GetPlayerTotalStars();
		wonStars = GetStarsNumber();
		DB_Debug.AddLog("Solo - " + currentLand.name + " level " + currentMap.id + " completed with " + wonStars + " stars");
		GameData.GetInstance().SendSoloProgression(currentLand.id, currentMap.id, wonStars);
		_guiManager.endGameExploration.nextBtn.SetActive(GetNextLevel() != null);
	}

	protected virtual void OnTargetGetHit()
	{
	}

	protected virtual void UpdateTimer()
	{
	}

	protected abstract int GetStarsNumber();

	/// <summary>
	/// The earnings of the stars won above the level's best, as the server counts them.
	/// </summary>
	public virtual void ShowRewardGUI()
	{
		_guiManager.HideEndGameExplorationUI();
		_guiManager.ShowSoloRewardUI();

		IG_EndGameSoloReward reward = _guiManager.endGameSoloReward;
		int newStars = Mathf.Max(0, wonStars - previousStars);
		reward.SetTitle("<h1>" + currentLand.name + " - " + currentMap.id + "</h1>");
		reward.SetXPEarned(newStars * currentMap.starXP);
		reward.SetXFPEarned(newStars * currentMap.starXFP);
		reward.nextBtn.SetActive(GetNextLevel() != null);

		// the lands that the saved stars open
		SaveDataContainer datas = GameData.GetInstance().datas;
		foreach (SoloLandsData land in datas.listSoloLands)
		{
			if (land.starsRequired > previousTotalStars && land.starsRequired <= datas.GetPlayerTotalStars())
				PopupBuilder.GetInstance().CreateUnlockLandPopup().Init(land, null, null, null, null);
		}
	}

	public virtual void RestartLevel()
	{
		playing = false;
		_guiManager.HideEndGameExplorationUI();
		_guiManager.HideSoloRewardsUI();
		StopAllCoroutines();	// the results still showing
		foreach (ShowStars stars in _guiManager.endGameExploration.GetComponentsInChildren<ShowStars>(true))
		{
			stars.CancelInvoke();
			stars.InitStars();
		}

		for (int i = 0; i < targetManagers.Length; i++)
		{
			targetManagers[i].Reinit();
		}
		foreach (PCB_Trigger trigger in FindObjectsOfType<PCB_Trigger>())
		{
			trigger.Reinit();	// an end line (OnEnterOneTime) ends the retry too
		}
		SoloPlayerManager.Instance.ReinitPlayer();

		InitGUI();
		ShowRules();
	}

	/// <summary>
	/// The land's next level, once this one has the stars it asks for.
	/// </summary>
	protected SoloLevelData GetNextLevel()
	{
		SoloLevelData next = currentLand.GetNextLevel(currentMap);
		if (next == null || Mathf.Max(wonStars, previousStars) < next.starsRequired)
			return null;
		return next;
	}

	public virtual void NextLevel()
	{
		SoloLevelData next = GetNextLevel();
		if (next == null)
		{
			Quit();
			return;
		}
		PlayerData player = GameData.GetInstance().datas.player;
		if (player.AirActual <= 0 && !player.currentTank.unlimited)
		{
			// as the solo floor's Play: the time until the air comes back
			float delay = GameData.GetInstance().datas.gameInfos.airUpdateDelayMin * 60 - (float)DateTime.Now.Subtract(player.lastPlayerAirUpdate).TotalSeconds;
			PopupBuilder.GetInstance().CreateAirWarningPopup().Init(_Loc.Get("CantPlaySolo"), string.Format(_Loc.Get("NotEnoughAir"), (int)(delay / 60), (int)delay % 60));
			return;
		}

		GameData.GetInstance().SendJoinGame();
		Loader.GetInstance().LoadMap(next.sceneName, currentLand.name + " " + _Loc.Get("level") + " " + next.id, string.Empty, Loader.LoadingTypes.Menu, currentLand.id, string.Empty, false);
	}

	public virtual void Quit()
	{
		_guiManager.QuitGame();
	}

	public void QuitDuringGame()
	{
		playing = false;
		Quit();
	}

	#region Results
	protected int GetTotalBallsShoot()
	{
		return SoloPlayerManager.Instance._shooter.QuantityBallsShoot;
	}

	protected int GetHitTargetsNumber()
	{
		int hits = 0;
		for (int i = 0; i < targetManagers.Length; i++)
		{
			hits += targetManagers[i].GetHitTargetsNumber();
		}
		return hits;
	}

	protected int GetTotalTargetsNumber()
	{
		int total = 0;
		for (int i = 0; i < targetManagers.Length; i++)
		{
			total += targetManagers[i].GetTotalTargetsNumber();
		}
		return total;
	}

	/// <summary>
	/// Percent of the balls shot that hit a target.
	/// </summary>
	protected int GetPlayerPrecision()
	{
		int balls = GetTotalBallsShoot();
		if (balls == 0)
			return 0;
		return Mathf.Min(100, GetHitTargetsNumber() * 100 / balls);
	}

	protected float GetElapsedTime()
	{
		return (playing ? Time.time : endTime) - startTime;
	}

	protected int GetHitTargetsStarsNumber()
	{
		int total = GetTotalTargetsNumber();
		int percent = total == 0 ? 100 : GetHitTargetsNumber() * 100 / total;
		return CountStars(t => percent >= t.minHitTargetsPercentRequired);
	}

	protected int GetPrecisionStarsNumber()
	{
		int precision = GetPlayerPrecision();
		return CountStars(t => precision >= t.minPrecisionRequired);
	}

	protected int GetTimeStarsNumber()
	{
		float time = GetElapsedTime();
		return CountStars(t => time <= t.maxElapsedTimeRequired);
	}

	private int CountStars(Predicate<StarThreshold> _reached)
	{
		if (_reached(threeStars))
			return 3;
		if (_reached(twoStars))
			return 2;
		if (_reached(oneStar))
			return 1;
		return 0;
	}
	#endregion
}
