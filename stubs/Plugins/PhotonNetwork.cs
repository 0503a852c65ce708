/*
 * Stands in for Photon PUN 1.x's PhotonNetwork, the client of the Photon Cloud. The cloud is the
 * relay in stubs/PhotonServer (PhotonRelay.cs holds the connection): rooms made by one start are
 * listed and joined by another, properties, RPCs, instantiations and the views' streams reach the
 * room's other players. The relay's answers and events are read once a frame and handled on the
 * next one, each callback (OnJoinedRoom, OnPhotonJoinRoomFailed, ...) sent by name to the active
 * MonoBehaviours, as PUN does; they wait while isMessageQueueRunning is false. offlineMode stays
 * inside the process. Own code, written from the callers in src/.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public static class PhotonNetwork
{
	public const int MAX_VIEW_IDS = 1000;

	public static ServerSettings PhotonServerSettings
	{
		get { return PhotonCloud.settings; }
	}

	public static NetworkingPeer networkingPeer
	{
		get { return PhotonCloud.peer; }
	}

	public static PhotonLogLevel logLevel
	{
		get { return PhotonCloud.logLevel; }
		set { PhotonCloud.logLevel = value; }
	}

	public static string ServerAddress
	{
		get { return PhotonCloud.serverAddress; }
	}

	/// <summary>While false, the cloud's answers and events wait (RPCs run on the local copy at once).</summary>
	public static bool isMessageQueueRunning
	{
		get { return PhotonCloud.queueRunning; }
		set { PhotonCloud.queueRunning = value; }
	}

	/// <summary>The cloud's clock, in seconds (the relay's, once connected).</summary>
	public static double time
	{
		get { return Time.realtimeSinceStartup + PhotonCloud.timeOffset; }
	}

	public static bool offlineMode
	{
		get { return PhotonCloud.offline; }
		set { PhotonCloud.SetOffline(value); }
	}

	public static bool connected
	{
		get
		{
			PhotonCloud.Check();
			if (PhotonCloud.offline)
				return true;
			PeerState s = PhotonCloud.state;
			return s == PeerState.ConnectedToMaster || s == PeerState.JoinedLobby || s == PeerState.Joining || s == PeerState.Joined || s == PeerState.Leaving;
		}
	}

	public static ConnectionState connectionState
	{
		get
		{
			PhotonCloud.Check();
			if (PhotonCloud.offline)
				return ConnectionState.Connected;
			switch (PhotonCloud.state)
			{
			case PeerState.PeerCreated:
			case PeerState.Disconnected:
				return ConnectionState.Disconnected;
			case PeerState.Connecting:
				return ConnectionState.Connecting;
			case PeerState.Disconnecting:
				return ConnectionState.Disconnecting;
			default:
				return ConnectionState.Connected;
			}
		}
	}

	public static PeerState connectionStateDetailed
	{
		get
		{
			PhotonCloud.Check();
			if (PhotonCloud.offline)
				return PhotonCloud.room != null ? PeerState.Joined : PeerState.ConnectedToMaster;
			return PhotonCloud.state;
		}
	}

	public static bool insideLobby
	{
		get
		{
			PhotonCloud.Check();
			return !PhotonCloud.offline && PhotonCloud.state == PeerState.JoinedLobby;
		}
	}

	public static Room room
	{
		get
		{
			PhotonCloud.Check();
			return PhotonCloud.room;
		}
	}

	public static PhotonPlayer player
	{
		get
		{
			PhotonCloud.Check();
			return PhotonCloud.localPlayer;
		}
	}

	public static string playerName
	{
		get { return player.name; }
		set { player.name = value; }
	}

	/// <summary>The players of the current room (only the local player outside of one).</summary>
	public static PhotonPlayer[] playerList
	{
		get
		{
			Room r = room;
			if (r == null)
				return new PhotonPlayer[] { player };
			return r.players.ToArray();
		}
	}

	public static bool isMasterClient
	{
		get { return player.isMasterClient; }
	}

	public static bool isNonMasterClientInRoom
	{
		get { return room != null && !isMasterClient; }
	}

	public static int GetPing()
	{
		return 0;
	}

	public static bool Connect(string serverAddress, int port, string appID, string gameVersion)
	{
		return ConnectToMaster(serverAddress, port, appID, gameVersion);
	}

	/// <summary>Connects to the relay (whatever the address): OnConnectedToPhoton, then OnJoinedLobby on the frames after, or OnFailedToConnectToPhoton.</summary>
	public static bool ConnectToMaster(string masterServerAddress, int port, string appID, string gameVersion)
	{
		PhotonCloud.Check();
		if (PhotonCloud.offline)
		{
			Debug.LogWarning("ConnectToMaster() disabled the offline mode.");
			PhotonCloud.SetOffline(false);
		}
		if (PhotonCloud.state != PeerState.PeerCreated && PhotonCloud.state != PeerState.Disconnected)
		{
			Debug.LogWarning("ConnectToMaster() only works when disconnected. State: " + PhotonCloud.state);
			return false;
		}
		PhotonCloud.serverAddress = masterServerAddress + ":" + port;
		PhotonCloud.state = PeerState.Connecting;
		string error = PhotonRelay.Open();
		if (error != null)
		{
			PhotonCloud.Enqueue(delegate
			{
				Debug.LogWarning(error);
				PhotonCloud.state = PeerState.Disconnected;
				PhotonCloud.SendMonoMessage("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect);
			});
			return true;
		}
		PhotonCloud.EnsureHandler();
		PhotonRelay.Send("HELLO", player.name);
		return true;
	}

	public static void Disconnect()
	{
		PhotonCloud.Check();
		if (PhotonCloud.offline)
		{
			PhotonCloud.SetOffline(false);
			PhotonCloud.SendMonoMessage("OnDisconnectedFromPhoton");
			return;
		}
		if (PhotonCloud.state == PeerState.PeerCreated || PhotonCloud.state == PeerState.Disconnected || PhotonCloud.state == PeerState.Disconnecting)
			return;
		PhotonCloud.ExitRoom();
		PhotonCloud.ClearAnswers();
		PhotonRelay.Close();
		PhotonCloud.state = PeerState.Disconnecting;
		PhotonCloud.Enqueue(delegate
		{
			PhotonCloud.state = PeerState.Disconnected;
			PhotonCloud.SendMonoMessage("OnDisconnectedFromPhoton");
		});
	}

	/// <summary>The rooms the lobby lists (visible ones), with their lobby properties, as the relay last sent them.</summary>
	public static RoomInfo[] GetRoomList()
	{
		PhotonCloud.Check();
		if (PhotonCloud.offline || !connected)
			return new RoomInfo[0];
		return PhotonCloud.lobbyRooms.ToArray();
	}

	public static bool CreateRoom(string roomName, bool isVisible, bool isOpen, int maxPlayers)
	{
		return CreateRoom(roomName, isVisible, isOpen, maxPlayers, null, null);
	}

	/// <summary>Makes a room (a null name gets a unique one) and enters it: OnCreatedRoom and OnJoinedRoom, or OnPhotonCreateRoomFailed when the name is taken.</summary>
	public static bool CreateRoom(string roomName, bool isVisible, bool isOpen, int maxPlayers, IDictionary customRoomProperties, string[] propsToListInLobby)
	{
		PhotonCloud.Check();
		if (PhotonCloud.offline)
		{
			if (PhotonCloud.room != null)
			{
				Debug.LogError("CreateRoom failed. In offline mode you still have to leave a room to enter another.");
				return false;
			}
			Room offlineRoom = new Room(roomName ?? "offline room", isVisible, isOpen, maxPlayers, customRoomProperties, propsToListInLobby);
			offlineRoom.offline = true;
			PhotonCloud.EnterRoom(offlineRoom, true);
			return true;
		}
		if (!PhotonCloud.ReadyForRoomOperation("CreateRoom"))
			return false;
		string name = string.IsNullOrEmpty(roomName) ? Guid.NewGuid().ToString() : roomName;
		PhotonCloud.SendRoomOperation("CREATE", name, isVisible ? "1" : "0", isOpen ? "1" : "0", maxPlayers.ToString(),
			PhotonRelay.EncodeTable(customRoomProperties == null ? null : PhotonCloud.CopyStringKeys(customRoomProperties)),
			propsToListInLobby == null ? "" : string.Join(",", propsToListInLobby));
		return true;
	}

	public static bool JoinRoom(RoomInfo listedRoom)
	{
		if (listedRoom == null)
		{
			Debug.LogError("JoinRoom failed. The RoomInfo is null.");
			return false;
		}
		return JoinRoom(listedRoom.name);
	}

	/// <summary>Enters the named room: OnJoinedRoom, or OnPhotonJoinRoomFailed when it is missing, closed or full.</summary>
	public static bool JoinRoom(string roomName)
	{
		PhotonCloud.Check();
		if (PhotonCloud.offline)
			return CreateRoom(roomName, true, true, 0, null, null);
		if (!PhotonCloud.ReadyForRoomOperation("JoinRoom"))
			return false;
		PhotonCloud.SendRoomOperation("JOIN", roomName);
		return true;
	}

	/// <summary>Enters the first open, visible, not full room whose lobby properties hold the expected ones: OnJoinedRoom, or OnPhotonRandomJoinFailed.</summary>
	public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers, MatchmakingMode matchingType, TypedLobby typedLobby, string sqlLobbyFilter)
	{
		PhotonCloud.Check();
		if (PhotonCloud.offline)
			return CreateRoom(null, true, true, expectedMaxPlayers, expectedCustomRoomProperties, null);
		if (!PhotonCloud.ReadyForRoomOperation("JoinRandomRoom"))
			return false;
		PhotonCloud.SendRoomOperation("RANDOM", PhotonRelay.EncodeTable(expectedCustomRoomProperties), expectedMaxPlayers.ToString());
		return true;
	}

	/// <summary>Leaves the room: OnLeftRoom, then (back on the master) OnJoinedLobby.</summary>
	public static void LeaveRoom()
	{
		PhotonCloud.Check();
		if (PhotonCloud.room == null)
		{
			Debug.LogWarning("PhotonNetwork.room is null. You don't have to call LeaveRoom() when you're not in one.");
			return;
		}
		if (PhotonCloud.offline)
		{
			PhotonCloud.ExitRoom();
			PhotonCloud.localPlayer.ID = 1;
			PhotonCloud.SendMonoMessage("OnLeftRoom");
			return;
		}
		PhotonCloud.ExitRoom();
		PhotonCloud.state = PeerState.Leaving;
		PhotonRelay.Send("LEAVE");
	}

	/// <summary>The master client hands its role to another player of the room: OnMasterClientSwitched.</summary>
	public static bool SetMasterClient(PhotonPlayer masterClientPlayer)
	{
		Room r = room;
		if (r == null || masterClientPlayer == null || !r.players.Contains(masterClientPlayer))
		{
			Debug.LogError("SetMasterClient failed: the player is not in the current room.");
			return false;
		}
		if (!isMasterClient)
		{
			Debug.LogError("SetMasterClient failed: only the master client can set the master client.");
			return false;
		}
		if (r.masterClientId == masterClientPlayer.ID)
			return true;
		if (PhotonCloud.offline)
			return false;
		PhotonRelay.Send("MASTER", masterClientPlayer.ID.ToString());
		return true;
	}

	/// <summary>The master client disconnects a player from the room.</summary>
	public static void CloseConnection(PhotonPlayer kickPlayer)
	{
		if (!isMasterClient)
		{
			Debug.LogError("CloseConnection: only the master client can kick another player.");
			return;
		}
		if (kickPlayer == null)
			return;
		if (kickPlayer.isLocal)
			Disconnect();
		else
			PhotonRelay.Send("KICK", kickPlayer.ID.ToString());
	}

	public static void SetPlayerCustomProperties(Hashtable customProperties)
	{
		player.SetCustomProperties(customProperties);
	}

	/// <summary>A new view id owned by the local player.</summary>
	public static int AllocateViewID()
	{
		PhotonCloud.Check();
		int owner = Mathf.Max(player.ID, 0);
		PhotonCloud.lastViewSubId = PhotonCloud.lastViewSubId % (MAX_VIEW_IDS - 1) + 1;
		return owner * MAX_VIEW_IDS + PhotonCloud.lastViewSubId;
	}

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
	{
		return Instantiate(prefabName, position, rotation, group, null);
	}

	/// <summary>Instantiates the Resources prefab with view ids owned by the local player, then sends it OnPhotonInstantiate; the room's other players get a copy.</summary>
	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data)
	{
		PhotonCloud.Check();
		if (!PhotonCloud.offline && PhotonCloud.room == null)
		{
			Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room.");
			return null;
		}
		GameObject prefab = Resources.Load(prefabName, typeof(GameObject)) as GameObject;
		if (prefab == null)
		{
			Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder.");
			return null;
		}
		int[] ids = new int[prefab.GetComponentsInChildren<PhotonView>().Length];
		for (int i = 0; i < ids.Length; i++)
			ids[i] = AllocateViewID();
		if (!PhotonCloud.offline)
			PhotonRelay.Send("INST", prefabName, PhotonRelay.Encode(position), PhotonRelay.Encode(rotation), group.ToString(), PhotonRelay.Encode(ids), PhotonRelay.Encode(data));
		return PhotonCloud.Spawn(prefab, position, rotation, group, ids, data, player);
	}
}
/// <summary>
/// The client's side of the cloud: its state, the current room, the lobby's room list and the
/// queue of answers and events, each handled on the frame after it came.
/// </summary>
public static class PhotonCloud
{
	private class Answer
	{
		public int frame;
		public Action action;
	}

	private static readonly object[] noArgs = new object[0];

	internal static readonly List<RoomInfo> lobbyRooms = new List<RoomInfo>();
	private static readonly List<Answer> answers = new List<Answer>();
	internal static readonly List<GameObject> instantiated = new List<GameObject>();
	internal static ServerSettings settings;
	internal static NetworkingPeer peer;
	internal static PhotonLogLevel logLevel;
	internal static string serverAddress;
	internal static bool queueRunning;
	internal static bool offline;
	internal static PeerState state;
	internal static Room room;
	internal static PhotonPlayer localPlayer;
	internal static int lastViewSubId;
	internal static double timeOffset;
	private static PeerState beforeJoin;
	private static PhotonHandler handler;
	private static bool handlerMade;

	static PhotonCloud()
	{
		ResetCloud();
	}

	/// <summary>Forgets every room, the local client's state and the pending answers.</summary>
	public static void ResetCloud()
	{
		PhotonRelay.Close();
		lobbyRooms.Clear();
		answers.Clear();
		instantiated.Clear();
		settings = new ServerSettings();
		peer = new NetworkingPeer();
		logLevel = PhotonLogLevel.ErrorsOnly;
		serverAddress = string.Empty;
		queueRunning = true;
		offline = false;
		state = PeerState.PeerCreated;
		room = null;
		localPlayer = new PhotonPlayer(true, -1, string.Empty);
		lastViewSubId = 0;
		timeOffset = 0;
		PhotonHandler old = handler;
		handler = null;
		handlerMade = false;
		if (!ReferenceEquals(old, null) && old != null)
			UnityEngine.Object.Destroy(old.gameObject);
	}

	internal static Room RoomOf(PhotonPlayer p)
	{
		return room != null && room.players.Contains(p) ? room : null;
	}

	/// <summary>Clears the answers of a cloud that UnityHost.Reset destroyed with the scene.</summary>
	internal static void Check()
	{
		if (handlerMade && handler == null)
			ResetCloud();
	}

	internal static void SetOffline(bool value)
	{
		Check();
		if (value == offline)
			return;
		if (value && state != PeerState.PeerCreated && state != PeerState.Disconnected)
		{
			Debug.LogError("Can't start OFFLINE mode while connected!");
			return;
		}
		if (value)
		{
			EnsureHandler();
			offline = true;
			localPlayer.ID = 1;
			SendMonoMessage("OnConnectedToMaster");
		}
		else
		{
			ExitRoom();
			offline = false;
			localPlayer.ID = -1;
		}
	}

	internal static bool ReadyForRoomOperation(string operation)
	{
		if (state == PeerState.ConnectedToMaster || state == PeerState.JoinedLobby)
			return true;
		Debug.LogError(operation + " failed. Client is not on the master server or not yet ready to call operations. State: " + state);
		return false;
	}

	/// <summary>Asks the relay to create or join a room, with the local player's name and properties.</summary>
	internal static void SendRoomOperation(params string[] words)
	{
		beforeJoin = state;
		state = PeerState.Joining;
		List<string> all = new List<string>(words);
		all.Add(localPlayer.name);
		all.Add(PhotonRelay.EncodeTable(localPlayer.customProperties));
		PhotonRelay.Send(all.ToArray());
	}

	/// <summary>Handles one message of the relay (see stubs/PhotonServer/Program.cs).</summary>
	internal static void Receive(string[] w)
	{
		switch (w[0])
		{
		case "WELCOME":
			timeOffset = double.Parse(w[1], System.Globalization.CultureInfo.InvariantCulture) - Time.realtimeSinceStartup;
			state = PeerState.ConnectedToMaster;
			SendMonoMessage("OnConnectedToPhoton");
			PhotonRelay.Send("LOBBY");
			return;
		case "LOBBY":
			if (state != PeerState.ConnectedToMaster)
				return;
			state = PeerState.JoinedLobby;
			SendMonoMessage("OnJoinedLobby");
			SendMonoMessage("OnReceivedRoomListUpdate");
			return;
		case "ROOMS":
			lobbyRooms.Clear();
			for (int i = 1; i + 5 < w.Length; i += 6)
				lobbyRooms.Add(new RoomInfo(w[i], int.Parse(w[i + 1]), int.Parse(w[i + 2]), w[i + 3] == "1", w[i + 4] == "1", PhotonRelay.DecodeTable(w[i + 5])));
			if (state == PeerState.JoinedLobby)
				SendMonoMessage("OnReceivedRoomListUpdate");
			return;
		case "FAIL":
			state = beforeJoin;
			SendMonoMessage(w[1]);
			return;
		case "CREATED":
		case "JOINED":
			Room r = new Room(w[2], w[3] == "1", w[4] == "1", int.Parse(w[5]), PhotonRelay.DecodeTable(w[7]), w[8].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
			r.masterClientId = int.Parse(w[6]);
			for (int i = 9; i + 2 < w.Length; i += 3)
			{
				PhotonPlayer p = w[i] == w[1] ? localPlayer : new PhotonPlayer(false, int.Parse(w[i]), w[i + 1]);
				p.ID = int.Parse(w[i]);
				p.customProperties = PhotonRelay.DecodeTable(w[i + 2]);
				r.AddPlayer(p);
			}
			EnterRoom(r, w[0] == "CREATED");
			return;
		case "LEFT":
			state = PeerState.ConnectedToMaster;
			SendMonoMessage("OnLeftRoom");
			PhotonRelay.Send("LOBBY");
			return;
		}
		if (room == null)
			return;
		PhotonPlayer sender = w.Length > 1 ? PhotonPlayer.Find(ParseInt(w[1])) : null;
		switch (w[0])
		{
		case "ENTER":
			PhotonPlayer entered = new PhotonPlayer(false, int.Parse(w[1]), w[2]);
			entered.customProperties = PhotonRelay.DecodeTable(w[3]);
			room.AddPlayer(entered);
			SendMonoMessage("OnPhotonPlayerConnected", entered);
			break;
		case "EXIT":
			if (sender == null)
				break;
			room.RemovePlayer(sender);
			foreach (GameObject go in instantiated.ToArray())
			{
				PhotonView v = go == null ? null : go.GetComponentInChildren<PhotonView>();
				if (v != null && v.ownerId == sender.ID)
				{
					instantiated.Remove(go);
					UnityEngine.Object.Destroy(go);
				}
			}
			bool switched = room.masterClientId != int.Parse(w[2]);
			room.masterClientId = int.Parse(w[2]);
			SendMonoMessage("OnPhotonPlayerDisconnected", sender);
			if (switched)
				SendMonoMessage("OnMasterClientSwitched", PhotonPlayer.Find(room.masterClientId));
			break;
		case "MASTER":
			room.masterClientId = int.Parse(w[1]);
			SendMonoMessage("OnMasterClientSwitched", sender);
			break;
		case "ROOMPROPS":
			Hashtable changes = PhotonRelay.DecodeTable(w[1]);
			MergeProperties(room.customProperties, changes);
			SendMonoMessage("OnPhotonCustomRoomPropertiesChanged", changes);
			break;
		case "PLAYERPROPS":
			Hashtable playerChanges = PhotonRelay.DecodeTable(w[2]);
			if (sender == null)
				break;
			MergeProperties(sender.customProperties, playerChanges);
			SendMonoMessage("OnPhotonPlayerPropertiesChanged", sender, playerChanges);
			break;
		case "FLAGS":
			room.SetFlags(w[1] == "1", w[2] == "1", int.Parse(w[3]));
			break;
		case "RPC":
			PhotonView view = FindView(int.Parse(w[2]));
			if (view == null)
				Debug.LogWarning("Received RPC \"" + w[3] + "\" for view ID " + w[2] + " but this PhotonView does not exist.");
			else
				ExecuteRpc(view, w[3], (object[])PhotonRelay.Decode(w[7]), sender, double.Parse(w[6], System.Globalization.CultureInfo.InvariantCulture));
			break;
		case "INST":
			GameObject prefab = Resources.Load(w[2], typeof(GameObject)) as GameObject;
			if (prefab != null)
				Spawn(prefab, (Vector3)PhotonRelay.Decode(w[3]), (Quaternion)PhotonRelay.Decode(w[4]), int.Parse(w[5]), (int[])PhotonRelay.Decode(w[6]), (object[])PhotonRelay.Decode(w[7]), sender);
			break;
		case "SER":
			PhotonView observer = FindView(int.Parse(w[2]));
			if (observer != null)
				Serialize(observer, new PhotonStream(false, (object[])PhotonRelay.Decode(w[3])), sender);
			break;
		}
	}

	private static int ParseInt(string word)
	{
		int value;
		return int.TryParse(word, out value) ? value : -1;
	}

	/// <summary>Calls OnPhotonSerializeView on the view's observed script, with a stream to write or to read.</summary>
	internal static void Serialize(PhotonView view, PhotonStream stream, PhotonPlayer sender)
	{
		MonoBehaviour observed = view.observed as MonoBehaviour;
		if (observed == null)
			return;
		MethodInfo m = observed.GetType().GetMethod("OnPhotonSerializeView", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		if (m != null)
			m.Invoke(observed, new object[] { stream, new PhotonMessageInfo(sender, PhotonNetwork.time, view) });
	}

	/// <summary>Once a frame: the local player's views write their streams, then the relay's news are read, to be handled on the next frame.</summary>
	internal static void Pump()
	{
		if (!PhotonRelay.IsOpen)
			return;
		if (room != null && state == PeerState.Joined)
		{
			foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(PhotonView)))
			{
				PhotonView v = (PhotonView)o;
				if (!v.isMine || v.synchronization == ViewSynchronization.Off)
					continue;
				PhotonStream stream = new PhotonStream(true, null);
				Serialize(v, stream, localPlayer);
				if (stream.Count > 0)
					PhotonRelay.Send("SER", v.viewID.ToString(), PhotonRelay.Encode(stream.ToArray()));
			}
		}
		List<string[]> received = PhotonRelay.Sync();
		if (received == null)
		{
			Enqueue(delegate
			{
				ExitRoom();
				state = PeerState.Disconnected;
				SendMonoMessage("OnConnectionFail", DisconnectCause.DisconnectByServer);
				SendMonoMessage("OnDisconnectedFromPhoton");
			});
			return;
		}
		foreach (string[] words in received)
		{
			string[] w = words;
			Enqueue(delegate { Receive(w); });
		}
	}

	/// <summary>Instantiates a copy of the prefab whose views carry the given ids, then sends it OnPhotonInstantiate.</summary>
	internal static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation, int group, int[] ids, object[] data, PhotonPlayer sender)
	{
		// The prefab's views carry the new ids while it is copied, so the copy's Awake sees them.
		PhotonView[] prefabViews = prefab.GetComponentsInChildren<PhotonView>();
		int[] oldIds = new int[prefabViews.Length];
		int[] oldOwners = new int[prefabViews.Length];
		for (int i = 0; i < prefabViews.Length && i < ids.Length; i++)
		{
			oldIds[i] = prefabViews[i].viewID;
			oldOwners[i] = prefabViews[i].ownerId;
			prefabViews[i].viewID = ids[i];
			prefabViews[i].instantiationData = data;
		}
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
		for (int i = 0; i < prefabViews.Length && i < ids.Length; i++)
		{
			prefabViews[i].viewID = oldIds[i];
			prefabViews[i].ownerId = oldOwners[i];
			prefabViews[i].instantiationData = null;
		}
		PhotonView[] views = go.GetComponentsInChildren<PhotonView>();
		for (int i = 0; i < views.Length && i < ids.Length; i++)
		{
			views[i].viewID = ids[i];
			views[i].instantiationData = data;
			views[i].group = group;
		}
		instantiated.Add(go);
		SendToObject(go, "OnPhotonInstantiate", true, new PhotonMessageInfo(sender, PhotonNetwork.time, views.Length > 0 ? views[0] : null));
		return go;
	}

	/// <summary>The local player enters the room (the relay's buffered messages follow).</summary>
	internal static void EnterRoom(Room r, bool created)
	{
		if (r.offline)
		{
			localPlayer.ID = 1;
			r.AddPlayer(localPlayer);
			r.masterClientId = localPlayer.ID;
		}
		room = r;
		if (!r.offline)
			state = PeerState.Joined;
		if (created)
			SendMonoMessage("OnCreatedRoom");
		SendMonoMessage("OnJoinedRoom");
	}

	/// <summary>The local player leaves the room at once: its buffered RPCs and networked objects go.</summary>
	internal static void ExitRoom()
	{
		Room r = room;
		if (r == null)
			return;
		room = null;
		localPlayer.ID = -1;
		foreach (GameObject go in instantiated)
		{
			if (go != null)
				UnityEngine.Object.Destroy(go);
		}
		instantiated.Clear();
	}

	internal static void Enqueue(Action action)
	{
		EnsureHandler();
		answers.Add(new Answer { frame = Time.frameCount, action = action });
	}

	internal static void ClearAnswers()
	{
		answers.Clear();
	}

	internal static void EnsureHandler()
	{
		if (handler != null)
			return;
		handler = new GameObject("PhotonMono").AddComponent<PhotonHandler>();
		UnityEngine.Object.DontDestroyOnLoad(handler.gameObject);
		handlerMade = true;
	}

	/// <summary>Runs the answers of earlier frames in order, stopping while the message queue is paused.</summary>
	internal static void DispatchAnswers()
	{
		while (answers.Count > 0 && queueRunning && answers[0].frame < Time.frameCount)
		{
			Answer a = answers[0];
			answers.RemoveAt(0);
			a.action();
		}
	}

	internal static Hashtable CopyStringKeys(IDictionary source)
	{
		Hashtable copy = new Hashtable();
		foreach (DictionaryEntry e in source)
		{
			if (e.Key is string)
				copy[e.Key] = e.Value;
		}
		return copy;
	}

	internal static void MergeProperties(Hashtable target, Hashtable changes)
	{
		foreach (DictionaryEntry e in changes)
		{
			if (e.Value == null)
				target.Remove(e.Key);
			else
				target[e.Key] = e.Value;
		}
	}

	internal static PhotonView FindView(int viewID)
	{
		foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(PhotonView)))
		{
			PhotonView v = o as PhotonView;
			if (v != null && v.viewID == viewID)
				return v;
		}
		return null;
	}

	/// <summary>Sends a PUN callback by name to every active MonoBehaviour (one parameter is passed as is, more as an object[]).</summary>
	internal static void SendMonoMessage(string methodName, params object[] parameters)
	{
		bool hasArg = parameters != null && parameters.Length > 0;
		object arg = !hasArg ? null : parameters.Length == 1 ? parameters[0] : parameters;
		List<GameObject> targets = new List<GameObject>();
		HashSet<GameObject> seen = new HashSet<GameObject>();
		foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(MonoBehaviour)))
		{
			MonoBehaviour mb = o as MonoBehaviour;
			if (mb != null && seen.Add(mb.gameObject))
				targets.Add(mb.gameObject);
		}
		foreach (GameObject go in targets)
			SendToObject(go, methodName, hasArg, arg);
	}

	/// <summary>Calls the method on each MonoBehaviour of the object that has it, with the argument or, when it takes none, without.</summary>
	internal static void SendToObject(GameObject go, string methodName, bool hasArg, object arg)
	{
		if (go == null)
			return;
		foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
		{
			if (mb == null)
				continue;
			MethodInfo method = null;
			object[] callArgs = noArgs;
			for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour) && method == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != methodName)
						continue;
					ParameterInfo[] ps = m.GetParameters();
					if (hasArg && ps.Length == 1 && Fits(ps[0].ParameterType, arg))
					{
						method = m;
						callArgs = new object[] { arg };
						break;
					}
					if (ps.Length == 0)
					{
						method = m;
						callArgs = noArgs;
					}
				}
			}
			if (method == null)
				continue;
			try
			{
				method.Invoke(mb, callArgs);
			}
			catch (TargetInvocationException e)
			{
				UnityHost.Report(e); // as the engine's own callbacks: logged, or thrown on where the tests ask for it
			}
		}
	}

	private static bool Fits(Type type, object arg)
	{
		if (arg == null)
			return !type.IsValueType || Nullable.GetUnderlyingType(type) != null;
		return type.IsInstanceOfType(arg);
	}

	/// <summary>An RPC: runs on the local copy when the targets include the local player, and goes through the relay to the others (buffered ones are kept there for later comers).</summary>
	internal static void SendRpc(PhotonView view, string methodName, PhotonTargets target, PhotonPlayer targetPlayer, object[] args)
	{
		Check();
		if (room == null)
		{
			Debug.LogWarning("Cannot send RPCs in Lobby! RPC dropped: " + methodName);
			return;
		}
		if (args == null)
			args = noArgs;
		double now = PhotonNetwork.time;
		bool local;
		if (targetPlayer != null)
			local = targetPlayer.isLocal;
		else if (target == PhotonTargets.All || target == PhotonTargets.AllBuffered)
			local = true;
		else if (target == PhotonTargets.MasterClient)
			local = PhotonNetwork.isMasterClient;
		else
			local = false;
		if (!room.offline && !(local && (targetPlayer != null || target == PhotonTargets.MasterClient)))
			PhotonRelay.Send("RPC", view.viewID.ToString(), methodName, target.ToString(), targetPlayer == null ? "0" : targetPlayer.ID.ToString(),
				now.ToString("R", System.Globalization.CultureInfo.InvariantCulture), PhotonRelay.Encode(args));
		if (local)
			ExecuteRpc(view, methodName, args, localPlayer, now);
	}

	/// <summary>Calls the [RPC] method of that name on every component of the view's object, adding a PhotonMessageInfo when the method ends with one.</summary>
	internal static void ExecuteRpc(PhotonView view, string methodName, object[] args, PhotonPlayer sender, double timestamp)
	{
		PhotonMessageInfo info = new PhotonMessageInfo(sender, timestamp, view);
		bool found = false;
		foreach (MonoBehaviour mb in view.GetComponents<MonoBehaviour>())
		{
			if (mb == null)
				continue;
			object[] callArgs = null;
			MethodInfo method = null;
			for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour) && method == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != methodName || !IsRpc(m))
						continue;
					callArgs = RpcArguments(m.GetParameters(), args, info);
					if (callArgs != null)
					{
						method = m;
						break;
					}
				}
			}
			if (method == null)
				continue;
			found = true;
			try
			{
				method.Invoke(mb, callArgs);
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}
		if (!found)
			Debug.LogError("PhotonView " + view.viewID + " has no [RPC] method \"" + methodName + "\" taking " + args.Length + " argument(s).");
	}

	private static bool IsRpc(MethodInfo m)
	{
		foreach (object a in m.GetCustomAttributes(true))
		{
			string n = a.GetType().Name;
			if (n == "RPC" || n == "RPCAttribute")
				return true;
		}
		return false;
	}

	private static object[] RpcArguments(ParameterInfo[] ps, object[] args, PhotonMessageInfo info)
	{
		bool withInfo = ps.Length == args.Length + 1 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo);
		if (ps.Length != args.Length && !withInfo)
			return null;
		for (int i = 0; i < args.Length; i++)
		{
			if (!Fits(ps[i].ParameterType, args[i]))
				return null;
		}
		if (!withInfo)
			return args;
		object[] all = new object[args.Length + 1];
		args.CopyTo(all, 0);
		all[args.Length] = info;
		return all;
	}
}

/// <summary>Handles the cloud's answers of the frames before, then reads the relay's new ones, once a frame.</summary>
public class PhotonHandler : MonoBehaviour
{
	private void Update()
	{
		PhotonCloud.DispatchAnswers();
		PhotonCloud.Pump();
	}
}
