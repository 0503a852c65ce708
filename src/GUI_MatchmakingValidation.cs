/*
 * Shows the accept/refuse panel when SAB_MatchMakingValidation asks the local player to confirm a
 * found match. While the component is enabled it listens to the validation events. A validation
 * request opens the panel, termination closes it along with any refuse popup, remote acceptances
 * update the ready count, local acceptance hides the buttons, and timer ticks update the join
 * label. Join accepts right away, while refuse first asks in a yes/no popup and cancels only
 * through its confirm callback.
 */
using UnityEngine;

public class GUI_MatchmakingValidation : MonoBehaviour {

    #region SINGLETON PATTERN

    static GUI_MatchmakingValidation m_instance;

    public static GUI_MatchmakingValidation Instance { 
        get { 
            if(m_instance == null) {
                m_instance = GameObject.FindObjectOfType<GUI_MatchmakingValidation>();

                if(m_instance == null)
                    DB_Debug.AddLogError("No instance of GUI_MatchmakingValidation found!");
            } 
        
            return m_instance;
        } 
    }

    #endregion    

    #region REFERENCES

    public GameObject multiplayerValidationGUI;
    public UILabel playersCurrentNumberLabel, playersTotalNumberLabel, remainingTimeLabel;
    public GameObject buttonsGroup;

    private Localization _Loc;

    YesNoPopup waitingPopup;

    #endregion

    #region INHERITED

    void Awake () {
        m_instance = this;
    }
	
	void Start() {
        // The label methods format text with _Loc, so they rely on Start having run first.
        _Loc = Localization.instance;
    }

    void OnEnable() {
        // If no validation component exists, no events are hooked up and the panel never opens by
        // itself.
        SAB_MatchMakingValidation _SAB_MatchMakingValidation = SAB_MatchMakingValidation.Instance;
        if(_SAB_MatchMakingValidation != null) {
            _SAB_MatchMakingValidation.OnRemainingTimeUpdated += SetRemainingTime;

            _SAB_MatchMakingValidation.OnValidationRequired += ShowMenu;
            _SAB_MatchMakingValidation.OnValidationTerminated += HideMenu;
            _SAB_MatchMakingValidation.OnRemotePlayerAccepted += SetReadyPlayerNumber;
            _SAB_MatchMakingValidation.OnLocalPlayerAccepted += HideButtons;
        }
    }

    /// <summary>
    /// Removes exactly the handlers added in OnEnable, so a disabled panel gets no updates.
    /// </summary>
    void OnDisable() {
        SAB_MatchMakingValidation _SAB_MatchMakingValidation = SAB_MatchMakingValidation.Instance;
        if(_SAB_MatchMakingValidation != null) {
            _SAB_MatchMakingValidation.OnRemainingTimeUpdated -= SetRemainingTime;

            _SAB_MatchMakingValidation.OnValidationRequired -= ShowMenu;
            _SAB_MatchMakingValidation.OnValidationTerminated -= HideMenu;
            _SAB_MatchMakingValidation.OnRemotePlayerAccepted -= SetReadyPlayerNumber;
            _SAB_MatchMakingValidation.OnLocalPlayerAccepted -= HideButtons;
        }
    }

    #endregion

    #region MENU
    
    public void ShowMenu() {
        multiplayerValidationGUI.SetActive(true);
        buttonsGroup.SetActive(true);

        // The count leaves out the local player, so a room of 4 shows 3 people waiting.
        SetWaitingPlayers(PhotonNetwork.room.maxPlayers - 1);
    }

    public void HideMenu() {
        multiplayerValidationGUI.SetActive(false);

        // A refuse confirmation that is still open when validation ends is destroyed together with
        // the panel.
        if (waitingPopup != null)
            waitingPopup.DestroyPopup();
    }

    #endregion

    #region BUTTONS

    public void OnJoinButtonPressed() {
        SAB_MatchMakingValidation.Instance.Accept();
    }

    void OnRefuseButtonPressed() {
        waitingPopup = PopupBuilder.GetInstance().CreateYesNoPopup();
        // The popup is kept in waitingPopup so HideMenu can destroy it, and cancelling happens
        // only through OnPlayerConfirmedRefusing.
        waitingPopup.Init(_Loc.Get("LeaveQueueTitle"), _Loc.Get("LeaveQueueText"), OnPlayerConfirmedRefusing, null, null, null);
    }

    private void OnPlayerConfirmedRefusing(object popupParameter) {
        // The popup parameter is ignored.
        SAB_MatchMakingValidation.Instance.Cancel();
    }

    void HideButtons() {
        // Hidden after the local player accepts, so the player cannot accept or refuse again while
        // others decide.
        buttonsGroup.SetActive(false);
    }

    #endregion

    #region UI MANAGEMENT

    public void SetReadyPlayerNumber(int _nbr) {
        playersCurrentNumberLabel.text = _nbr.ToString();
    }

    public void SetWaitingPlayers(int _nbr) {
        playersTotalNumberLabel.text = string.Format(_Loc.Get("PeopleWaiting"), _nbr.ToString());
    }

    public void SetRemainingTime(int remainingTime) {
        // Example: 5 gives the Join! text followed by "(05)".
        remainingTimeLabel.text = _Loc.Get("Join!") + string.Format("({0})", remainingTime.ToString("D2"));
    }

    #endregion
}
