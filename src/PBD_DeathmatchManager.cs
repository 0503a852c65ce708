/*
 * Finds or creates a Photon room for deathmatch-style game types. Initialize connects or reuses
 * the connection, then random joins are tried a limited number of times, then room creation, and
 * finally a disconnect. Photon reports each outcome through callbacks found by name, and the
 * failure callbacks re-run the join or create step after a short Invoke delay, so the two attempt
 * counters and the isEnabled flag are the shared state that bounds this retry loop. A successful
 * join checks the room's field index and starts loading that map.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class PBD_DeathmatchManager : MonoBehaviour
{
    /// <summary>
    /// Attempts per Initialize call: four failed random joins switch to creating, and four failed
    /// creations end in a disconnect.
    /// </summary>
    private int allowedCreatingAttemps = 4;
    private int allowedJoiningAttemps = 4;

    /// <summary>
    /// Reset to zero by Initialize, so each new search gets the full number of tries.
    /// </summary>
    private int creatingAttempts = 0;
    private int joiningAttempts = 0;

    private Localization _Loc;
    private GameData _Data;

    /// <summary>
    /// Gates the Photon callbacks so they act only between Initialize and a successful room join.
    /// </summary>
    private bool isEnabled = false;
    private int gameTypeID;

    #region SINGLETON

    private static PBD_DeathmatchManager m_instance;
    public static PBD_DeathmatchManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = GameObject.FindObjectOfType<PBD_DeathmatchManager>();
                if (m_instance == null)
                {
                    Debug.LogWarning("PBD_DeathmatchManager - Instance(property) - No instance found!");
                }
            }

            return m_instance;
        }
    }

    #endregion

    void Awake()
    {
        PhotonNetwork.logLevel = PhotonLogLevel.ErrorsOnly;
        PhotonNetwork.networkingPeer.DebugOut = ExitGames.Client.Photon.DebugLevel.OFF;
        // A second manager destroys its own GameObject at once, so the static instance keeps
        // pointing at the first one.
        if ( m_instance != null && m_instance != this )
        {
            DestroyImmediate( gameObject );
            return;
        }
        m_instance = this;

        _Loc = Localization.instance;
        _Data = GameData.GetInstance( );

        DB_Debug.AddLogWarning("PBD_DeathmatchManager - Awake - Do not forget to isolate gameVersion variable (PBD/SAB scripts)");

    }

    /// <summary>
    /// Starts a search for the given game type; its id is sent as a string room property to filter
    /// and tag rooms.
    /// </summary>
    public void Initialize( int gameTypeID )
    {
        DB_Debug.AddLog("PBD_DeathmatchManager - Initialize - "+PhotonNetwork.connectionState);
        this.gameTypeID = gameTypeID;
        creatingAttempts = 0;
        joiningAttempts = 0;
        isEnabled = true;

        if ( PhotonNetwork.connected )
        {
            // Already in a room: leave it, and the search continues from OnJoinedLobby if the
            // lobby is joined afterwards; when connected outside both a room and the lobby,
            // nothing is started here.
            if ( PhotonNetwork.room != null )
            {
                PhotonNetwork.LeaveRoom( );
            }
            else if ( PhotonNetwork.insideLobby )
            {
                JoinDeathmatchRoom( );
            }
        }
        else if ( PhotonNetwork.connectionState == ConnectionState.Disconnected )
        {
            // The saved region index is cast to the enum; with no saved value PlayerPrefs.GetInt
            // gives 0.
            CloudServerRegion region = (CloudServerRegion)PlayerPrefs.GetInt( "PreferedRegion" );
            ConnectToPhoton( region );
        }
    }

    #region PHOTON

    /// <summary>
    /// Connect to PHOTON to enable multiplayer.
    /// </summary>
    /// <param name="region">The server region to be used</param>
    private void ConnectToPhoton( CloudServerRegion region ) 
    {
        if ( Application.internetReachability != NetworkReachability.NotReachable )
        {
            PopupBuilder.GetInstance().ShowWaitingMessage(_Loc.Get("Connecting"));

            PhotonNetwork.playerName = GameData.GetInstance().datas.player.pseudo;
            DB_Debug.AddLog("PBD_DeathmatchManager - Connecting to "+ region);
            string regionAddress = ServerSettings.FindServerAddressForRegion(region);
            PhotonNetwork.ConnectToMaster( regionAddress, PhotonNetwork.PhotonServerSettings.ServerPort, PhotonNetwork.PhotonServerSettings.AppID, GlobalStaticParameters.PhotonGameVersion );
        }
        else
        {
            PopupBuilder.GetInstance().CreateValidationPopup().Init(_Loc.Get("Multiplayer"), _Loc.Get("NoInternet"));
        }
    }

    private void OnJoinedLobby()
    {
        DB_Debug.AddLog("PBD_DeathmatchManager - OnJoinedLobby");

        if ( isEnabled )
        {
            PopupBuilder.GetInstance().ShowWaitingMessage(_Loc.Get("SearchingRoom"));
            JoinDeathmatchRoom();
        }
    }

    private void JoinDeathmatchRoom()
    {
        // Each call uses one attempt; the retry comes from OnPhotonRandomJoinFailed, which calls
        // this again after 0.25 s until the count reaches four.
        if (joiningAttempts < allowedJoiningAttemps)
        {
            joiningAttempts++;
            
            ExitGames.Client.Photon.Hashtable roomSearchConfiguration = new ExitGames.Client.Photon.Hashtable();
            // Only rooms whose lobby properties carry this game type and an empty password match,
            // so password-protected rooms are skipped.
            roomSearchConfiguration.Add( "GameType", gameTypeID.ToString() );
            roomSearchConfiguration.Add( "Password", string.Empty );
            
            PhotonNetwork.JoinRandomRoom( roomSearchConfiguration, 0, MatchmakingMode.SerialMatching, TypedLobby.Default, string.Empty );
        }
        else
        {
            // We try to create room
            PopupBuilder.GetInstance().ShowWaitingMessage(_Loc.Get("NoRoomFound"));
            CreateDeathmatchRoom( );
        }
    }

    private void CreateDeathmatchRoom()
    {
        if (creatingAttempts < allowedCreatingAttemps)
        {
            creatingAttempts++;
            
            // Random.Range with ints excludes the upper bound, so the result is an index into this
            // game type's field list; for three fields it is 0, 1 or 2.
            int fieldID = Random.Range( 0, _Data.datas.GetFieldsWithGameModeId( gameTypeID ).Count );
            DB_Debug.AddLog("GameType: "+gameTypeID+" / "+_Data.datas.GetFieldsWithGameModeId( gameTypeID ).Count);
            FieldData field = _Data.datas.GetFieldsWithGameModeId( gameTypeID )[ fieldID ];

            ExitGames.Client.Photon.Hashtable roomConfiguration = new ExitGames.Client.Photon.Hashtable();
            roomConfiguration.Add("GameType", gameTypeID.ToString());
            roomConfiguration.Add("Map", field.name);
            // The stored value is this list index, not a field id, so joiners must look it up in
            // the same filtered list.
            roomConfiguration.Add("FieldId", fieldID);
            roomConfiguration.Add("Password", string.Empty);

            // These names are exposed to the lobby, which lets JoinRandomRoom filter on GameType
            // and Password; Map is kept only inside the room.
            string[] customProperties = new string[3];
            customProperties[0] = "GameType";
            customProperties[1] = "Password";
            customProperties[2] = "FieldId";

            DB_Debug.AddLog("PBD_DeathmatchManager - CreateDeathmatchRoom");
            PhotonNetwork.CreateRoom(null, true, true, 8, roomConfiguration, customProperties );
        }
        else
        {
            PhotonNetwork.Disconnect( );
        }
    }

    private void OnPhotonJoinRoomFailed()
    {
        DB_Debug.AddLog("PBD_DeathmatchManager - OnPhotonJoinRoomFailed");
    }

    private void OnPhotonCreateRoomFailed()
    {
        DB_Debug.AddLog("PBD_DeathmatchManager - OnPhotonCreateRoomFailed");
        if (isEnabled)
        {
            // Retried by name after 0.25 s; CreateDeathmatchRoom itself stops retrying once its
            // attempt limit is reached.
            Invoke( "CreateDeathmatchRoom", 0.25f );
        }
    }

    private void OnPhotonRandomJoinFailed()
    {
        DB_Debug.AddLog("PBD_DeathmatchManager - OnPhotonRandomJoinFailed");
        if (isEnabled)
        {
            Invoke( "JoinDeathmatchRoom", 0.25f );
        }
    }

    private void OnJoinedRoom()
    {
        DB_Debug.AddLog("PBD_DeathmatchManager - OnJoinedRoom");

        if ( isEnabled )
        {
            // The index is range-checked against the same filtered list the creator used; an
            // out-of-range value makes the client leave the room instead of loading.
            int fieldID = (int)PhotonNetwork.room.customProperties[ "FieldId" ];
            List<FieldData> fields = _Data.datas.GetFieldsWithGameModeId( gameTypeID );
            if ( fieldID < 0 || fieldID >= fields.Count )
            {
                DB_Debug.AddLog("PBD_DeathmatchManager - OnJoinedRoom - Unknown field: " + fieldID);
                PhotonNetwork.LeaveRoom( );
                return;
            }

            GameData.GetInstance().SendJoinGame();
            // Cleared before loading so later Photon callbacks no longer drive the search.
            isEnabled = false;
            
            FieldData data = fields[ fieldID ];

            // Pausing the Photon message queue keeps incoming network messages from being handled
            // while the map scene loads.
            PhotonNetwork.isMessageQueueRunning = false;
            Loader.GetInstance().LoadMap( data.scene, _Loc.Get("Loading")+"...\n"+data.name, data.thumbnailName, Loader.LoadingTypes.Deathmatch, 0, string.Empty, false );
        }
    }
    #endregion
}
