/*
 * Runs the multiplayer index menu: it shows the saved server region and starts the mode the player
 * picks. Each mode button records which button was pressed and asks PlayConditionChecker to check
 * that the player may join. The success callback then starts the flow for that button. The Photon
 * callbacks check menuShown and buttonPressed so that only a flow started here reacts to them.
 * When no region has been saved, the region panel opens, and closing it refreshes the label.
 */
using System;

using UnityEngine;

public class GUI_MultiplayerIndex : MonoBehaviour {

    #region SINGLETON PATTERN		

    static GUI_MultiplayerIndex m_instance;

    public static GUI_MultiplayerIndex Instance { 
        get { 
            if(m_instance == null) {
                m_instance = GameObject.FindObjectOfType<GUI_MultiplayerIndex>();

                if(m_instance == null)
                    Debug.LogWarning("No instance of GUI_MultiplayerIndex found.");
            } 

            return m_instance;
        } 
    }

    #endregion

    #region REFERENCES

    [SerializeField]
    private UILabel selectedRegionLabel;
    [SerializeField]
    private UISprite matchmakingButtonSprite;
    [SerializeField]
    private MainController _Controller;
    [SerializeField]
    private GameObject regionSelectionPanel;

    #endregion

    #region PROPERTIES

    private Localization _Loc;
    private GameData _Data;
	
	private bool menuShown;

    /// <summary>
    /// None means no mode is pending, and OnMenuShown resets to it.
    /// </summary>
    private enum Button { None, Matchmaking, Deathmatch, Private, KingOfTheHill, TeamDeathmatch };
    /// <summary>
    /// Shared by the press handlers and the later callbacks, so a newer press replaces the flow
    /// that a pending check will start.
    /// </summary>
    private Button buttonPressed;
    
    #endregion


    #region INHERITED

    void Awake() {
        m_instance = this;
    }

    void Start() {
        _Loc = Localization.instance;
        // OnMenuShown uses _Data and _Loc, so it relies on Start having already run.
        _Data = GameData.GetInstance();
    }

    #endregion

    #region MENU
    
    /// <summary>
    /// Called when the menu finish it's fading in
    /// </summary>
    public void OnMenuShown() {
        DB_Debug.AddLog("GUI_MultiplayerIndex - OnMenuShown");

		menuShown = true;
        buttonPressed = Button.None;

        // Has to be matched by the removal in OnMenuHidden, or each showing of the menu adds
        // another handler.
        _Data.datas.player.OnAirActualModified += UpdateMatchmakingButtonState;

        UpdateSelectedRegion();
        // Called directly so the button shows the current value before any change event.
        UpdateMatchmakingButtonState(_Data.datas.player.AirActual);        
    }

    /// <summary>
    /// Called when the menu finish it's fading out
    /// </summary>
    public void OnMenuHidden() {
        DB_Debug.AddLog("GUI_MultiplayerIndex - OnMenuHidden");

        menuShown = false;

        _Data.datas.player.OnAirActualModified -= UpdateMatchmakingButtonState;
    }

    #endregion

    #region MATCHMAKING

    private void UpdateSelectedRegion() {
        // The saved int is cast to CloudServerRegion, so the label shows the enum name. The same
        // key is read again when a private game connects.
        if (PlayerPrefs.HasKey("PreferedRegion"))
            selectedRegionLabel.text = string.Format(
                _Loc.Get("PlayZone"), 
                (CloudServerRegion)PlayerPrefs.GetInt("PreferedRegion")
            );
        else {
            // The text inside the colour tags is drawn in red.
            selectedRegionLabel.text = "[FF0000]" + _Loc.Get("NoRegion") + "[-]";

            // With no saved region the player is sent to choose one, and HideRegionSelectionPanel
            // refreshes this label afterwards.
            ShowRegionSelectionPanel();
        }        
    }

    private void UpdateMatchmakingButtonState(int airValue) {
    }

