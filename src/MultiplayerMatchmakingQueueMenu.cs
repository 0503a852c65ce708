/*
 * Runs the matchmaking queue screen. Showing it starts matchmaking, subscribes to the ready-call
 * and awaiting-time events, and requests the average wait from the online data service. While
 * shown, player join and leave callbacks refresh a connected/max counter. Hiding it unsubscribes
 * and, if in a room, leaves that room behind a popup that OnLeftRoom closes. When a ready call
 * fires, it plays a horn and calls mainController.ScreenContractedByTeamOn.
 */
using UnityEngine;

public class MultiplayerMatchmakingQueueMenu : MonoBehaviour 
{
    [SerializeField]
    private MatchmakingManager matchmakingManager;
    [SerializeField]
    private MainController mainController;
    [SerializeField]
    private UILabel averageAwaitingTimeLabel;
    [SerializeField]
    private UILabel connectedPlayers;

    private bool menuShown = false;

    private static MultiplayerMatchmakingQueueMenu m_Instance;
    /// <summary>
    /// Static flag: true from OnMenuShown until this client's OnJoinedRoom.
    /// </summary>
    public static bool waitingConnection = false;
    
	private Localization _Loc;

    Popup leavingPopup;
    
    public MultiplayerMatchmakingQueueMenu()
    {
    }

    public static MultiplayerMatchmakingQueueMenu GetInstance()
    {
        return m_Instance;
    }

    void Awake()
    {
        m_Instance = this;
		_Loc = Localization.instance;
    }

    public void OnMenuShown()
    {
        menuShown = true;
        waitingConnection = true;
        matchmakingManager.InitMatchmaking();
        matchmakingManager.OnReadyCallTriggered += OnReadyCallTriggered;
        GameData.GetInstance().OnGetAwaitingTimeSuccess += OnGetAwaitingTimeSuccess;
        DataCom.GetOnlineDataComInstance().GetAwaitingTime();
    }

    public void OnMenuHidden()
    {
        menuShown = false;
        GameData.GetInstance().OnGetAwaitingTimeSuccess -= OnGetAwaitingTimeSuccess;
        matchmakingManager.OnReadyCallTriggered -= OnReadyCallTriggered;
        if (PhotonNetwork.room != null)
        {
            DB_Debug.AddLog("Leaving room");
            PhotonNetwork.LeaveRoom();
            // The popup stays until Photon reports OnLeftRoom.
            leavingPopup = PopupBuilder.GetInstance().CreatePopup();
            leavingPopup.Init("Matchmaking", "Terminating matchmaking. Please wait.");
        }
    }

    void OnReadyCallTriggered()
    {
        AG_AudioEngineSingleton.GetInstance().play_event_source("sfx_menu_starting_horn",1f);
        mainController.ScreenContractedByTeamOn();
    }

    void OnGetAwaitingTimeSuccess(string averageAwaitingTime)
    {
        // Null or empty input falls back to "25".
        if (string.IsNullOrEmpty(averageAwaitingTime))
        {
            DB_Debug.AddLogError("Average awaiting time vide! Cf. BDD");
            averageAwaitingTime = "25";
        }
        // The value is parsed with the invariant culture, so a dot is the decimal separator, then
        // formatted to at least two digits: "7.6" becomes "08" and "25" stays "25".
        averageAwaitingTimeLabel.text = string.Format("[999999]<icone class=\"clock\"> " + _Loc.Get("EstimatedTime"), float.Parse(averageAwaitingTime, System.Globalization.CultureInfo.InvariantCulture).ToString("00"));
    }

    void OnDisconnectedFromPhoton()
    {
        if (menuShown)
        {
            PopupBuilder.GetInstance().CreateValidationPopup().Init(_Loc.Get("Multiplayer"), _Loc.Get("ConnectionLost"), OnConnectionFailed);
        }
    }

    void OnConnectionFailed(object o)
    {
        mainController.Etage_inferieur();
    }

    void OnPhotonPlayerDisconnected(PhotonPlayer disconnectedPlayer)
    {
        if (menuShown)
        {
            DB_Debug.AddLog("Disconnected player: " + disconnectedPlayer.name);
            UpdateConnectedPlayers();
        }
    }

    void OnPhotonPlayerConnected(PhotonPlayer connectedPlayer)
    {
        if (menuShown)
        {
            DB_Debug.AddLog("Connected player: " + connectedPlayer.name);
            UpdateConnectedPlayers();
        }
    }

    void OnJoinedRoom()
    {
        waitingConnection = false;
        UpdateConnectedPlayers();
    }

    void OnLeftRoom()
    {
        if(leavingPopup != null)
        {
            leavingPopup.DestroyPopup();
        }
    }

    private void UpdateConnectedPlayers()
    {
        // Shows the current room size over the maximum, e.g. "3/4"; requires a current room.
        connectedPlayers.text = string.Format("[999999]{0}[-]: {1}/{2}", _Loc.Get("ConnectedPlayers"), PhotonNetwork.room.playerCount, PhotonNetwork.room.maxPlayers);
    }
}
