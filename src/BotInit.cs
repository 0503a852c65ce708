/*
 * Wires a bot's weapon to its rig. On each weapon change, the left hand target moves to the
 * weapon's grip point and the shooter receives the weapon's Canon and CanonBack transforms.
 */
using UnityEngine;

public class BotInit : MonoBehaviour
{
	FPS_WeaponManager _Weapon;
	FPS_Shooter _Shooter;
	
	public MatchPosition leftHandIK;
	public GameObject rightHandIK;
	public string paramsIK = "------- IK -------";
	
	void Awake()
	{
		_Weapon = GetComponent<FPS_WeaponManager>();
		_Shooter = GetComponent<FPS_Shooter>();
	}
	
	void Start()
	{
		// Subscribing before SwitchWeapon(0) routes the first weapon through WeaponChange as well.
		_Weapon.OnWeaponChange += WeaponChange;
		_Weapon.SwitchWeapon(0);
	}
	
	void WeaponChange(GameObject _weapon)
	{
		leftHandIK.destinationElement = _weapon.transform.FindChild("LeftHandPosition");
		if(leftHandIK.destinationElement==null)
			leftHandIK.destinationElement = _weapon.transform.FindChild("Parent").FindChild("LeftHandPosition");
		
		_Shooter.SetCanon(_weapon.transform.GetComponentInChildren<Canon>().transform, _weapon.transform.GetComponentInChildren<CanonBack>().transform);
	}
}
