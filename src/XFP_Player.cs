/*
 * Runs the local first-person player each frame. It reads input, computes shot precision, handles
 * view and shooting, switches postures, and passes movement and state to the motor and animator in
 * a fixed order. Each posture's collider, view limits and animator state come from the
 * postureModifiers list and are applied by SetPosture. Timers on Time.fixedTime (posture interval,
 * action countdown, run cooldown) and two lock flags gate what input may do. The player starts
 * deactivated in Awake until ActivatePlayer unlocks input and the view.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class XFP_Player : MonoBehaviour
{
    /// <summary>
    /// Order matters: SetPosture passes the int value to the animator, so Walk is 0, Crouch 1 and
    /// Crawl 2. Run also uses state 0, while Slide and Plongeon are never sent as ints.
    /// </summary>
    public enum Postures
    {
        Walk,
        Crouch,
        Crawl,
        Run,
        Slide,
        Plongeon
    }

    public delegate void PostureDelegate(Postures _posture);

    #region Variables

    private GameData _Data;
    private GUI_Manager _GUI;

    private Input_Manager _Input;
    private FPS_Motor _Motor;
    public FPS_View _View;
    private FPS_Animator _Animator;
    private FPS_WeaponManager _WeaponManager;
    private FPS_Crosshair _CrossHair;
    private FPS_MystManager _MystManager;
    private FPS_Shooter _Shooter;
    private FPS_AimManager _Aim;
    private EquipmentManager _Equipement;
    private EquipmentBuilder _EquipmentBuilder;
    private LocalPlayer m_localPlayer;
    private PlayerParams _paramsPlayer;
    private BallsManager _BallsManager;

    private CapsuleCollider _Collider;
    private float startColliderRadius;

    public SkinnedMeshRenderer ChestMesh;
    public Transform pelvis;

    public string paramsIK = "------- IK -------";
    private float currentPrecision = 0;
    public MatchPosition leftHandIK;

    /// <summary>
    /// Fixed time of the last accepted posture change. ChangePosture refuses another until
    /// intervalChangePosture seconds pass, and slide start and end also restamp it.
    /// </summary>
    private float lastChangeTime = 0;
    public float intervalChangePosture = 0.5f;
    public string paramsPostures = "------- Postures -------";
    public PostureModifiers currentPosture;
    public List<PostureModifiers> postureModifiers = new List<PostureModifiers>();
    /// <summary>
    /// Plongeon doubles as the "no temporary posture" value, since EndTempPosture restores only
    /// Crawl or Crouch.
    /// </summary>
    public Postures tempPosture; // Posture de base sert à revenir à la bonne posture après s'être mis à couvert.

    /// <summary>
    /// Static, so listeners are shared by all instances. It is raised at the start of each
    /// SetPosture, before any component is changed.
    /// </summary>
    public static PostureDelegate OnChangePosture;

    #region Inputs
    private bool stand;
    private bool crouch;
    private bool crawl;
    private bool jump;
    private bool slide;
    private Vector2 action;
    private float inclinaison;
    private bool course;
    private bool shoot;
    private bool aim;
    public bool allowRun = true;

    #endregion

    #region Actions
    public Action plongeonAction;
    public Action slideAction;

    /// <summary>
    /// Earliest fixed time at which Reload or a dive or slide action is accepted. DoAction sets it
    /// to now plus the action countdown, and entering Run sets it to now plus 1.
    /// </summary>
    private float nextActionTime = 0;
    /// <summary>
    /// Running is refused for 0.5 s after a dive or slide ends.
    /// </summary>
    private float lastRunActionEndTime = 0;
    #endregion

    private float lastBuzzTime = 0;

    private bool activated = false;

    public bool autoCoverShot = true;

    public Buzzer currentBuzzer;

    private bool lockPosture;
    private bool lockMotor;
    #endregion

    public bool IsActivated()
    {
        return activated;
    }

    #region Initialisation
    /// <summary>
    /// Caches sibling components and GUI references, then deactivates the player. The player begins
    /// with input locked, view off and equipment visual hidden.
    /// </summary>
    void Awake()
    {
        _Data = GameData.GetInstance();
        _GUI = GUI_Manager.GetInstance();

        _Input = Input_Manager.GetInstance();
        _Motor = GetComponent<FPS_Motor>();
        _View = GetComponent<FPS_View>();
        _Animator = GetComponent<FPS_Animator>();
        _WeaponManager = GetComponent<FPS_WeaponManager>();
        _CrossHair = GetComponent<FPS_Crosshair>();
        _Equipement = GetComponent<EquipmentManager>();
        _Shooter = GetComponent<FPS_Shooter>();
        _Collider = GetComponent<CapsuleCollider>();
        _Aim = GetComponent<FPS_AimManager>();
        m_localPlayer = GetComponent<LocalPlayer>();

        _MystManager = _GUI.onlyInGame.buee;

        _EquipmentBuilder = GetComponent<EquipmentBuilder>();
        _paramsPlayer = GetComponent<PlayerParams>();
        _BallsManager = GetComponent<BallsManager>();

        DesactivatePlayer();

    }

    /// <summary>
    /// SetPosture(Walk) here gives currentPosture a value before the first Update and FixedUpdate
    /// read it.
    /// </summary>
    void Start()
    {
        DB_Debug.AddLog("Init");

        InitCallbacks();
        InitGUI();
        SetPosture(Postures.Walk);

        ChestMesh.updateWhenOffscreen = true;

        _Animator.OnStartPlongeon += StartPlongeon;
        _Animator.OnEndPlongeon += EndPlongeon;

        _Animator.OnStartSlide += StartSlide;
        _Animator.OnEndSlide += EndSlide;
    }

    /// <summary>
    /// Removes the handlers added in InitCallbacks, so GameData stops calling into this destroyed
    /// component.
    /// </summary>
    void OnDestroy()
    {
        ResetCallbacks();
    }

    void InitCallbacks()
    {
        _Data.OnQuickReloadSuccess += QuickReloadSuccess;
        _Data.OnQuickReloadFail += QuickReloadFailed;
    }

    void ResetCallbacks()
    {
        _Data.OnQuickReloadSuccess -= QuickReloadSuccess;
        _Data.OnQuickReloadFail -= QuickReloadFailed;
    }

    /// <summary>
    /// Compares the player's XFPD balance with the equipped balls' quick-reload cost. If the
    /// balance is too low, a popup is shown; otherwise the purchase is requested and its outcome
    /// arrives through QuickReloadSuccess or QuickReloadFailed.
    /// </summary>
    public void BuyQuickReload()
    {
        if (_Data.datas.player.XFPD < _Equipement.equipedBalls.quickReloadXfpdCost)
        {
            PopupBuilder.GetInstance().CreateValidationPopup().Init(Localization.instance.Get("QuickReload"), Localization.instance.Get("QuickReloadNoXFPD"));
        }
        else
        {
            _Data.BuyQuickReloadBalls(_Equipement.equipedBalls.id);
        }
    }

    /// <summary>
    /// After a paid quick reload, the usable ball total is recomputed before reloading. The
    /// quick-buy control is then turned off.
    /// </summary>
    void QuickReloadSuccess()
    {
        _BallsManager.InitTotalUsableBalls();
        _BallsManager.Reload(false);
        _GUI.onlyInGame.DeactivateQuickBuy();
    }

    void QuickReloadFailed(string _error)
    {
        
    }

    /// <summary>
    /// With an accepted promo, the current weapon and colour are saved through PromoManager before
    /// the promo equipment is equipped in its default colour. Otherwise the equipped weapon is
    /// used. The weapon and items are built locally and, outside offline mode, announced over the
    /// network. Balls are equipped, and EquipmentChange pushes the resulting stats.
    /// </summary>
    public void InitEquipment()
    {
        
        _Equipement.OnCaractChange += EquipmentChange;

        EquipmentData _equipment = null;
        ColorData _color = null;
        if(PromoManager.promoAccepted)
        {
            EquipmentData _lastEquipment = _Equipement.GetEquipedWeapon();
            PromoManager.SetOldEquipment(_lastEquipment, _lastEquipment.GetCurrentColor());

            PromoData _promo = _Data.datas.GetCurrentPromo();
            int equipmentID = _promo.equipmentID;

            // First throws InvalidOperationException if no marker has the promo's equipmentID.
            _equipment = _Data.datas.GetMarqueurs().Where((m) => m.id == equipmentID).First();
            _color = _equipment.GetDefaultColor();
            _Data.datas.EquipEquipment(equipmentID, _color.id);
        }else
        {
            _equipment = _Equipement.GetEquipedWeapon();
            _color = _equipment != null ? _equipment.GetCurrentColor() : null;
        }
        
        if (_equipment != null)
        {
            GameObject weapon = _EquipmentBuilder.SetWeapon(_equipment.id, _equipment.GetActualUpgradesID(), _color.id);
            if(!PhotonNetwork.offlineMode)
                m_localPlayer.SendWeaponInitEvent(_equipment.id, _equipment.GetActualUpgradesID(), _color.id);

            EquipWeapon(weapon);
        }

        int[] equipement = _Equipement.GetEquipedItemsID().ToArray();
        int[] equipementColor = _Equipement.GetEquipedItemsColorID().ToArray();
        _EquipmentBuilder.SetPlayerEquipment(equipement, equipementColor, _paramsPlayer.actualTeam);

        if(!PhotonNetwork.offlineMode)
            m_localPlayer.SendEquipmentInitEvent(equipement, equipementColor);
        
        var balls = GameData.GetInstance().datas.GetEquippedBalls();
        if (balls != null)
        {
            _Equipement.EquipBalls(balls);
            _GUI.onlyInGame.SetQuickReloadPrice(balls.quickReloadXfpdCost);
        }

        _Equipement.RefreshEquipedItems();

        EquipmentChange();
    }

    /// <summary>
    /// WeaponChange is subscribed before SwitchWeapon(0), so a change event raised by that switch
    /// reaches it.
    /// </summary>
    public void EquipWeapon(GameObject _weapon)
    {
        _WeaponManager.AddWeaponToInventory(_weapon);
        _WeaponManager.OnWeaponChange += WeaponChange;
        _WeaponManager.SwitchWeapon(0);
    }

    /// <summary>
    /// Binds the on-screen controls to the named inputs and registers Reload and Buzz as start
    /// callbacks. It also gives the crosshair and aim managers their GUI elements.
    /// </summary>
    void InitGUI()
    {
        _GUI.myPlayer = this;
        _Input.GetInput("Deplacement").mobileAxis = _GUI.onlyInGame.joystickDeplacement;
        Tactil_ViewManager _Axis = _GUI.onlyInGame.tactilArea;
        _Input.GetInput("Rotation").mobileAxis = _Axis._Axis;
        _Input.GetInput("Action").mobileAxis = _GUI.onlyInGame.actionManager;
        _Input.GetInput("Reload").mobileButton = _GUI.onlyInGame.btnReload;
        _Input.GetInput("Reload").startCallback += Reload;

        _Input.GetInput("Buzzer").mobileButton = _GUI.onlyInGame.buzzer;
        _Input.GetInput("Buzzer").startCallback += Buzz;
        _CrossHair.Init(_GUI.onlyInGame.crosshair);
        _Aim.Init(_GUI.onlyInGame.aim);
    }
    #endregion

    #region Boucle
    /// <summary>
    /// Order matters: input flags come first, precision is set before UpdateView shoots with it,
    /// and posture changes run before the motor and animator read the posture.
    /// </summary>
    void Update()
    {
        UpdateParameters();
        UpdatePrecision();
        UpdateView();
        UpdatePosture();
        UpdateMotorMovement();
        UpdateAnimator();
    }

    /// <summary>
    /// While the animator's applyHeight is at least 1, the collider centre height follows the
    /// pelvis. Otherwise it is snapped back to the posture's offset, and only when it differs.
    /// </summary>
    void FixedUpdate()
    {
        if (_Animator.applyHeight >= 1)
        {
            Vector3 center = _Collider.center;
            center.y = pelvis.transform.localPosition.y;
            _Collider.center = center;
        }
        else
        {
            if (_Collider.center.y != currentPosture.colliderOffset.y)
            {
                Vector3 center = _Collider.center;
                center.y = currentPosture.colliderOffset.y;
                _Collider.center = center;
            }
        }
    }
    #endregion

    #region Mettre a jour les entrées clavier
    void UpdateParameters()
    {
        // Cleared every frame; Shoot sets it again when a shot is fired this frame.
        _Animator.shooting = false;
        
        shoot = _Input.GetInput("Shoot").IsPushed();

        if (!allowRun)
        {
            course = false;
        }
        else
        {
            // On ne peut pas courir en meme temps qu'on tire
            course = (_Input.GetInput("Run").IsPushed() && !shoot && !_Animator.slide && !_Animator.plongeon && !_BallsManager.IsReloading() && lastRunActionEndTime + 0.5f <= Time.fixedTime);
        }

        action = _Input.GetInput("Action").GetAxis();

        if (!_GUI.onlyInGame.actionManager.used) // Si actionManager n'est pas utilisé, alors on prend les entrées pour faire tourner la vue
            _View.InputRotation = _Input.GetInput("Rotation").GetAxis();
        else // Sinon on met les entrée de rotation à zero.
            _View.InputRotation = Vector2.zero;

        switch (_Input.CurrentMode)
        {
            case Input_Manager.InputMode.Keyboard:
                jump = _Input.GetInput("Stand").IsPushed();
                slide = _Input.GetInput("Crouch").IsPushed();
                break;
            case Input_Manager.InputMode.Tactil:
                // Touch mode reads jump and slide from the action axis: y above 1 jumps and y
                // below -1 slides. Keyboard and Moga use the same buttons.
                jump = (action.y > 1);
                slide = (action.y < -1);
                break;
            case Input_Manager.InputMode.Moga:
                jump = _Input.GetInput("Stand").IsPushed();
                slide = _Input.GetInput("Crouch").IsPushed();
                break;
            default:
                break;
        }

        inclinaison = _Input.GetInput("Inclinaison").GetAxis().x;
    }
    #endregion

    #region Mettre a jour la vue, tirer, rotation
    void UpdateView()
    {
        // On empeche la rotation de vue lorsqu'on fait un slide ou un plongeon pour pas que la camera soit décalée
        if (_Animator.plongeon || _Animator.slide)
        {
            Vector2 _viewInput = _View.InputRotation;
            _viewInput.x = 0;
            _View.InputRotation = _viewInput;
        }

        // Releasing fire with autoCoverShot on returns from any temporary cover posture that Shoot
        // raised.
        if (shoot)
        {
            Shoot();
        }
        else if (autoCoverShot)
        {
            EndTempPosture();
        }

        // Lean input applies only while standing still. When moving it eases to 0 at a Lerp factor
        // of deltaTime*5, about 0.08 per frame at 60 fps.
        if(_Motor.MoveDirection == Vector2.zero)
            _Animator.inclinaison = inclinaison;
        else
            _Animator.inclinaison = Mathf.Lerp(_Animator.inclinaison, 0, Time.deltaTime * 5);
    }

    /// <summary>
    /// Shots are allowed while reloading only if the equipment permits reload shooting, and never
    /// during a slide or dive. With autoCoverShot, a crouched player behind an obstacle under 1.4
    /// stands to Walk, and a crawling player behind one under 1 rises to Crouch. Each rise happens
    /// only if there is headroom. The tempPosture check stops a crawl that already rose to Crouch
    /// from rising again to Walk.
    /// </summary>
    void Shoot()
    {
        if (!_BallsManager.IsReloading() || _Equipement.ReloadShoot)
        {
            if (!_Animator.plongeon && !_Animator.slide)
            {
                _Shooter.Shoot(currentPrecision);
                _Animator.shooting = true;

                if (autoCoverShot)
                {
                    if (currentPosture.posture == Postures.Crouch && tempPosture != Postures.Crawl)
                    {
                        if (DetectObstacleHeight(1.4f))
                        {
                            if (!IsThereObstacleUp(GetModifierFromPosture(Postures.Walk).colliderHeight))
                            {
                                SetTempPosture(Postures.Walk);
                            }
                        }
                    }
                    else
                    {
                        if (currentPosture.posture == Postures.Crawl)
                        {
                            if (DetectObstacleHeight(1))
                            {
                                if (!IsThereObstacleUp(GetModifierFromPosture(Postures.Crouch).colliderHeight))
                                {
                                    SetTempPosture(Postures.Crouch);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reload waits out the same countdown as dive and slide actions.
    /// </summary>
    void Reload()
    {
        if (nextActionTime <= Time.fixedTime)
            _BallsManager.Reload();
    }

    /// <summary>
    /// True when the first forward cast hits something whose tag does not contain "Ground" and the
    /// cast with _height hits nothing. That pattern means a low obstacle in front.
    /// </summary>
    bool DetectObstacleHeight(float _height)
    {
        RaycastHit _shot = _Shooter.FrontShot(2, -1);
        if (_shot.transform != null && !_shot.transform.tag.Contains("Ground"))
        {
            RaycastHit _shot2 = _Shooter.FrontShot(2, _height);
            if (_shot2.transform == null)
            {
                return true;
            }
        }

        return false;
    }
    #endregion

    #region Mettre a jour les parametres du motor
    void UpdateMotorMovement()
    {
        // lockMotor also stops all movement.
        if ((_BallsManager.IsReloading() && currentPosture.posture == Postures.Crawl) || lockMotor) // On ne peut pas bouger en crawl
            _Motor.MoveDirection = Vector2.zero;
        else
            _Motor.MoveDirection = _Input.GetInput("Deplacement").GetAxis();

    }
    #endregion

    #region Posture
    /// <summary>
    /// Input-driven transitions: Crawl rises to Crouch on run or jump when there is headroom.
    /// Crouch goes to Run, to Walk when there is headroom, or down to Crawl. Walk goes to Run or to
    /// Crouch. Run drops to Walk when running stops. While running, jump dives at level 40 or more
    /// and slide slides at level 30 or more. All of this is skipped while lockPosture is set.
    /// </summary>
    void UpdatePosture()
    {
        if (!lockPosture)
        {
            switch (currentPosture.posture)
            {
                case Postures.Crawl:
                    if (course && !IsThereObstacleUp(GetModifierFromPosture(Postures.Crouch).colliderHeight))
                    {
                        ChangePosture(Postures.Crouch);
                    }
                    else
                    {
                        if (jump && !IsThereObstacleUp(GetModifierFromPosture(Postures.Crouch).colliderHeight))
                        {
                            ChangePosture(Postures.Crouch);
                        }
                    }
                    break;

                case Postures.Crouch:
                    if (course)
                        ChangePosture(Postures.Run);
                    else
                    {
                        if (jump && !IsThereObstacleUp(GetModifierFromPosture(Postures.Walk).colliderHeight))
                            ChangePosture(Postures.Walk);
                        else
                            if (slide)
                                ChangePosture(Postures.Crawl);
                    }
                    break;

                case Postures.Walk:
                    if (course)
                        ChangePosture(Postures.Run);
                    else
                        if (slide)
                            ChangePosture(Postures.Crouch);
                    break;

                case Postures.Run:
                    if (!_Animator.plongeon && !_Animator.slide)
                    {
                        if (!course)
                            ChangePosture(Postures.Walk);
                        else
                        {
                            if (jump)
                            {
                                if (GameData.GetInstance().datas.player.level >= 40)
                                    DoAction(plongeonAction);
                            }
                            else
                            {
                                if (slide)
                                {
                                    if (GameData.GetInstance().datas.player.level >= 30)
                                        DoAction(slideAction);
                                }
                            }
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Casts a 0.2-radius sphere straight up from the player's position over _distance. It hits
    /// only colliders on the BallImpact layer.
    /// </summary>
    bool IsThereObstacleUp(float _distance)
    {
        int layerMask = 1 << LayerMask.NameToLayer("BallImpact");
        if (Physics.SphereCast(new Ray(transform.position, Vector3.up), 0.2f, _distance, layerMask))
        {
            return true;
        }
        else
            return false;
    }
    #endregion

    #region Gestion des actions
    /// <summary>
    /// Ignored until nextActionTime. A dive sets the animator flag and motor dive, and the posture
    /// follows from StartPlongeon. A slide sets the Slide posture directly, bypassing the change
    /// interval. Clearing Run stops running input, and the countdown blocks further actions. For
    /// example, countdown 2 at fixed time 10 allows the next action at 12.
    /// </summary>
    void DoAction(Action _action)
    {
        if (nextActionTime <= Time.fixedTime)
        {
            _MystManager.IncreaseMyst(_action.mystCost);
            if (_action.type == Action.TypeAction.Plongeon)
            {
                _Animator.plongeon = true;
                _Motor.ActivePlongeon();
            }
            else if (_action.type == Action.TypeAction.Slide)
            {
                SetPosture(Postures.Slide);
                _Animator.slide = true;
            }

            _Input.GetInput("Run").SetPushed(false);
            nextActionTime = Time.fixedTime + _action.countdown;
        }
    }

    void StartPlongeon()
    {
        SetPosture(Postures.Plongeon);
    }

    /// <summary>
    /// A dive always lands in Crawl and starts the 0.5 s no-run window.
    /// </summary>
    void EndPlongeon()
    {
        SetPosture(Postures.Crawl);
        lastRunActionEndTime = Time.fixedTime;
    }

    void StartSlide()
    {
        lastChangeTime = Time.fixedTime;
    }

    /// <summary>
    /// Restamping lastChangeTime makes the posture interval count from the slide's end before the
    /// player can leave Crouch.
    /// </summary>
    void EndSlide()
    {
        lastChangeTime = Time.fixedTime;
        SetPosture(Postures.Crouch);
        lastRunActionEndTime = Time.fixedTime;
    }
    #endregion

    #region Viser
    public void Aim()
    {
        if (!course && !_Animator.slide && !_Animator.plongeon)
            _Aim.ChangeState();
    }

    void Buzz()
    {
        // The 5 s cooldown is stamped even when there is no GameMode or current buzzer.
        if (lastBuzzTime + 5 <= Time.time)
        {
            lastBuzzTime = Time.time;

            if (GameMode.Instance != null && currentBuzzer != null)
            {
                GameMode.Instance.SendBuzzerActivation(gameObject, currentBuzzer);
            }
        }
    }
    #endregion

    #region Changer de posture
    /// <summary>
    /// Throttled by intervalChangePosture. With 0.5, a change at time 3.0 blocks others until 3.5.
    /// Entering Run first turns aiming off.
    /// </summary>
    public void ChangePosture(Postures _posture)
    {
        if (lastChangeTime + intervalChangePosture <= Time.fixedTime)
        {
            if (_posture == Postures.Run)
                _Aim.DeactivateAim();

            SetPosture(_posture);
            lastChangeTime = Time.fixedTime;
        }
    }

    /// <summary>
    /// postureModifiers must hold an entry for every posture passed here, since a missing one
    /// leaves currentPosture null. The collider shape, view limits, field of view and sensitivity
    /// are copied from the entry, and the GUI buttons are switched.
    /// </summary>
    public void SetPosture(Postures _posture, float _speed = 0)
    {
        if (OnChangePosture != null)
            OnChangePosture(_posture);

        DB_Debug.AddLog("Change posture to : " + _posture);
        currentPosture = GetModifierFromPosture(_posture);

        // Changer le trigger du motor
        _Motor.SetMoveState(currentPosture.posture.ToString());




        // Changer les proprietes du capsule collider
        _Collider.direction = (int)currentPosture.direction;
        _Collider.height = currentPosture.colliderHeight;
        Vector3 _center = _Collider.center;
        _center = currentPosture.colliderOffset;
        _Collider.center = _center;
        _Collider.radius = currentPosture.radius;
        // Changer les proprietes de FPS_View
        _View.minimumY = currentPosture.minRotationY;
        _View.maximumY = currentPosture.maxRotationY;
        _View.ChangeFocale(currentPosture.fieldOfView);
        _View.sensitivityModifier = currentPosture.sensitivityModifier;

        // Changer les boutons à afficher

        _GUI.onlyInGame.ChangePosture(_posture);

        // Starting to run blocks dive, slide and reload for 1 s and plays animator state 0.
        if (_posture == Postures.Run)
        {
            nextActionTime = Time.fixedTime + 1;
            _Animator.ChangeStateTo(0, _speed);
        }

        // Slide and Plongeon animations are driven by the animator flags set in DoAction instead.
        if (_posture != Postures.Slide && _posture != Postures.Plongeon && _posture != Postures.Run)
            _Animator.ChangeStateTo((int)_posture, _speed);
    }

    /// <summary>
    /// Remembers the current posture for EndTempPosture. It switches immediately, bypassing the
    /// change interval.
    /// </summary>
    void SetTempPosture(Postures _posture)
    {
        DB_Debug.AddLog("Set Temp Posture : " + _posture);

        tempPosture = currentPosture.posture;

        SetPosture(_posture);
    }

    /// <summary>
    /// Called every non-shooting frame with autoCoverShot on. Resetting tempPosture to Plongeon
    /// makes the restore happen once.
    /// </summary>
    void EndTempPosture()
    {
        if (tempPosture == Postures.Crawl || tempPosture == Postures.Crouch)
        {
            DB_Debug.AddLog("Reset posture to : " + tempPosture);
            SetPosture(tempPosture);
            tempPosture = Postures.Plongeon;
        }
    }
    #endregion

    #region Mettre a jour l'animator en fonction des données du motor
    /// <summary>
    /// Myst rises every frame the motor's move state is named "Run" and the motor is unlocked, and
    /// falls otherwise.
    /// </summary>
    void UpdateAnimator()
    {
        _Animator.speed = _Motor.GetAnimatorSpeedRatio();
        _Animator.moveDirection = _Motor.MoveDirection;
        _Animator.viewHeight = _View.rotation.y;

        if (_Motor.GetCurrentMoveState().name == "Run" && !lockMotor)
        {
            _Animator.running = true;
            _MystManager.IncreaseMyst();

        }
        else
        {
            _Animator.running = false;
            _MystManager.DecreaseMyst();
        }
    }

    bool IsPositionSafeToMoveView(Vector3 _position)
    {
        return true;
    }
    #endregion

    #region Mettre a jour l'equipement
    /// <summary>
    /// Ventilation lowers myst gain and raises myst loss by the same amount. A Weight of -0.1 gives
    /// a motor speedRatio of 0.9. Animator fireRate is the shooter's rate over 20, so 10 becomes
    /// 0.5. BallsManager.Init runs after its reload speed is set.
    /// </summary>
    public void EquipmentChange()
    {
        _MystManager.MystIncreaseModifier = -_Equipement.Ventilation;
        _MystManager.MystDecreaseModifier = _Equipement.Ventilation;
        _Shooter.fireRate = _Equipement.FireRate;
        _Shooter.maxCapacity = (int)_Equipement.Capacity;
        _Shooter.unlimitedAmmo = _Equipement.unlimitedAmmo;
        _Motor.speedRatio = 1 + _Equipement.Weight;
        _BallsManager.reloadSpeedModifier = _Equipement.ReloadSpeed;
        _Animator.reloadShoot = _Equipement.ReloadShoot;
        _BallsManager.Init();
        _Animator.fireRate = _Shooter.fireRate / 20f;
    }

    /// <summary>
    /// Picks moving or static accuracy by motor speed above 0.1 and adds the posture modifier. It
    /// then applies the reload malus and aim bonus and scales by 1/100. For example, static 70 +
    /// modifier 10 + aim 10 gives 0.9, a crosshair size of 0.1, and 0.9 passed to Shoot.
    /// </summary>
    void UpdatePrecision()
    {
        currentPrecision = 0;
        if (_Motor.GetCurrentSpeed() > 0.1f)
            currentPrecision = _Equipement.Accuracy_Move + currentPosture.movingModifier;
        else
            currentPrecision = _Equipement.Accuracy_Static + currentPosture.staticModifier;

        if (_BallsManager.IsReloading())
        {
            currentPrecision += _BallsManager.precisionMalus;
        }

        if (_Aim.IsAimModeActivated())
        {
            currentPrecision += _Aim.precisionBonus;
        }

        currentPrecision = currentPrecision / 100;
        _CrossHair.SetSize(1 - currentPrecision);
    }
    #endregion

    /// <summary>
    /// Returns null when no modifier matches the posture.
    /// </summary>
    public PostureModifiers GetModifierFromPosture(Postures _posture)
    {
        return postureModifiers.Where((p) => p.posture == _posture).FirstOrDefault();
    }

    /// <summary>
    /// The left-hand target is looked up as a direct child named LeftHandPosition, then under a
    /// child named Parent. The shooter gets the Canon and CanonBack transforms from the weapon's
    /// children.
    /// </summary>
    void WeaponChange(GameObject _weapon)
    {
        leftHandIK.destinationElement = _weapon.transform.FindChild("LeftHandPosition");
        if(leftHandIK.destinationElement == null)
        {
            leftHandIK.destinationElement = _weapon.transform.FindChild("Parent").FindChild("LeftHandPosition");
        }

        _Shooter.SetCanon(_weapon.transform.GetComponentInChildren<Canon>().transform, _weapon.transform.GetComponentInChildren<CanonBack>().transform);
    }


    /// <summary>
    /// Restores a fresh state with full balls, no aim, Walk posture, a reset animator and zero
    /// myst.
    /// </summary>
    public void ReinitPlayer()
    {
        _BallsManager.InstantReload();
        _Aim.DeactivateAim();
        SetPosture(Postures.Walk);
        _Animator.Reset();
        _MystManager.ForceMyst(0);
    }

    /// <summary>
    /// Locks input before switching the UI to the out screen. It then forces Walk, marks the
    /// animator out, stops reloading and sends the hit to the network.
    /// </summary>
    public void GetHit(bool _outOfField = false)
    {
        _Input.Lock();
        if (_outOfField)
            _GUI.onlyInGame.ShowOutOfField();
        else
            _GUI.onlyInGame.ShowOutHit();

        SetPosture(Postures.Walk);
        _Animator.isOut = true;
        _BallsManager.ForceStopReload();

        m_localPlayer.SendGetHitEvent();
    }

    public void ActivatePlayer()
    {
        DB_Debug.AddLog("Player activated");
        activated = true;
        _Input.Unlock();
        ActivateView();
        ResetParams();
    }
    public void DesactivatePlayer()
    {
        _BallsManager.ForceStopReload();
        DB_Debug.AddLog("Player Desactivated");
        activated = false;
        _Input.Lock();
        _View.Desactivate();
        _EquipmentBuilder.HideVisual();
        ResetParams();
    }

    /// <summary>
    /// Clears captured input and motor direction on activation and deactivation, so no action
    /// carries over.
    /// </summary>
    void ResetParams()
    {
        _Animator.shooting = false;
        shoot = false;
        course = false;
        action = Vector2.zero;
        _View.InputRotation = Vector2.zero;
        jump = false;
        slide = false;
        inclinaison = 0;
        _Motor.MoveDirection = Vector2.zero;
    }

    /// <summary>
    /// Besides the camera, this shows the equipment visual and points the GUI labels at the view's
    /// camera.
    /// </summary>
    public void ActivateView()
    {
        _View.Activate();
        _EquipmentBuilder.ShowVisual();
        _GUI.inGameAndOut.ChangeLabelsCamera(_View._MainCamera);
    }

    public void DesactivateView()
    {
        _View.Desactivate();
    }

    public void PlayVictoryAnim()
    {
        SetPosture(Postures.Walk);
        _Animator.win2 = true;
    }

    public void PlayDefeatAnim()
    {
        SetPosture(Postures.Walk);
        _Animator.loose = true;
    }

    /// <summary>
    /// While locked, UpdateMotorMovement zeroes movement and UpdateAnimator treats the player as
    /// not running.
    /// </summary>
    public void LockMotor()
    {
        lockMotor = true;
    }

    public void UnlockMotor()
    {
        lockMotor = false;
    }

    /// <summary>
    /// Blocks only the input transitions in UpdatePosture. Direct SetPosture calls still apply.
    /// </summary>
    public void LockChangePosture()
    {
        lockPosture = true;
    }

    public void UnLockChangePosture()
    {
        lockPosture = false;
    }
}
