/*
 * Drives the multiplayer entry screen. It connects to a Photon cloud region, either the one saved
 * in PlayerPrefs under "PreferedRegion" or one picked through the region layout, and it gates
 * quick matchmaking. OnMenuShown starts region selection and subscribes to player air changes and
 * to GameData's join-permission results, and OnMenuHidden must remove exactly those subscriptions.
 * Photon connection callbacks update the region label and popups. A reconnect flag lets
 * ConnectToPhoton switch regions by disconnecting first and reconnecting from
 * OnDisconnectedFromPhoton. Pressing matchmaking asks GameData whether the player may join, and on
 * success control passes to SAB_MatchmakingManager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MultiplayerIndexMenu : MonoBehaviour 
{
    [SerializeField]
	private UILabel regionlabel;
	[SerializeField]
	private MainController mainController;
	[SerializeField]
	private UISprite matchmakingButton;
    private bool isPinging=false;
    [SerializeField]
    private GameObject menuIcon;
    [SerializeField]
    private GameObject regionMainLabel;
    [SerializeField]
    private GameObject regionNameLabel;
    [SerializeField]
    private GameObject regionGroup;
    [SerializeField]
    private GameObject changeRegionButton;
    [SerializeField]
    private GameObject changeRegionLabel;
    [SerializeField]
    private UISprite changeRegionBackground;
    /// <summary>
    /// Set only when ConnectToPhoton has to drop an existing connection. OnDisconnectedFromPhoton
    /// reads and clears it, so it reconnects instead of showing a connection-lost popup.
    /// </summary>
    private bool reconnecting;
    /// <summary>
    /// Region of the latest connection attempt, reused for the reconnect and for the label once
    /// connected.
    /// </summary>
    private CloudServerRegion regionToConnectTo;

	private GameData _Data;
	private Localization _Loc;

    /// <summary>
    /// True between OnMenuShown and OnMenuHidden. Disconnect and join callbacks check it so they
    /// react only while this screen is visible.
    /// </summary>
    private bool menuShown = false;
    private static MultiplayerIndexMenu m_Instance;
    /* Multiplayer vars */
    private string gameVersion = "XFP2--Beta";
    private Dictionary<int, int> regionsPingTime = new Dictionary<int, int>();

    public MultiplayerIndexMenu()
    {
    }

    public static MultiplayerIndexMenu GetInstance()
    {
        return m_Instance;
    }

    void Awake()
    {
        // The last instance to run Awake is the one GetInstance returns; before any Awake it
        // returns null.
        m_Instance = this;
        _Data = GameData.GetInstance();
		_Loc = Localization.instance;
		DB_Debug.AddLogError("Ne pas oublier de changer la variable 'gameVersion' pour séparer les joueurs si nécessaires");
    }

    public void OnMenuShown()
    {
        menuShown = true;
        SelectRegion();
        // The argument 0 is ignored by UpdateQuickMatchButton, which reads the current air value
        // instead.
        UpdateQuickMatchButton(0);

		// Each show adds these handlers and each hide removes them, so a show without a matching
		// hide would register them twice.
		_Data.datas.player.OnAirActualModified += UpdateQuickMatchButton;
		_Data.OnCouldJoinGameFail += OnCouldJoinGameFail;
		_Data.OnCouldJoinGameSuccess += OnCouldJoinGameSuccess;
    }

    public void OnMenuHidden()
    {
        menuShown = false;
        SelectionRegionLayout(false);
		_Data.datas.player.OnAirActualModified -= UpdateQuickMatchButton;
		_Data.OnCouldJoinGameFail -= OnCouldJoinGameFail;
		_Data.OnCouldJoinGameSuccess -= OnCouldJoinGameSuccess;
    }

    void SelectRegion()
    {
        // Acts only when fully disconnected; if a connection exists or is in progress, the current
        // region stays.
        if (PhotonNetwork.connectionState == ConnectionState.Disconnected)
        {
            // With no saved region, the picker is shown instead of connecting.
            if (!PlayerPrefs.HasKey("PreferedRegion"))
            {
                regionlabel.text = "[FF0000]" + _Loc.Get("NoRegion") + "[-]";
                SelectionRegionLayout(true);
            }
            else
            {
                ConnectToPhoton((CloudServerRegion)PlayerPrefs.GetInt("PreferedRegion"));
            }
        }
    }

    void ShowSelectionRegionLayout()
    {
        SelectionRegionLayout(true);
    }

    void HideSelectionRegionLayout()
    {
        SelectionRegionLayout(false);
    }

    /// <summary>
    /// The picker and the normal header are mutually exclusive: turning the region group on hides
    /// the menu icon, region labels and change-region controls, and turning it off restores them.
    /// </summary>
    void SelectionRegionLayout(bool on)
    {
        DB_Debug.AddLog("SELECT REGION LAYOUT " + on);
        regionGroup.SetActive(on);
        menuIcon.SetActive(!on);
        regionMainLabel.SetActive(!on);
        regionNameLabel.SetActive(!on);
        changeRegionButton.SetActive(!on);
        changeRegionLabel.SetActive(!on);
    }

    public void ConnectToPhoton(CloudServerRegion region)
    {
        // With no network, no connection is attempted and only a popup is shown.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            PopupBuilder.GetInstance().ShowWaitingMessage(_Loc.Get("Connecting"));
            string regionAddress = ServerSettings.FindServerAddressForRegion(region);
            DB_Debug.AddLog("Region: " + regionAddress);
            regionToConnectTo = region;
            DB_Debug.AddLog("CONNECTING TO: " + region);
            // Switching region while connected disconnects first. OnDisconnectedFromPhoton then
            // calls this method again with regionToConnectTo, and that call takes the else branch.
            // The waiting message is destroyed by the disconnect callback and shown again by the
            // second call.
            if (PhotonNetwork.connected)
            {
                DB_Debug.AddLog("FORCING DISCONNECTION");
                reconnecting = true;
                PhotonNetwork.Disconnect();
            }
            else
            {
                DB_Debug.AddLog("ESTABLISHING CONNECTION !");
                // The region is saved only when a connect call is actually made, so SelectRegion
                // reuses it next time.
                PlayerPrefs.SetInt("PreferedRegion", (int)region);		

                PhotonNetwork.Connect(regionAddress, PhotonNetwork.PhotonServerSettings.ServerPort, PhotonNetwork.PhotonServerSettings.AppID, gameVersion);
            }
        }
        else
        {
			PopupBuilder.GetInstance().CreateValidationPopup().Init(_Loc.Get("Multiplayer"), _Loc.Get("NoInternet"));
        }

    }

    /// <summary>
    /// Photon callback after a successful connect: hides the picker, shows the region name and
    /// resumes the message queue.
    /// </summary>
    void OnConnectedToPhoton()
    {
        HideSelectionRegionLayout();
        DB_Debug.AddLog(PhotonNetwork.ServerAddress);
        regionlabel.text = regionToConnectTo.ToString();
        PopupBuilder.GetInstance().DestroyWaitingMessage();
        PhotonNetwork.isMessageQueueRunning = true;
    }

    void OnFailedToConnectToPhoton(DisconnectCause cause)
    {
        PopupBuilder.GetInstance().DestroyWaitingMessage();
        // Acknowledging the popup runs OnConnectionFailed, which leaves this screen through
        // mainController.
        PopupBuilder.GetInstance().CreateValidationPopup().Init(_Loc.Get("Multiplayer"), _Loc.Get("ConnectionFailed") + "\n" + cause.ToString(), OnConnectionFailed);
		DB_Debug.AddLog("CONNECTION FAILED!");
    }

    void OnConnectionFailed(object o)
    {
		mainController.Etage_inferieur();
    }

    void OnDisconnectedFromPhoton()
    {
        PopupBuilder.GetInstance().DestroyWaitingMessage();
        // A planned disconnect from ConnectToPhoton reconnects to the stored region, while an
        // unplanned one reports the lost connection, but only while the menu is shown.
        if (reconnecting)
        {
            reconnecting = false;
            ConnectToPhoton(regionToConnectTo);
        }
        else
        {
            if (menuShown)
            {
				PopupBuilder.GetInstance().CreateValidationPopup().Init(_Loc.Get("Multiplayer"), _Loc.Get("ConnectionLost"), OnConnectionFailed);
            }
			
        }
		DB_Debug.AddLog("DISCONNECTED!"); 

		
    }

	void UpdateQuickMatchButton(int _air)
	{
		// The event argument is ignored and the current AirActual decides: zero or negative air
		// dims the button and tints it red, and anything above restores it.
		if (_Data.datas.player.AirActual <= 0)
		{
			DisableButton();
		}
		else
		{
			EnableButton();
		}
	}

	void EnableButton()
	{
		matchmakingButton.alpha = 1;
		matchmakingButton.color = Color.white;
	}

	void DisableButton()
	{
		matchmakingButton.alpha = 0.5f;
		matchmakingButton.color = Color.red;
	}

	void OnMatchmakingButton()
	{
		DB_Debug.AddLogError("State: " + PhotonNetwork.insideLobby.ToString());
		DB_Debug.AddLogError("State: " + (null != PhotonNetwork.room).ToString());
		DB_Debug.AddLogError("State: " + PhotonNetwork.connectionState.ToString());
		DB_Debug.AddLogError("State: " + PhotonNetwork.connectionStateDetailed.ToString());
		
		// In the lobby, a waiting message stays up until GameData answers through
		// OnCouldJoinGameSuccess or OnCouldJoinGameFail. When disconnected, the region flow
		// restarts. In any other state the press does nothing.
		if (PhotonNetwork.insideLobby)
		{
			PopupBuilder.GetInstance().ShowWaitingMessage(_Loc.Get("ReachingServer"));
			_Data.SendCouldJoinGame();

		}
		else if (PhotonNetwork.connectionState == ConnectionState.Disconnected)
		{
			SelectRegion();
		}
	}

	private void OnCouldJoinGameSuccess()
	{
		// The lobby is checked again because the answer arrives later and the client may have left
		// it meanwhile.
		if (PhotonNetwork.insideLobby)
		{
			PhotonNetwork.player.name = GameData.GetInstance().datas.player.pseudo;
			SAB_MatchmakingManager.Instance.InitializeMatchmaking();
		}
	}

	private void OnJoinedRoom()
	{
		if (menuShown)
		{
			PopupBuilder.GetInstance().DestroyWaitingMessage();
			mainController.ScreenQuickchallengeFromMulti();
		}
	}

	private void OnCouldJoinGameFail(string error)
	{
		PopupBuilder.GetInstance().DestroyWaitingMessage();
		DB_Debug.AddLog("Could not join game: " + error);

		// Time left until the next air update is the last data update time plus the delay, minus
		// now. Example: 125.7 s left gives min = 2 and sec = (int)(125.7 - 120) = 5, both passed
		// to the localized "CouldNotJoin" format.
		DateTime date = _Data.datas.lastDataUpdateDeviceTime.AddSeconds(_Data.datas.player.delayBeforeAirUpdate);
		double remainingSec = date.Subtract(DateTime.Now).TotalSeconds;


		int min = (int)(remainingSec / 60.0);
		int sec = (int)(remainingSec - (min * 60));

		PopupBuilder.GetInstance().CreateValidationPopup().Init(_Loc.Get("Matchmaking"), string.Format(_Loc.Get("CouldNotJoin"), min, sec));
	}

}
