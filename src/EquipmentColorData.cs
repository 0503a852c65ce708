/*
 * Purchase option for one equipment colour. It resolves the colour by id through GameData and
 * parses the XFPD and gold prices; an unknown id logs an error and leaves color null.
 */
using UnityEngine;
using System;

[System.Serializable]
public class EquipmentColorData
{
	public ColorData color;
	
	public int xfpdCost;
	public int goldCost;
	
	public void Init(string _colorId, string _xfpdCost, string _goldCost)
	{
		color = GameData.GetInstance().datas.GetColorById(int.Parse(_colorId));
		if(color == null)
			DB_Debug.AddLogError("Pas de couleur avec l'id "+ _colorId);
		
		xfpdCost = int.Parse(_xfpdCost);
		goldCost = int.Parse(_goldCost);
	}
}
