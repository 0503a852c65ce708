/*
 * Drives the in-game NGUI overlay by switching widgets on and off: hit and reload indicators, ball
 * counters, quick-reload price labels, the posture icon, the sprint and shoot controls, and blink
 * highlight objects. Show calls Init the first time it runs, and Init creates the movement
 * joystick from Resources, so joystickDeplacement is null until then. Hide turns off the transient
 * indicators and every blink object, disables the joystick, and then defers to the base class.
 * SetSprintMode and SetShootMode point the "Run" and "Shoot" inputs of the Input_Manager singleton
 * at a different on-screen control and record the choice in currentSprintMode and
 * currentShootMode.
 */
using UnityEngine;

public class IG_OnlyInGame : IG_Base {

	/// <summary>
	/// Each value selects, in SetShootMode, which control the "Shoot" input reads and which mode
	/// tactilArea is put in.
	/// </summary>
	public enum ShootMode{
		FixedButton,
		NoButton,
		MovingButton
	}	

	/// <summary>
	/// DoubleTap has no button of its own, so ShowSprint shows nothing for it.
	/// </summary>
	public enum SprintMode{
		Left,
		Bot,
		DoubleTap
	}
	
	public Tactil_ViewManager	tactilArea;
	
	public GameObject	outHit;
	public GameObject	outOfField;
	public GameObject	reloading;
	
	public GameObject				actionManagerParent;
	public Tactil_ActionManager		actionManager;
	public GameObject				actionManagerBlinkUp, actionManagerBlinkDown;
	public UISprite					currentPosture;
	public string					standName, crouchName, crawlName;
	
	public Input_NGUI_Button	shoot;
	public GameObject	movableShoot;
	public GameObject	shootBlink;
	public GameObject	joystickBlink;
	public Input_NGUI_Button	buzzer;
	public Input_NGUI_Button	sprintLeft;
	public GameObject			sprintLeftVisual;
	public GameObject			sprintLeftBlink;
	public Input_NGUI_Button	sprintBot;
	public GameObject			sprintBotVisual;
	public GameObject			sprintBotBlink;
	/// <summary>
	/// Hidden in the inspector because Init fills it from the instantiated prefab rather than from
	/// a scene reference.
	/// </summary>
	[HideInInspector]
	public Input_Joystick_EasyTouch	joystickDeplacement;
	public GameObject		deplacementBlink;
	
	public Input_NGUI_Button	btnReload;

	public GameObject	billesParent;
	public GameObject	noQuickReloadParent;
	public UILabel		nbrBillesPodsMax;
	public UILabel		nbrBillesPodsRestantes;
	public UILabel		nbrBillesChargeurMax;
	public UILabel		nbrBillesChargeurRestantes;
	public UISprite		fillPodsQuantity;
	
	public GameObject	quickReloadParent;
	public UILabel		quickReloadCost;

    public GameObject   reloadBlinkSprite;
    public UISprite     reloadFilledSprite;
	
	public UISprite		fond_masque;
	
	public NGUI_ClignotementAlpha	needToReload;
	
	public UISprite					crosshair;
	public UISprite					aim;

    public FPS_MystManager   buee;
    /// <summary>
    /// Set only by Init; Show checks it so the joystick is instantiated once per Show cycle path.
    /// </summary>
    private bool             inited;

    /// <summary>
    /// Only a starting value: the "Shoot" input is not rebound until SetShootMode is called.
    /// </summary>
    private ShootMode currentShootMode = ShootMode.NoButton;

    /// <summary>
    /// Set in the inspector or by SetSprintMode; ShowSprint decides which button to show from this
    /// value.
    /// </summary>
    public SprintMode currentSprintMode;

	public ShootMode	CurrentShootMode{
		get{ return currentShootMode;}
	}
	
	public override void Show () {

        // Init must run before the next line, because joystickDeplacement is still null until
        // then.
        if (!inited) Init();
		
		joystickDeplacement.gameObject.SetActive(true);

		base.Show();
	}
	
