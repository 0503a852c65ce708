/*
 * Puts the local player into a Photon matchmaking room, either by joining an open room tagged
 * "Matchmaking" or by creating one for a random field, then runs a ready check once the room is
 * full. When the player count reaches maxPlayerCount, the master client sends TriggerReadyCall to
 * everyone, and each client launches the game once it has counted maxPlayerCount OnAnsweredCall
 * messages. The creator sets levelToLoad when it builds the room, and joiners read it from the
 * room's "Map" property. The delegates let listeners react to queue and ready-call events, and
 * awaitedTime records how long the player waited in the queue.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;


[RequireComponent(typeof(PhotonView))]
public class MatchmakingManager : MonoBehaviour
{
    /// <summary>
    /// Starts at 4 and is replaced by maxRoomPlayers once GameData finishes loading; it sets the
    /// room capacity and the counts that trigger the ready call and the launch.
    /// </summary>
    private int maxPlayerCount = 4;
    private GameData _data;
    /// <summary>
    /// TriggerReadyCall resets this to zero, and the game launches only when it equals
    /// maxPlayerCount exactly.
    /// </summary>
    private int answeredCalls;
    public delegate void ReadyCallDelegate();
    private PhotonView photonView;
    private int playersIn;
    private FieldData levelToLoad;
    private float joinedQueueTime;
    public static float awaitedTime;
    public ReadyCallDelegate OnReadyCallTriggered, OnReadyCallAnsweredPositively, OnReadyCallAnsweredNegatively, OnMatchmakingEnabled, OnMatchmakingDisabled;
    
    #region Initialization

    void Awake()
    {
        photonView = GetComponent<PhotonView>();
		_data = GameData.GetInstance();
    }
    void OnEnable()
    {
		GameData.OnEndLoadDatas += OnDataLoaded;
    }
    void OnDisable()
    {
		GameData.OnEndLoadDatas -= OnDataLoaded;
    }
    void OnDataLoaded()
    {
		maxPlayerCount = _data.datas.gameInfos.maxRoomPlayers;
    }
    #endregion
    #region Matchmaking Queue

    public void InitMatchmaking()
    {
        // The room list is only available inside the lobby, so outside it nothing happens and
        // OnMatchmakingEnabled is not raised.
        if (PhotonNetwork.insideLobby )
        {
            SaveStartTime();
            JoinMatchmakingQueue();

            if (OnMatchmakingEnabled != null) OnMatchmakingEnabled();
        }
    }
    void JoinMatchmakingQueue()
    {
        RoomInfo room = GetMatchmakingRoom();

        if (room != null)
        {
            PhotonNetwork.JoinRoom(room);
        }
        else
        {
            CreateMatchmakingRoom();
        }
    }
    RoomInfo GetMatchmakingRoom()
    {
        RoomInfo[] roomsInfos = PhotonNetwork.GetRoomList();
        // Returns the first open "Matchmaking" room that still has a free slot, or null if there
        // is none, in which case the caller creates a room.
        return roomsInfos.Where(r => (string)r.customProperties["FieldType"] == "Matchmaking" && r.playerCount < r.maxPlayers && r.open == true).FirstOrDefault();
    }
    void CreateMatchmakingRoom()
    {
        // The integer overload of Random.Range excludes its upper bound, so with 3 fields fieldId
        // is 0, 1 or 2.
        int fieldId = UnityEngine.Random.Range(0, GameData.GetInstance().datas.listFields.Count);
        levelToLoad = GameData.GetInstance().datas.listFields[fieldId];

        System.Collections.Hashtable roomOptions = new System.Collections.Hashtable();
        roomOptions.Add("FieldType", "Matchmaking");
        roomOptions.Add("GameType", levelToLoad.gameTypes[0].id.ToString());
        roomOptions.Add("Map", levelToLoad.name);
        // These keys are exposed to the lobby so that GetMatchmakingRoom can read FieldType from
        // the room list.
        string[] lobbyProps = new string[] { "GameType", "FieldType", "Map" };
        PhotonNetwork.CreateRoom(null, true, true, maxPlayerCount, roomOptions, lobbyProps);        
    }
    void OnPhotonPlayerConnected()
    {
        // Only the master client reacts here, so the RPC is sent once; with 4 max players it fires
        // when the fourth player joins.
        if (PhotonNetwork.isMasterClient && PhotonNetwork.room.playerCount == maxPlayerCount)
        {
            photonView.RPC("TriggerReadyCall", PhotonTargets.All);
        }
    }
    [RPC]
    void TriggerReadyCall()
    {
        answeredCalls = 0;
        if (OnReadyCallTriggered != null)
            OnReadyCallTriggered();
    }
    [RPC]
    void OnAnsweredCall()
    {
        answeredCalls++;
        // Each client keeps its own count; with 4 players, the fourth answer starts the launch.
        if (answeredCalls == maxPlayerCount)
        {
            LaunchGame();
        }
    }
    [RPC]
    void OnUnansweredCall(PhotonMessageInfo info)
    {
        DB_Debug.AddLog("Unanswered");
        // If the local player declined, it leaves matchmaking; other clients only raise the
        // negative-answer event.
        if ( info.sender.isLocal )
        {
            TerminateMatchmaking();
        }
        else
        {
            if (OnReadyCallAnsweredNegatively != null) OnReadyCallAnsweredNegatively();
        }
    }
    public void TerminateMatchmaking()
    {
        DB_Debug.AddLog("Terminating");
        if (PhotonNetwork.room != null)
        {
            PhotonNetwork.LeaveRoom();
        }
        if (OnMatchmakingDisabled != null) OnMatchmakingDisabled();
    }
    void OnDisconnectedFromPhoton()
    {
        TerminateMatchmaking();
    }
    #endregion
    #region Launch Game
    void LaunchGame()
    {
        GameData.GetInstance().SendJoinGame();
        DB_Debug.AddLog("Launching Game!");
        CalculateAwaitedTime();

        if (PhotonNetwork.isMasterClient)
        {
            // A closed room no longer passes the open check in GetMatchmakingRoom, so later
            // searches skip it.
            PhotonNetwork.room.open = false;
        }
        Loader.GetInstance().LoadMap(levelToLoad.scene, "LOADING...\n" + levelToLoad.name, levelToLoad.thumbnailName, Loader.LoadingTypes.Competition, 0, string.Empty, false);

    }
    #endregion
    #region Photon CallBacks
    void OnPhotonJoinRoomFailed()
    {
        DB_Debug.AddLog("ERROR: Join room failed! Trying again");
        // The retry searches the room list again and may create a new room if no suitable room
        // remains.
        JoinMatchmakingQueue();
    }
    void OnPhotonCreateRoomFailed()
    {
        DB_Debug.AddLog("ERROR: Create room failed!");
    }
    void OnJoinedRoom()
    {
        DB_Debug.AddLog("Room Joined");
        // The creator already set levelToLoad, so only joiners look the field up by the name
        // stored at creation.
        if (PhotonNetwork.isNonMasterClientInRoom)
        {
            string fieldLevelName = (string)PhotonNetwork.room.customProperties["Map"];
            levelToLoad = GameData.GetInstance().datas.GetFieldByName(fieldLevelName);
        }
    }
    [RPC]
    void ForceLaunchGame(string sceneToLoad)
    {
        levelToLoad = GameData.GetInstance().datas.GetFieldByName(sceneToLoad);
        LaunchGame();
    }
    #endregion
 
    #region Game Metrics
    private void SaveStartTime()
    {
        joinedQueueTime = Time.realtimeSinceStartup;
    }
    void CalculateAwaitedTime()
    {
        // For example, queuing at 10.0 s and launching at 42.5 s gives 32.5 seconds.
        awaitedTime = Time.realtimeSinceStartup - joinedQueueTime;
    }
    #endregion
}
