/*
 * Fires projectiles for a player. Shoot checks ammo and fire rate, picks a start point and an
 * impact point, then either sends a fire event through the local player or, offline, spawns a
 * pooled ball with FakeShoot. Start creates the muzzle particle effect, and SetCanon parents it to
 * the muzzle transform and tints it with the ball colour. Ammo count, last shot time and the shot
 * counter are shared by Shoot, Reload and ResetQuantityBallsShoot.
 */
using UnityEngine;
using System;

public class FPS_Shooter : MonoBehaviour {

	private PlayerParams _Params;
	public Camera viewCamera;
	[SerializeField] private Transform canon;
	private Transform canonBack;
	public GameObject modeleFxShoot;
	private ParticleSystem fxShoot;
	public GameObject projectile;
	public string paramBasic = "Basic";
	public string paramRayCast = "Raycast";

	public LayerMask mask;
	public float fireRate;

	public float maxDispersionAngle = 2f;
	public string paramRate = "FireRate";
	public string paramAmmos = "Ammo";
	private float lastShootTime;
	public bool unlimitedAmmo;
	public int actualCapacity;
	public int maxCapacity = 250;

	/// <summary>
	/// Counts shots fired since the last ResetQuantityBallsShoot.
	/// </summary>
	private int quantityBallsShoot;

	public int QuantityBallsShoot { get { return quantityBallsShoot; } }

	public SimpleDelegate OnUseLastAmmo;
	public SimpleDelegate OnLocalShoot;
	public SimpleDelegate OnNoAmmoShoot;
	public SimpleDelegate OnNetShootFirst;
	public SimpleDelegate OnNetShootThird;


	private Color ballColor = Color.yellow;

	public Color BallColor { get { return ballColor; } }

	private LocalPlayer m_localPlayer;

	public delegate void SimpleDelegate();

	private BallPool ballPool;
	private GameObject ballModel;

	void Awake() {
		ballPool = GetComponent<BallPool>();
		_Params = GetComponent<PlayerParams>();
	}

	void Start() {
		m_localPlayer = GetComponent<LocalPlayer>();
		if (modeleFxShoot != null) {
			GameObject tmpFxShoot = Instantiate(modeleFxShoot) as GameObject;
			fxShoot = tmpFxShoot.particleSystem;
		}
		// Re-applies the serialized canon so that the effect created above is attached to it.
		SetCanon(canon, canonBack);

	}

	/// <summary>
	/// A null argument keeps the previous transform and logs an error instead.
	/// </summary>
	public void SetCanon(Transform _canon, Transform _canonBack) {
		if (_canon != null) {
			canon = _canon;
			if (fxShoot != null) {
				fxShoot.transform.position = canon.position;
				fxShoot.transform.forward = canon.forward;
				fxShoot.transform.parent = canon;
				fxShoot.startColor = ballColor;
			}
		}
		else {
			DB_Debug.AddLogError("Pas de canon");
		}

		if (_canonBack != null) {
			canonBack = _canonBack;
		}
		else {
			DB_Debug.AddLogError("Pas de canon back");
		}
	}
	
	public void SetBallColor(Color _color) {
		ballColor = _color;
		if (fxShoot != null) {
			fxShoot.startColor = ballColor;
		}
	}

	public int Reload(int _qty) {
		int availibleCapacity = maxCapacity - actualCapacity;
		// Only the free room is filled; e.g. max 250, current 240, asking 30 loads 10 and returns
		// 10.
		int ammosConsumed = Mathf.Min(_qty, availibleCapacity);

		actualCapacity += ammosConsumed;

		return ammosConsumed;
	}



	public RaycastHit Shoot(float _accuracy) {
		RaycastHit hit = new RaycastHit();
		if (unlimitedAmmo || (!unlimitedAmmo && actualCapacity > 0)) {
			// The minimum gap between shots is 1/fireRate seconds of fixed time, e.g. fireRate 5
			// allows one shot each 0.2 s; a fireRate of 0 gives an infinite gap.
			if (lastShootTime + 1 / fireRate <= Time.fixedTime) {
				Vector3 impactPoint = Vector3.zero;

				Vector3 shootingOrigin = canon.position;

				// A hit between the back and front of the barrel starts the ball at the barrel's
				// back and ends it at that hit.
				hit = InCanonShot();

				if (hit.transform != null) {
					shootingOrigin = canonBack.position;
					impactPoint = hit.point;
				}
				else {
					shootingOrigin = canon.position;

					// The aimed ray has random spread and reaches up to 1000 units; a miss uses
					// the point 1000 units along the ray.
					Ray ray = GetRayFromAccuracy(_accuracy);
					if (Physics.Raycast(ray, out hit, 1000, mask)) {
						impactPoint = hit.point;
					}
					else {
						impactPoint = ray.origin + ray.direction * 1000;
					}
				}

				if (!PhotonNetwork.offlineMode) {
					m_localPlayer.SendFireEvent(shootingOrigin, impactPoint);
				}
				else {
					FakeShoot(shootingOrigin, impactPoint, 0, true);
				}
				lastShootTime = Time.fixedTime;
				// The count also drops when unlimitedAmmo is set, and OnUseLastAmmo fires only
				// when it lands exactly on zero.
				actualCapacity -= 1;
				quantityBallsShoot++;
				if (OnLocalShoot != null) {
					OnLocalShoot();
				}
				if (actualCapacity == 0) {
					if (OnUseLastAmmo != null) {
						OnUseLastAmmo();
					}
				}
				
				
				
			}
		}
		else if (!unlimitedAmmo && actualCapacity <= 0) {
			// This is reached only when out of ammo; a shot held back by the fire rate raises no
			// event.
			if (OnNoAmmoShoot != null) {
				OnNoAmmoShoot();
			}
		}

		// When no shot is fired this is a default hit whose transform is null.
		return hit;
    }

