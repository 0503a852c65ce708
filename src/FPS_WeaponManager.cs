/*
 * Holds a weapon inventory as inactive children of weaponParent and shows one weapon at a time.
 * Awake clones each initialWeapons prefab into the list. SwitchWeapon, NextWeapon and
 * PreviousWeapon move the active index and notify OnWeaponChange listeners.
 */
using UnityEngine;
using System.Collections.Generic;

public class FPS_WeaponManager : MonoBehaviour {

	public delegate void GameObjectDelegate(GameObject _weapon);

	public Transform weaponParent;

	public List<GameObject> initialWeapons = new List<GameObject>();
	private List<GameObject> inventoyWeapons = new List<GameObject>();

	/// <summary>
	/// Starts at 0 while every weapon starts inactive, so nothing is shown until a switch.
	/// </summary>
	private int actualWeaponIndex;
	private bool weaponTransition;

	public GameObjectDelegate OnWeaponChange;

	void Awake() {
		InitWeapons();
	}

	private void InitWeapons() {
		for (int i = 0; i < initialWeapons.Count; i++) {
			AddWeaponToInventory(initialWeapons[i], true);
		}
	}

	/// <summary>
	/// With _instantiate false the given object itself is moved under weaponParent and deactivated.
	/// </summary>
	public GameObject AddWeaponToInventory(GameObject _weapon, bool _instantiate = false) {
		GameObject weapon = _weapon;
		if (_instantiate) {
			weapon = Instantiate(_weapon) as GameObject;
		}
		weapon.transform.position = weaponParent.position;
		weapon.transform.rotation = weaponParent.rotation;
		weapon.transform.parent = weaponParent;
		weapon.SetActive(false);
		inventoyWeapons.Add(weapon);
		return weapon;
	}

	public void SwitchWeapon(int _indexArme) {
		// The index must be valid for the list; switching to the current index turns it off and
		// then on again.
		inventoyWeapons[actualWeaponIndex].gameObject.SetActive(false);
		inventoyWeapons[_indexArme].gameObject.SetActive(true);
		actualWeaponIndex = _indexArme;
		if(OnWeaponChange != null){
			OnWeaponChange(inventoyWeapons[_indexArme].gameObject);
		}
	}

	public GameObject GetActualWeapon() {
		return inventoyWeapons[actualWeaponIndex];
	}

	public void NextWeapon() {

		// Stops at the end of the list instead of wrapping around; PreviousWeapon stops at 0 in
		// the same way.
		int nextWeaponIndex = actualWeaponIndex + 1;
		if (nextWeaponIndex < inventoyWeapons.Count) {
			SwitchWeapon(nextWeaponIndex);
		}
	}

	public void PreviousWeapon() {
		int previousWeaponIndex = actualWeaponIndex - 1;
		if (previousWeaponIndex >= 0) {
			SwitchWeapon(previousWeaponIndex);
		}
	}


}
