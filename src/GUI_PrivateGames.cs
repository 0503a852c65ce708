using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// This class handles the UI of the Multiplayer section of the game.
/// It also handles multiplayer-specific logic, such as connecting to a server or joining a room.
/// </summary>
public class GUI_PrivateGames : MonoBehaviour
{
    public GameObject oldPan;
    public GameObject newPan;
    
    public UIPopupList popupList;
    public UIPopupList fieldPopup;
    
    private bool isVisible;

    private FieldData selectedField;
    private GameTypeData selectedGameType;
    
    public GameObject addPlayerButton;
    public GameObject subPlayerButton;
    
    public UILabel uiPassword;
    public UILabel uiPlayers;
    public UILabel uiRoomName;
    public UILabel uiRoomPassword;
    
    // Number of players allowed in a room
    private int minAllowedPlayers = 2;
    private int maxAllowedPlayers = 8;

    private static GUI_PrivateGames m_instance;
    public static GUI_PrivateGames Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = GameObject.FindObjectOfType<GUI_PrivateGames>();
                if (m_instance == null)
                {
                    Debug.LogWarning("GUI_PrivateGames - Instance(property) - No instance found!");
                }
            }
            return m_instance;
        }
    }

/**
* PUBLIC METHODS
**/
    
    /// <summary>
    /// Shows the multiplayer menu.
    /// </summary>
    public void Show()
    {
        isVisible = true;
        
        InitGameTypes();

        oldPan.SetActive( false );
        newPan.SetActive( true );
    }

    /// <summary>
    /// Hides the multiplayer menu.
    /// </summary>
    public void Hide()
    {
        isVisible = false;
    }
    
    private void InitGameTypes()
    {
        List<string> names = new List<string>();
        

        List<GameTypeData> gameTypes = GameData.GetInstance().datas.listGameTypes;

        foreach(GameTypeData gameType in gameTypes)
        {
            names.Add(gameType.name);
        }

        popupList.items = names;
        popupList.selection = popupList.items[0];
    }
    
    private void InitFieldList()
    {
        List<string> names = new List<string>();
        
        
        List<FieldData> fields = GameData.GetInstance().datas.GetFieldsWithGameModeId( selectedGameType.id );
        
        foreach(FieldData fieldData in fields)
        {
            names.Add(fieldData.name);
        }
        
        fieldPopup.items = names;
        fieldPopup.selection = fieldPopup.items[0];
    }

    // ITEMS
    public void OnFieldSelected( string field )
    {
        selectedField = GameData.GetInstance().datas.GetFieldByName( field );
        DB_Debug.AddLog(selectedField.name);
    }
    
    public void OnGameTypeSelected( string gameType )
    {
        DB_Debug.AddLog( gameType );
        selectedGameType = GameData.GetInstance().datas.listGameTypes.Where( g => g.name == gameType).First();
        DB_Debug.AddLog(selectedGameType.name);
        InitFieldList();
    }

    /// <summary>
    /// Joins the targeted room.
    /// </summary>
    private void Join()
    {
        RoomInfo targetRoom = PhotonNetwork.GetRoomList().Where( r => r.name == uiRoomName.text).FirstOrDefault();

        if (targetRoom == null)
        {
            DisplayErrorMessage("Room does not exist");
        }
        else
        {
            // If targeted room has a password clearance
            if ( targetRoom.customProperties.ContainsKey( "Password" ) )
            {
                // Must verify that it matches
                string roomPassword = (string)targetRoom.customProperties[ "Password" ];
                if ( roomPassword != uiRoomPassword.text )
                {
                    DisplayErrorMessage( "Please enter a correct password." );
                    return;
                }
            }

            CUS_PrivateGames.Instance.JoinRoom( targetRoom.name );
        }
    }

    /// <summary>
    /// Create a new room with given informations.
    /// </summary>
    private void Create()
    {
        int expectedPlayers = int.Parse(uiPlayers.text);
        string password = (uiPassword.text != "Password") ? uiPassword.text : string.Empty;
        
        CUS_PrivateGames.Instance.CreateRoom( expectedPlayers, password, selectedField, selectedGameType );
    }

    /// <summary>
    /// Increases the number of players allowed in the room. Will update labels and buttons accordingly.
    /// </summary>
    private void IncreasePlayerCount()
    {
        int newCount = int.Parse(uiPlayers.text);
        if ( newCount + 1 <= maxAllowedPlayers )
        {
            newCount++;
        }
        UpdateButtonsState( newCount );

        uiPlayers.text = newCount.ToString();
    }

    /// <summary>
    /// Decreases the number of players allowed in the room. Will update labels and buttons accordingly.
    /// </summary>
    private void DecreasePlayerCount()
    {
        int newCount = int.Parse(uiPlayers.text);
        if ( newCount - 1 >= minAllowedPlayers )
        {
            newCount--;
        }
        UpdateButtonsState( newCount );

        uiPlayers.text = newCount.ToString();
    }

    /// <summary>
    /// Updates the increase and decrease buttons state, depending on the current player count.
    /// </summary>
    private void UpdateButtonsState( int playerCount )
    {
        bool subPlayerState = playerCount > minAllowedPlayers ? true : false;
        subPlayerButton.SetActive( subPlayerState );

        bool addPlayerState = playerCount < maxAllowedPlayers ? true : false;
        addPlayerButton.SetActive( addPlayerState );
    }

    private void DisplayErrorMessage( string error )
    {
        PopupBuilder.GetInstance().CreateValidationPopup().Init(Localization.instance.Get("Error"), error);
    }

    /// <summary>
    /// Is called when an attempt to call "JoinRoom" failed.
    /// </summary>
    private void OnPhotonJoinRoomFailed()
    {
        if ( isVisible )
        {
            DisplayErrorMessage( "Could not join the room.\nIt does not exist anymore, or it is full." );
        }
    }

    /// <summary>
    /// Is called when an attempt to call "CreateRoom" failed.
    /// </summary>
    private void OnPhotonCreateRoomFailed()
    {
        if ( isVisible )
        {
            DisplayErrorMessage( "Could not create the room." );
        }
    }
    
    /// <summary>
    /// Connect to PHOTON to enable multiplayer.
    /// </summary>
    /// <param name="region">The server region to be used</param>
    public void ConnectToPhoton( CloudServerRegion region )
    {
        if ( Application.internetReachability != NetworkReachability.NotReachable )
        {
            PopupBuilder.GetInstance().ShowWaitingMessage(Localization.instance.Get("Connecting"));
            PhotonNetwork.playerName = GameData.GetInstance().datas.player.pseudo;
            string regionAddress = ServerSettings.FindServerAddressForRegion(region);
            PhotonNetwork.ConnectToMaster( regionAddress, PhotonNetwork.PhotonServerSettings.ServerPort, PhotonNetwork.PhotonServerSettings.AppID, GlobalStaticParameters.PhotonGameVersion );
        }
        else
        {
            PopupBuilder.GetInstance().CreateValidationPopup().Init(Localization.instance.Get("Multiplayer"), Localization.instance.Get("NoInternet"));
        }
    }
    
    private void OnJoinedRoom()
    {
        if ( isVisible )
        {
            int fieldID = (int)PhotonNetwork.room.customProperties[ "FieldId" ];
            FieldData data = GameData.GetInstance().datas.GetFieldById( fieldID );
            int gameTypeID = int.Parse((string)PhotonNetwork.room.customProperties[ "GameType" ]);
            GameTypeData gameTypeData = GameData.GetInstance().datas.GetGameTypeById( gameTypeID );
            Loader.LoadingTypes loadingType = GetLoadingType( gameTypeData );
            
            PhotonNetwork.isMessageQueueRunning = false;
            Loader.GetInstance().LoadMap( data.scene, data.name, data.thumbnailName, loadingType, 0, string.Empty, false );
        }
    }

    private Loader.LoadingTypes GetLoadingType( GameTypeData gameTypeData )
    {
        if ( gameTypeData.name == "Competition" )
        {
            return Loader.LoadingTypes.Competition;
        }
        else
        {
            // Deathmatch, TeamDeathmatch, KingOfTheHill and DeathmatchReal load as PBD_DeathmatchManager loads them
            return Loader.LoadingTypes.Deathmatch;
        }
    }
}
