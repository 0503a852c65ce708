/*
 * Stands in for Photon PUN 1.x's PhotonNetwork and for the Photon Cloud it talks to. The cloud
 * (PhotonCloud) lives in this process: connecting succeeds on a later frame, rooms made with
 * CreateRoom are listed and joined here, and every callback (OnJoinedRoom, OnPhotonJoinRoomFailed,
 * ...) is sent by name to the active MonoBehaviours, as PUN does. Server answers wait while
 * isMessageQueueRunning is false. There are no remote peers unless a test adds them with
 * PhotonCloud.HostRoom / AddRemotePlayer. Own code, written from the callers in src/.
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

	/// <summary>The cloud's clock, in seconds.</summary>
	public static double time
	{
		get { return Time.realtimeSinceStartup; }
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

	/// <summary>Connects to the in-process cloud: OnConnectedToPhoton, then OnJoinedLobby on the frames after.</summary>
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
		PhotonCloud.Enqueue(PhotonCloud.FinishConnect);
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
		PhotonCloud.state = PeerState.Disconnecting;
		PhotonCloud.Enqueue(delegate
		{
			PhotonCloud.state = PeerState.Disconnected;
			PhotonCloud.SendMonoMessage("OnDisconnectedFromPhoton");
		});
	}

	/// <summary>The rooms the lobby lists (visible ones), with their lobby properties.</summary>
	public static RoomInfo[] GetRoomList()
	{
		PhotonCloud.Check();
		List<RoomInfo> list = new List<RoomInfo>();
		if (!PhotonCloud.offline && connected)
		{
			foreach (Room r in PhotonCloud.rooms)
			{
				if (r.visible)
					list.Add(r.ToLobbyInfo());
			}
		}
		return list.ToArray();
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
		PeerState before = PhotonCloud.state;
		PhotonCloud.state = PeerState.Joining;
		PhotonCloud.Enqueue(delegate
		{
			if (PhotonCloud.FindRoom(name) != null)
			{
				PhotonCloud.state = before;
				PhotonCloud.SendMonoMessage("OnPhotonCreateRoomFailed");
				return;
			}
			Room r = new Room(name, isVisible, isOpen, maxPlayers, customRoomProperties, propsToListInLobby);
			PhotonCloud.rooms.Add(r);
			PhotonCloud.EnterRoom(r, true);
		});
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
		PeerState before = PhotonCloud.state;
		PhotonCloud.state = PeerState.Joining;
		PhotonCloud.Enqueue(delegate
		{
			Room r = PhotonCloud.FindRoom(roomName);
			if (r == null || !r.open || r.IsFull)
			{
				PhotonCloud.state = before;
				PhotonCloud.SendMonoMessage("OnPhotonJoinRoomFailed");
				return;
			}
			PhotonCloud.EnterRoom(r, false);
		});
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
		PeerState before = PhotonCloud.state;
		PhotonCloud.state = PeerState.Joining;
		PhotonCloud.Enqueue(delegate
		{
			Room found = null;
			foreach (Room r in PhotonCloud.rooms)
			{
				if (PhotonCloud.MatchesRandom(r, expectedCustomRoomProperties, expectedMaxPlayers))
				{
					found = r;
					break;
				}
			}
			if (found == null)
			{
				PhotonCloud.state = before;
				PhotonCloud.SendMonoMessage("OnPhotonRandomJoinFailed");
				return;
			}
			PhotonCloud.EnterRoom(found, false);
		});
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
		PhotonCloud.Enqueue(delegate
		{
			PhotonCloud.state = PeerState.ConnectedToMaster;
			PhotonCloud.SendMonoMessage("OnLeftRoom");
			PhotonCloud.Enqueue(PhotonCloud.JoinLobby);
		});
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
		r.masterClientId = masterClientPlayer.ID;
		PhotonCloud.Enqueue(delegate { PhotonCloud.SendMonoMessage("OnMasterClientSwitched", masterClientPlayer); });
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
			PhotonCloud.RemoveRemotePlayer(kickPlayer);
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

	/// <summary>Instantiates the Resources prefab with view ids owned by the local player, then sends it OnPhotonInstantiate.</summary>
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
		// The prefab's views carry the new ids while it is copied, so the copy's Awake sees them.
		PhotonView[] prefabViews = prefab.GetComponentsInChildren<PhotonView>();
		int[] ids = new int[prefabViews.Length];
		int[] oldIds = new int[prefabViews.Length];
		int[] oldOwners = new int[prefabViews.Length];
		for (int i = 0; i < ids.Length; i++)
		{
			ids[i] = AllocateViewID();
			oldIds[i] = prefabViews[i].viewID;
			oldOwners[i] = prefabViews[i].ownerId;
			prefabViews[i].viewID = ids[i];
			prefabViews[i].instantiationData = data;
		}
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
		for (int i = 0; i < prefabViews.Length; i++)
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
		PhotonCloud.instantiated.Add(go);
		PhotonCloud.SendToObject(go, "OnPhotonInstantiate", true, new PhotonMessageInfo(player, time, views.Length > 0 ? views[0] : null));
		return go;
	}
}

/// <summary>
/// The in-process Photon Cloud: its rooms, the local client's state and the queue of answers the
/// cloud sends back. Tests clear it with ResetCloud; HostRoom, AddRemotePlayer and
/// RemoveRemotePlayer play the part of other clients.
/// </summary>
public static class PhotonCloud
{
	internal class BufferedRpc
	{
		public int viewID;
		public string methodName;
		public object[] args;
		public PhotonPlayer sender;
		public double timestamp;
	}

	private class Answer
	{
		public int frame;
		public Action action;
	}

	private static readonly object[] noArgs = new object[0];

	internal static readonly List<Room> rooms = new List<Room>();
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
	private static PhotonHandler handler;
	private static bool handlerMade;
	private static int remoteNumber;

	/// <summary>When set, connecting fails with OnFailedToConnectToPhoton.</summary>
	public static bool refuseConnections;

	static PhotonCloud()
	{
		ResetCloud();
	}

	/// <summary>Forgets every room, the local client's state and the pending answers.</summary>
	public static void ResetCloud()
	{
		rooms.Clear();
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
		remoteNumber = 0;
		refuseConnections = false;
		PhotonHandler old = handler;
		handler = null;
		handlerMade = false;
		if (!ReferenceEquals(old, null) && old != null)
			UnityEngine.Object.Destroy(old.gameObject);
	}

	/// <summary>A room made by another client, who is its master client.</summary>
	public static Room HostRoom(string roomName, bool isVisible, bool isOpen, int maxPlayers, Hashtable customRoomProperties, string[] propsToListInLobby)
	{
		Check();
		Room r = new Room(roomName, isVisible, isOpen, maxPlayers, customRoomProperties, propsToListInLobby);
		rooms.Add(r);
		PhotonPlayer host = AddRemotePlayer(r, "Remote" + (remoteNumber + 1));
		r.masterClientId = host.ID;
		if (state == PeerState.JoinedLobby)
			Enqueue(delegate { SendMonoMessage("OnReceivedRoomListUpdate"); });
		return r;
	}

	/// <summary>Another client enters the room; the local player, if inside, gets OnPhotonPlayerConnected.</summary>
	public static PhotonPlayer AddRemotePlayer(Room r, string playerName)
	{
		Check();
		remoteNumber++;
		PhotonPlayer p = new PhotonPlayer(false, r.nextActorId++, playerName ?? ("Remote" + remoteNumber));
		r.AddPlayer(p);
		if (r.players.Count == 1)
			r.masterClientId = p.ID;
		if (r == room)
			Enqueue(delegate { SendMonoMessage("OnPhotonPlayerConnected", p); });
		return p;
	}

	/// <summary>Another client leaves its room: its buffered RPCs go, the master role passes on, OnPhotonPlayerDisconnected.</summary>
	public static void RemoveRemotePlayer(PhotonPlayer p)
	{
		Room r = RoomOf(p);
		if (r == null || p.isLocal)
			return;
		bool wasMaster = r.masterClientId == p.ID;
		LeavePlayer(r, p);
		if (r != room)
			return;
		Enqueue(delegate { SendMonoMessage("OnPhotonPlayerDisconnected", p); });
		if (wasMaster && r.players.Count > 0)
		{
			PhotonPlayer master = PhotonPlayer.Find(r.masterClientId);
			Enqueue(delegate { SendMonoMessage("OnMasterClientSwitched", master); });
		}
	}

	internal static Room RoomOf(PhotonPlayer p)
	{
		if (room != null && room.players.Contains(p))
			return room;
		foreach (Room r in rooms)
		{
			if (r.players.Contains(p))
				return r;
		}
		return null;
	}

	internal static Room FindRoom(string roomName)
	{
		foreach (Room r in rooms)
		{
			if (r.name == roomName)
				return r;
		}
		return null;
	}

	internal static bool MatchesRandom(Room r, Hashtable expected, byte expectedMaxPlayers)
	{
		if (!r.open || !r.visible || r.IsFull)
			return false;
		if (expectedMaxPlayers > 0 && r.maxPlayers != expectedMaxPlayers)
			return false;
		if (expected != null)
		{
			Hashtable listed = r.ToLobbyInfo().customProperties;
			foreach (DictionaryEntry e in expected)
			{
				if (!listed.ContainsKey(e.Key) || !object.Equals(listed[e.Key], e.Value))
					return false;
			}
		}
		return true;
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

	internal static void FinishConnect()
	{
		if (refuseConnections)
		{
			state = PeerState.Disconnected;
			SendMonoMessage("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect);
			return;
		}
		state = PeerState.ConnectedToMaster;
		SendMonoMessage("OnConnectedToPhoton");
		Enqueue(JoinLobby);
	}

	internal static void JoinLobby()
	{
		if (state != PeerState.ConnectedToMaster)
			return;
		state = PeerState.JoinedLobby;
		SendMonoMessage("OnJoinedLobby");
		SendMonoMessage("OnReceivedRoomListUpdate");
	}

	/// <summary>The local player enters the room; the other clients' buffered RPCs follow as answers.</summary>
	internal static void EnterRoom(Room r, bool created)
	{
		if (r.offline)
			localPlayer.ID = 1;
		else
			localPlayer.ID = r.nextActorId++;
		r.AddPlayer(localPlayer);
		if (created || r.players.Count == 1)
			r.masterClientId = localPlayer.ID;
		room = r;
		if (!r.offline)
			state = PeerState.Joined;
		if (created)
			SendMonoMessage("OnCreatedRoom");
		SendMonoMessage("OnJoinedRoom");
		foreach (BufferedRpc call in r.buffered.ToArray())
		{
			BufferedRpc c = call;
			Enqueue(delegate
			{
				if (room != r)
					return;
				PhotonView view = FindView(c.viewID);
				if (view == null)
					Debug.LogWarning("Received RPC \"" + c.methodName + "\" for view ID " + c.viewID + " but this PhotonView does not exist.");
				else
					ExecuteRpc(view, c.methodName, c.args, c.sender, c.timestamp);
			});
		}
	}

	/// <summary>The local player leaves the room at once: its buffered RPCs and networked objects go.</summary>
	internal static void ExitRoom()
	{
		Room r = room;
		if (r == null)
			return;
		room = null;
		if (!r.offline)
			LeavePlayer(r, localPlayer);
		localPlayer.ID = -1;
		foreach (GameObject go in instantiated)
		{
			if (go != null)
				UnityEngine.Object.Destroy(go);
		}
		instantiated.Clear();
	}

	private static void LeavePlayer(Room r, PhotonPlayer p)
	{
		r.RemovePlayer(p);
		r.buffered.RemoveAll(delegate(BufferedRpc b) { return b.sender == p; });
		if (r.players.Count == 0)
		{
			rooms.Remove(r);
			return;
		}
		if (r.masterClientId == p.ID)
		{
			int lowest = int.MaxValue;
			foreach (PhotonPlayer other in r.players)
				lowest = Math.Min(lowest, other.ID);
			r.masterClientId = lowest;
		}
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

	private static void EnsureHandler()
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
				Debug.LogException(e.InnerException);
			}
		}
	}

	private static bool Fits(Type type, object arg)
	{
		if (arg == null)
			return !type.IsValueType || Nullable.GetUnderlyingType(type) != null;
		return type.IsInstanceOfType(arg);
	}

	/// <summary>An RPC: runs on the local copy when the targets include the local player; buffered ones are kept by the room.</summary>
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
		if (targetPlayer == null && (target == PhotonTargets.AllBuffered || target == PhotonTargets.OthersBuffered))
			room.buffered.Add(new BufferedRpc { viewID = view.viewID, methodName = methodName, args = args, sender = localPlayer, timestamp = now });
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

/// <summary>Delivers the in-process cloud's answers, once a frame.</summary>
public class PhotonHandler : MonoBehaviour
{
	private void Update()
	{
		PhotonCloud.DispatchAnswers();
	}
}
