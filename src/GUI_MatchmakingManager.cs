/*
 * Runs the matchmaking waiting screen while SAB_MatchmakingManager looks for a game. OnMenuShown
 * saves the shared back button's target and function and points the button at this object's
 * BackButton. It also subscribes the countdown label to timer updates and starts showing a new tip
 * every 15 seconds. OnMenuHidden, which OnDestroy also runs, restores the back button, cancels
 * every invoke and unsubscribes. Leaving through the back button or through a Photon disconnect
 * ends matchmaking, and the exiting flag keeps the disconnect handler from ending it a second
 * time.
 */
using UnityEngine;

public class GUI_MatchmakingManager : MonoBehaviour {

    #region SINGLETON PATTERN		

    static GUI_MatchmakingManager m_instance;

    public static GUI_MatchmakingManager Instance { 
        get { 
            if(m_instance == null) {
                m_instance = GameObject.FindObjectOfType<GUI_MatchmakingManager>();

                if(m_instance == null)
                    DB_Debug.AddLogError("No instance of GUI_MatchmakingManager found");
            } 
        
            return m_instance;
        } 
    }

    #endregion
    
    #region REFERENCES
    
	public MainController mainController;
    public GameObject multiplayerWaitingGUI;
    public UILabel tips;
    public UILabel countdown;

    #endregion

    #region VARIABLES
	
    private Localization _Loc;
	
	public bool menuShown = false;
	private bool exiting = false;
	
	[SerializeField]
	private UIButtonMessage backButtonMessage;
	private string originalBackButtonFunction;
	private GameObject originalBackButtonTarget;
    
    #endregion

    #region INHERITED

    void Awake () {
        m_instance = this;
        _Loc = Localization.instance;
    }

    #endregion

    #region MENU

    public void HideMenu() {        
        CancelInvoke("ChangeTips");

        SAB_MatchmakingManager.Instance.TerminateMatchmaking();		
	}

    public void OnMenuShown() {
	
	DB_Debug.AddLog("GUI_MatchmakingManager - OnMenuShown");
	
	menuShown = true;
	exiting = false;
	
	// Saving has to come before SetBackButtonMethod. Otherwise the redirected target would be
	// stored as the original, and ResetBackButtonMethod could not restore the real one.
	SaveBackButtonState();
	SetBackButtonMethod();
        
        // Zero makes SetCountdownTimer show the PleaseWait text instead of a number.
        SetCountdownTimer(0); // blank display

        SAB_MatchmakingManager.Instance.OnTimerUpdated += SetCountdownTimer;
        // The first tip appears after 0.01 s, then a new one every 15 s until it is cancelled.
        InvokeRepeating("ChangeTips", 0.01f, 15f);

        // Tips stop once the manager switches to the game room, but the countdown subscription
        // stays until OnMenuHidden.
        SAB_MatchmakingManager.Instance.OnSwitchingToGameRoom += StopChangingTips;	
	}
	
   void OnDestroy(){
   	// Runs the hide cleanup so the matchmaking manager keeps no delegates that point at a
   	// destroyed component.
   	OnMenuHidden();
   }
    
    /// <summary>
    /// Called when the menu finish it's fading out
    /// </summary>
    public void OnMenuHidden() {
    	menuShown = false;      
   		     
	    ResetBackButtonMethod();

        // Remove recurrent actions
        CancelInvoke();
        
        // remove delegate
        SAB_MatchmakingManager _SAB_MatchmakingManager = SAB_MatchmakingManager.Instance;
        // Instance returns null when no manager is found, which can happen during teardown.
        if(_SAB_MatchmakingManager != null) {
            _SAB_MatchmakingManager.OnTimerUpdated -= SetCountdownTimer;
            _SAB_MatchmakingManager.OnSwitchingToGameRoom -= StopChangingTips;
        }        
    }

    #endregion

    #region COUNTDOWN

    public void SetCountdownTimer(int _remainingTime) {
        DB_Debug.AddLog("Timer updated: " + _remainingTime.ToString("D2"));
        // Example: 7 is formatted with D2 as "07" inside the NextGameIn text, while 0 or any
        // negative value shows PleaseWait.
        if (_remainingTime <= 0)
            countdown.text = _Loc.Get("PleaseWait");
        else
            countdown.text = string.Format(_Loc.Get("NextGameIn"), _remainingTime.ToString("D2"));
    }

    #endregion

    #region TIPS

    private void ChangeTips() {
        tips.text = TipsManager.GetRandomTips();

        DB_Debug.AddLog("GUI_MatchmakingManager - ChangeTips - " + tips.text);
    }

    private void StopChangingTips() {
        CancelInvoke("ChangeTips");
    }

    #endregion

    #region INPUT MANAGEMENT
    
    private void SaveBackButtonState() {
        originalBackButtonFunction = backButtonMessage.functionName;
        originalBackButtonTarget = backButtonMessage.target;
    }

    private void SetBackButtonMethod() {
        backButtonMessage.target = gameObject;
        backButtonMessage.functionName = "BackButton";
    }

    private void ResetBackButtonMethod() {
        backButtonMessage.target = originalBackButtonTarget;
        backButtonMessage.functionName = originalBackButtonFunction;
    }

    private void BackButton() {
        // Presses that come while navigation is busy are ignored, so nothing happens during a
        // transition.
        if (!mainController.NavigationBusy) {
	
	// This flag tells OnDisconnectedFromPhoton that matchmaking is already being ended by this
	// path.
	exiting = true;
	
	HideMenu();
        }
    }
    
    /// <summary>
    /// If the device loses network connexion when the player
    /// is matching, we leave the multiplayer menu
    /// </summary>
    void OnDisconnectedFromPhoton() {
	// Only reacts while this menu is shown, and ends matchmaking only if the back button has not
	// already done so.
	if (menuShown) {
		
		DB_Debug.AddLog("GUI_MatchmakingManager - OnDisconnectedFromPhoton");

		if (!exiting)
        	SAB_MatchmakingManager.Instance.TerminateMatchmaking();

        // The controller navigation runs whether or not matchmaking was ended here.
        mainController.Etage_inferieur();
	}
    }
  
  #endregion
}
