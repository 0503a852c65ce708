/*
 * Singleton that owns every in-game panel and moves them through pause, resume, options and
 * end-of-match flows. Show*UI methods set a panel's isVisible flag but only show it while the game
 * is not paused. PauseGame hides the panels registered in baseMenus, locks input and shows the
 * current pause menu. ResumeGame shows again each registered panel still flagged visible, unlocks
 * input and hides the pause menu. The quit and play-again paths leave the scene or ask GameData
 * whether a new game can be joined, reporting failure with the remaining wait time.
 */
using System.Collections.Generic;
using Eclipse.Time;
using Eclipse.Utils;
using UnityEngine;

public class GUI_Manager : MonoBehaviour
{
    private static GUI_Manager Instance = null;
    public delegate void BaseDelegate();
    public BaseDelegate OnPause;
    public BaseDelegate OnResume;

    [HideInInspector] public XFP_Player myPlayer;

    public string paramsSolo = "------- Solo -------";

    public UICamera nguiCamera;

    public IG_AttenteConnexion attenteConnexion;
    public IG_AttenteConnexion_Deathmatch attenteConnexionDeathmatch;
    public IG_AttenteConnexion_KingOfTheHill attenteConnexionKingOfTheHill;
    public IG_AttenteConnexion_TeamDeathmatch attenteConnexionTeamDeathmatch;
    public IG_InGameAndOut inGameAndOut;
    public IG_OnlyInGame onlyInGame;
    public IG_PauseMenu_Competition pauseMenuCompetition;
    public IG_PauseMenu_Deathmatch pauseMenuDeathmatch;
    public IG_PauseMenu_TeamDeathmatch pauseMenuTeamDeathmatch;
    public IG_EndGameScores endGameScores;
    public IG_EndGameScores_Deathmatch endGameScoresDeathmatch;
    public IG_EndGameScores_TeamDeathmatch endGameScoresTeamDeathmatch;
    public IG_EndGameRewards endGameRewards;
    public SettingsMenu optionMenu;
    public IG_MatchmakingReplay matchmakingReplay;
    public IG_Spectator_Deathmatch spectatorDeathmatch;
    public IG_EndGameRewards_Deathmatch endGameRewardsDeathmatch;
    public IG_EndGameScores_KingOfTheHill endGameScoresKingOfTheHill;
    public IG_EndGameRewards_KingOfTheHill endGameRewardsKingOfTheHill;
    public IG_EndGameRewards_TeamDeathmatch endGameRewardsTeamDeathmatch;
	public IG_EndGameSoloReward endGameSoloReward;
	public IG_EndGameExploration endGameExploration;
	public IG_PauseMenu_Exploration pauseMenuExploration;
    public string paramsEditor = "------- Editor -------";
    public GUI_Editor editor;


    /// <summary>
    /// Panels hidden on pause and restored on resume; only the eight added in Awake are included,
    /// so other panels are left alone by PauseGame and ShowActiveGUI.
    /// </summary>
    private System.Collections.Generic.List<IG_Base> baseMenus = new System.Collections.Generic.List<IG_Base>();

    /// <summary>
    /// Returns the cached instance, or else finds the scene object named "InGameGUI" or
    /// instantiates the "InGameGUI" prefab from Resources and renames it so later Find calls match
    /// it. Later calls reuse the cached component without searching again.
    /// </summary>
    public static GUI_Manager GetInstance()
    {   
        if (Instance == null)
        {
            GameObject go = GameObject.Find("InGameGUI");
            if (go == null)
            {
                go = Instantiate(Resources.Load("InGameGUI")) as GameObject;
                go.name = "InGameGUI";
            }
            Instance = go.GetComponent<GUI_Manager>();
        }
        return Instance;
    }

    public static bool IsInstantiated()
    {
        if (Instance != null)
            return true;

        return false;
    }

