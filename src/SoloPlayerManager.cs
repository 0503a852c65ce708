/*
 * Spawns the first-person player for solo play and wires its components, then finishes setup in
 * two steps run 0.1 seconds apart through Invoke. Other code reaches it through the static
 * Instance set in Awake. ReinitPlayer puts the player back at this object's position and rotation
 * and reloads instantly. The ball manager is fetched only in the last step, so anything using it,
 * ReinitPlayer included, must wait about 0.2 seconds after Awake.
 */
using UnityEngine;

public class SoloPlayerManager : MonoBehaviour {
	
	/// <summary>
	/// Set in Awake; if several exist, the last one to wake holds it.
	/// </summary>
	public static SoloPlayerManager Instance;
	
	public XFP_Player _player;
	public EquipmentManager _Equipment;
	public GUI_Manager _Gui;
	public Input_Manager _Input;
	public BallsManager _ballsManager;
	public FPS_Shooter _shooter;
	
	[SerializeField]
	private bool testMode = false;
	[SerializeField]
	private bool autoActivatePlayer = false;

	private void Awake()
	{
		SoloPlayerManager.Instance = this;
		this.InstantiatePlayer();
	}
	
	public void InstantiatePlayer()
	{
		// Loaded from Resources and placed at this object's transform, which ReinitPlayer also
		// uses as the respawn point.
		GameObject newPlayer = Object.Instantiate(Resources.Load("MainCharacterFPS"), this.transform.position, this.transform.rotation) as GameObject;
		
		this._player = newPlayer.GetComponent<XFP_Player>();
		this._Equipment = this._player.GetComponent<EquipmentManager>();
		this._Input = Input_Manager.GetInstance();
		this._Gui = GUI_Manager.GetInstance();
		this._shooter = this._player.GetComponent<FPS_Shooter>();
		
		this.Invoke("BasePlayerInit", .1f);
	}
	
	private void BasePlayerInit()
	{
		// Photon's offline mode lets its networking calls run locally without a server connection.
		PhotonNetwork.offlineMode = true;
		
		// Test mode equips fixed items and stats in place of the player's own equipment.
		if(this.testMode)
		{
			this.EquipPlayerWithWeapon("Marker_XFP_Kavoch");
			this.EquipPlayerPod("Pod_DYE_Assault");
			this.EquipPlayerJersey("Jersey_XFP_Basic_MAT_BlackYellow");
			this.InitPlayerCarac();
		}
		else
		{
			this._player.InitEquipment();
		}
		
		this.Invoke("FinalPlayerInit", .1f);
	}
	
	
	private void FinalPlayerInit()
	{
		this._ballsManager = this._player.GetComponent<BallsManager>();
		if(this.testMode)
		{
			// Only test mode calls Init on the ball manager here.
			this._ballsManager.Init();
		}
		
		this._ballsManager.InstantReload(true);
		
		if(this.autoActivatePlayer)
			ActivePlayer();
	}
	
	private void EquipPlayerWithWeapon(string _name)
	{
		GameObject markerWeapon = this._player.GetComponent<EquipmentBuilder>().InstantiateWeapon(_name);
		this._player.EquipWeapon(markerWeapon);
	}
	
	private void EquipPlayerPod(string _name)
	{
		BallsManager ballM = this._player.GetComponent<BallsManager>();
		ballM.podPrefab = AssetBundleDownloader.LoadResource(_name, typeof(GameObject)) as GameObject;
		
		BallData bd = new BallData();
		bd.Init("1","Balls", "Balls_GI_2Stars","1","255/0/0","0","0","0","0", "0", "0","0");
		GameData.GetInstance().datas.listBalls.Add(bd);
		this._Equipment.EquipBalls(bd);
	}
	
	private void EquipPlayerJersey(string _name)
	{
		this._player.GetComponent<EquipmentBuilder>().SetFPSPlayerJerseyByName(_name);
	}
	
	private void InitPlayerCarac()
	{
		// Every stat is set before EquipmentChange is called once at the end.
		this._Equipment.accuracy_Move = 35f;
		this._Equipment.accuracy_Static = 40f;
		this._Equipment.range = 100;
		this._Equipment.fireRate = 2;
		this._Equipment.capacity = 250;
		this._Equipment.totalCapacity = 750f;
		this._Equipment.ventilation = 100f;
		this._Equipment.weight = 0f;
		this._Equipment.reloadSpeed = 100;
		this._Equipment.reloadShoot = false;
		this._player.EquipmentChange();
	}
	
	public void ActivePlayerView()
	{
		this._player.ActivateView();
		this._Gui.ShowOnlyInGameUI(false);
		this._Gui.ShowInGameAndOutUI();
	}
	
	public void ActivePlayer()
	{
		this._player.ActivatePlayer();
	}
	
	public void ReinitPlayer()
	{
		this.ActivePlayer();
		
		// Input is locked after the player is activated; nothing in this class unlocks it.
		this._Input.Lock();
		
		this._player.transform.position = this.transform.position;
		this._player.transform.rotation = this.transform.rotation;
		
		// The axes are crossed: the spawn's yaw (euler y) goes into the view's x and its pitch
		// (euler x) into y.
		this._player._View.rotation.x = this.transform.rotation.eulerAngles.y;
		this._player._View.rotation.y = this.transform.rotation.eulerAngles.x;
		
		this._ballsManager.InstantReload(true);
		// Refills the balls instantly and resets the count of balls shot.
		this._shooter.ResetQuantityBallsShoot();
		this._player.SetPosture(XFP_Player.Postures.Walk, 0f);
		
	}
}