	/// <summary>
	/// Casts from the screen centre; a _height of 0 or more moves the ray origin to that height
	/// above this object, and the default -1 keeps the camera height.
	/// </summary>
	public RaycastHit FrontShot(float _distance, float _height = -1) {
		Ray ray = viewCamera.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2, 0));

		if (_height >= 0) {
			Vector3 horigin = ray.origin;
			horigin.y = transform.position.y + _height;
			ray.origin = horigin;
		}

		RaycastHit hit = new RaycastHit();
		// On a miss the default hit is returned, so callers test hit.transform.
		Physics.Raycast(ray, out hit, _distance, mask);
		return hit;
	}

	public RaycastHit InCanonShot() {
		Ray ray = new Ray(canonBack.position, canon.position - canonBack.position);

		RaycastHit hit = new RaycastHit();
		Physics.Raycast(ray, out hit, Vector3.Distance(canon.position, canonBack.position), mask);
		return hit;
	}

	public Ray GetRayFromAccuracy(float _accuracy) {
		// Accuracy 1 gives no spread; e.g. 0.25 with max 2 gives up to 1.5 degrees on each axis.
		float accuracyTmp = 1 - Mathf.Clamp01(_accuracy);
		float dispertion = maxDispersionAngle * accuracyTmp;

		Ray ray = viewCamera.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2, 0));
		
		// Pitch and yaw offsets are drawn independently, each within plus or minus the dispersion.
		Quaternion quaternionX = Quaternion.AngleAxis(UnityEngine.Random.Range(-dispertion, dispertion), viewCamera.transform.right);
		Quaternion quaternionY = Quaternion.AngleAxis(UnityEngine.Random.Range(-dispertion, dispertion), viewCamera.transform.up);

		ray.direction = quaternionX * quaternionY * ray.direction;

		return ray;
	}

	private GameObject GetBallModel(bool _isLocal) {
		if (ballModel == null) {
			ballModel = Instantiate(projectile, new Vector3(-999, -999, -999), Quaternion.identity) as GameObject;
			BallImpact bi = ballModel.GetComponent<BallImpact>();
			BallMotor bm = ballModel.GetComponent<BallMotor>();
			if (!_isLocal) {
				ballModel.layer = LayerMask.NameToLayer("Ball");
				bi.layerMask = (1 << LayerMask.NameToLayer("MyCorpse")) | (1 << LayerMask.NameToLayer("Corpse")) | (1 << LayerMask.NameToLayer("Target")) | (1 << LayerMask.NameToLayer("BallImpact"));
				OnNetShootThird();
			}
			else {
				ballModel.layer = LayerMask.NameToLayer("MyBall");
				bi.layerMask = (1 << LayerMask.NameToLayer("Corpse")) | (1 << LayerMask.NameToLayer("Target")) | (1 << LayerMask.NameToLayer("BallImpact"));
			}
			bi.startSpeed *= 1f + gameObject.GetComponent<EquipmentManager>().Range;
			bi.owner = gameObject;
			bi.Init(_Params.actualTeam, BallsMaterialsManager.GetBallMaterial(ballColor));
			ballModel.SetActive(false);
		}
		return ballModel;
    }

	/// <summary>
	/// Takes a pooled ball, places it at the origin, aims it at the impact point and then activates
	/// it; remote shots also raise OnNetShootThird.
	/// </summary>
	public void FakeShoot(Vector3 _position, Vector3 lookAt, float interval, bool _isLocal) {
		GameObject ball = ballPool.GetPooledBall();
		ball.transform.position = _position;
		ball.transform.LookAt(lookAt, Vector3.up);
		ball.SetActive(true);
		if (!_isLocal && OnNetShootThird != null) {
			OnNetShootThird();
		}
	}

	public void ResetQuantityBallsShoot() {
		quantityBallsShoot = 0;
	}



}