    /// <summary>
    /// True from PauseGame until ResumeGame or ForceHidePauseMenu; while true, Show*UI calls only
    /// set isVisible and leave the panel hidden.
    /// </summary>
    private bool inPause = false;
	/// <summary>
	/// Three panels are initialised before HideAll runs, because HideAll also sets the sprint and
	/// shoot modes on onlyInGame. The pause bookkeeping list is filled after the hiding.
	/// </summary>
	void Awake()
    {
        inGameAndOut.Init();
        onlyInGame.Init();
        optionMenu.Init();
        HideAll();
        baseMenus.Add(attenteConnexion);
        baseMenus.Add(inGameAndOut);
        baseMenus.Add(onlyInGame);
        baseMenus.Add(endGameScores);
        baseMenus.Add(endGameRewards);
        baseMenus.Add(attenteConnexionDeathmatch);
        baseMenus.Add(attenteConnexionKingOfTheHill);
        baseMenus.Add(attenteConnexionTeamDeathmatch);

    }

    void Start()
    {
        // Touch tuning comes from PlayerPrefs, with defaults of 0.11 for the long-tap time and 30
        // for the stationary tolerance when no value is stored.
        EasyTouch.instance.longTapTime = PlayerPrefs.GetFloat("LongTapTime", 0.11f);
        EasyTouch.instance.StationnaryTolerance = PlayerPrefs.GetFloat("StationnaryTolerance", 30f);

        // The Pause input toggles between PauseGame and ResumeGame through PauseBtn.
        Input_Manager.GetInstance().GetInput("Pause").startCallback += PauseBtn;
    }

    public void HideAll()
    {
        HidePauseMenuTeamDeathmatchUI();
        HideAttenteConnexionTeamDeathmatchUI();
        HideEndGameScoresTeamDeathmatchUI();
        HideEndGameRewardsTeamDeathmatchUI();
        HideEndGameRewardsKingOfTheHillUI();
        HideEndGameScoresKingOfTheHillUI();
        HideEndGameRewardsDeathmatchUI();
        HideSpectatorDeathmatchUI();
        HideEndGameScoresDeathmatchUI();
        HidePauseMenuDeathmatchUI();
        HideAttenteConnexionKingOfTheHillUI();
        HideAttenteConnexionUIDeathmatch();
        HideAttenteConnexionUI();
        HideInGameAndOutUI();
        HideOnlyInGameUI();
        HidePauseMenuCompetitionUI();
        HideEndGameRewardsUI();
        HideEndGameScoresUI();
        HideOptionMenuUI();
		HideEndGameExplorationUI();
        HidematchmakingReplayUI();
		HidePauseMenuExplorationUI();
       	HideSoloRewardsUI();
        //show stuff
        onlyInGame.SetSprintMode((IG_OnlyInGame.SprintMode)System.Enum.Parse(typeof(IG_OnlyInGame.SprintMode), PlayerPrefs.GetString("SprintMode", "Bot")));
        onlyInGame.SetShootMode((IG_OnlyInGame.ShootMode)System.Enum.Parse(typeof(IG_OnlyInGame.ShootMode), PlayerPrefs.GetString("ShootMode", "MovingButton")));
    }

    void PauseBtn()
    {
        if (inPause) ResumeGame();
        else PauseGame();
    }

    /// <summary>
    /// Shared pattern: marking the panel visible before the pause check lets a panel requested
    /// during a pause appear on ResumeGame, but only for panels listed in baseMenus.
    /// </summary>
    public void ShowAttenteConnexionUI()
    {
        attenteConnexion.isVisible = true;
        if (!inPause)
            attenteConnexion.Show();
    }

    public void HideAttenteConnexionUI()
    {
        attenteConnexion.Hide();
    }

    public void ShowAttenteConnexionUIDeathmatch()
    {
        attenteConnexionDeathmatch.isVisible = true;
        if (!inPause)
            attenteConnexionDeathmatch.Show();
    }

    public void HideAttenteConnexionUIDeathmatch()
    {
        attenteConnexionDeathmatch.Hide();
    }

    public void ShowEndGameRewardsDeathmatchUI()
    {
        endGameRewardsDeathmatch.isVisible = true;
        if (!inPause)
            endGameRewardsDeathmatch.Show();
    }