    private void OnMatchmakingButtonPressed() {
        // For guests, only the popup is shown: buttonPressed stays as it was and no check is sent.
        // Of these buttons, only matchmaking checks guest status.
        if (_Data.IsGuest)
            _Data.ShowNoMoreGuestPopup();
        else {
            buttonPressed = Button.Matchmaking;

            // PlayConditionChecker calls OnCouldJoinGameSuccess, which reads buttonPressed at that
            // moment to choose the flow.
            PlayConditionChecker.SendCouldJoinGameVerification(OnCouldJoinGameSuccess);
        }
    }

    #endregion

    #region BUTTONS

    private void OnDeathmatchButtonPressed() {
        buttonPressed = Button.Deathmatch;

        PlayConditionChecker.SendCouldJoinGameVerification(OnCouldJoinGameSuccess);
    }

    private void OnPrivateButtonPressed() {
        buttonPressed = Button.Private;

        PlayConditionChecker.SendCouldJoinGameVerification(OnCouldJoinGameSuccess);
    }

    private void OnKingOfTheHillButtonPressed() {
        buttonPressed = Button.KingOfTheHill;

        PlayConditionChecker.SendCouldJoinGameVerification(OnCouldJoinGameSuccess);
    }
    
    private void OnTeamDeathmatchButtonPressed() {
        buttonPressed = Button.TeamDeathmatch;

        PlayConditionChecker.SendCouldJoinGameVerification(OnCouldJoinGameSuccess);
    }

    #endregion

    #region COULD JOIN GAME MANAGEMENT

    private void OnCouldJoinGameSuccess() {
        // Each deathmatch-style mode passes its own number to Initialize: 2 for Deathmatch, 4 for
        // King of the Hill and 3 for Team Deathmatch. None starts nothing.
        switch (buttonPressed) {
            case Button.Deathmatch:
                PBD_DeathmatchManager.Instance.Initialize(2);
                break;
            case Button.Matchmaking:
                SAB_MatchmakingManager.Instance.InitializeMatchmaking();
                break;
            case Button.Private:
                // Private games close the waiting message and connect to the saved region, and
                // OnConnectedToPhoton carries the flow on from there.
                PopupBuilder.GetInstance().DestroyWaitingMessage();                
                // If PreferedRegion was never saved, GetInt returns 0, which is cast to the region
                // with value 0.
                GUI_PrivateGames.Instance.ConnectToPhoton((CloudServerRegion)PlayerPrefs.GetInt("PreferedRegion"));               
                break;
            case Button.KingOfTheHill:
                PBD_DeathmatchManager.Instance.Initialize(4);
                break;
            case Button.TeamDeathmatch:
                PBD_DeathmatchManager.Instance.Initialize(3);
                break;
        }
    }

    #endregion

    #region PHOTON CALLBACKS

    private void OnJoinedRoom() {		
        if (menuShown) {  
		
		DB_Debug.AddLog("GUI_MultiplayerIndex - OnJoinedRoom");

            // Only a room joined for matchmaking changes the screen here.
            if (buttonPressed == Button.Matchmaking)
                _Controller.ScreenQuickchallengeFromMulti();
        }
    }

    void OnConnectedToPhoton() {
        if (menuShown && buttonPressed == Button.Private) {
            // Calling OnMenuHidden directly removes the subscription and clears menuShown, so this
            // menu ignores later Photon callbacks once the private games screen opens.
            OnMenuHidden();
            GUI_PrivateGames.Instance.Show();
        }
    }
    
    void OnFailedToConnectToPhoton(DisconnectCause cause) {
        // The error text is the name of the DisconnectCause.
        if (menuShown && buttonPressed == Button.Private)
            PopupBuilder.GetInstance().CreateValidationPopup().Init(Localization.instance.Get("Error"), cause.ToString());
    }

    #endregion	

    #region REGION SELECTION PANEL

    private void ShowRegionSelectionPanel() {
        regionSelectionPanel.SetActive(true);
    }

    public void HideRegionSelectionPanel() {
        regionSelectionPanel.SetActive(false);

        UpdateSelectedRegion(); // in case the player did chose his region
    }

    #endregion
}
