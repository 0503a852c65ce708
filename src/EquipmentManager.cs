/*
 * The characteristics of what the player wears, summed over the equipped items and the equipped balls.
 * They are written under the lower-case names, in percent as the data and the solo test set-up give them
 * (range 100, ventilation 100, reload speed 100), and read by the player's parts under the capitalised
 * names: accuracy and fire rate as written, the others as fractions (range 100 doubles the ball's speed).
 */
using UnityEngine;
using System.Collections.Generic;

public class EquipmentManager : MonoBehaviour
{
	public delegate void VoidDelegate();

	public VoidDelegate OnCaractChange;

	public float accuracy_Move;
	public float accuracy_Static;
	public float range;
	public float fireRate;
	public float capacity;
	public float totalCapacity;
	public float ventilation;
	public float weight;
	public float reloadSpeed;
	public bool reloadShoot;
	public bool unlimitedAmmo;

	public BallData equipedBalls;

	public float Accuracy_Move { get { return accuracy_Move; } }
	public float Accuracy_Static { get { return accuracy_Static; } }
	public float FireRate { get { return fireRate; } }
	public float Capacity { get { return capacity; } }
	public float Range { get { return range / 100f; } }
	public float Ventilation { get { return ventilation / 100f; } }
	public float Weight { get { return weight / 100f; } }
	public float ReloadSpeed { get { return reloadSpeed / 100f; } }
	public bool ReloadShoot { get { return reloadShoot; } }

	void Awake()
	{
		equipedBalls = GameData.GetInstance().datas.GetEquippedBalls();
		RefreshEquipedItems();
	}

	public BallData GetCurrentBalls()
	{
		return equipedBalls;
	}

	public void EquipBalls(BallData _balls)
	{
		equipedBalls = _balls;
	}

	public EquipmentData GetEquipedWeapon()
	{
		return GameData.GetInstance().datas.GetEquipedItemWithType(EquipmentData.EquipmentType.MarkerMecanic);
	}

	public List<int> GetEquipedItemsID()
	{
		return GameData.GetInstance().datas.GetEquipedItems().ConvertAll((e) => e.id);
	}

	public List<int> GetEquipedItemsColorID()
	{
		// A promotion's marker on trial is worn unowned, in its default colour
		return GameData.GetInstance().datas.GetEquipedItems().ConvertAll((e) => e.GetActualCurrentColor() is EquipedEquipmentColorData c ? c.equipmentColor.id : e.GetDefaultColor().id);
	}

	// Sums the equipped items' characteristics and the balls' bonuses, then tells the player.
	public void RefreshEquipedItems()
	{
		accuracy_Move = accuracy_Static = range = fireRate = capacity = totalCapacity = ventilation = weight = reloadSpeed = 0;
		reloadShoot = false;
		foreach (EquipmentData e in GameData.GetInstance().datas.GetEquipedItems())
		{
			accuracy_Move += e.GetTotalAccuracyMove();
			accuracy_Static += e.GetTotalAccuracyStatic();
			range += e.GetTotalRange();
			fireRate += e.GetTotalFireRate();
			capacity += e.GetTotalCapacity();
			totalCapacity += e.GetTotalTotalCapacity();
			ventilation += e.GetTotalVentilation();
			weight += e.GetTotalWeight();
			reloadSpeed += e.GetTotalReloadSpeed();
			reloadShoot |= e.GetTotalReloadShoot();
		}
		if (equipedBalls != null)
		{
			accuracy_Move += equipedBalls.accuracyBonus;
			accuracy_Static += equipedBalls.accuracyBonus;
			range += equipedBalls.rangeBonus;
		}
		if (OnCaractChange != null)
			OnCaractChange();
	}
}