    public void HideEndGameRewardsDeathmatchUI()
    {
        endGameRewardsDeathmatch.Hide();
    }

    public void ShowInGameAndOutUI()
    {
        inGameAndOut.isVisible = true;
        if (!inPause)
            inGameAndOut.Show();
    }

    public void HideInGameAndOutUI()
    {
        inGameAndOut.Hide();
    }

    public void CheckLevel(int _level) { }
 
    /// <summary>
    /// With _force set to true, the panel is shown even while paused.
    /// </summary>
    public void ShowOnlyInGameUI(bool _force = false)
    {
        onlyInGame.isVisible = true;
        CheckLevel(GameData.GetInstance().datas.player.level);
        if (_force || !inPause)
            onlyInGame.Show();
    }

    public void HideOnlyInGameUI()
    {
        onlyInGame.Hide();
    }

    public void ShowEndGameScoresUI()
    {
        endGameScores.isVisible = true;
        if (!inPause)
            endGameScores.Show();
    }

    public void HideEndGameScoresUI()
    {
        endGameScores.Hide();
    }

    public void ShowEndGameScoresDeathmatchUI()
    {
        endGameScoresDeathmatch.isVisible = true;
        if (!inPause)
            endGameScoresDeathmatch.Show();
    }

    public void HideEndGameScoresDeathmatchUI()
    {
        endGameScoresDeathmatch.Hide();
    }

    public void ShowSpectatorDeathmatchUI()
    {
        spectatorDeathmatch.isVisible = true;
        if (!inPause)
            spectatorDeathmatch.Show();
    }

    public void HideSpectatorDeathmatchUI()
    {
        spectatorDeathmatch.Hide();
    }

    public void ShowEndGameRewardsUI()
    {
        endGameRewards.isVisible = true;
        if (!inPause)
            endGameRewards.Show();
    }

    public void HideEndGameRewardsUI()
    {
        endGameRewards.Hide();
    }

    /// <summary>
    /// Scores are hidden before rewards are shown, so the two end-game panels never appear together
    /// through this path.
    /// </summary>
    public void SwitchToRewardsPanel()
    {
        HideEndGameScoresUI();
        ShowEndGameRewardsUI();
    }

	public void ShowEndGameExplorationUI()
	{
		endGameExploration.isVisible = true;
        if (!inPause)
            endGameExploration.Show();
	}

	public void HideEndGameExplorationUI()
	{
		endGameExploration.Hide();
	}

	public void ShowMatchmakingReplayUI()
	{
		matchmakingReplay.isVisible = true;
        if (!inPause)
            matchmakingReplay.Show();
	}
	
	public void HidematchmakingReplayUI()
	{
		matchmakingReplay.Hide();
	}

    public void ShowSoloRewardUI()
    {
        endGameSoloReward.isVisible = true;
        if (!inPause)
            endGameSoloReward.Show();
    }

    public void HideSoloRewardsUI()
    {
        endGameSoloReward.Hide();
    }

    public void ShowEndGameScoresKingOfTheHillUI()
    {
        endGameScoresKingOfTheHill.isVisible = true;
        if (!inPause)
            endGameScoresKingOfTheHill.Show();
    }

    public void HideEndGameScoresKingOfTheHillUI()
    {
        endGameScoresKingOfTheHill.Hide();
    }

    public void ShowEndGameRewardsKingOfTheHillUI()
    {
        endGameRewardsKingOfTheHill.isVisible = true;
        if (!inPause)
            endGameRewardsKingOfTheHill.Show();
    }

    public void HideEndGameRewardsKingOfTheHillUI()
    {
        endGameRewardsKingOfTheHill.Hide();
    }

    public void ShowAttenteConnexionKingOfTheHillUI()
    {
        attenteConnexionKingOfTheHill.isVisible = true;
        if (!inPause)
            attenteConnexionKingOfTheHill.Show();
    }

    public void HideAttenteConnexionKingOfTheHillUI()
    {
        attenteConnexionKingOfTheHill.Hide();
    }

