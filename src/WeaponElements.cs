/*
 * Inspector references to a weapon's four named child objects.
 */
using UnityEngine;

public class WeaponElements : MonoBehaviour {

	public GameObject canon;
	public GameObject marker;
	public GameObject tank;
	public GameObject loader;
}
