/*
 * Runs a Photon matchmaking flow as a persistent singleton: connect to the master server, join or
 * create a numbered waiting room, count down a shared timer, then split the waiting players into
 * game rooms. A private state field routes every Photon callback, so the same callback does
 * different work depending on the phase (Connecting, JoiningWaitingRoom, InWaitingRoom, Grouping,
 * Grouped). The master client alone performs the split when its timer elapses, sending SwitchRoom
 * or WaitAgain RPCs through the required PhotonView. Players told to wait raise a "Priority"
 * player property, so the next split puts them ahead of newer arrivals. Retries for waiting-room
 * and game-room joins share one attempt counter.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The PhotonView on this object carries the SwitchRoom, WaitAgain and ForceSwitchMasterClient
/// RPCs.
/// </summary>
[RequireComponent(typeof(PhotonView))]
public class SAB_MatchmakingManager : MonoBehaviour
{
	// Singleton
	private static SAB_MatchmakingManager m_instance;
	/// <summary>
	/// Falls back to a scene search when no Awake has registered an instance yet, and logs a
	/// warning if none exists.
	/// </summary>
	public static SAB_MatchmakingManager Instance
	{
		get 
		{
			if (m_instance == null)
			{
				m_instance = FindObjectOfType<SAB_MatchmakingManager>();
				if (m_instance == null)
				{
					Debug.LogWarning(typeof(SAB_MatchmakingManager).Name + " - Instance(property) - No instance found!");
				}
			}
			return m_instance;
		}
	}
		
	// States
	private enum States 
	{
		Disconnected,
		Connecting,
		JoiningWaitingRoom,
		InWaitingRoom,
		Disconnecting,
		Grouping,
		Grouped
	};
	private States State;
	/// <summary>
	/// Every transition is logged with old and new values, so state changes should go through this
	/// property rather than the backing field.
	/// </summary>
	private States state 
	{
		get { return State; }
		set 
		{ 
			DB_Debug.AddLog("state changed " + State + " > " + value);
			State = value; 
		}
	}
	private string waitingRoomPrefix = "WaitingRoom-";
	/// <summary>
	/// Index of the waiting room currently tried. It advances past full rooms and keeps its value
	/// between retries, so a retry starts from the last room tried.
	/// </summary>
	private int waitingRoomID = 0;
	private int waitingRoomMaxPlayers = 255;
	/// <summary>
	/// Shared by both retry paths: incremented after each retry decision and reset to 0 on a fresh
	/// start or a successful room join.
	/// </summary>
	private int retryAttempts = 0;
	private int retryMaxAttempts = 5;

	/// <summary>
	/// Countdown length in seconds and the upper clamp for the displayed timer. InitializeVariables
	/// replaces this default with the loaded game config.
	/// </summary>
	private int timerDefault = 15;
	private int timerCurrent = 0;

	/// <summary>
	/// Defaults until InitializeVariables copies the configured limits; they decide group sizes
	/// when the master splits players.
	/// </summary>
	private int maxPlayersPerGame = 10;
	private int minPlayersPerGame = 2;
	private string gameRoomName = string.Empty;
	private int gameRoomPlayerCount = 0;

	// Schemes
	public delegate void VoidDelegate ();
	public delegate void IntDelegate (int intValue);

	// Schemes
	public VoidDelegate OnTimerElapsed;
	public VoidDelegate OnSwitchingToGameRoom;
	/// <summary>
	/// Receives the remaining whole seconds, already clamped to 0..timerDefault, once at timer
	/// start and then every second.
	/// </summary>
	public IntDelegate OnTimerUpdated;

	private Localization _Loc;
	private PhotonView m_photonView;
	private ValidationPopup notEnoughPlayerPopup;
	private GameData _Data;
	private MainController _Controller;
	
	#region Lifecycle
	
	/// <summary>
	/// A second copy is destroyed immediately so only one manager responds to Photon callbacks. The
	/// kept one survives scene loads.
	/// </summary>
	private void Awake()
	{
		if (m_instance != null && m_instance != this)
		{
			DestroyImmediate(gameObject);
			return;
		}
		m_instance = this;
		
		m_photonView = GetComponent<PhotonView>();
		// Loosens the peer's disconnect timeout and resend allowance before any connection is
		// made, since they apply to the connection that follows.
		PhotonNetwork.networkingPeer.DisconnectTimeout = 20000;
		PhotonNetwork.networkingPeer.SentCountAllowance = 8;
		DontDestroyOnLoad(gameObject);
	}
	
	private void Start()
	{
		_Loc = Localization.instance;
		_Data = GameData.GetInstance();
		_Controller = FindObjectOfType<MainController>();
	}

	/// <summary>
	/// Subscriptions are undone in OnDisable so a disabled or destroyed manager is no longer called
	/// by these events.
	/// </summary>
	private void OnEnable()
	{
		SAB_MatchMakingValidation.Instance.OnLocalPlayerCanceled += DisconnectFromPhoton;
		GameData.OnEndLoadDatas += InitializeVariables;
	}

	private void OnDisable()
	{
		SAB_MatchMakingValidation.Instance.OnLocalPlayerCanceled -= DisconnectFromPhoton;
		GameData.OnEndLoadDatas -= InitializeVariables;
	}
	
	#endregion

	/// <summary>
	/// Called when game data finishes loading, so limits and countdown follow the config rather
	/// than the field defaults.
	/// </summary>
	private void InitializeVariables()
	{
		maxPlayersPerGame = _Data.datas.gameInfos.maxPlayersPerGame;
		minPlayersPerGame = _Data.datas.gameInfos.minPlayersPerGame;
		timerDefault = _Data.datas.gameInfos.timeBetweenMatchmaking;
	}

	/// <summary>
	/// CancelInvoke drops the repeating timer and any pending retry or delayed leave before
	/// disconnecting, so none of them fires after teardown.
	/// </summary>
	public void TerminateMatchmaking()
	{
		DB_Debug.AddLog(this.GetType().Name + " - " + state + " -  TerminateMatchmaking");
		CancelInvoke();
		DisconnectFromPhoton();
	}

	/// <summary>
	/// Writes the "Priority" player property that GetPlayersByPriority sorts on.
	/// </summary>
	private void SetPlayerPriority ( int priority )
	{
		DB_Debug.AddLog (this.GetType().Name + " - " + state + " - SetPlayerPriority: " + priority);
		ExitGames.Client.Photon.Hashtable metas = new ExitGames.Client.Photon.Hashtable ();
		metas["Priority"] = priority;
		PhotonNetwork.player.SetCustomProperties(metas);
	}

	/// <summary>
	/// Reads the current Priority as an int and writes it back plus one, e.g. 2 becomes 3. The
	/// property must already exist, which ConnectToPhoton ensures by setting 0.
	/// </summary>
	private void IncreasePlayerPriority()
	{
		// Should increase only after the player was requeued in the WaitingRoom
		int currentPriority =(int)PhotonNetwork.player.customProperties["Priority"];
		DB_Debug.AddLog (this.GetType().Name + " - " + state + " - IncreasePlayerPriority: " + (currentPriority + 1));
		
		ExitGames.Client.Photon.Hashtable metas = new ExitGames.Client.Photon.Hashtable ();
		metas["Priority"] = ++currentPriority;
		PhotonNetwork.player.SetCustomProperties (metas);
	}

	#region Matchmaking
	
	#region Photon Connection
	
	/// <summary>
	/// Entry point. When disconnected, it connects to the region stored in PlayerPrefs. When
	/// connected and still in a room, it leaves first, and the next step depends on the state when
	/// OnJoinedLobby arrives; when connected and out of a room, it goes straight to the waiting
	/// room.
	/// </summary>
	public void InitializeMatchmaking()
	{
		DB_Debug.AddLog(this.GetType().Name + " - " + state + " - InitializeMatchmaking");
		retryAttempts = 0;
		
		if (PhotonNetwork.connectionState == ConnectionState.Disconnected)
		{
			// A missing PlayerPrefs key yields 0, which is then cast to the first
			// CloudServerRegion value.
			CloudServerRegion preferedRegion = (CloudServerRegion) PlayerPrefs.GetInt("PreferedRegion");
			ConnectToPhoton(preferedRegion);
		}
		else if (PhotonNetwork.connectionState == ConnectionState.Connected)
		{
			if (PhotonNetwork.room != null)
			{
				LeaveRoom();
			}
			else
			{
				JoinWaitingRoom();
			}
		}
		else 
		{
			DB_Debug.AddLogError(this.GetType().Name + " - " + state + " - Wrong Connection State: " + PhotonNetwork.connectionState);
		}
	}

	/// <summary>
	/// Does nothing but show a "NoInternet" popup when the device reports no reachability.
	/// Otherwise it enters Connecting, which OnJoinedLobby uses to continue to the waiting room.
	/// </summary>
	private void ConnectToPhoton( CloudServerRegion region )
	{
		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			PopupBuilder.GetInstance().ShowWaitingMessage(_Loc.Get("Connecting"));

			state = States.Connecting;
			// Each new connection scans waiting rooms again from index 0 and starts the player at
			// priority 0.
			waitingRoomID = 0;

			SetPlayerPriority (0);

			PhotonNetwork.playerName = GameData.GetInstance().datas.player.pseudo;
			DB_Debug.AddLog(this.GetType().Name + " - " + state + " - Connecting to " + region);
			string address = ServerSettings.FindServerAddressForRegion (region);
			PhotonNetwork.ConnectToMaster(address, PhotonNetwork.PhotonServerSettings.ServerPort, PhotonNetwork.PhotonServerSettings.AppID, GlobalStaticParameters.PhotonGameVersion);
		}
		else
		{
			PopupBuilder.GetInstance().CreateValidationPopup().Init(_Loc.Get("Multiplayer"), _Loc.Get("NoInternet"));
		}
	}
	
	/// <summary>
	/// Scans "WaitingRoom-0", "WaitingRoom-1", and so on in the cached room list, recursing past
	/// full rooms. The first name missing from the list is created. Both outcomes end in
	/// OnJoinedRoom or a failure callback while the state is JoiningWaitingRoom.
	/// </summary>
	private void JoinWaitingRoom()
	{
		DB_Debug.AddLog(this.GetType().Name + " - " + state + " - Looking for WaitingRoom: " + waitingRoomPrefix + waitingRoomID);
		DB_Debug.AddLog(this.GetType().Name + " - " + state + " - JoinWaitingRoom - Priority: " + PhotonNetwork.player.customProperties["Priority"]);
		state = States.JoiningWaitingRoom;
		RoomInfo waitingRoomToJoin = GetWaitingRoom(waitingRoomID);
		if (waitingRoomToJoin != null)
		{
			DB_Debug.AddLog(this.GetType().Name + " - " + state + " - WaitingRoom found");
			if (waitingRoomToJoin.playerCount < waitingRoomToJoin.maxPlayers)
			{
				PhotonNetwork.JoinRoom(waitingRoomToJoin.name);
			}
			else
			{
				DB_Debug.AddLog(this.GetType().Name + " - " + state + " - WaitingRoom full");
				waitingRoomID++;
				JoinWaitingRoom();
			}
		}
		else
		{
			DB_Debug.AddLog(this.GetType().Name + " - " + state + " - WaitingRoom not found");
			DB_Debug.AddLog(this.GetType().Name + " - " + state + " - Creating WaitingRoom: " + waitingRoomPrefix + waitingRoomID);
			PhotonNetwork.CreateRoom(waitingRoomPrefix + waitingRoomID, true, true, waitingRoomMaxPlayers);
		}
	}

	/// <summary>
	/// Exact name match against the room list; returns null when no room of that index is listed.
	/// </summary>
	private RoomInfo GetWaitingRoom( int _waitingRoomID )
	{
		RoomInfo waitingRoomToJoin = PhotonNetwork.GetRoomList().Where(room => room.name == waitingRoomPrefix + _waitingRoomID).FirstOrDefault();
		return waitingRoomToJoin;
	}

	/// <summary>
	/// With retryMaxAttempts 5, checks with counts 0 through 4 retry, and the next failure
	/// disconnects and shows "CouldNotConnect".
	/// </summary>
	private void RetryJoinWaitingRoom()
	{
		DB_Debug.AddLog(this.GetType().Name + " - " + state + " - Retrying to join the WaitingRoom");
		if (retryAttempts < retryMaxAttempts)
		{
			JoinWaitingRoom();
		}
		else
		{
			DB_Debug.AddLog(this.GetType().Name + " - " + state + " - Max attempts exceeded (RetryJoinWaitingRoom)");
			DisconnectFromPhoton();
			PopupBuilder.GetInstance().CreateValidationPopup().Init(_Loc.Get("Multiplayer"), _Loc.Get("CouldNotConnect"));
		}
		retryAttempts++;
	}
	
	/// <summary>
	/// Skipped when already disconnected or disconnecting, so repeated cancels do not call
	/// Disconnect twice. The Disconnecting state makes OnDisconnectedFromPhoton skip the error
	/// popup.
	/// </summary>
	private void DisconnectFromPhoton()
	{
		if (PhotonNetwork.connectionState != ConnectionState.Disconnected && PhotonNetwork.connectionState != ConnectionState.Disconnecting)
		{
			DB_Debug.AddLog(this.GetType().Name + " - " + state + " - Disconnecting from Photon");
			PopupBuilder.GetInstance().ShowWaitingMessage(_Loc.Get("ExitingMatchmaking"));
			state = States.Disconnecting;
			PhotonNetwork.Disconnect();
		}
	}
	
	#endregion
	
	#region Timers

	/// <summary>
	/// The master publishes the start time in the room property "MatchmakingTimer" using the
	/// server-synchronized PhotonNetwork.time, and other clients derive their remaining time from
	/// it. Example: timerDefault 15, start 100.0, client starts at 104.3, so 15 - 4.3 = 10.7,
	/// floored to 10.
	/// </summary>
	private void StartTimer()
	{
		if (PhotonNetwork.isMasterClient)
		{
			DB_Debug.AddLog(this.GetType().Name + " - " + state + " - Starting Timer as MasterClient");
			double roomStartTime = PhotonNetwork.time;
			ExitGames.Client.Photon.Hashtable metas = new ExitGames.Client.Photon.Hashtable ();
			metas.Add ("MatchmakingTimer", roomStartTime);
			PhotonNetwork.room.SetCustomProperties(metas);

			DB_Debug.AddLog (this.GetType().Name + " - " + state + " - StartTimer: " + roomStartTime);
			SetTimerValue (timerDefault);
		}
		else 
		{
			DB_Debug.AddLog(this.GetType().Name + " - " + state + " - Starting Timer as Client");

			double currentTime = PhotonNetwork.time;
			double roomStartTime = (double) PhotonNetwork.room.customProperties["MatchmakingTimer"];
			int timeLeft = Mathf.FloorToInt ((float)(timerDefault - (currentTime - roomStartTime)));

			DB_Debug.AddLog (this.GetType().Name + " - " + state + " - StartTimer - " + string.Format ("[{0}|{1}]", currentTime, roomStartTime));
			SetTimerValue (timeLeft);
		}

		// UpdateTimer then recomputes from the room property each second instead of decrementing,
		// so every client tracks the same deadline.
		InvokeRepeating("UpdateTimer", 1f, 1f);
	}

	private void SetTimerValue( int value )
	{
		// Keeps the value shown to listeners in range: -3 becomes 0, and 17 (clock drift) becomes
		// 15 with the default countdown.
		timerCurrent = Mathf.Clamp ( value, 0, timerDefault);
		if (OnTimerUpdated != null)
		{
			OnTimerUpdated (timerCurrent);
		}
	}

	/// <summary>
	/// Only the master client dispatches at zero; other clients stop their timer, raise
	/// OnTimerElapsed and wait for a SwitchRoom or WaitAgain RPC.
	/// </summary>
	private void UpdateTimer()
	{
		// Calcul du temps écoulé
		double roomStartTime = (double) PhotonNetwork.room.customProperties["MatchmakingTimer"];
		timerCurrent = Mathf.FloorToInt ((float)(timerDefault - (PhotonNetwork.time - roomStartTime)));
		SetTimerValue (timerCurrent);

		if (timerCurrent <= 0)
		{
			CancelInvoke("UpdateTimer");
			if (OnTimerElapsed != null)
			{
				OnTimerElapsed();
			}

			if (PhotonNetwork.isMasterClient)
			{
				DispatchPlayersThroughGames();
			}
		}
	}
	
	/// <summary>
	/// Called after a master switch in the waiting room. The new master restarts the countdown only
	/// if its own timer already reached zero.
	/// </summary>
	private void ResumeMatchmakingProcess()
	{
		DB_Debug.AddLog(this.GetType().Name + " - " + state + " - ResumeMatchmakingProcess");
		if (PhotonNetwork.isMasterClient && timerCurrent <= 0)
		{
			StartTimer();
		}
	}
	
	#endregion
	
	#region Switching Rooms
	
	/// <summary>
	/// Players are taken by descending priority and cut into consecutive blocks of
	/// maxPlayersPerGame. Example: 23 players and max 10 give ceil(2.3) = 3 groups at indices 0-9,
	/// 10-19 and 20-22. The master's own group is handled after the loop, so RPCs to the other
	/// groups are sent before the master itself switches room.
	/// </summary>
	private void DispatchPlayersThroughGames()
	{
		List<PhotonPlayer> playerList = GetPlayersByPriority();
		DB_Debug.AddLog(this.GetType().Name + " - " + state + " - DispatchPlayersThroughGames - OrderedPlayerList: " + playerList.Count + " | " + PhotonNetwork.room.playerCount);
		// Too few players overall: everyone, master included, gets WaitAgain and a raised
		// priority.
		if (playerList.Count < minPlayersPerGame)
		{
			DB_Debug.AddLog(this.GetType().Name + " - " + state + " - DispatchPlayersThroughGames - Not enough players to launch a game");
			ForcePlayersToWait(playerList);
		}
		else 
		{
			int numberOfRoomToCreate = Mathf.CeilToInt((float)playerList.Count / (float)maxPlayersPerGame);
			DB_Debug.AddLog(this.GetType().Name + " - " + state + " - DispatchPlayersThroughGames - GroupOfPlayers: " + numberOfRoomToCreate);
			if (numberOfRoomToCreate == 1)
			{
				HandleGroupOfPlayers(playerList);	
			}
			else 
			{
				int localPlayerIndex = playerList.IndexOf(PhotonNetwork.player);
				DB_Debug.AddLog(this.GetType().Name + " - " + state + " - DispatchPlayersThroughGames - LocalPlayerIndex: " + localPlayerIndex);
				// Group of the master by its sorted index, e.g. index 14 with max 10 gives group
				// 1.
				int localPlayerInRoomGroup = Mathf.FloorToInt((float)(localPlayerIndex / maxPlayersPerGame));
				DB_Debug.AddLog(this.GetType().Name + " - " + state + " - DispatchPlayersThroughGames - LocalPlayerGroup: " + localPlayerInRoomGroup);

				List<PhotonPlayer> localPlayerGroupList = new List<PhotonPlayer>();
				
				for ( int groupIndex = 0; groupIndex < numberOfRoomToCreate; groupIndex++ )
				{
					DB_Debug.AddLog(this.GetType().Name + " - " + state + " - DispatchPlayersThroughGames - GettingPlayerFromGroupIndex: " + groupIndex);
					int fromIndex = groupIndex * maxPlayersPerGame;
					// Size of this block: the rest of the list, capped at maxPlayersPerGame; for
					// the last block of 23 players this is 23 - 20 = 3.
					int expectGroupCount = Mathf.Clamp( playerList.Count - fromIndex, 1 , maxPlayersPerGame);

					if (groupIndex == localPlayerInRoomGroup)
					{
						localPlayerGroupList = playerList.GetRange(fromIndex, expectGroupCount);
					}
					else 
					{

						DB_Debug.AddLog(this.GetType().Name + " - " + state + " - DispatchPlayersThroughGames - GettingPlayerFromIndex: " + fromIndex + " to " + fromIndex + expectGroupCount);
						List<PhotonPlayer> groupPlayersForRoom = playerList.GetRange( fromIndex , expectGroupCount );

						DB_Debug.AddLog(this.GetType().Name + " - " + state + " - DispatchPlayersThroughGames - PlayerCount in this group " + groupPlayersForRoom.Count+"; expected: "+expectGroupCount);
						HandleGroupOfPlayers(groupPlayersForRoom);
					}
				}
				
				HandleGroupOfPlayers(localPlayerGroupList);	
			}
		}
	}

	/// <summary>
	/// Groups are sent to a game only with an even count. An odd group drops its last,
	/// lowest-priority player to the waiting room if the rest still meets the minimum. Example with
	/// minimum 2: 3 players send 2 and requeue 1. If the minimum is 3, the same 3 players all wait.
	/// </summary>
	private void HandleGroupOfPlayers( List<PhotonPlayer> players )
	{
		DB_Debug.AddLog(this.GetType().Name + " - " + state + " - HandleGroupOfPlayers: " + players.Count);
		if (players.Count < minPlayersPerGame)
		{
			DB_Debug.AddLog(this.GetType().Name + " - " + state + " - DispatchPlayersThroughGames - Not enough players to launch a game");
			ForcePlayersToWait(players);
		}
		else
		{
			if (players.Count % 2 == 0)
			{
				SendPlayersIntoGames (players);
			}
			else 
			{
				if (players.Count - 1 >= minPlayersPerGame)
				{
					PhotonPlayer playerToRequeue = players[players.Count - 1];
					m_photonView.RPC("WaitAgain" , playerToRequeue);
					players.Remove(playerToRequeue);
					SendPlayersIntoGames( players );
				}
				else 
				{
					ForcePlayersToWait(players);
				}
			}
		}
	}

	private void ForcePlayersToWait(List<PhotonPlayer> players)
	{
		foreach (PhotonPlayer player in players)
		{
			m_photonView.RPC("WaitAgain" , player);
		}
	}

	/// <summary>
	/// Every member receives the same room name and group size. Remote players switch by RPC first,
	/// and the local player switches last.
	/// </summary>
	private void SendPlayersIntoGames( List<PhotonPlayer> playerList )
	{
		DB_Debug.AddLog(this.GetType().Name + " - " + state + " - SendPlayersIntoGames: " + playerList.Count);
		bool switchLocalPlayer = false;
		// One name per group: the groups of one dispatch share the time, not their first player
		string roomToJoin = PhotonNetwork.time.ToString() + playerList[0].name;
		for (int i = 0 ; i < playerList.Count ; i++)
		{
			PhotonPlayer p = playerList[i];

			if (p == PhotonNetwork.player)
			{
				switchLocalPlayer = true;
			}
			else
			{
				DB_Debug.AddLog(this.GetType().Name + " - " + state + " - SwitchingPlayer: " + p.name);
				m_photonView.RPC("SwitchRoom" , p , roomToJoin , playerList.Count );
			}
		}

		if (switchLocalPlayer)
		{
			DB_Debug.AddLog(this.GetType().Name + " - " + state + " - Switching Local Player");
			SwitchRoom(roomToJoin , playerList.Count);
		}
	}

	/// <summary>
	/// Sorted by the "Priority" property, highest first, so players requeued more often fill the
	/// earliest groups.
	/// </summary>
	private List<PhotonPlayer> GetPlayersByPriority()
	{
		DB_Debug.AddLog(this.GetType().Name + " - " + state + " - Getting players by priority level");
		List<PhotonPlayer> playerList = PhotonNetwork.playerList.OrderByDescending ((player) => player.customProperties["Priority"]).ToList();
		DB_Debug.AddLog (this.GetType().Name + " - " + state + " - GetPlayersByPriority Debug - [" + playerList[0].customProperties["Priority"] + "|" + playerList[playerList.Count-1].customProperties["Priority"] + "]");
		return playerList;
	}

	/// <summary>
	/// Records the target room name and its size for JoinGameRoom and enters Grouping. The actual
	/// leave is delayed 3 seconds by Invoke, and OnLeftRoom and OnJoinedLobby carry on from there.
	/// </summary>
	[RPC]
	private void SwitchRoom ( string roomToJoin , int playerCount )
	{
		DB_Debug.AddLog(this.GetType().Name + " - " + state + " - SwitchRoom");
		PopupBuilder.GetInstance().ShowWaitingMessage(_Loc.Get("PlayersFound"));
		state = States.Grouping;

		gameRoomName = roomToJoin;
		gameRoomPlayerCount = playerCount;

		if (OnSwitchingToGameRoom != null)
		{
			OnSwitchingToGameRoom();
		}

		DB_Debug.AddLog(this.GetType().Name + " - " + state + " - SwitchRoom: " + Time.realtimeSinceStartup);
		Invoke("LeaveRoom", 3f);
	}
	
	private void LeaveRoom()
	{
		DB_Debug.AddLog(this.GetType().Name + " - " + state + " - LeaveRoom: " + Time.realtimeSinceStartup);
		PhotonNetwork.LeaveRoom();
	}
	
	/// <summary>
	/// The first group member to arrive creates the room, capped at the group size, with GameType
	/// "1" and a random field from game mode 1. Its list index goes into "FieldId". Later members
	/// find the room in the list and join it, and a create that fails because another member
	/// created it first is retried through OnPhotonCreateRoomFailed.
	/// </summary>
	private void JoinGameRoom()
	{
		DB_Debug.AddLog(this.GetType().Name + " - " + state + " - JoinGameRoom");

		RoomInfo gameRoomToJoin = PhotonNetwork.GetRoomList().Where(room => room.name == gameRoomName).FirstOrDefault();
		if (gameRoomToJoin != null)
		{
			DB_Debug.AddLogError(this.GetType().Name + " - " + state + " - JoiningGameRoom");
			PhotonNetwork.JoinRoom(gameRoomToJoin.name);
		}
		else
		{
			List<FieldData> fields = _Data.datas.GetFieldsWithGameModeId(1);
			int fieldIndex = Random.Range(0,fields.Count);
			ExitGames.Client.Photon.Hashtable metas = new ExitGames.Client.Photon.Hashtable ();
			metas.Add ("GameType", "1");
			metas.Add ("Map", fields[fieldIndex].name);
			metas.Add ("FieldId", fieldIndex);

			DB_Debug.AddLogError(this.GetType().Name + " - " + state + " - CreatingGameRoom");
			PhotonNetwork.CreateRoom(gameRoomName, true, true, gameRoomPlayerCount, metas, null);
		}
	}

	/// <summary>
	/// Same counting as RetryJoinWaitingRoom and the same shared counter.
	/// </summary>
	private void RetryJoinGameRoom()
	{
		DB_Debug.AddLog(this.GetType().Name + " - " + state + " - RetryJoinGameRoom");
		if (retryAttempts < retryMaxAttempts)
		{
			JoinGameRoom();
		}
		else
		{
			DB_Debug.AddLog(this.GetType().Name + " - " + state + " - Max attempts exceeded (RetryJoinGameRoom)");
			DisconnectFromPhoton();
			PopupBuilder.GetInstance().CreateValidationPopup().Init(_Loc.Get("Multiplayer"), _Loc.Get("CouldNotConnect"));
		}
		retryAttempts++;
	}

	/// <summary>
	/// Sent by the master to players left out of a game. The popup is created once and reused, the
	/// player's priority rises for the next split, and the local countdown starts again.
	/// </summary>
	[RPC]
	private void WaitAgain()
	{
		if (notEnoughPlayerPopup == null)
		{
			notEnoughPlayerPopup = PopupBuilder.GetInstance().CreateValidationPopup();
		}
		notEnoughPlayerPopup.Init( _Loc.Get("Multiplayer") , _Loc.Get("NotEnoughPlayers"));
		IncreasePlayerPriority();
		StartTimer();
	}
	
	#endregion
	
	#endregion

	#region Photon CallBacks
	
	#region CallBack
	
	/// <summary>
	/// Reached after connecting and after each room leave; the state decides what the lobby arrival
	/// means.
	/// </summary>
	void OnJoinedLobby()
	{
		DB_Debug.AddLog(this.GetType().Name + " - " + state + " - OnJoinedLobby");
		switch (state)
		{
		// Arriving in the lobby while still marked as in the waiting room means the room was left
		// without a requested leave, so matchmaking disconnects.
		case States.InWaitingRoom:
			DB_Debug.AddLog(this.GetType().Name + " - " + state + " - Certainly kicked!");
			DisconnectFromPhoton();
			break;
		case States.Connecting:
			_Controller = FindObjectOfType<MainController>(); // kept across loads, this outlives the menu scene found in Start
			_Controller.ScreenQuickchallengeFromMulti();
			state = States.JoiningWaitingRoom;
			JoinWaitingRoom();
			break;
		// Reached after the SwitchRoom leave; the game room is looked up one second later.
		case States.Grouping:
			Invoke("JoinGameRoom" , 1f);
			break;
		// Reached when InitializeMatchmaking leaves a game room; the player returns to the waiting
		// room with raised priority.
		case States.Grouped:
			IncreasePlayerPriority();
			JoinWaitingRoom();
			break;
		default:
			DB_Debug.AddLogError("No instructions intended for this state.");
			break;
		}
	}

	void OnFailedToConnectToPhoton(DisconnectCause cause)
	{
		DB_Debug.AddLog(this.GetType().Name + " - " + state + " - OnFailedToConnectToPhoton - Cause: " + cause);
		switch (state)
		{
		case States.Connecting:
			PopupBuilder.GetInstance().DestroyWaitingMessage();
			break;
		default:
			DB_Debug.AddLogError("No instructions intended for this state.");
			break;
		}
	}

	/// <summary>
	/// A waiting-room join starts the countdown a second later. A game-room join pauses Photon's
	/// incoming message queue and hands control to SAB_MatchMakingValidation.
	/// </summary>
	void OnJoinedRoom()
	{
		DB_Debug.AddLog(this.GetType().Name + " - " + state + " - OnJoinedRoom");
		switch (state)
		{
		case States.JoiningWaitingRoom:
			PopupBuilder.GetInstance().DestroyWaitingMessage();
			state = States.InWaitingRoom;
			retryAttempts = 0;
			Invoke("StartTimer" , 1f);
			break;
		case States.Grouping:
			state = States.Grouped;
			retryAttempts = 0;
			PhotonNetwork.isMessageQueueRunning = false;
			SAB_MatchMakingValidation.Instance.InitValidation();
			break;
		default:
			DB_Debug.AddLogError("No instructions intended for this state.");
			break;
		}
	}

	/// <summary>
	/// Join and create failures share the same handling: retry after 0.25 seconds through the
	/// counter of the current phase.
	/// </summary>
	void OnPhotonJoinRoomFailed()
	{
		DB_Debug.AddLog(this.GetType().Name + " - " + state + " - OnPhotonJoinRoomFailed");
		switch (state)
		{
		case States.JoiningWaitingRoom:
			Invoke("RetryJoinWaitingRoom", 0.25f);
			break;
		case States.Grouping:
			Invoke("RetryJoinGameRoom" , 0.25f);
			break;
		default:
			DB_Debug.AddLogError("No instructions intended for this state.");
			break;
		}
	}

	void OnPhotonCreateRoomFailed()
	{
		DB_Debug.AddLog(this.GetType().Name + " - " + state + " - OnPhotonCreateRoomFailed");
		switch (state)
		{
		case States.JoiningWaitingRoom:
			Invoke("RetryJoinWaitingRoom", 0.25f);
			break;
		case States.Grouping:
			Invoke("RetryJoinGameRoom" , 0.25f);
			break;
		default:
			DB_Debug.AddLogError("No instructions intended for this state.");
			break;
		}
	}

	/// <summary>
	/// Removes the waiting message in every case. The "DisconnectionMessageMatchmaking" popup
	/// appears only for states not listed here, and only when the matchmaking menu is shown. The
	/// state always ends as Disconnected.
	/// </summary>
	void OnDisconnectedFromPhoton()
	{
		DB_Debug.AddLog(this.GetType().Name + " - " + state + " - OnDisconnectedFromPhoton");
		PopupBuilder.GetInstance().DestroyWaitingMessage();
		switch (state)
		{
		case States.Disconnected:
			DB_Debug.AddLogError("No instructions intended for this state.");
			break;
		case States.Grouped:
			DB_Debug.AddLogError("No instructions intended for this state.");
			break;
		case States.Disconnecting:
			DB_Debug.AddLogError("No instructions intended for this state.");
			break;
		default:
			if (GUI_MatchmakingManager.Instance.menuShown)
			{
				PopupBuilder.GetInstance().CreateValidationPopup().Init(_Loc.Get("Multiplayer"), _Loc.Get("DisconnectionMessageMatchmaking"));
			}
			break;
		}
		state = States.Disconnected;
	}
	
	void OnLeftRoom()
	{
		DB_Debug.AddLog(this.GetType().Name + " - " + state + " - OnLeftRoom: " + Time.realtimeSinceStartup);
		switch (state)
		{
		case States.Grouping:
			// Clears every pending Invoke on this component, including a still-repeating
			// UpdateTimer, before the lobby step of Grouping runs.
			CancelInvoke();
			break;
		default:
			DB_Debug.AddLogError("No instructions intended for this state.");
			break;
		}
	}

	/// <summary>
	/// Only a master change in the waiting room triggers action; other phases just log.
	/// </summary>
	void OnMasterClientSwitched( PhotonPlayer newMasterClient )
	{
		DB_Debug.AddLog(this.GetType().Name + " - " + state + " - OnMasterClientSwitched: " + newMasterClient.name);
		switch (state)
		{
		case States.InWaitingRoom:
			ResumeMatchmakingProcess();
			break;
		default:
			DB_Debug.AddLogError("No instructions intended for this state.");
			break;
		}
	}

	void OnPhotonPlayerDisconnected( PhotonPlayer disconnectedPlayer )
	{
		DB_Debug.AddLog(this.GetType().Name + " - " + state + " - OnPhotonPlayerDisconnected: " + disconnectedPlayer.name + " Time: " + Time.realtimeSinceStartup);
		switch (state)
		{
		default:
			DB_Debug.AddLogError("No instructions intended for this state.");
			break;
		}
	}

	/// <summary>
	/// Gives the master-client role to the player who sent this RPC, so that player performs the
	/// next dispatch.
	/// </summary>
	[RPC]
	void ForceSwitchMasterClient( PhotonMessageInfo info )
	{
		DB_Debug.AddLog(this.GetType().Name + " - " + state + " - ForceSwitchMasterClient - " + info.sender.name);
		PhotonNetwork.SetMasterClient(info.sender);
	}
	#endregion
	
	#region Other CallBacks
	
	/// <summary>
	/// Disconnects on pause but does nothing on resume. The resulting OnDisconnectedFromPhoton runs
	/// with the state held at pause time.
	/// </summary>
	void OnApplicationPause(bool paused)
	{
		if(paused)
		{
			if(PhotonNetwork.connected)
			{
				PhotonNetwork.Disconnect();
				DB_Debug.AddLog("Going in pause state!");
			}
		}
		else
		{
			DB_Debug.AddLog("Resuming from pause!");
		}
	}
	
	#endregion
	
	#endregion
}