    public void ShowAttenteConnexionTeamDeathmatchUI()
    {
        attenteConnexionTeamDeathmatch.isVisible = true;
        if (!inPause)
            attenteConnexionTeamDeathmatch.Show();
    }

    public void HideAttenteConnexionTeamDeathmatchUI()
    {
        attenteConnexionTeamDeathmatch.Hide();
    }

    public void ShowEndGameScoresTeamDeathmatchUI()
    {
        endGameScoresTeamDeathmatch.isVisible = true;
        if (!inPause)
            endGameScoresTeamDeathmatch.Show();
    }

    public void HideEndGameScoresTeamDeathmatchUI()
    {
        endGameScoresTeamDeathmatch.Hide();
    }

    public void ShowEndGameRewardsTeamDeathmatchUI()
    {
        endGameRewardsTeamDeathmatch.isVisible = true;
        if (!inPause)
            endGameRewardsTeamDeathmatch.Show();
    }

    public void HideEndGameRewardsTeamDeathmatchUI()
    {
        endGameRewardsTeamDeathmatch.Hide();
    }

    /// <summary>
    /// Pause menus are shown directly, without the inPause check or the isVisible flag, so they can
    /// appear while the game is paused.
    /// </summary>
    public void ShowPauseMenuCompetitionUI()
    {
        pauseMenuCompetition.Show();
    }

    public void HidePauseMenuCompetitionUI()
    {
        pauseMenuCompetition.Hide();
    }

    public void ShowPauseMenuDeathmatchUI()
    {
        pauseMenuDeathmatch.Show();
    }

    public void HidePauseMenuDeathmatchUI()
    {
        pauseMenuDeathmatch.Hide();
    }

    public void ShowPauseMenuTeamDeathmatchUI()
    {
        pauseMenuTeamDeathmatch.Show();
    }

    public void HidePauseMenuTeamDeathmatchUI()
    {
        pauseMenuTeamDeathmatch.Hide();
    }

	public void ShowPauseMenuExplorationUI()
	{
		pauseMenuExploration.Show();
	}
	
	public void HidePauseMenuExplorationUI()
	{
		pauseMenuExploration.Hide();
	}

    private void ShowOptionMenuUI()
    {
        optionMenu.Show();
    }

    private void HideOptionMenuUI()
    {
        optionMenu.Hide();
    }

    /// <summary>
    /// Options replace the current pause menu; HideOptions does the reverse, so currentPauseMenu
    /// must be set for either call to restore a menu.
    /// </summary>
    public void ShowOptions()
    {
        HideCurrentPauseMenu();
        ShowOptionMenuUI();
    }

    public void HideOptions()
    {
        HideOptionMenuUI();
        ShowCurrentPauseMenu();
    }

    /// <summary>
    /// Set by SetCurrentPauseMenu; when it is null, the show and hide helpers only log an error.
    /// </summary>
    IG_Base currentPauseMenu;

    public void SetCurrentPauseMenu(IG_Base _menu)
    {
        currentPauseMenu = _menu;
    }

    public void ShowCurrentPauseMenu()
    {
        if (currentPauseMenu != null)
            currentPauseMenu.Show();
        else
            Debug.LogError("No current pause menu");
    }

    public void HideCurrentPauseMenu()
    {
        if (currentPauseMenu != null)
            currentPauseMenu.Hide();
        else
            Debug.LogError("No current pause menu");
    }

    /// <summary>
    /// Ignored once the game has ended. Each registered panel is hidden with its own isVisible flag
    /// passed to Hide, and input is locked before the pause menu opens and OnPause fires.
    /// </summary>
    public void PauseGame()
    {
        if (GameMode.Instance != null && GameMode.Instance.GameEnded)
            return;

        inPause = true;

        for (int i = 0; i < baseMenus.Count; i++)
        {
            baseMenus[i].Hide(baseMenus[i].isVisible);
        }

        Input_Manager.GetInstance().Lock();

        ShowCurrentPauseMenu();

        if (OnPause != null) OnPause();
    }

