/*
 * Runs the ready-call screen that asks the player to accept or refuse a found match within a
 * 15-second countdown. Either choice is broadcast to all room members through RPCs on the
 * matchmaking manager's PhotonView. OnMenuShown subscribes to the manager's negative-answer and
 * matchmaking-disabled events and starts the timer, and OnMenuHidden removes both and stops it. A
 * player leaving the room while the screen is shown is handled like a negative answer.
 */
using UnityEngine;

public class MultiplayerMatchmakingCallMenu : MonoBehaviour 
{
    [SerializeField]
    private MatchmakingManager matchmakingManager;
    [SerializeField]
    private GameObject buttons;
    [SerializeField]
    private MainController mainController;
    [SerializeField]
    private UILabel labelTimer;
    [SerializeField]
    private UILabel waitingPlayers;

    ValidationPopup popupSomeoneLeave;

    bool menuShown = false;

    private static MultiplayerMatchmakingCallMenu m_Instance;

    YesNoPopup waitingPopup;

    //timer var
    private int currentTimer;
    /// <summary>
    /// Countdown length in seconds; currentTimer counts down from it once per second.
    /// </summary>
    private int timer = 15;

	private string[] mapstochose = null;
	private int selectedMap;

	private Localization _Loc;

    public MultiplayerMatchmakingCallMenu()
    {
    }

    public static MultiplayerMatchmakingCallMenu GetInstance()
    {
        return m_Instance;
    }

    void Awake()
    {
        m_Instance = this;
    }

    public void OnMenuShown()
    {
        menuShown = true;
        // Needs a current room. One is subtracted to leave out the local player, so 4 players in
        // the room shows 3 waiting. _Loc is set in Start, so this expects Start to have run first.
        waitingPlayers.text = string.Format(_Loc.Get("PeopleWaiting"), PhotonNetwork.room.playerCount - 1);
        buttons.SetActive(true);
        matchmakingManager.OnReadyCallAnsweredNegatively += OnReadyCallAnsweredNegatively;
        matchmakingManager.OnMatchmakingDisabled += OnMatchmakingDisabled;
        InitTimer();
    }

    public void OnMenuHidden()
    {
        menuShown = false;
        matchmakingManager.OnReadyCallAnsweredNegatively -= OnReadyCallAnsweredNegatively;
        matchmakingManager.OnMatchmakingDisabled -= OnMatchmakingDisabled;
        TerminateTimer();
    }

    void OnAcceptButton()
    {
        // Hiding the buttons prevents a second answer, and stopping the timer keeps it from
        // refusing afterwards.
        buttons.SetActive(false);
        matchmakingManager.GetComponent<PhotonView>().RPC("OnAnsweredCall", PhotonTargets.All);
        TerminateTimer();
    }

    void OnRefuseButton()
    {
		waitingPopup = PopupBuilder.GetInstance().CreateYesNoPopup();
		waitingPopup.Init(_Loc.Get("LeaveQueueTitle"), _Loc.Get("LeaveQueueText"), Refuse);
    }

    /// <summary>
    /// Reached from the confirmation popup or from UpdateTimer at zero with a null argument. It
    /// closes the popup if one exists, logs the leave, then broadcasts the refusal.
    /// </summary>
    void Refuse(object _param)
    {
        if (waitingPopup != null)
        {
            waitingPopup.DestroyPopup();
        }

        //Log analytics
        GameData.GetInstance().SendLeaveQueueWhenGameFound();

        buttons.SetActive(false);
        matchmakingManager.GetComponent<PhotonView>().RPC("OnUnansweredCall", PhotonTargets.All);
        TerminateTimer();
    }

    void OnReadyCallAnsweredNegatively()
    {
        mainController.ScreenContractedByTeamOut();
        // The popup is created once and re-initialized on later calls.
        if (popupSomeoneLeave == null)
        {
            popupSomeoneLeave = PopupBuilder.GetInstance().CreateValidationPopup();
        }
        popupSomeoneLeave.Init(_Loc.Get("Multiplayer"), _Loc.Get("SomeoneLeave"));
    }

    void OnMatchmakingDisabled()
    {
        mainController.ScreenContractedByTeamOff();
    }

    void Start()
    {
		_Loc = Localization.instance;
    }

    void OnEnable ()
    {
        GameData.OnEndLoadDatas += InitMapList;       
    }
    
    void OnDisable ()
    {
        GameData.OnEndLoadDatas -= InitMapList;
    }
    
    void InitMapList()
    {
        mapstochose = GameData.GetInstance().datas.GetFieldsNameArrayById();
    }

    void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        if (menuShown)
        {
            OnReadyCallAnsweredNegatively();
        }
    }
    void InitTimer()
    {
        currentTimer = timer;
        // The first tick runs almost at once, so the label updates immediately.
        InvokeRepeating("UpdateTimer", 0.0001f, 1.0f);
    }

    void UpdateTimer()
    {
        // With timer 15 the ticks show 14, 13, 12 and so on. The high beep starts at 12 (below 13)
        // and plays each second down to 1. At 0 the low beep plays and Refuse stops the repeat,
        // after which the label still shows 0.
        currentTimer--;
        if (currentTimer <= 0)
        {
            AG_AudioEngineSingleton.GetInstance().play_event_source("sfx_menu_startingbeep_low", 1f);
            Refuse(null);
        }
        else if (currentTimer < timer-2)
        {
            AG_AudioEngineSingleton.GetInstance().play_event_source("sfx_menu_startingbeep_high", 1f);
        }
        labelTimer.text = _Loc.Get("Join!") + " (" + currentTimer.ToString() + ")";
    }

    void TerminateTimer()
    {
        if (IsInvoking("UpdateTimer"))
        {
            CancelInvoke("UpdateTimer");
        }
    }
}
