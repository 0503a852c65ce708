/*
 * Runs the pre-match lobby of a networked room. Each client spawns its own character, announces it
 * to the others and asks the master client for a team. The master balances the teams and
 * broadcasts each player's team, level and elo through buffered RPCs, which every client stores in
 * per-player dictionaries and shows in the waiting UI. A 30-second waiting countdown, or a full
 * room, starts a 15-second countdown sent by the master. When that ends the game mode initialises
 * the players and later registrations are refused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PhotonPlayersManager : MonoBehaviour
{
	private static PhotonPlayersManager Instance;

	private PhotonView m_PhotonView;

	private GUI_Manager _GUI;

	private GameMode _GameMode;

	private OrbitalCamera _WaitCam;

	private float gameStartCountdown;

	private float waitingCountdown;

	private bool gameAlreadyStart;

	private bool pair;

	private Dictionary<int, PlayerParams.Team> playersTeam = new Dictionary<int, PlayerParams.Team>();

	private Dictionary<int, int> playersElo = new Dictionary<int, int>();

	private Dictionary<int, int> playersLevel = new Dictionary<int, int>();

	private Dictionary<int, bool> playersConnectionState = new Dictionary<int, bool>();

	private Dictionary<int, string> playersPseudos = new Dictionary<int, string>();

	private float gameStartCountdownInterval = 0.1f;

	private float gameStartCountdownLenght = 15f;

	private float waitingCountdownInterval = 0.1f;

	private float waitingCountdownLenght = 30f;

	private bool showPlayersMenu = true;

	/// <summary>
	/// Finds the scene object named PhotonPlayersManager, or instantiates it from Resources and
	/// renames the clone so a later Find matches it. It then caches the object's component.
	/// </summary>
	public static PhotonPlayersManager GetInstance()
	{
		if (Instance == null)
		{
			GameObject managerObject = GameObject.Find("PhotonPlayersManager");
			if (managerObject == null)
			{
				managerObject = (UnityEngine.Object.Instantiate(Resources.Load("PhotonPlayersManager")) as GameObject);
				managerObject.name = "PhotonPlayersManager";
			}
			Instance = managerObject.GetComponent<PhotonPlayersManager>();
		}
		return Instance;
	}

	private void Awake()
	{
		PhotonNetwork.isMessageQueueRunning = true;
		_GameMode = GameMode.Instance;
	}

	private void Start()
	{
		// InitGUI and InitPhotonView run before the countdown and registration steps, because
		// those steps use _GUI and m_PhotonView.
		InitGUI();
		InitWaitingCam();
		InitPhotonView();
		InitWaitingCountdown();
		StartRegisterPlayer();
	}

	private void InitWaitingCountdown()
	{
		if (PhotonNetwork.isMasterClient)
		{
			// Buffered, so clients that join later also run StartWaitingCountdown, with an older
			// timestamp.
			m_PhotonView.RPC("StartWaitingCountdown", PhotonTargets.AllBuffered);
		}
	}

	[RPC]
	private void StartWaitingCountdown(PhotonMessageInfo _info)
	{
		double delay = PhotonNetwork.time - _info.timestamp;
		// The RPC's transit time is subtracted so every client ends near the same moment. The
		// extra interval offsets the decrement made by the first tick at time 0. Example: a
		// message sent 0.5 s ago gives 30 + 0.1 - 0.5 = 29.6.
		waitingCountdown = waitingCountdownLenght + waitingCountdownInterval - (float)delay;
		DB_Debug.AddLog("Start waiting countdown with delay of : " + delay + " => " + waitingCountdown);
		InvokeRepeating("UpdateWaitingCountdown", 0f, waitingCountdownInterval);
	}

	private void UpdateWaitingCountdown()
	{
		// Tested before decrementing, so StartGame runs on the tick after the value reaches 0.
		// StartGame cancels this repeating call.
		if (waitingCountdown <= 0f)
		{
			StartGame();
		}
		waitingCountdown -= waitingCountdownInterval;
		if (waitingCountdown < 0f)
		{
			waitingCountdown = 0f;
		}
		_GUI.attenteConnexion.SetTitle(string.Format(Localization.instance.Get("WaitingPlayersFor"), waitingCountdown.ToString("00")));
	}

	private void InitWaitingCam()
	{
		_WaitCam = UnityEngine.Object.FindObjectOfType<OrbitalCamera>();
		_WaitCam.Enable(null);
	}

	private void InitPhotonView()
	{
		m_PhotonView = GetComponent<PhotonView>();
		// A fixed ID that is identical on every client, so RPCs sent from this view reach the same
		// manager everywhere.
		m_PhotonView.viewID = 147;
	}

	private void InitGUI()
	{
		_GUI = GUI_Manager.GetInstance();
		_GUI.ShowAttenteConnexionUI();
	}

	public void GenerateMyPlayer()
	{
		DB_Debug.AddLog("Generate my own player");
		Vector3 position = GameObject.Find("InitialSpawn").transform.position;
		GameObject player = UnityEngine.Object.Instantiate(Resources.Load("MainCharacterFPS"), position, Quaternion.identity) as GameObject;
		PhotonView view = player.GetComponent<PhotonView>();
		// The local copy gets a freshly allocated view ID owned by this client. Other clients
		// receive that ID, buffered for late joiners, and build a matching remote copy.
		view.viewID = PhotonNetwork.AllocateViewID();
		view.ownerId = PhotonNetwork.player.ID;
		player.name = "MyPlayer";
		m_PhotonView.RPC("GenerateOtherPlayer", PhotonTargets.OthersBuffered, view.viewID);
	}

	[RPC]
	private void GenerateOtherPlayer(int _viewID, PhotonMessageInfo _info)
	{
		DB_Debug.AddLog("Generate " + _info.sender.ID + " player");
		Vector3 position = GameObject.Find("InitialSpawn").transform.position;
		// Remote players use a different prefab. The view takes the sender's view ID and ownership
		// so it pairs with the sender's own player.
		GameObject player = UnityEngine.Object.Instantiate(Resources.Load("MainCharacterBot"), position, Quaternion.identity) as GameObject;
		PhotonView view = player.GetComponent<PhotonView>();
		view.viewID = _viewID;
		view.ownerId = _info.sender.ID;
	}

	private void StartRegisterPlayer()
	{
		GenerateMyPlayer();
		DB_Debug.AddLog("StartRegisterPlayer");
		// Level and elo come from the saved player data, and only the master client handles the
		// registration.
		m_PhotonView.RPC("RegisterPlayer", PhotonTargets.MasterClient, GameData.GetInstance().datas.player.level, GameData.GetInstance().datas.player.elo);
	}

	[RPC]
	private void RegisterPlayer(int _level, int _elo, PhotonMessageInfo _info)
	{
		if (!gameAlreadyStart)
		{
			DB_Debug.AddLog("Register player: " + _info.sender.ID);
			// The team is Red unless Blue has strictly fewer players. For example, Red 2 and Blue
			// 1 gives Blue, while equal counts give Red.
			PlayerParams.Team team = PlayerParams.Team.Red;
			int playerNumberByTeam = GetPlayerNumberByTeam(PlayerParams.Team.Red);
			int playerNumberByTeam2 = GetPlayerNumberByTeam(PlayerParams.Team.Blue);
			if (playerNumberByTeam2 < playerNumberByTeam)
			{
				team = PlayerParams.Team.Blue;
			}
			m_PhotonView.RPC("SetPlayerParams", PhotonTargets.AllBuffered, _info.sender.ID, (int)team, _level, _elo);
		}
		else
		{
			// Once the match has started, a new sender is disconnected instead of registered.
			PhotonNetwork.CloseConnection(_info.sender);
		}
	}

	[RPC]
	private void SetPlayerParams(int _playerID, int _team, int _level, int _elo)
	{
		// Converts the int sent over the network back into the enum.
		PlayerParams.Team team = (PlayerParams.Team)(int)Enum.Parse(typeof(PlayerParams.Team), _team.ToString());
		SetPlayerConnectionState(_playerID, true);
		DB_Debug.AddLog("SetPlayerTeam : " + _playerID + " / " + _team);
		if (playersTeam.ContainsKey(_playerID))
		{
			playersTeam[_playerID] = (PlayerParams.Team)(int)Enum.Parse(typeof(PlayerParams.Team), _team.ToString());
		}
		else
		{
			playersTeam.Add(_playerID, (PlayerParams.Team)(int)Enum.Parse(typeof(PlayerParams.Team), _team.ToString()));
		}
		// The name is read from Photon's player list, so the player must be in that list when this
		// runs.
		playersPseudos[_playerID] = (from p in PhotonNetwork.playerList
			where p.ID == _playerID
			select p).First().name;
		// Flips on every call, so consecutive rows passed to the waiting UI get alternating
		// values.
		pair = !pair;
		_GUI.attenteConnexion.SetPlayerInfos(playersTeam[_playerID], _playerID, GetPlayerPseudo(_playerID), _level, _elo, true, pair);
		if (playersElo.ContainsKey(_playerID))
		{
			playersElo[_playerID] = _elo;
		}
		else
		{
			playersElo.Add(_playerID, _elo);
		}
		if (playersLevel.ContainsKey(_playerID))
		{
			playersLevel[_playerID] = _level;
		}
		else
		{
			playersLevel.Add(_playerID, _level);
		}
		if (PhotonNetwork.player.ID == _playerID)
		{
			Localization instance = Localization.instance;
			if (team == PlayerParams.Team.Blue)
			{
				_GUI.attenteConnexion.SetBlueTeamTitle(instance.Get("YourBlueTeam"));
				_GUI.attenteConnexion.SetRedTeamTitle(instance.Get("EnemyRedTeam"));
			}
			else
			{
				_GUI.attenteConnexion.SetBlueTeamTitle(instance.Get("EnemyBlueTeam"));
				_GUI.attenteConnexion.SetRedTeamTitle(instance.Get("YourRedTeam"));
			}
		}
		// Runs on every client, since the params RPC is sent to all of them.
		IsGameReadyToStart();
	}

	public int GetPlayerNumberByTeam(PlayerParams.Team _team)
	{
		return playersTeam.Values.Where((PlayerParams.Team p) => p == _team).Count();
	}

	public string GetPlayerPseudo(int _playerId)
	{
		if (playersPseudos.ContainsKey(_playerId))
		{
			return playersPseudos[_playerId];
		}
		return "None";
	}

	public int GetPlayerLevel(int _playerId)
	{
		if (playersLevel.ContainsKey(_playerId))
		{
			return playersLevel[_playerId];
		}
		return 0;
	}

	private int GetInitPlayersNumber()
	{
		return playersTeam.Count();
	}

	public PlayerParams.Team GetTeamOfPlayer(int _playerID)
	{
		if (playersTeam.ContainsKey(_playerID))
		{
			return playersTeam[_playerID];
		}
		DB_Debug.AddLogError("Pas de joueur référencé avec un ID de : " + _playerID);
		return PlayerParams.Team.Red;
	}

	public int GetEloOfPlayer(int _playerID)
	{
		if (playersElo.ContainsKey(_playerID))
		{
			return playersElo[_playerID];
		}
		DB_Debug.AddLogError("Pas de joueur référencé avec un ID de : " + _playerID);
		return 0;
	}

	private void IsGameReadyToStart()
	{
		// Counts only players with a team entry. Disconnects remove entries, so the room must
		// refill to reach maxPlayers.
		if (GetInitPlayersNumber() == PhotonNetwork.room.maxPlayers)
		{
			StartGame();
		}
	}

	private void StartGame()
	{
		CancelInvoke("UpdateWaitingCountdown");
		// Every client stops its waiting countdown, but only the master sends the start countdown.
		// IsInvoking keeps the master from sending again while a countdown is running. The RPC is
		// not buffered, so late joiners don't receive it.
		if (PhotonNetwork.isMasterClient && !IsInvoking("GameStartCountdown"))
		{
			m_PhotonView.RPC("InitStartCountdown", PhotonTargets.All);
		}
	}

	[RPC]
	private void InitStartCountdown(PhotonMessageInfo _info)
	{
		double delay = PhotonNetwork.time - _info.timestamp;
		gameStartCountdown = gameStartCountdownLenght + gameStartCountdownInterval - (float)delay;
		DB_Debug.AddLog("Start countdown with delay of : " + delay + " => " + gameStartCountdown);
		InvokeRepeating("GameStartCountdown", 0f, gameStartCountdownInterval);
	}

	private void GameStartCountdown()
	{
		if (gameStartCountdown <= 0f)
		{
			// Setting gameAlreadyStart makes RegisterPlayer refuse newcomers and makes
			// OnMasterClientSwitched skip re-registering.
			gameAlreadyStart = true;
			_GameMode.StartInitPlayers();
			CancelInvoke("GameStartCountdown");
			showPlayersMenu = false;
		}
		gameStartCountdown -= gameStartCountdownInterval;
		if (gameStartCountdown < 0f)
		{
			gameStartCountdown = 0f;
		}
		_GUI.attenteConnexion.SetTitle(string.Format(Localization.instance.Get("GameStartIn"), gameStartCountdown.ToString("0")));
	}

	private void SetPlayerConnectionState(int _playerID, bool _state)
	{
		if (!playersConnectionState.ContainsKey(_playerID))
		{
			playersConnectionState.Add(_playerID, _state);
		}
		else
		{
			playersConnectionState[_playerID] = _state;
		}
	}

	private void OnPhotonPlayerDisconnected(PhotonPlayer player)
	{
		if (playersPseudos.ContainsKey(player.ID))
		{
			UnityEngine.Object.Destroy(_GameMode.GetPlayerGameObject(player.ID));
			_GUI.inGameAndOut.RemoveLabel(player.name);
			GUIConsole.Instance.AddInfos(player.name + " " + Localization.instance.Get("HasBeenDisconnected") + ".");
			SetPlayerConnectionState(player.ID, false);
		}
		// If the game mode returns true for the leaver, the waiting UI is hidden and every pending
		// Invoke on this component is cancelled. The team entry is removed last, so team counts
		// and the full-room check stop including the player. The pseudo, level and elo entries are
		// kept.
		if (_GameMode.PlayerLeaveGame(player.ID))
		{
			_GUI.HideAttenteConnexionUI();
			CancelInvoke();
		}
		if (playersTeam.ContainsKey(player.ID))
		{
			playersTeam.Remove(player.ID);
		}
	}

	// Its players' IDs are its room's: once the player leaves it (play again from the field), the next rooms' leaves are not its own
	private void OnLeftRoom()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private void OnDisconnectedFromPhoton()
	{
		DB_Debug.AddLog("Disc");
		// Confirming the popup calls ForceQuit, which quits through the GUI manager.
		PopupBuilder.GetInstance().CreateValidationPopup().Init(Localization.instance.Get("Disconnected"), Localization.instance.Get("DisconnectionMessage"), ForceQuit, null);
	}

	private void ForceQuit(object o)
	{
		DB_Debug.AddLog("Quit");
		_GUI.QuitGame();
	}

	private void OnMasterClientSwitched(PhotonPlayer player)
	{
		DB_Debug.AddLog("Master client switched!");
		if (!gameAlreadyStart)
		{
			DB_Debug.AddLog("MC switched - Game not started");
			// A registration sent to the old master may not have been answered. If this client has
			// not yet received params for itself, it registers again with the new master.
			if (!playersPseudos.ContainsKey(PhotonNetwork.player.ID))
			{
				DB_Debug.AddLog("MC switched - Player not yet registered");
				m_PhotonView.RPC("RegisterPlayer", PhotonTargets.MasterClient, GameData.GetInstance().datas.player.level, GameData.GetInstance().datas.player.elo);
			}
		}
	}
}