	public override void Hide (bool _keepVisible = false) {

		HideOutHit();
		HideOutOfField();
		
		HideReloadAction();
		HideBuzzer();
		HideQuickReloadLabels();
		
		StopBlinkActionManagerUp();
		StopBlinkActionManagerDown();
		StopBlinkDeplacement();
        StopBlinkReload();
		StopBlinkShoot();
		StopBlinkSprintBot();
		StopBlinkSprintLeft();
		StopBlinkJoystick();
		
		// Instantiate in Init is given no parent, so the joystick is not under this panel and has
		// to be disabled on its own.
		joystickDeplacement.gameObject.SetActive(false);
		
		base.Hide(_keepVisible);
	}

	/// <summary>
	/// Calls the base Init first, then loads the "MoveJoystick" prefab and keeps its
	/// Input_Joystick_EasyTouch component.
	/// </summary>
	public override void Init () {
		base.Init ();

        GameObject g = GameObject.Instantiate(Resources.Load("MoveJoystick")) as GameObject;
        g.name = "MoveJoystick";
        joystickDeplacement = g.GetComponent<Input_Joystick_EasyTouch>();

        inited = true;
        // The moving shoot visual starts disabled whatever its state in the scene.
        movableShoot.SetActive(false);
	}
	
	public void ShowOutOfField(){
	}
	
	public void HideOutOfField(){
	}
	
	public void ShowOutHit(){
		outHit.SetActive(true);
	}
	
	public void HideOutHit(){
		outHit.SetActive(false);
	}
	
	public void ShowReloadAction(){
		reloading.SetActive(true);
	}
	
	public void HideReloadAction(){
		reloading.SetActive(false);
	}
	
	public void ShowBtnReload(){
		btnReload.gameObject.SetActive(true);
	}
	
	public void HideBtnReload(){
		btnReload.gameObject.SetActive(false);
	}
	
	public void SetNbrBillesPodsMax(int _nbrBillesPodsMax){
		nbrBillesPodsMax.text = _nbrBillesPodsMax.ToString();
	}
	
	/// <summary>
	/// The cast to float avoids integer division, which would give 0 for any partial stock.
	/// Example: 30 balls left of 120 gives a fillAmount of 0.25.
	/// </summary>
	public void SetNbrBillesPodsRestantes(int _totalUsableBallsCurrent, int _totalUsableBallsMax){
        nbrBillesPodsRestantes.text = _totalUsableBallsCurrent.ToString();
        fillPodsQuantity.fillAmount = (float)_totalUsableBallsCurrent / _totalUsableBallsMax;
    }
	
	public void SetNbrBillesChargeurMax(int _nbr){
		nbrBillesChargeurMax.text = _nbr.ToString();
	}
	
	public void SetNbrBillesChargeurRestantes(int _nbr){
		nbrBillesChargeurRestantes.text = _nbr.ToString();
	}
	
	public void ShowNormalBallsQuantity(){
		noQuickReloadParent.SetActive(true);
	}
	
	public void HideNormalBallsQuantity(){
		noQuickReloadParent.SetActive(false);
	}
	
	public void ShowQuickReloadLabels(){
		quickReloadParent.SetActive(true);
	}
	
	public void HideQuickReloadLabels(){
		quickReloadParent.SetActive(false);
	}
	
	public void SetQuickReloadPrice(float _price){
		// The float is formatted with its default ToString, so 2.5 shows as "2.5 XFP$".
		quickReloadCost.text = _price+" XFP$";
	}
	
	public void SwapBalls(Color _color){
		
	}
	
	public void ShowBuzzer(){
		// Moves the buzzer onto the shoot button's position before enabling it, so it appears in
		// the same place.
		buzzer.transform.position = shoot.transform.position;
		buzzer.gameObject.SetActive(true);
	}
	
