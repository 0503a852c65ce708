/*
 * Runs a single-player tutorial scene as a linear sequence of missions keyed by currentState.
 * Awake spawns the player prefab, gives it fixed gear and stats, builds the tutorial GUI under the
 * GUI manager and opens the welcome panel. Each mission's Start method sets up UI layers, input
 * and the player, then sets currentState. Update polls the condition for that state, and the
 * matching Stop method resets the state to None and schedules the next Start by name through
 * Invoke. The steps run welcome, look at the left target, shoot all targets, walk to checkpoint 0,
 * run, crawl, victory, reward and menu, and both skipping and finishing go through the guarded
 * menu-loading methods.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Tuto1 : MonoBehaviour {
    /// <summary>
    /// Update reacts only to LookAtLeft, HitTargets, Run and MoveCrawl10, and the polled Stop
    /// methods set None so their check cannot fire again while the next Start is still waiting on
    /// an Invoke.
    /// </summary>
    public enum Tuto1States
    {
        None,
        Welcome,
        LookAtLeft,
        LookAtRight,
        UseShoot,
        HitTargets,
        Reload,
        MoveCheckpoint0,
        MoveCheckpoint1,
        MoveCheckpoint2,
        Run,
        MoveCheckpoint3,
        MoveCheckpoint4,
        MoveCheckpoint5,
        MoveCrouch6,
        StandUp,
        MoveCheckpoint7,
        MoveCheckpoint8,
        MoveCheckpoint9,
        MoveCrawl10,
        Slide,
        Jump
    }
    
    public GameObject tutorialGUIPrefab;
    public XFP_Player _player;
	
	private EquipmentManager _Equipment;
    private GUI_Manager _Gui;
    private IG_Tuto _Gui_Tuto;
    private Input_Manager _Input;
    private Localization _Loc;
    private FPS_Shooter _shooter;
	
    /// <summary>
    /// WelcomePanelStart sets this to Welcome again during Awake, so the inspector value is
    /// overwritten at startup.
    /// </summary>
    public Tuto1States currentState = Tuto1States.Welcome;
    public Tuto1_sub GUI_endScore;	
	
	public BaseTarget leftTargetLookAt;
	public BaseTarget rightTargetLookAt;
	
	/// <summary>
	/// Played only when winMusicEvent is non-empty, once the crawl mission ends.
	/// </summary>
	public AG_Source aGSource;
	public string winMusicEvent;
	
	/// <summary>
	/// Spawn point for the player prefab in Awake; startWalkPosition and startSprintPosition are
	/// teleport targets for the checkpoint 0 and crawl missions.
	/// </summary>
	public GameObject startPosition;
    public GameObject startWalkPosition;
	/// <summary>
	/// The player is turned to face this object at the start of the crawl mission.
	/// </summary>
	public GameObject WalkTarget;
	public GameObject startSprintPosition;
	/// <summary>
	/// Stays active while the player is deactivated, from Awake until the welcome panel closes.
	/// </summary>
	public GameObject startCamera;

	/// <summary>
	/// The shoot mission ends on the frame its hit count equals its total count.
	/// </summary>
	public TargetManager targetManager;
	
	public GameObject Signaletique;
	
    #region MISC
	
    public GameObject Trans_LeftTargetCenter;
    public GameObject Trans_RightTargetCenter;
    /// <summary>
    /// World point that UpdateAimGizmos projects to the screen; while it is null the indicator is
    /// not moved.
    /// </summary>
    private GameObject Trans_ActiveTargetCenter;
	
	public GameObject MovePad;
	
	public GameObject checkPoint0;
	public GameObject checkPoint1;
	public GameObject checkPoint2;
	public GameObject checkPoint3;
	public GameObject checkPoint4;
	public GameObject checkPoint5;
	public GameObject checkPointCrouch6;
	public GameObject checkPoint7;
	public GameObject checkPoint8;
	public GameObject checkPoint9;
	public GameObject checkPointCrawl10;
	
	/// <summary>
	/// Holds the popup found by name in WantToSkip; after that object is destroyed, Unity's
	/// overloaded null check makes it equal null and Update shows the tutorial content again.
	/// </summary>
	public GameObject LookForSkipPopup;
	private bool isLookingForSkipPopupActive = false;


    #endregion

    public int gainGold;
    public int gainXFPD = 200;
    public int gainXP = 100;

	
    public GameObject Shoot_btn;
	
    /// <summary>
    /// Maps a name to a GUI object kept hidden; Dictionary.Add throws on a duplicate name, and
    /// DisableGUIElements hides every value again on resume.
    /// </summary>
    public Dictionary<string, GameObject> disabledGUI = new Dictionary<string, GameObject>();

    /// <summary>
    /// The order matters: the player must exist before its components are fetched, _Equipment
    /// before EquipPlayerPod uses it, and _Gui_Tuto before the hide calls that reach into it.
    /// </summary>
    void Awake()
    {			
        GameObject go = (GameObject)Instantiate(Resources.Load("MainCharacterFPS"),startPosition.transform.position,startPosition.transform.rotation);
        _player = go.GetComponent<XFP_Player>();

		_Equipment = _player.GetComponent<EquipmentManager>();

        _Input = Input_Manager.GetInstance();

        _Loc = Localization.instance;
		
		// The fixed weapon, pod and jersey are applied first, and InitPlayerCarac then overwrites
		// the equipment stats.
		EquipPlayerWithWeapon("Marker_XFP_Kavoch");
		EquipPlayerPod("Harness_DYE_Assault");
		EquipPlayerJersey("Jersey_XFP_Basic_MAT_BlackYellow");
		InitPlayerCarac();
		
		_player.GetComponent<BallsManager>().OnDropPod += CheckToAddBalls;

        // Gestion de l'interface liée au joueur
        _shooter = _player.GetComponent<FPS_Shooter>();		
        _Gui = GUI_Manager.GetInstance();
        // The tutorial GUI prefab is parented under the first child of the GUI manager's
        // transform.
        _Gui_Tuto = NGUITools.AddChild(_Gui.transform.GetChild(0).gameObject, tutorialGUIPrefab).GetComponent<IG_Tuto>();

        // The wrong-way label, aim indicator and shooting start switched off until their missions
        // enable them.
        ShutWrongWay();
		DisableAimGizmos();
		Disable_Shoot();

        // Setup du GUI
        _Gui.ShowOnlyInGameUI(false);
        // Resuming from pause would otherwise leave the listed elements visible, so they are
        // hidden again on every resume.
        _Gui.OnResume += DisableGUIElements;
		
		// The player stays deactivated behind the start camera until WelcomePanelEnd calls
		// HideStartCamera.
		ShowStartCamera();
		
        WelcomePanelStart();
        _Gui_Tuto.OnWelcomePanelClose += WelcomePanelEnd;
        _Gui_Tuto.OnRewardPanelClose += ShowReward;

    }
	
    #region UTILS
	
    /// <summary>
    /// Tweens the fader alpha from 1 to 0 over 2 seconds, revealing the scene; iTween calls
    /// FadeUpdate by name on this GameObject on each update.
    /// </summary>
    public void FadeIn()
    {
        Hashtable fadeInTween = new Hashtable();
        fadeInTween.Add("from", 1f);
        fadeInTween.Add("to", 0f);
        fadeInTween.Add("time", 2);
        fadeInTween.Add("delay", 0);
        fadeInTween.Add("easetype", "easeOutCubic");
        fadeInTween.Add("onupdate", "FadeUpdate");
        fadeInTween.Add("looptype", "none");
        iTween.ValueTo(gameObject, fadeInTween);
    }
    /// <summary>
    /// The reverse of FadeIn, from 0 to 1 over 2 seconds; the next mission is invoked 2 seconds
    /// later and fades back in.
    /// </summary>
    public void FadeOut()
    {
        Hashtable fadeInTween = new Hashtable();
        fadeInTween.Add("from", 0f);
        fadeInTween.Add("to", 1f);
        fadeInTween.Add("time", 2);
        fadeInTween.Add("delay", 0);
        fadeInTween.Add("easetype", "easeOutCubic");
        fadeInTween.Add("onupdate", "FadeUpdate");
        fadeInTween.Add("looptype", "none");
        iTween.ValueTo(gameObject, fadeInTween);
    }
    /// <summary>
    /// Must stay public and keep this name, because the tweens reach it only through the "onupdate"
    /// string.
    /// </summary>
    public void FadeUpdate(float value)
    {
        _Gui_Tuto.Layer_Fader.GetComponent<UISprite>().alpha = value;
    }
	
	/// <summary>
	/// Every mission start calls this first and then enables only its own layers, so at most the
	/// newly chosen layers stay visible.
	/// </summary>
	public void DisableAllTutos()
	{
        _Gui_Tuto.Layer_Tuto_Welcome.SetActive(false);
        _Gui_Tuto.Layer_Tuto_AimShoot.SetActive(false);
        _Gui_Tuto.Layer_Tuto_Aim.SetActive(false);
        _Gui_Tuto.Layer_Tuto_Shoot.SetActive(false);
        _Gui_Tuto.Layer_Tuto_Walk.SetActive(false);
        _Gui_Tuto.Layer_Tuto_Run.SetActive(false);
        _Gui_Tuto.Layer_Tuto_Crouch.SetActive(false);
        _Gui_Tuto.Layer_Tuto_Reward.SetActive(false);
        _Gui_Tuto.Layer_Tuto_Victory.SetActive(false);
    }
    #endregion

    #region OBJECTIVES
    public void ShowBigObjectives(string _titre, string _soustitre, string _instructions)
    {
    }
    /// <summary>
    /// Cancels any pending Invoke of itself, so a delayed hide does not run again after a direct
    /// call.
    /// </summary>
    public void HideBigObjectives()
    {
        CancelInvoke("HideBigObjectives");
        _Gui_Tuto.instructionsBig.SetActive(false);
    }
    private void UpdateHideObjectives(float value)
    {
        _Gui_Tuto.instructionBigTitre.gameObject.GetComponent<UILabel>().alpha = value;
        _Gui_Tuto.instructionBigSousTitre.gameObject.GetComponent<UILabel>().alpha = value;
    }
    #endregion

    #region FEEDBACK
    /// <summary>
    /// Tweens from -0.5 to 0 over 2 seconds; UpdateFeedback turns each value into a vertical offset
    /// and an alpha.
    /// </summary>
    public void ShowFeedback(string _message)
    {
        Hashtable fadeInTween = new Hashtable();
        fadeInTween.Add("from", -0.5f);
        fadeInTween.Add("to", 0f);
        fadeInTween.Add("time", 2f);
        fadeInTween.Add("easetype", "easeOutCubic");
        fadeInTween.Add("onupdate", "UpdateFeedback");
        fadeInTween.Add("oncompletetarget", gameObject);
        iTween.ValueTo(gameObject, fadeInTween);
        _Gui_Tuto.FeedbackLbl.text = "<success> " + _message;

        _Gui_Tuto.FeedbackLbl.gameObject.SetActive(true);
    }
    private void UpdateFeedback(float value)
    {
        // Traced values: -0.5 gives alpha 1 at offset -0.5, -0.25 gives alpha 0.5, and 0 gives
        // alpha 0, so the label rises while it fades out.
        _Gui_Tuto.FeedbackLbl.gameObject.GetComponent<UIAnchor>().relativeOffset.y = value;
        _Gui_Tuto.FeedbackLbl.gameObject.GetComponent<UILabel>().alpha = Mathf.Abs(value) / Mathf.Abs(-0.5f);
    }
	#endregion

	#region GUI

    public void ShowStartCamera()
    {
		// Disable player
		_player.DesactivatePlayer();
        startCamera.SetActive(true);
    }
    public void HideStartCamera()
    {
		// Enable player
		startCamera.SetActive(false);
		_player.ActivatePlayer();
    }

    /// <summary>
    /// Hides the object at once; a second Add with the same name throws before the object is
    /// hidden.
    /// </summary>
    public void AddGUIToDisableList(string _name, GameObject _object)
    {
        disabledGUI.Add(_name, _object);
        _object.SetActive(false);
    }
    public void DisableGUIElements()
    {
        foreach (GameObject _go in disabledGUI.Values)
        {
            _go.SetActive(false);
        }
    }
    /// <summary>
    /// The indexer throws KeyNotFoundException for a name that was never added, while RemoveGUI
    /// alone does nothing for a missing name.
    /// </summary>
    public void ActiveAndRemoveGUI(string _name)
    {
        disabledGUI[_name].SetActive(true);
        RemoveGUI(_name);
    }
    public void RemoveGUI(string _name)
    {
        disabledGUI.Remove(_name);
    }

    /// <summary>
    /// Zeroing the axis first keeps any leftover joystick value from moving the player when input
    /// comes back.
    /// </summary>
    private void EnableJoystick()
    {
		_Gui.onlyInGame.joystickDeplacement.axis = Vector3.zero;
		_Gui.onlyInGame.joystickDeplacement.joystick.enable = true;
		_Gui.onlyInGame.joystickDeplacement.joystick.isActivated = true;
		_Gui.onlyInGame.joystickDeplacement.gameObject.SetActive(true);

    }
    /// <summary>
    /// Input stops at once, but the object is hidden 0.5 seconds later through Invoke, and nothing
    /// shown cancels that pending hide.
    /// </summary>
    private void DisableJoystick()
    {
		_Gui.onlyInGame.joystickDeplacement.joystick.enable = false;
		_Gui.onlyInGame.joystickDeplacement.joystick.isActivated = false;
		Invoke("HideJoystick",0.5f);

    }
	private void HideJoystick()
	{
		_Gui.onlyInGame.joystickDeplacement.gameObject.SetActive(false);
		_Gui.onlyInGame.joystickDeplacement.axis = Vector3.zero;
	}

    /// <summary>
    /// Shows the sprint button for the current sprint mode, Bot or Left, and no button for any
    /// other mode; MissionRunStart sets Bot just before calling this.
    /// </summary>
    private void EnableRun()
    {
		if (_Gui.onlyInGame.currentSprintMode == IG_OnlyInGame.SprintMode.Bot)
		{
			_Gui.onlyInGame.sprintBot.gameObject.SetActive(true);
		}
		else if (_Gui.onlyInGame.currentSprintMode == IG_OnlyInGame.SprintMode.Left)
		{
			_Gui.onlyInGame.sprintLeft.gameObject.SetActive(true);
		}
        _player.allowRun = true;
        Input_Element _inputReload = Input_Manager.GetInstance().GetInput("Run");
        // Clears a press left on the mobile Run button, so a stale press does not count as running
        // as soon as running is allowed.
        if (_inputReload.mobileButton != null)
        {
            _inputReload.mobileButton.pressed = false;
        }
    }
    private void DisableRun()
    {
		_Gui.onlyInGame.sprintBot.gameObject.SetActive(false);
		_Gui.onlyInGame.sprintLeft.gameObject.SetActive(false);
        _player.allowRun = false;
    }
    private void EnableAimGizmos()
    {
        _Gui_Tuto.UI_LeftTargetIndicatorTrail.SetActive(true);
        Trans_LeftTargetCenter.SetActive(true);
        Trans_RightTargetCenter.SetActive(true);
    }
    private void DisableAimGizmos()
    {
        _Gui_Tuto.UI_LeftTargetIndicatorTrail.SetActive(false);
        Trans_LeftTargetCenter.SetActive(false);
        Trans_RightTargetCenter.SetActive(false);
    }
    /// <summary>
    /// Places the indicator end, halo and focus mask on the projected target and the start and
    /// trail at screen centre, then rotates and stretches the trail to join them.
    /// </summary>
    private void UpdateAimGizmos()
    {
        UIAnchor _endAnchor = _Gui_Tuto.UI_LeftTargetIndicatorEnd.GetComponent<UIAnchor>();
        UIAnchor _endHaloAnchor = _Gui_Tuto.UI_LeftTargetIndicatorEndHalo.GetComponent<UIAnchor>();
        UIAnchor _focusMaskAnchor = _Gui_Tuto.FocusMask.GetComponent<UIAnchor>();
        UIAnchor _trailAnchor = _Gui_Tuto.UI_LeftTargetIndicatorTrail.GetComponent<UIAnchor>();
        UIAnchor _startAnchor = _Gui_Tuto.UI_LeftTargetIndicatorStart.GetComponent<UIAnchor>();
        UIStretch _trailStretch = _Gui_Tuto.UI_LeftTargetIndicatorTrail.GetComponent<UIStretch>();
        if (Trans_ActiveTargetCenter != null)
        {           
            Vector3 _targetPoint = _player._View._MainCamera.WorldToScreenPoint(Trans_ActiveTargetCenter.transform.position);
            _endAnchor.pixelOffset = new Vector2(_targetPoint.x, _targetPoint.y);
            _endHaloAnchor.pixelOffset = new Vector2(_targetPoint.x, _targetPoint.y);
            _focusMaskAnchor.pixelOffset = new Vector2(_targetPoint.x, _targetPoint.y);
            // Screen.height / 2 is integer division, so an odd height such as 721 gives 360 rather
            // than 360.5.
            _trailAnchor.pixelOffset = new Vector2(Screen.width / 2f, Screen.height / 2);
            _startAnchor.pixelOffset = new Vector2(Screen.width / 2f, Screen.height / 2);
            Vector2 s = _startAnchor.pixelOffset;
            Vector2 e = _endAnchor.pixelOffset;
            // The value is in degrees plus 180. For a 1280x720 screen with the target at
            // (940,360), dx is 300 and dy is 0, so atan2 gives 0 and the angle is 180.
            float angle = Mathf.Atan2(e.y - s.y, e.x - s.x) * 180 / 3.1415926535897931F + 180;
            float dist = Vector2.Distance(s, e);
            _Gui_Tuto.UI_LeftTargetIndicatorEnd.transform.localEulerAngles = new Vector3(0,0,angle);
            _Gui_Tuto.UI_LeftTargetIndicatorTrail.transform.localEulerAngles = new Vector3(0,0,angle);
            // The stretch is relative to screen width: with the example above, 300 / 1280 gives
            // about 0.234.
            _trailStretch.relativeSize.x = dist / Screen.width;
            _Gui_Tuto.UI_CrossDirection.transform.localEulerAngles = new Vector3(0,0,angle);
        }
    }
    /// <summary>
    /// The label hides itself after 2 seconds through ShutWrongWay.
    /// </summary>
    public void SayWrongWay()
    {
        _Gui_Tuto.lbl_wrongway.gameObject.SetActive(true);
        Invoke("ShutWrongWay", 2f);
    }
    public void ShutWrongWay()
    {
        _Gui_Tuto.lbl_wrongway.gameObject.SetActive(false);
    }

    public void Disable_Shoot()
    {
    }
    public void Enable_Shoot()
    {
    }
	
    public void CheckToAddBalls()
    {
    }
	#endregion

    #region STEP HELPERS

    public void EquipPlayerWithWeapon(string _name)
    {
        GameObject _weapon = _player.GetComponent<EquipmentBuilder>().InstantiateWeapon(_name);
        _player.EquipWeapon(_weapon);
    }

    /// <summary>
    /// The pod prefab is loaded by name, and a BallData built from fixed fields is added to the
    /// global ball list and kept in _tutoBallData, so BackToMenuWithoutLoadingDatas can remove it
    /// again.
    /// </summary>
    public void EquipPlayerPod(string _name)
    {
        BallsManager _ballsManager = _player.GetComponent<BallsManager>();

        _ballsManager.podPrefab = AssetBundleDownloader.LoadResource(_name, typeof(GameObject)) as GameObject;

        BallData data = new BallData();
        data.Init("1", "Balls", "Balls_GI_2Stars", "1", "255/0/0", "0", "0", "0", "0", "0", "0", "0");

        GameData.GetInstance().datas.listBalls.Add(data);
        _tutoBallData = data;
        _Equipment.EquipBalls(data);
    }

    public void EquipPlayerJersey(string _name)
    {
        _player.GetComponent<EquipmentBuilder>().SetFPSPlayerJerseyByName(_name);
    }
    /// <summary>
    /// EquipmentChange is called last so the player picks up the stats set here.
    /// </summary>
    public void InitPlayerCarac()
    {
        _Equipment.accuracy_Move = 60;
        _Equipment.accuracy_Static = 60;
        _Equipment.range = 100;
        _Equipment.fireRate = 5;
        _Equipment.capacity = 250;
        _Equipment.totalCapacity = 750;
        _Equipment.ventilation = 100;
        _Equipment.weight = 0;
        _Equipment.reloadSpeed = 100;
        _Equipment.reloadShoot = false;
        _player.EquipmentChange();
    }

    #endregion
    /// <summary>
    /// The skip-popup check runs every frame regardless of state, and then the state switch polls
    /// the current mission's end condition.
    /// </summary>
    void Update()
    {
        if (isLookingForSkipPopupActive && LookForSkipPopup == null)
        {
          _Gui_Tuto.Tuto_Content_Grp_Layers.SetActive(true);
        }

        switch (currentState)
        {
            case Tuto1States.LookAtLeft:
                UpdateAimGizmos();
                // Ends once the camera points within 5 degrees of the left target's collider.
                if (IsPlayerLookingAtPoint(leftTargetLookAt.TargetCollider.transform.position))
                {
                    MissionLookAtLeftTargetStop();
                }
                break;

            case Tuto1States.HitTargets:
                // With an equality check, a manager holding zero targets ends this mission on the
                // first polled frame.
                if (targetManager.GetHitTargetsNumber() == targetManager.GetTotalTargetsNumber())
                {
                    MissionShootTargetsStop();
                }
                break;

            case Tuto1States.Run:
                if (_player.currentPosture.posture == XFP_Player.Postures.Run)
                {
                    MissionRunStop();
                }
                break;

            case Tuto1States.MoveCrawl10:
                // This state only refreshes the posture hints; the crawl mission ends through
                // MissionCrawlStop, which Update never calls.
                UpdateCurrentCrouchState();
                break;
            default: break;
        }
    }

    #region WELCOME
    private void WelcomePanelStart()
    {        
        FadeIn();

        // Tutos Panels Off
        DisableAllTutos();
        _Gui_Tuto.Layer_Tuto_Welcome.SetActive(true);
        currentState = Tuto1States.Welcome;

        // Photon offline mode lets networked player code run locally without a server connection.
        PhotonNetwork.offlineMode = true;

        _Gui.HideOnlyInGameUI();
    }
    /// <summary>
    /// Runs when the welcome panel closes. Input is unlocked, but the action buttons, shooting,
    /// joystick and running stay off, so step 1 only allows looking around.
    /// </summary>
    public void WelcomePanelEnd()
    {
        // Analytics Design Event
        GA.API.Design.NewEvent("Tuto:WelcomePanelStart");
        GA.API.Design.NewEvent("Tuto:MissionPanelStart");

        _Input.Unlock();
        _Gui.onlyInGame.actionManagerParent.gameObject.SetActive(false);
		_Gui.onlyInGame.tactilArea.CurrentShootMode = Tactil_ViewManager.ShootMode.None;
        DisableJoystick();
        DisableRun();
        HideStartCamera();
        MissionLookAtLeftTargetStart();

        _Gui_Tuto.Layer_LittleSkip.SetActive(true);
    }
    #endregion


    #region STEP 1 Look at left target
    /// <summary>
    /// Clamps the view's minimumX and maximumX to 30–130 until the stop restores ±360, and points
    /// the aim indicator at the left target.
    /// </summary>
    public void MissionLookAtLeftTargetStart()
    {
        _Gui.onlyInGame.Show();
		_Gui.onlyInGame.billesParent.SetActive(false);
		_Gui.onlyInGame.sprintBotVisual.SetActive(false);
		_Gui.onlyInGame.sprintLeftVisual.SetActive(false);
        FadeIn();
        _player._View.minimumX = 30;
        _player._View.maximumX = 130;
        DisableAllTutos();
        _Gui_Tuto.Layer_Tuto_AimShoot.SetActive(true);
        _Gui_Tuto.Layer_Tuto_Aim.SetActive(true);
		
        GA.API.Design.NewEvent("Tuto:MissionLookAtRightTargetStart");
        
        Trans_ActiveTargetCenter = Trans_LeftTargetCenter;
        EnableAimGizmos();
        leftTargetLookAt.SetTargetMode(BaseTarget.VisibilityMode.Focus, BaseTarget.AnimationMode.Active, BaseTarget.HitMode.Active);
		
		// Analytics Design Event
        GA.API.Design.NewEvent("Tuto:MissionLookAtLeftTargetStart");

		ShowBigObjectives(_Loc.Get("MissionLookAtLeftTargetTitle"),
                          _Loc.Get("MissionLookAtLeftTargetInfos"),
                          _Loc.Get("MissionLookAtLeftTargetInstructions"));
        // The state is set last, so Update only starts polling the look condition once the setup
        // above is done.
        currentState = Tuto1States.LookAtLeft;
    }
    public void MissionLookAtLeftTargetStop()
    {
        _Gui_Tuto.Layer_Tuto_AimShoot.SetActive(false);
        _Gui_Tuto.Layer_Tuto_Aim.SetActive(false);
        _player._View.minimumX = -360;
        _player._View.maximumX = +360;
        DisableAimGizmos();
        leftTargetLookAt.SetTargetMode(BaseTarget.VisibilityMode.Inactive, BaseTarget.AnimationMode.Inactive, BaseTarget.HitMode.Inactive);
        currentState = Tuto1States.None;
        ShowFeedback(_Loc.Get("BeauTravail"));
        // The shoot mission starts 1 second later, while currentState stays None.
        Invoke("MissionShootTargetsStart", 1f);
    }
    /// <summary>
    /// Vector3.Angle already returns 0 to 180, so the test is strict: 4.9 degrees counts as
    /// looking, 5 does not.
    /// </summary>
    public bool IsPlayerLookingAtPoint(Vector3 _point)
    {
        Vector3 _direction = _point - _player._View._MainCamera.transform.position;
        float angle = Mathf.Abs(Vector3.Angle(_player._View._MainCamera.transform.forward,_direction));
        if (angle < 5)
        {
            return true;
            
        }
        return false;
    }
    #endregion


    #region STEP 2 Shoot on targets
    public void MissionShootTargetsStart()
    {
        Enable_Shoot();
        GA.API.Design.NewEvent("Tuto:MissionUseShootStart");       
		// Long-tap shooting is enabled here, after WelcomePanelEnd set the shoot mode to None.
		_Gui.onlyInGame.tactilArea.CurrentShootMode = Tactil_ViewManager.ShootMode.LongTapShoot;
        
		// Refills the balls at once, so the player can shoot all targets without reloading.
		_player.GetComponent<BallsManager>().InstantReload(true);

        DisableAllTutos();
        _Gui_Tuto.Layer_Tuto_AimShoot.SetActive(true);
        _Gui_Tuto.Layer_Tuto_Shoot.SetActive(true);
		
		targetManager.ShowTargets();

        GA.API.Design.NewEvent("Tuto:MissionShootTargetsStart");
        targetManager.Activate();
        currentState = Tuto1States.HitTargets;

        StartCoroutine(StartFocusFeedback());
    }
    /// <summary>
    /// Every 0.5 seconds, puts the next target into focus mode; with four targets, the last gets
    /// focus at 2 seconds, and targets already hit are skipped.
    /// </summary>
    IEnumerator StartFocusFeedback()
    {
        for (int i = 0; i < targetManager.targets.Length; ++i)
        {
            yield return new WaitForSeconds(0.5f);
			if (!targetManager.targets[i].IsAlreadyHit())
	            targetManager.targets[i].SetTargetMode(BaseTarget.VisibilityMode.Focus, BaseTarget.AnimationMode.Active, BaseTarget.HitMode.Active);
        }
    }
	
    public void MissionShootTargetsStop()
    {
        _Gui_Tuto.Layer_Tuto_AimShoot.SetActive(false);
        _Gui_Tuto.Layer_Tuto_Shoot.SetActive(false);
        FadeOut();
        currentState = Tuto1States.None;
        ShowFeedback(_Loc.Get("BienJoue"));
        // The 2-second delay matches the FadeOut, and the next mission fades back in.
        Invoke("MissionMoveToCheckpoint0Start", 2f);
    }
    #endregion
	#region MOVE TO CHECKPOINT 0
	/// <summary>
	/// The view component is disabled while the player is moved to startWalkPosition and its
	/// rotation fields are zeroed, then enabled again.
	/// </summary>
	public void MissionMoveToCheckpoint0Start()
	{
		FadeIn();

        // Analytics Design Event
        GA.API.Design.NewEvent("Tuto:MissionReloadStart");

		DisableAllTutos();
        _Gui_Tuto.Layer_Tuto_Walk.SetActive(true);
        _player.GetComponent<FPS_View>().enabled = false;
        _player.transform.position = new Vector3(startWalkPosition.transform.position.x,startWalkPosition.transform.position.y,startWalkPosition.transform.position.z);
        _player.GetComponent<FPS_View>().rotation.x = 0;
        _player.GetComponent<FPS_View>().rotation.y = 0;
        _player.GetComponent<FPS_View>().enabled = true;

        GA.API.Design.NewEvent("Tuto:MissionMoveToCheckpointStart");
        EnableJoystick();
        ShowBigObjectives(_Loc.Get("MissionMoveToCheckpoint0Title"),
                          _Loc.Get("MissionMoveToCheckpoint0Infos"),
                          _Loc.Get("MissionMoveToCheckpoint0Instructions"));

        currentState = Tuto1States.MoveCheckpoint0;
        checkPoint0.SetActive(true);
    }
    /// <summary>
    /// Moves straight on to the run mission with no delay or feedback message.
    /// </summary>
    public void MissionMoveToCheckpoint0Stop()
    {
        _Gui_Tuto.Layer_Tuto_WalkHelpers.SetActive(false);
        checkPoint0.SetActive(false);

        MissionRunStart();
    }
	#endregion
	#region RUN
	public void MissionRunStart()
	{
		// The sprint mode is set before EnableRun, which shows the button that matches the mode.
		GUI_Manager.GetInstance().onlyInGame.SetSprintMode(IG_OnlyInGame.SprintMode.Bot);
		DisableAllTutos();
	    _Gui_Tuto.Layer_Tuto_Run.SetActive(true);

	    GA.API.Design.NewEvent("Tuto:MissionRunStart");
        currentState = Tuto1States.Run;

        // The joystick is disabled for this step, which ends as soon as the player's posture reads
        // Run.
        DisableJoystick();
		EnableRun();
	}
    public void MissionRunStop()
    {       
		_Gui_Tuto.Layer_Tuto_Run.SetActive(false);
        FadeOut();
        EnableJoystick();
        currentState = Tuto1States.None;
        ShowFeedback(_Loc.Get("BienJoue"));
        // The crawl mission starts 2 seconds later, after the FadeOut above.
        Invoke("MissionCrawlStart", 2f);
    }
	/// <summary>
	/// Shows the same hint combination as the Crouch branch of UpdateCurrentCrouchState;
	/// crouch_ok_2 matches the Crawl branch.
	/// </summary>
	public void crouch_ok_1()
	{
		_Gui_Tuto.BeforeSwipe.SetActive(false);
		_Gui_Tuto.AfterSwipe1.SetActive(true);
		_Gui_Tuto.AfterSwipe2.SetActive(false);
	}
	public void crouch_ok_2()
	{
		_Gui_Tuto.BeforeSwipe.SetActive(false);
		_Gui_Tuto.AfterSwipe1.SetActive(false);
		_Gui_Tuto.AfterSwipe2.SetActive(true);
	}

	/// <summary>
	/// Runs every frame during MoveCrawl10: crawl shows the second hint, crouch the first, and any
	/// other posture shows the swipe prompt and turns the walk layer back on.
	/// </summary>
	private void UpdateCurrentCrouchState()
	{
		if(_player.currentPosture.posture == XFP_Player.Postures.Crawl)
		{
			_Gui_Tuto.BeforeSwipe.SetActive(false);
			_Gui_Tuto.AfterSwipe1.SetActive(false);
			_Gui_Tuto.AfterSwipe2.SetActive(true);
			_Gui_Tuto.Layer_Tuto_Walk.SetActive(false);
		}
		else if (_player.currentPosture.posture == XFP_Player.Postures.Crouch)
		{
			_Gui_Tuto.BeforeSwipe.SetActive(false);
			_Gui_Tuto.AfterSwipe1.SetActive(true);
			_Gui_Tuto.AfterSwipe2.SetActive(false);
			_Gui_Tuto.Layer_Tuto_Walk.SetActive(false);
		}
		else
		{
			_Gui_Tuto.BeforeSwipe.SetActive(true);
			_Gui_Tuto.AfterSwipe1.SetActive(false);
			_Gui_Tuto.AfterSwipe2.SetActive(false);
			_Gui_Tuto.Layer_Tuto_Walk.SetActive(true);
		}
	}
	#endregion
	#region CRAWL TO CHECKPOINT 9


    /// <summary>
    /// Shows the action and posture controls, turns running off, moves the player to
    /// startSprintPosition facing WalkTarget, and resets the view's rotation fields with the view
    /// disabled.
    /// </summary>
    public void MissionCrawlStart()
    {
		FadeIn();
        GA.API.Design.NewEvent("Tuto:MissionStandStart");       

		_Gui.onlyInGame.actionManagerParent.gameObject.SetActive(true);
		_Gui.onlyInGame.currentPosture.gameObject.SetActive(false);
		_Gui.onlyInGame.ShowPostureManager();
        DisableRun();
        DisableAllTutos();
        _Gui_Tuto.Layer_Tuto_Crouch.SetActive(true);
        _player._View.enabled = false;
        _player.transform.position = new Vector3(startSprintPosition.transform.position.x, startSprintPosition.transform.position.y, startSprintPosition.transform.position.z);
        _player.transform.localRotation = Quaternion.identity;
		_player.transform.LookAt(WalkTarget.transform);
        _player._View.rotation.x = 90;
        _player._View.rotation.y = 0;
        _player._View.enabled = true;

        GA.API.Design.NewEvent("Tuto:MissionCrawlStart");
        currentState = Tuto1States.MoveCrawl10;
        checkPointCrawl10.SetActive(true);
		ShowBigObjectives(_Loc.Get("MissionCrawlTitle"),
		                  _Loc.Get("MissionCrawlInfos"),
		                  _Loc.Get("MissionCrawlInstructions"));
    }
    
    /// <summary>
    /// The work is done in a coroutine, so it waits until the end of the current frame.
    /// </summary>
    public void MissionCrawlStop()
    {
	    StartCoroutine(InnerMissionCrawlStop());
    }
    
    IEnumerator InnerMissionCrawlStop()
    {
        yield return new WaitForEndOfFrame();
        
        _Gui_Tuto.Layer_LittleSkip.SetActive(false);
        checkPointCrawl10.SetActive(false);
        ShowFeedback(_Loc.Get("BeauTravail"));
        DisableAllTutos();
        
        if (!string.IsNullOrEmpty(winMusicEvent))
        {
            aGSource.play_audio_event(winMusicEvent);
        }
        
        // Input is locked and all in-game UI is hidden, so nothing can be used during the victory
        // screen.
        _Input.Lock();
        _Gui.HideOnlyInGameUI();
        _Gui.HideInGameAndOutUI();
        
        Invoke("ShowVictory", 1f);
    }

    
    public void ShowVictory()
    {
        DisableAllTutos();
        _Gui_Tuto.Layer_Tuto_Victory.SetActive(true);
    }
    /// <summary>
    /// Runs when the reward panel closes; it marks the tutorial as done before EndGame loads the
    /// menu.
    /// </summary>
    public void ShowReward()
    {
        DisableAllTutos();
        PlayerPrefs.SetInt("TutoDone", 1);
        PlayerPrefs.Save();
        EndGame();
    }
	
	/// <summary>
	/// Hides the tutorial content and then finds the new popup by its clone name; if
	/// GameObject.Find returns null, Update shows the content again on the next frame.
	/// </summary>
	public void WantToSkip()
	{

        _Gui_Tuto.Tuto_Content_Grp_Layers.SetActive(false);

		// ValidSkip is the only non-null callback given to the popup.
		PopupBuilder.GetInstance().CreateYesNoPopup().Init(_Loc.Get("SkipTuto"),
			_Loc.Get("SkipTutoValidation"), ValidSkip, null, null, null);
        LookForSkipPopup = GameObject.Find("YesNoPopup(Clone)");
        isLookingForSkipPopupActive = true;
	}

	/// <summary>
	/// HasKey checks only whether the key exists. A player who already finished the tutorial leaves
	/// through BackToMenuWithoutLoadingDatas; anyone else leaves through BackToMenu(true), which
	/// writes the key.
	/// </summary>
	private void ValidSkip(object param)
	{
		if (PlayerPrefs.HasKey("TutoDone"))
		{
			BackToMenuWithoutLoadingDatas();
		}
		else
		{
	        BackToMenu(true);
	    }
	}

	private void EndGame()
	{
	    BackToMenu(false);
	}
	#endregion
	
    #region BACK TO MENU
	public void BackToMenu(bool tutoSkip)
	{
		DB_Debug.AddLog("BackToMenu => Skip tuto " + tutoSkip);

        // _loadingNextMap is shared with BackToMenuWithoutLoadingDatas and is set before LoadMap,
        // so only the first of any repeated calls loads the menu.
        if (_loadingNextMap)
            return;

		if (tutoSkip)
		{
			PlayerPrefs.SetInt("TutoDone", 1);
            PlayerPrefs.Save();

			GA.API.Design.NewEvent("Tuto:Skip");
		}

        _loadingNextMap = true; 
        GA.API.Design.NewEvent("Tuto:BackToMenu");

        // The two menu methods differ only in the last LoadMap argument and in whether the
        // tutorial ball data is removed first.
        Loader.GetInstance().LoadMap("MainMenu", "Menu", string.Empty, Loader.LoadingTypes.Menu, 0, "Menu", false);
	}

    public void BackToMenuWithoutLoadingDatas()
    {
        DB_Debug.AddLog("BackToMenuWithoutLoadingDatas");

        if (_loadingNextMap)
            return;
        _loadingNextMap = true;
        GA.API.Design.NewEvent("Tuto:BackToMenu");

        // Removes the BallData that EquipPlayerPod added to the global list.
        GameData.GetInstance().datas.listBalls.Remove(_tutoBallData);
        Loader.GetInstance().LoadMap("MainMenu", "Menu", string.Empty, Loader.LoadingTypes.Menu, 0, "Menu", true);
    }

	bool _loadingNextMap = false;
	private BallData _tutoBallData;
	#endregion
}
