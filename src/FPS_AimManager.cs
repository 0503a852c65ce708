/*
 * Smoothly zooms the main and weapon cameras and fades the aim sprite as aim mode is toggled.
 * Start stores each camera's starting field of view. Update then moves a 0-to-1 aimValue toward
 * the current mode's target and derives both fields of view and the sprite alpha from it.
 */
using UnityEngine;

public class FPS_AimManager : MonoBehaviour
{
	public Camera _MainCamera;
	public Camera _WeaponCamera;
	[SerializeField]	private UISprite aimSprite;
	
	//	pour la caméra principale
	private float basicFovMainCamera;
	public float aimFovMainCamera;

	//	pour la caméra d'arme
	private float basicFovWeaponCamera;
	public float aimFovWeaponCamera;

	public float precisionBonus;

	private bool aimMode;
	private float aimValue;

	public string paramsCamera = "------- Camera -------";
	public float FoVSpeed = 1f;
	public string paramsGameplay = "------- Gameplay -------";

	// Use this for initialization
	void Start ()
	{
		// Base fields of view are read once here, so they must already be set on the cameras when
		// Start runs.
		basicFovMainCamera = _MainCamera.fieldOfView;
		basicFovWeaponCamera = _WeaponCamera.fieldOfView;

		if (aimSprite != null) {
			Init (aimSprite);
		}
	}
	#region updates FOV

	/// <summary>
	/// Stores the sprite and hides it with alpha 0 until aiming raises aimValue.
	/// </summary>
	public void Init (UISprite _aimSprite)
	{
		aimSprite = _aimSprite;
		aimSprite.alpha = 0;
	}

	#endregion
	
	public bool IsAimModeActivated()	{		return aimMode;	}
	public void ChangeState()	{		if (aimMode)	DeactivateAim();		else	ActivateAim();	}
	public void ActivateAim()	{		aimMode = true;		}
	public void DeactivateAim()	{		aimMode = false;	}

	// Update is called once per frame
	void Update ()
	{
		if (aimSprite != null)
			if (aimMode && aimValue < 1 || !aimMode && aimValue > 0) {
				float toReach = 0;
				if (aimMode) {
					toReach = 1;
				}
				// Each frame Lerp covers a fraction deltaTime * FoVSpeed of the remaining gap: at
				// 50 fps with FoVSpeed 1 that is 2 %, so aimValue slows as it nears its target.
				aimValue = Mathf.Lerp (aimValue, toReach, Time.deltaTime * FoVSpeed);
				if (aimMode && toReach > .95f) {
					toReach = 1;
				} else if (!aimMode && toReach < 0.05f) {
					toReach = 0;
				}

				// Linear blend from base to aim field of view: base 60, aim 40 and aimValue 0.5
				// give 60 - 0.5 * 20 = 50.
				_MainCamera.fieldOfView = basicFovMainCamera - (aimValue * (basicFovMainCamera - aimFovMainCamera));
				_WeaponCamera.fieldOfView = basicFovWeaponCamera - (aimValue * (basicFovWeaponCamera - aimFovWeaponCamera));
				aimSprite.alpha = aimValue;
			}
	}
}