	public void HideBuzzer(){
		buzzer.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Postures other than Walk, Crouch and Crawl match no case and leave the current sprite
	/// unchanged.
	/// </summary>
	public void ChangePosture(XFP_Player.Postures _posture){
		
		switch (_posture) {
		    case XFP_Player.Postures.Walk:
			    currentPosture.spriteName = standName;
		    break;
			
		    case XFP_Player.Postures.Crouch:
			    currentPosture.spriteName = crouchName;
		    break;
			
		    case XFP_Player.Postures.Crawl:
			    currentPosture.spriteName = crawlName;
		    break;
		}
	}
	
	public void HidePostureManager(){
		currentPosture.gameObject.SetActive(false);
	}
	
	public void ShowPostureManager(){
		currentPosture.gameObject.SetActive(true);
	}

    public void StartBlinkReload() {
        reloadBlinkSprite.SetActive(true);
    }

    public void StopBlinkReload() {
        reloadBlinkSprite.SetActive(false);
    }
	
	public void ShowSprint() {
		
		// DoubleTap matches no case, so no button appears; sprint then comes from the double-tap
		// component on the joystick.
		switch(currentSprintMode){
			case SprintMode.Left: ShowSprintLeft (); break;
			case SprintMode.Bot: ShowSprintBot (); break;
		}
	}
	
	/// <summary>
	/// Hides both buttons whatever the mode, so switching modes never leaves the old button on
	/// screen.
	/// </summary>
	public void HideSprint() {
		HideSprintBot();
		HideSprintLeft();
	}

	void ShowSprintLeft () {
		// Disables the button's parent rather than the button itself, so its container goes with
		// it; the separate visual is toggled alongside.
		sprintLeft.transform.parent.gameObject.SetActive(true);
		sprintLeftVisual.SetActive(true);
	}
	
	void HideSprintLeft () {
		sprintLeft.transform.parent.gameObject.SetActive(false);
		sprintLeftVisual.SetActive(false);
	}

    public void StartBlinkSprintLeft()
    {
        sprintLeftBlink.SetActive(true);
    }

    public void StopBlinkSprintLeft()
    {
        sprintLeftBlink.SetActive(false);
    }


    void ShowSprintBot () {
		sprintBot.transform.parent.gameObject.SetActive(true);
		sprintBotVisual.SetActive(true);
	}
	
	void HideSprintBot () {
		sprintBot.transform.parent.gameObject.SetActive(false);
		sprintBotVisual.SetActive(false);
	}

    public void StartBlinkSprintBot()
    {
        sprintBotBlink.SetActive(true);
    }

    public void StopBlinkSprintBot()
    {
        sprintBotBlink.SetActive(false);
    }

    public void StartBlinkActionManagerUp() {
        actionManagerBlinkUp.SetActive(true);
    }

    public void StopBlinkActionManagerUp() {
        actionManagerBlinkUp.SetActive(false);
    }

    public void StartBlinkActionManagerDown() {
        actionManagerBlinkDown.SetActive(true);
    }

    public void StopBlinkActionManagerDown() {
        actionManagerBlinkDown.SetActive(false);
    }

    public void StartBlinkShoot() {
        shootBlink.SetActive(true);
    }

    public void StopBlinkShoot() {
        shootBlink.SetActive(false);
    }

    public void StartBlinkDeplacement()
    {
        deplacementBlink.SetActive(true);
    }

    public void StopBlinkDeplacement()
    {
        deplacementBlink.SetActive(false);
    }

    public void StartBlinkJoystick()
    {
        joystickBlink.SetActive(true);
    }

    public void StopBlinkJoystick()
    {
        joystickBlink.SetActive(false);
    }
	

	public void ShowShootButton(){
		shoot.gameObject.SetActive(true);
	}
	
	public void HideShootButton(){
		shoot.gameObject.SetActive(false);
	}
	
	public void SetFondMasque(PlayerParams.Team _team){
		// The enum value's name is appended to the prefix, so each team needs a sprite named after
		// it in the atlas.
		fond_masque.spriteName = "fond_masque_"+_team;
	}

    /// <summary>
    /// Swaps the normal ball counters for the quick-reload price labels; DeactivateQuickBuy does
    /// the reverse.
    /// </summary>
    public void ActiveQuickBuy() {
        HideNormalBallsQuantity();
        ShowQuickReloadLabels();
    }

    public void DeactivateQuickBuy() {
        ShowNormalBallsQuantity();
        HideQuickReloadLabels();
    }

    /// <summary>
    /// Sets the reload fill sprite.
    /// </summary>
    /// <param name="_value">New reload fill sprite value, between 0 and 1.</param>
    public void SetReloadFillSprite(float _value) {
        reloadFilledSprite.fillAmount = _value;
    }
	
	/// <summary>
	/// Cycles Left to Bot to DoubleTap and back to Left, each step going through SetSprintMode.
	/// </summary>
	public void SwitchSprintButton() {
		
		switch(currentSprintMode) {
			
			case SprintMode.DoubleTap: SetSprintMode(SprintMode.Left); break;
			case SprintMode.Bot: SetSprintMode(SprintMode.DoubleTap); break;
			case SprintMode.Left: SetSprintMode(SprintMode.Bot); break;
		}
	}
	
	/// <summary>
	/// Hides both sprint buttons first, rebinds "Run", stores the mode, and then ShowSprint reads
	/// the updated field to show the new button. DoubleTap reads a component from
	/// joystickDeplacement, so Init must have run before it is chosen.
	/// </summary>
	public void SetSprintMode(SprintMode _newMode){

		HideSprint();
		
		switch(_newMode) {
		
			case SprintMode.Left:			
				Input_Manager.GetInstance().GetInput("Run").mobileButton = sprintLeft;
				currentSprintMode = SprintMode.Left;
				break;
			
			case SprintMode.DoubleTap:				
				Input_Manager.GetInstance().GetInput("Run").mobileButton = joystickDeplacement.GetComponent<Input_Tactil_Button_DoubleTap>();
				currentSprintMode = SprintMode.DoubleTap;
				break;
			
			case SprintMode.Bot:
				Input_Manager.GetInstance().GetInput("Run").mobileButton = sprintBot;
				currentSprintMode = SprintMode.Bot;
				break;	
		}
		
		ShowSprint();
	}
	
	/// <summary>
	/// FixedButton binds the visible shoot button, sets tactilArea to no touch shooting and turns
	/// off its long-tap visual. NoButton and MovingButton both bind tactilArea._Shoot and hide the
	/// fixed button, and differ only in the mode given to tactilArea.
	/// </summary>
	public void SetShootMode(ShootMode _mode){
		
		DB_Debug.AddLogWarning("Set shoot mode : "+_mode);
		
		switch(_mode) {

			case ShootMode.FixedButton:
				Input_Manager.GetInstance().GetInput("Shoot").mobileButton = shoot;
				tactilArea.CurrentShootMode = Tactil_ViewManager.ShootMode.None;
				ShowShootButton();
				tactilArea.DeactivateLongTapVisual();
				currentShootMode = ShootMode.FixedButton;
				break;			
				
			case ShootMode.NoButton:
				Input_Manager.GetInstance().GetInput("Shoot").mobileButton = tactilArea._Shoot;
				tactilArea.CurrentShootMode = Tactil_ViewManager.ShootMode.LongTapShoot;
				HideShootButton();
				currentShootMode = ShootMode.NoButton;
				break;
				
			case ShootMode.MovingButton:
				Input_Manager.GetInstance().GetInput("Shoot").mobileButton = tactilArea._Shoot;
				tactilArea.CurrentShootMode = Tactil_ViewManager.ShootMode.MovingShootButton;
				HideShootButton();
				currentShootMode = ShootMode.MovingButton;
				break;
		}
	}
}
