/*
 * Plays gun sounds from shooter and ammo events on the same GameObject. PhotonView ownership
 * splits the sounds: the owning client hears the first-person shot and the empty click, and other
 * clients hear the third-person shot. Handlers are bound on enable with remove-then-add and
 * released only on destroy.
 */
using UnityEngine;
/// <summary>
/// AG_ Gun Manager
/// </summary>
public class AG_Source_Guns : AG_Source {
	/// <summary>
	/// The equipment manager.
	/// </summary>
	EquipmentManager equipment_manager;
	/// <summary>
	/// The photon view.
	/// </summary>
	PhotonView photonView;


	public string __GunManagerProperties_ = "===========================";
	
	public string shootEvent1st;
	public string shootEventEmpty1st;
	public string shootEvent3rd;
	public string shootEventEmpty3rd;
	
	public string shootMissEvent;
	public string shootSuccededEvent; 

	public string reloadEvent;
	public float reloadDelay;
	public AG_Source reloadAGSource;


	public override void Start(){
		base.Start ();
		equipment_manager = transform.GetComponent<EquipmentManager>();
		if(equipment_manager!=null){
			EquipmentData weaponEquiped = equipment_manager.GetEquipedWeapon();
		}
		// Until Start caches the view, photonView is null and every shot handler stays silent,
		// even though OnEnable has already bound them.
		photonView = GetComponent<PhotonView>();
	}

	public override void OnEnable(){
		base.OnEnable ();
		FPS_Shooter shooter = GetComponent<FPS_Shooter>();	
		shooter.OnLocalShoot -= 	onShoot			;
		shooter.OnLocalShoot += 	onShoot			;
		shooter.OnNoAmmoShoot -= onNoAmmoShoot	;
		shooter.OnNoAmmoShoot += onNoAmmoShoot	;
		shooter.OnNetShootFirst -= 	onFirstShoot	;
		shooter.OnNetShootFirst += 	onFirstShoot	;
		shooter.OnNetShootThird -= 	onThirdShoot	;
		shooter.OnNetShootThird += 	onThirdShoot	;
		GetComponent<BallsManager> ().OnStartReload -= onReload;
		GetComponent<BallsManager> ().OnStartReload += onReload;
	}
	/// <summary>
	/// A disabled component keeps its bindings; play_audio_event returns early while the component
	/// is disabled.
	/// </summary>
	public override void OnDestroy(){
		base.OnDestroy();
		FPS_Shooter shooter = GetComponent<FPS_Shooter>();	
		shooter.OnLocalShoot -= onShoot			;
		shooter.OnNoAmmoShoot -= onNoAmmoShoot	;
		shooter.OnNetShootFirst -= onFirstShoot	;
		shooter.OnNetShootThird -=  onThirdShoot	;
		GetComponent<BallsManager> ().OnStartReload -= onReload;
	}

	void onReload(){
		// Plays through reloadAGSource with reloadDelay, so that source must be assigned and
		// enabled.
		reloadAGSource.play_audio_event (reloadEvent, reloadDelay);
	}

	void onFirstShoot(){
		// onShoot and onFirstShoot both play shootEvent1st for the owner.
		if (photonView != null && photonView.isMine) {
			play_audio_event(shootEvent1st);			
		}
	}
	void onThirdShoot(){
		if (photonView != null && !photonView.isMine) {
			play_audio_event(shootEvent3rd);			
		}
	}

	void onShoot(){
		if (photonView != null && photonView.isMine) {
			this.play_audio_event(shootEvent1st);			
		}
	}
	void onNoAmmoShoot(){
		if (photonView != null && photonView.isMine) {
			this.play_audio_event(shootEventEmpty1st);			
		}
	}
}
