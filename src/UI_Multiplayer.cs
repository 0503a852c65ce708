/*
 * Drives the multiplayer menu: region choice, game mode tiles locked by player level, and starting
 * a match. Activate refreshes all of it. Picking a mode either shows a lock popup, or logs an
 * analytics event and runs a join-eligibility check. Quick play then chains connecting, fetching
 * the room list, and joining a suitable room or creating one with a random mode. Other modes go to
 * the matchmaking or deathmatch managers, and the chosen region is kept in PlayerPrefs under
 * PreferedRegion.
 */
using System;
using System.Linq;
using UnityEngine;

public class UI_Multiplayer : MonoBehaviour
{
	[SerializeField]
	private UILabel threeLinesGroup;

	[SerializeField]
	private GameObject content;

	[SerializeField]
	private UILabel currentRegion;

	[SerializeField]
	private GameObject regionSelection;

	[SerializeField]
	private UIGameMode[] gameModes;

	private bool isActive;

	private UIGameMode.GameMode selectedGameMode;

	private GameData gameData;

	public static UI_Multiplayer instance;

	private void Awake()
	{
		instance = this;
	}

	private void Start()
	{
		gameData = GameData.GetInstance();
	}

	public void Activate()
	{
		// Content is shown first so that RefreshRegionState can switch to the region list when no
		// region is saved.
		ShowContentLayout();
		RefreshRegionState();
		RefreshGameModeState();
		RefreshThreeLines();
		isActive = true;
	}

	public void Deactivate()
	{
		isActive = false;
		regionSelection.SetActive(false);
	}

	private void RefreshRegionState()
	{
		if (PlayerPrefs.HasKey("PreferedRegion"))
		{
			// The stored int is cast to CloudServerRegion, and the enum name is shown in upper
			// case.
			currentRegion.text = string.Format("{0}", (CloudServerRegion)PlayerPrefs.GetInt("PreferedRegion")).ToUpper();
			return;
		}
		currentRegion.text = "[FF0000]" + Localization.instance.Get("NoRegion") + "[-]";
		ShowRegionSelectionLayout();
	}

	private void RefreshThreeLines()
	{
		object[] args = new object[3]
		{
			Localization.instance.Get("MultiplayerIndex_UnlockBuzzer"),
			Localization.instance.Get("MultiplayerIndex_UnlockTeamDeathmatch"),
			Localization.instance.Get("MultiplayerIndex_UnlockKingOfTheHill")
		};
		threeLinesGroup.text = string.Format("<month> {0}\n<day> {1}\n<week> {2}", args);
	}

	private void RefreshGameModeState()
	{
		int level = gameData.datas.player.level;
		foreach (UIGameMode mode in gameModes)
		{
			// A tile is unlocked when the player's level is at least the required level of the
			// game type whose ID equals the mode's enum value.
			mode.SetState(level >= gameData.datas.GetGameTypeById((int)mode.gameMode).requiredLevel);
		}
	}

	public void OnRegionSelected(int regionID)
	{
		ShowContentLayout();
		PlayerPrefs.SetInt("PreferedRegion", regionID);
		// The key now exists, so the refresh shows the region and keeps the content layout.
		RefreshRegionState();
	}

	public void OnGameModeSelected(UIGameMode gameMode)
	{
		if (gameMode.isLocked)
		{
			if (gameMode.gameMode == UIGameMode.GameMode.CaptureTheFlag)
			{
				// A locked CaptureTheFlag shows a coming-soon message, while other locked modes
				// show their required level.
				PopupBuilder.GetInstance().CreateValidationPopup().Init(Localization.instance.Get("Matchmaking"), string.Format(Localization.instance.Get("ModeComingSoon")));
				return;
			}
			GameTypeData gameType = GameData.GetInstance().datas.GetGameType(gameMode.gameMode);
			PopupBuilder.GetInstance().CreateValidationPopup().Init(Localization.instance.Get("Matchmaking"), string.Format(Localization.instance.Get("LockedMode"), gameType.requiredLevel));
			return;
		}
		selectedGameMode = gameMode.gameMode;
		string environment = "Android";
		string lives = string.Empty;
		// Example: quick play logs Menu:Multiplayer:QuickPlay:Android with no lives, and
		// DeathmatchReal always uses 1. For Deathmatch with playerLives 3, the event is
		// Menu:Multiplayer:Deathmatch3:Android.
		string gaMode = selectedGameMode.ToString();
		if (gaMode.Equals("None"))
		{
			gaMode = "QuickPlay";
		}
		else if (selectedGameMode == UIGameMode.GameMode.DeathmatchReal)
		{
			lives = "1";
		}
		else
		{
			lives = gameData.datas.GetGameTypeById((int)gameMode.gameMode).playerLives.ToString();
		}
		if (selectedGameMode == UIGameMode.GameMode.None)
		{
			PopupBuilder.GetInstance().ShowWaitingMessage(Localization.instance.Get("Connecting"));
			GA.API.Design.NewEvent("Menu:Multiplayer:" + gaMode + lives + ":" + environment);
			// After the check, quick play runs InitializeConnection. That connects, then calls
			// FetchRoomList, then JoinRandomGame, each as the previous step's callback.
			PlayConditionChecker.SendCouldJoinGameVerification(InitializeConnection);
		}
		else
		{
			GA.API.Design.NewEvent("Menu:Multiplayer:" + gaMode + lives + ":" + environment);
			PlayConditionChecker.SendCouldJoinGameVerification(OnVerificationSucceeded);
		}
	}

