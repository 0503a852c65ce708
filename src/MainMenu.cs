/*
 * Main menu controller that starts the data connection, reacts when GameData signals the end of
 * loading, and handles the quit confirmation and submenu switching. It registers itself as the
 * static instance in Awake. GameData.OnEndLoadDatas and the news callbacks are subscribed in
 * OnEnable and removed in OnDisable, so GameReady and CallActus both run whenever loading
 * finishes. Escape opens a quit popup only while the menu is visible and navigation is idle.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour {
    #region SerializeField

	[SerializeField]
	private UIButtonMessage backButton;

	[SerializeField]
	private MyProfileMini profMini;

	[SerializeField]
	private GenerateActu actus;

	[SerializeField]
	private SoloMenuManager soloMenuManager;

	[SerializeField]
	private GameObject mainMenu;

	[SerializeField]
	private PaintballUpgradeManager paintballsManager;

    #endregion


	#region variables
	private DataCom _DataCommunication;
	public Camera modelCamera;
    #endregion

    #region C#

    private GameData _data;

    #endregion

    #region Singleton

    private static MainMenu m_Instance;
    public MainController _Controller;
	public bool isVisible = false;
	public static MainMenu GetInstance()
    {
        return m_Instance;
    }
    #endregion
	private bool showPopupActive = false;	
    #region Methods
	private void Awake()
	{
		m_Instance = this;
		
		// Keeps the device screen from dimming while the menu is running.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		_data = GameData.GetInstance();
	}
	
	private void Start()
	{
		// OnEnable runs before Start, so when the loader flag is set and the event is raised
		// directly here, GameReady and CallActus are already subscribed.
		if(!Loader.GetInstance().GetBoolParameter())
		{
			GameData.GetInstance().Connect();
		}
		else
		{
			if(GameData.OnEndLoadDatas != null)
			{
				GameData.OnEndLoadDatas();
			}
		}
		
	}
	
	public void OnMenuShown()
	{
		isVisible = true;
		profMini.updateXp();
		DB_Debug.AddLog("MainMenu - OnMenuShown");
	    // Any open Photon connection is closed whenever the menu is shown.
	    if (PhotonNetwork.connected)
	    {
            PhotonNetwork.Disconnect();
	    }
        // On active le modèle caméra
		modelCamera.enabled = true;
	}
	
	public void OnMenuHidden()
	{
		DB_Debug.AddLog("MainMenu - OnMenuHidden");
		isVisible = false;
	}
	
	
	private void OnEnable()
    {
        GameData.OnEndLoadDatas += GameReady;
		GameData.OnEndLoadDatas += CallActus;
		// The instance is fetched lazily once, and OnDisable relies on it having been set here.
		if (_DataCommunication == null)
			_DataCommunication = DataCom.GetOnlineDataComInstance();
		_DataCommunication.GetActuCallback += actus.GetActuSuccess;
		_DataCommunication.GetActuCallbackError += actus.GetActuFail;
	}
	
	private void OnDisable()
    {
        GameData.OnEndLoadDatas -= GameReady;
		GameData.OnEndLoadDatas -= CallActus;
		_DataCommunication.GetActuCallback -= actus.GetActuSuccess;
		_DataCommunication.GetActuCallbackError -= actus.GetActuFail;
	}
	
	public void CallActus()
	{
		
		if(GameData.GetInstance().datas.actus != null)
		{
		    StartCoroutine(actus.GenerateObjectActu(GameData.GetInstance().datas.actus));
		}
	}

	public void PlayTutorial()
	{
		Loader.GetInstance().LoadMap("Tutorial", "Tutorial", string.Empty, Loader.LoadingTypes.Menu, 0, "Tuto", false);
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape) && 
		    !_Controller.NavigationBusy && 
		    isVisible == true)
		{
			ShowQuitPopup();
		}
	}
	
	private void ShowQuitPopup()
	{
		if (!showPopupActive)
		{
		    // The flag stops repeated Escape presses from stacking quit popups. OnCancelQuitPopup
		    // clears it again.
		    showPopupActive = true;
			PopupBuilder.GetInstance().CreateYesNoPopup().Init(
			    Localization.instance.Get("Quit"),
			    Localization.instance.Get("ReallyQuit"),  
				OnQuitPopupValid, null, OnCancelQuitPopup, null);
		}
	}
	
	private void OnQuitPopupValid(object param)
	{
		Application.Quit();
	}
	
	private void OnCancelQuitPopup(object param)
	{	
		showPopupActive = false;
	}
	
	private void GameReady()
	{				
		DB_Debug.AddLog("GameReady");
		StartCoroutine(paintballsManager.InitCoroutine());
		_data.StartMenuCoroutines();
	}
	
	public void StartSolo()
	{
		// StartSolo and CloseSolo swap visibility between the main menu root and the solo menu.
		mainMenu.SetActive(false);
		soloMenuManager.gameObject.SetActive(true);
	}
	
	public void CloseSolo()
	{
		mainMenu.SetActive(true);
		soloMenuManager.gameObject.SetActive(false);
	}
	
	public void UpgradeBalls()
	{
		// For example, ball id 9 buys id 10, and at id 10 or above nothing is bought.
		if(_data.datas.player.CurrentBall.id < 10) 
			_data.BuyBalls(_data.datas.player.CurrentBall.id+1);
	}
	
	private void OnCommunityButtonPressed()
	{
		mainMenu.SetActive(false);
		// The community object is activated before Activate is called on it.
		UI_Community.instance.gameObject.SetActive(true);
		UI_Community.instance.Activate();
	}
	
	public void Show()
	{
		mainMenu.SetActive(true);
	}
    #endregion
}
