/*
 * The marker's ball stock on the player: the balls left in the pods (the equipment's total capacity) and the
 * reload that moves them into the marker over reloadTime seconds, shortened by the reload speed. Each pod
 * (ballsPerPod balls) that a reload empties is dropped (podPrefab, given by EquipmentBuilder) and told through
 * OnDropPod. With the pods empty the HUD offers the quick reload that GameData sells. Listeners (the gun
 * sounds) subscribe to OnStartReload.
 */
using UnityEngine;

public class BallsManager : MonoBehaviour
{
	public delegate void VoidDelegate();

	public VoidDelegate OnStartReload;
	public VoidDelegate OnDropPod;

	public GameObject podPrefab;

	public float reloadTime = 2f;
	public float reloadSpeedModifier = 1f;
	public float precisionMalus = -20f;
	public int ballsPerPod = 150;

	private int totalUsableBalls;
	private int maxUsableBalls;
	private bool reloading;
	private float reloadStartTime;
	private float reloadDuration;

	private FPS_Shooter _Shooter;
	private EquipmentManager _Equipment;
	private FPS_Animator _Animator;

	public int TotalUsableBalls { get { return totalUsableBalls; } }

	void Awake()
	{
		_Shooter = GetComponent<FPS_Shooter>();
		_Equipment = GetComponent<EquipmentManager>();
		_Animator = GetComponent<FPS_Animator>();
		if (_Shooter != null) // the shop's avatar has no marker to shoot with
			_Shooter.OnLocalShoot += UpdateLabels;
	}

	// Takes the stock's size from the equipment.
	public void Init()
	{
		maxUsableBalls = (int)_Equipment.totalCapacity;
		totalUsableBalls = Mathf.Min(totalUsableBalls, maxUsableBalls);
		GUI_Manager.GetInstance().onlyInGame.SetNbrBillesPodsMax(maxUsableBalls);
		GUI_Manager.GetInstance().onlyInGame.SetNbrBillesChargeurMax(_Shooter.maxCapacity);
		UpdateLabels();
	}

	// Fills the pods.
	public void InitTotalUsableBalls()
	{
		totalUsableBalls = maxUsableBalls;
		UpdateLabels();
	}

	// A reload over time; one asked by the player is refused while reloading, with the marker full or the pods empty.
	public void Reload(bool _askedByPlayer = true)
	{
		if (reloading || (_askedByPlayer && _Shooter.actualCapacity >= _Shooter.maxCapacity))
			return;
		if (totalUsableBalls <= 0)
		{
			GUI_Manager.GetInstance().onlyInGame.ActiveQuickBuy();
			return;
		}
		reloading = true;
		reloadStartTime = Time.time;
		reloadDuration = reloadTime / Mathf.Max(reloadSpeedModifier, 0.1f);
		_Animator.reload = true;
		_Animator.endReload = false;
		GUI_Manager.GetInstance().onlyInGame.ShowReloadAction();
		if (OnStartReload != null)
			OnStartReload();
	}

	// Fills the marker at once, and the pods first unless asked not to: a match's revive (XFP_Player.ReinitPlayer) starts each life with full pods.
	public void InstantReload(bool _fillPods = true)
	{
		if (_fillPods)
			InitTotalUsableBalls();
		ForceStopReload();
		TakeBalls();
	}

	public bool IsReloading()
	{
		return reloading;
	}

	public void ForceStopReload()
	{
		if (!reloading)
			return;
		reloading = false;
		_Animator.reload = false;
		GUI_Manager.GetInstance().onlyInGame.HideReloadAction();
	}

	void Update()
	{
		if (!reloading)
			return;
		float progress = (Time.time - reloadStartTime) / reloadDuration;
		GUI_Manager.GetInstance().onlyInGame.SetReloadFillSprite(Mathf.Clamp01(progress));
		if (progress >= 1)
		{
			ForceStopReload();
			_Animator.endReload = true;
			int podsBefore = Pods();
			TakeBalls();
			for (int i = Pods(); i < podsBefore; i++)
			{
				if (podPrefab != null)
					Instantiate(podPrefab, transform.position, transform.rotation);
				if (OnDropPod != null)
					OnDropPod();
			}
		}
	}

	int Pods()
	{
		return Mathf.CeilToInt((float)totalUsableBalls / ballsPerPod);
	}

	void TakeBalls()
	{
		totalUsableBalls -= _Shooter.Reload(totalUsableBalls);
		UpdateLabels();
	}

	void UpdateLabels()
	{
		IG_OnlyInGame hud = GUI_Manager.GetInstance().onlyInGame;
		hud.SetNbrBillesChargeurRestantes(_Shooter.actualCapacity);
		hud.SetNbrBillesPodsRestantes(totalUsableBalls, Mathf.Max(maxUsableBalls, 1));
	}
}