    // use for tuto
    public void ForceHidePauseMenu()
    {
        inPause = false;
        HideCurrentPauseMenu();
    }

    /// <summary>
    /// Clears inPause before ShowActiveGUI, so panels flagged during the pause are shown. Input
    /// stays locked when the game has ended; the condition holds when there is no GameMode or its
    /// game has not ended.
    /// </summary>
    public void ResumeGame()
    {
        inPause = false;
        ShowActiveGUI();

        if (GameMode.Instance == null || (GameMode.Instance != null && !GameMode.Instance.GameEnded))
            Input_Manager.GetInstance().Unlock();

        HideCurrentPauseMenu();
        if (OnResume != null) OnResume();
    }

    /// <summary>
    /// Shows each registered panel whose isVisible flag is still set, restoring the layout that was
    /// on screen before the pause.
    /// </summary>
    void ShowActiveGUI()
    {
        for (int i = 0; i < baseMenus.Count; i++)
        {
            if(baseMenus[i].isVisible)
                baseMenus[i].Show();
        }
    }

    /// <summary>
    /// Both branches load the main menu scene. Only the non-"Tuto" branch disconnects from Photon
    /// first, and it passes true instead of false as the last argument.
    /// </summary>
    public void QuitGame()
    {
    	Loader load = Loader.GetInstance();
    	if(load.GetStringParameter()=="Tuto")
		{
			Loader.GetInstance().LoadMap("MainMenu","Menu", "Screen_PSPWestCoastOpen2013", Loader.LoadingTypes.Menu, 0, string.Empty, false);
		}
		else
		{
			PhotonNetwork.Disconnect();
			Loader.GetInstance().LoadMap("MainMenu","Menu", "Screen_PSPWestCoastOpen2013", Loader.LoadingTypes.Menu, 0, string.Empty, true) ;
		}
    }

    /// <summary>
    /// Subscribes both result handlers before sending the request; each handler unsubscribes both,
    /// so a single reply removes the pair.
    /// </summary>
    private void PlayAgain()
    {
        DB_Debug.AddLog("Play Again!");

        GameData.GetInstance().OnCouldJoinGameFail += OnCantPlayAgain;
        GameData.GetInstance().OnCouldJoinGameSuccess += OnCanPlayAgain;
        GameData.GetInstance().SendCouldJoinGame();
    }

    void OnCanPlayAgain()
    {
        GameData.GetInstance().OnCouldJoinGameFail -= OnCantPlayAgain;
        GameData.GetInstance().OnCouldJoinGameSuccess -= OnCanPlayAgain;
        HideEndGameRewardsUI();
        matchmakingReplay.Show();
    }

    /// <summary>
    /// Wait time = last data update time + delayBeforeAirUpdate seconds − now. For example, 125.7 s
    /// gives delayMin 2 and delaySec (int)(125.7 − 120) = 5, and the two numbers are formatted into
    /// the localized "CouldNotJoin" text.
    /// </summary>
    void OnCantPlayAgain(string error)
    {
        GameData.GetInstance().OnCouldJoinGameFail -= OnCantPlayAgain;
        GameData.GetInstance().OnCouldJoinGameSuccess -= OnCanPlayAgain;
        System.DateTime updateDelay = GameData.GetInstance().datas.lastDataUpdateDeviceTime.AddSeconds(GameData.GetInstance().datas.player.delayBeforeAirUpdate);
        double delay = (updateDelay.Subtract(System.DateTime.Now)).TotalSeconds;
        int delayMin = (int)(delay/60.0d);
        int delaySec = (int)(delay-delayMin*60);
        PopupBuilder.GetInstance().CreateAirWarningPopup().Init(Localization.instance.Get("Matchmaking"),string.Format(Localization.instance.Get("CouldNotJoin"),delayMin, delaySec));
    }

    /// <summary>
    /// Matchmaking is terminated before QuitGame leaves the scene.
    /// </summary>
    public void CancelMatchmaking()
    {
        SAB_MatchmakingManager.Instance.TerminateMatchmaking();
        QuitGame();
    }

}