	private void InitializeConnection()
	{
		PhotonConnectionManager.ConnectUsingSettings(FetchRoomList);
	}

	private void FetchRoomList()
	{
		PhotonConnectionManager.UpdateRoomList(JoinRandomGame);
	}

	private void JoinRandomGame()
	{
		RoomInfo randomAvailableRoom = GetRandomAvailableRoom();
		if (randomAvailableRoom == null)
		{
			CreateRandomRoom();
		}
		else
		{
			// The room's GameType string is parsed back into the mode ID.
			PBD_DeathmatchManager.Instance.Initialize(int.Parse((string)randomAvailableRoom.customProperties["GameType"]));
		}
	}

	private RoomInfo GetRandomAvailableRoom()
	{
		// Returns the first listed room whose GameType property is the ID of Deathmatch,
		// KingOfTheHill, TeamDeathmatch or DeathmatchReal, in list order. Returns null when none
		// match.
		return PhotonNetwork.GetRoomList().Where(delegate(RoomInfo room)
		{
			if (!((string)room.customProperties["GameType"] == ((int)UIGameMode.GameMode.Deathmatch).ToString()) && !((string)room.customProperties["GameType"] == ((int)UIGameMode.GameMode.KingOfTheHill).ToString()) && !((string)room.customProperties["GameType"] == ((int)UIGameMode.GameMode.TeamDeathmatch).ToString()))
			{
				return (string)room.customProperties["GameType"] == ((int)UIGameMode.GameMode.DeathmatchReal).ToString();
			}
			return true;
		}).FirstOrDefault();
	}

	private void CreateRandomRoom()
	{
		// The integer Range excludes its upper bound, so this picks 1 to 4, one value per mode.
		switch (UnityEngine.Random.Range(1, 5))
		{
		case 1:
			PBD_DeathmatchManager.Instance.Initialize((int)UIGameMode.GameMode.KingOfTheHill);
			break;
		case 2:
			PBD_DeathmatchManager.Instance.Initialize((int)UIGameMode.GameMode.Deathmatch);
			break;
		case 3:
			PBD_DeathmatchManager.Instance.Initialize((int)UIGameMode.GameMode.TeamDeathmatch);
			break;
		case 4:
			PBD_DeathmatchManager.Instance.Initialize((int)UIGameMode.GameMode.DeathmatchReal);
			break;
		}
	}

	private void OnVerificationSucceeded()
	{
		// Competition goes through matchmaking. Every other mode starts with its enum value as the
		// game type ID.
		if (selectedGameMode == UIGameMode.GameMode.Competition)
		{
			SAB_MatchmakingManager.Instance.InitializeMatchmaking();
		}
		else
		{
			PBD_DeathmatchManager.Instance.Initialize((int)selectedGameMode);
		}
	}

	private void OnChangeRegionPressed()
	{
		ShowRegionSelectionLayout();
	}

	private void ShowRegionSelectionLayout()
	{
		// The back button stays hidden while the region list is showing, and ShowContentLayout
		// brings it back.
		TopbarManager.GetInstance().back_btn.SetActive(false);
		regionSelection.SetActive(true);
		content.SetActive(false);
	}

	private void ShowContentLayout()
	{
		TopbarManager.GetInstance().back_btn.SetActive(true);
		content.SetActive(true);
		regionSelection.SetActive(false);
	}
}
