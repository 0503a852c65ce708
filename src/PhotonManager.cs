/*
 * Wraps PhotonNetwork in one component that survives scene loads. Photon's callbacks arrive as
 * methods on this object and are passed on to public delegate fields, each only when something is
 * assigned. GetInstance finds or creates the object, and Awake reads the app id and port before
 * any connect call uses them. Connecting goes either straight to a chosen region's cloud host or
 * through PhotonPing's best-region search, which calls back into ConnectToPhoton(Regions). Room
 * lists are filtered in a coroutine against a Hashtable of optional criteria and returned through
 * OnFilteringRoomListCompleted.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The callbacks are plain delegate fields, not events, so any script holding the instance can add
/// to them, replace them or invoke them directly.
/// </summary>
public class PhotonManager : MonoBehaviour
{
    #region - PUBLIC DELEGATES -

    //Basic ones
    public delegate void SimpleDelegate();
    public delegate void RoomInfoArrayDelegate(RoomInfo[] array);
    public delegate void PhotonPlayerDelegate(PhotonPlayer player);
    public delegate void DisconnectCauseDelegate(DisconnectCause cause);
    public delegate void PhotonMessageInfoDelegate(PhotonMessageInfo info);
    #endregion

    #region - PUBLIC CALLBACKS -

    /// <summary>
    /// Each callback field stays null until a listener is added, and its handler below checks for
    /// null before invoking it.
    /// </summary>
    public SimpleDelegate OnConnectedCallback;
    public SimpleDelegate OnDisconnectedCallback;

    public SimpleDelegate OnJoinedLobbyCallback;
    public SimpleDelegate OnLeftLobbyCallback;

    public SimpleDelegate OnJoinedRoomCallback;
    public SimpleDelegate OnLeftRoomCallback;

    public SimpleDelegate OnPhotonCreateRoomFailedCallback;
    public SimpleDelegate OnPhotonJoinRoomFailedCallback;
    public SimpleDelegate OnCreatedRoomCallback;

    public SimpleDelegate OnReceivedRoomListUpdateCallback;

    public SimpleDelegate OnPhotonRandomJoinFailedCallback;

    public SimpleDelegate OnConnectedToMasterCallback;

    public SimpleDelegate OnPhotonMaxCccuReachedCallback;

    public SimpleDelegate OnPhotonCustomRoomPropertiesChangedCallback;

    /// <summary>
    /// Receives the array built by FilterRoomList, which may be empty; PhotonGUI subscribes here in
    /// OnEnable.
    /// </summary>
    public RoomInfoArrayDelegate OnFilteringRoomListCompleted;

    public PhotonPlayerDelegate OnMasterClientSwitchedCallback;
    public PhotonPlayerDelegate OnPhotonPlayerConnectedCallback;
    public PhotonPlayerDelegate OnPhotonPlayerDisconnectedCallback;
    public PhotonPlayerDelegate OnPhotonPlayerPropertiesChangedCallback;

    public DisconnectCauseDelegate OnConnectionFailCallback;
    public DisconnectCauseDelegate OnFailedToConnectToPhotonCallback;

    public PhotonMessageInfoDelegate OnPhotonInstantiateCallback;
    #endregion

    #region - PRIVATE VARIABLES -
    //When we connect to the photon server...
    private string gameVersion;
    //This is to be found in the PhotonCloud Dashboard when you create an account
    private string appID;
    //For all regions
    private int serverPort;
    #endregion

    #region - ENUM -

    /// <summary>
    /// Each name, lowercased, is put into the cloud host name, so EU gives
    /// app-eu.exitgamescloud.com. PhotonPing pings every member, and the member count decides when
    /// a best-region search is complete, so adding a member adds a region to both.
    /// </summary>
    public enum Regions
    {
        EU,
        US,
        ASIA,
        JP
    }
    #endregion

    #region - STATIC -
    //Returns a working instance of the PhotonManager
    static PhotonManager Instance;
    #endregion

    #region MasterClient Specific Callbacks
    /// <summary>
    /// Photon calls these by name on this object; each one forwards to its matching delegate field.
    /// </summary>
    void OnConnectedToPhoton()
    {
        if (OnConnectedCallback != null)
        {
            OnConnectedCallback.Invoke();
        }
    }

    void OnDisconnectedFromPhoton()
    {
        if (OnDisconnectedCallback != null)
        {
            OnDisconnectedCallback.Invoke();
        }
    }

    void OnJoinedLobby()
    {
        if (OnJoinedLobbyCallback != null)
        {
            OnJoinedLobbyCallback.Invoke();
        }
    }

    void OnLeftLobby()
    {
        if (OnLeftLobbyCallback != null)
        {
            OnLeftLobbyCallback.Invoke();
        }
    }

    void OnCreatedRoom()
    {
        if (OnCreatedRoomCallback != null)
        {
            OnCreatedRoomCallback.Invoke();
        }
    }

    void OnPhotonCreateRoomFailed()
    {
        if (OnPhotonCreateRoomFailedCallback != null)
        {
            OnPhotonCreateRoomFailedCallback.Invoke();
        }
    }

    void OnJoinedRoom()
    {
        //Set it back to false
        PhotonNetwork.isMessageQueueRunning = false;
        // The queue is paused before listeners run, so a listener that loads a level receives no
        // network messages until something restarts the queue after the load.
        if (OnJoinedRoomCallback != null)
        {
            OnJoinedRoomCallback.Invoke();
        }
    }

    void OnPhotonJoinRoomFailed()
    {
        if (OnPhotonJoinRoomFailedCallback != null)
        {
            OnPhotonJoinRoomFailedCallback.Invoke();
        }
    }

    void OnLeftRoom()
    {
        if (OnLeftRoomCallback != null)
        {
            OnLeftRoomCallback.Invoke();
        }
    }

    void OnMasterClientSwitched(PhotonPlayer newMasterClient)
    {
        if (OnMasterClientSwitchedCallback != null)
        {
            OnMasterClientSwitchedCallback.Invoke(newMasterClient);
        }
    }

    void OnConnectionFail(DisconnectCause cause)
    {
        if (OnConnectionFailCallback != null)
        {
            OnConnectionFailCallback.Invoke(cause);
        }
    }

    void OnFailedToConnectToPhoton(DisconnectCause cause)
    {
        if (OnFailedToConnectToPhotonCallback != null)
        {
            OnFailedToConnectToPhotonCallback.Invoke(cause);
        }
    }

    void OnReceivedRoomListUpdate()
    {
        if (OnReceivedRoomListUpdateCallback != null)
        {
            OnReceivedRoomListUpdateCallback.Invoke();
        }
    }

    void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        if (OnPhotonPlayerConnectedCallback != null)
        {
            OnPhotonPlayerConnectedCallback.Invoke(newPlayer);
        }
    }

    void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        if (OnPhotonPlayerDisconnectedCallback != null)
        {
            OnPhotonPlayerDisconnectedCallback.Invoke(otherPlayer);
        }
    }

    void OnPhotonRandomJoinFailed()
    {
        if (OnPhotonRandomJoinFailedCallback != null)
        {
            OnPhotonRandomJoinFailedCallback.Invoke();
        }
    }

    void OnConnectedToMaster()
    {
        if (OnConnectedToMasterCallback != null)
        {
            OnConnectedToMasterCallback.Invoke();
        }
    }

    void OnPhotonInstantiate(PhotonMessageInfo info)
    {
        if (OnPhotonInstantiateCallback != null)
        {
            OnPhotonInstantiateCallback.Invoke(info);
        }
    }

    void OnPhotonMaxCccuReached()
    {
        if (OnPhotonMaxCccuReachedCallback != null)
        {
            OnPhotonMaxCccuReachedCallback.Invoke();
        }
    }

    void OnPhotonCustomRoomPropertiesChanged()
    {
        if (OnPhotonCustomRoomPropertiesChangedCallback != null)
        {
            OnPhotonCustomRoomPropertiesChangedCallback.Invoke();
        }
    }

    void OnPhotonPlayerPropertiesChanged(PhotonPlayer player)
    {
        if (OnPhotonPlayerPropertiesChangedCallback != null)
        {
            OnPhotonPlayerPropertiesChangedCallback.Invoke(player);
        }
    }
    #endregion

    #region Getters/Setters
    /// <summary>
    /// Reads and writes PhotonNetwork.playerName directly; this class keeps no copy of the name.
    /// </summary>
    public string PlayerName
    {
        get
        {
            return PhotonNetwork.playerName;
        }
        set
        {
            PhotonNetwork.playerName = value;
        }
    }
    #endregion

    #region - PUBLIC METHODS -
    /// <summary>
    /// Returns the cached instance, or else the first PhotonManager found in the scene, or else a
    /// new GameObject carrying one. Unity runs Awake on a component added to an active new
    /// GameObject as it is created, so Init has loaded the settings before this returns.
    /// </summary>
    public static PhotonManager GetInstance()
    {
        if (Instance == null)
        {
            Instance = FindObjectOfType(typeof(PhotonManager)) as PhotonManager;
            if (Instance == null)
                Instance =
                    new GameObject("PhotonManager", typeof(PhotonManager)).GetComponent<PhotonManager>();
        }
        return Instance;
    }
    #endregion

    #region - MONOBEHAVIOUR CALLBACKS -

    /// <summary>
    /// Kept across scene loads so the subscribed delegates and the connection outlive level
    /// changes.
    /// </summary>
    void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
        Init();
    }
    #endregion
    
    #region - PRIVATE METHODS -
    private void Init()
    {
        //This initialize the variables
        //This is to be changed the gameVersion field whenever the game version changes
        //A gameVersion might be : "1.2.3 B ALPHA 4"
        this.gameVersion = "1.0";
        // The app id and port are read once from PhotonNetwork.PhotonServerSettings and reused for
        // every connect.
        this.appID = PhotonNetwork.PhotonServerSettings.AppID;
        this.serverPort = PhotonNetwork.PhotonServerSettings.ServerPort;
    }
    #endregion

    #region - PUBLIC METHODS -
    /// <summary>
    /// Connects without a chosen region: PhotonPing pings all regions, then calls
    /// ConnectToPhoton(Regions) with the fastest one.
    /// </summary>
    public void ConnectToPhoton()
    {
        this.ConnectToBestCloudServer(gameVersion);
    }

    private void ConnectToBestCloudServer(string gameVersion)
    {
        PhotonPing pp = PhotonPing.GetInstance();
        // ConnectToPhoton binds to the Regions overload, the only one matching RegionDelegate.
        // GetBestRegion ignores the request if a search is already running.
        pp.GetBestRegion(ConnectToPhoton);
    }

    public void ConnectToPhoton(Regions region)
    {
        // Builds the host from the region name, so JP gives app-jp.exitgamescloud.com, the same
        // pattern PhotonPing pings.
        string serverAddress = string.Format("app-{0}.exitgamescloud.com", region.ToString().ToLower());
        // Uses the port, app id and game version set in Init, so Awake must have run first.
        PhotonNetwork.Connect(serverAddress, this.serverPort, this.appID, this.gameVersion);
    }

    /// <summary>
    /// Passes everything straight to PhotonNetwork; propToLobby names the custom property keys that
    /// clients can read from the lobby room list.
    /// </summary>
    public void CreateRoom(string name, bool isVisible, bool isOpen, int maxPlayers, Hashtable properties, string[] propToLobby)
    {
        PhotonNetwork.CreateRoom(name, isVisible, isOpen, maxPlayers, properties, propToLobby);
    }

    public void JoinRoomByName(string name)
    {
        PhotonNetwork.JoinRoom(name);
    }

    public RoomInfo[] GetRoomList()
    {
        return PhotonNetwork.GetRoomList();
    }

    /// <summary>
    /// Returns at once; the result arrives later through OnFilteringRoomListCompleted, never as a
    /// return value.
    /// </summary>
    public void GetFilteredRoomList(Hashtable filters)
    {
        StartCoroutine(this.FilterRoomList(filters));
    }
    #endregion

    #region - IENUMERATORS -
    /// <summary>
    /// Takes a snapshot of the room list, then waits one frame before filtering it. A room is kept
    /// only if it passes every check whose key is present, and a missing key skips that check.
    /// </summary>
    private IEnumerator FilterRoomList(Hashtable filters)
    {
        RoomInfo[] list = PhotonNetwork.GetRoomList();
        List<RoomInfo> filteredList = new List<RoomInfo>();
        // The wait delays only the filtering; the snapshot is already taken, so rooms that change
        // during that frame are not seen.
        yield return null;
        foreach (RoomInfo room in list)
        {
            // MaxPlayerCount must hold a boxed byte. When it is above 0, only rooms whose capacity
            // equals it exactly are kept, so 8 drops a room of 14.
            if (filters.ContainsKey("MaxPlayerCount") && (byte)filters["MaxPlayerCount"] > 0 && (byte)filters["MaxPlayerCount"] != room.maxPlayers )
            {
                continue;
            }
            //Add filter for Full Rooms
            if (filters.ContainsKey("DisplayFullRooms") && !(bool) filters["DisplayFullRooms"] && (room.playerCount == room.maxPlayers))
            {
                // A room counts as full when playerCount equals maxPlayers, so a room with
                // maxPlayers 0 and no players is dropped as well when full rooms are hidden.
                continue;
            }
            //Filter by Map
            if (filters.ContainsKey("MapName") && !(System.Convert.ToString(room.customProperties["Map"]).ToLower().Contains(filters["MapName"].ToString().ToLower())))
            {
                // A case-insensitive substring match on the Map property; a room without Map reads
                // as an empty string, which matches only an empty filter.
                continue;
            }
            //Don't display passworded rooms IF param is false AND room is passworded
            if (filters.ContainsKey("DisplayPasswordedRoom") && (room.customProperties["Password"] as string) != string.Empty)
            {
                // Reached only for rooms whose Password is not the empty string, where the flag
                // decides whether they stay.
                if (!(bool)filters["DisplayPasswordedRoom"])
                {
                    continue;
                }
            }
            //Filter by name : IF the name is contained IN the string we are looking for
            if (filters.ContainsKey("RoomName") && !(room.name.ToLower().Contains(filters["RoomName"].ToString().ToLower())))
            {
                // A case-insensitive substring match, so the filter "ark" keeps a room named "Dark
                // Park".
                continue;
            }
            filteredList.Add(room);
        }
        // Invoked even when no room passed, with an empty array.
        if (OnFilteringRoomListCompleted != null)
            OnFilteringRoomListCompleted.Invoke(filteredList.ToArray());
    }
    #endregion

    #region - STATUS -

    /// <summary>
    /// These status methods read PhotonNetwork afresh on every call and cache nothing.
    /// </summary>
    public ConnectionState GetConnectionState()
    {
        return PhotonNetwork.connectionState;
    }

    public PeerState GetConnectionStateDetailed()
    {
        return PhotonNetwork.connectionStateDetailed;
    }

    public bool CheckIfInLobby()
    {
        return PhotonNetwork.insideLobby;
    }

    public Room GetCurrentRoom()
    {
        return PhotonNetwork.room;
    }

    public int GetPing()
    {
        return PhotonNetwork.GetPing();
    }
    #endregion

    #region - PLAYER ACTIONS -

    public void LeaveRoom()
    {
        PhotonNetwork.LeaveRoom();
    }

    public void KickPlayer(PhotonPlayer kickedPlayer)
    {
        PhotonNetwork.CloseConnection(kickedPlayer);
    }

    public void Disconnect()
    {
        PhotonNetwork.Disconnect();
    }
    #endregion
}
