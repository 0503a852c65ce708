/*
 * Records that pair a catalogue item with the player's state for it: a colour or an upgrade with
 * owned and equipped flags, or a mechanic upgrade with a delay. The colour record resolves its id
 * through GameData, and the other records receive the catalogue object already resolved.
 */
using UnityEngine;
using System.Globalization;

[System.Serializable]
public class EquipedEquipmentColorData
{
	public ColorData equipmentColor;
	public bool owned;
	public bool equiped;
	
	public void Init (string _equipmentColor, string _owned, string _equiped)
	{
		equipmentColor = GameData.GetInstance().datas.GetColorById(int.Parse(_equipmentColor));
		// An unknown id only logs an error. The flags are still parsed, and equipmentColor stays
		// null.
		if(equipmentColor == null)
			DB_Debug.AddLogError("EquipmentData.Init : EquipmentColor n'a pas d'ID : " + _equipmentColor);
		
		owned = bool.Parse(_owned);
		equiped = bool.Parse(_equiped);
	}
}

[System.Serializable]
public class EquipedEquipmentUpgradeData
{
	public EquipmentUpgradeData equipmentUpgrade;
	public bool owned;
	public bool equiped;
	public float remainingTime;
	
	public EquipedEquipmentUpgradeData ()
	{
		
	}
	
	public EquipedEquipmentUpgradeData(EquipmentUpgradeData _equipmentUpgrade, string _owned, string _equiped, string _remainingTime)
	{
		equipmentUpgrade = _equipmentUpgrade;
		owned = bool.Parse(_owned);
		equiped = bool.Parse(_equiped);
		remainingTime = float.Parse(_remainingTime, CultureInfo.InvariantCulture);
	}
}

[System.Serializable]
public class EquipedMecanoUpgradeData
{
	public MecanoUpgradeData mecanoUpgrade;
	public float delay;
	
	/// <summary>
	/// A parameterless constructor allows an empty instance whose fields keep their default values.
	/// </summary>
	public EquipedMecanoUpgradeData ()
	{
		
	}
	
	public EquipedMecanoUpgradeData (MecanoUpgradeData _mecanoUpgrade, float _delay)
	{
		mecanoUpgrade = _mecanoUpgrade;
		delay = _delay;
	}
}
