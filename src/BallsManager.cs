/*
 * The marker's ball stock on the player: EquipmentBuilder gives it the prefab of the equipped pods,
 * and listeners (the gun sounds) subscribe to OnStartReload.
 */
using UnityEngine;

public class BallsManager : MonoBehaviour
{
	public delegate void VoidDelegate();

	public VoidDelegate OnStartReload;

	public GameObject podPrefab;
}
