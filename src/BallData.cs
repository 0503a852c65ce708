/*
 * Data records for paintballs. QuantityPrice pairs a ball quantity with its XFPD price. BallData
 * parses one ball type from strings and resolves its brand through GameData, which must already
 * hold the brands.
 */
using UnityEngine;
using System;
using System.Globalization;

[System.Serializable]
public class QuantityPrice
{
	public int ballsQuantity;
	public int xfpdCost;
}

[System.Serializable]
public class BallData
{
	public int id;
	public static float highestAccuracyBonus;
	public static float highestRangeBonus;
	
	
	public string name;
	
	public string prefab;

	public BrandData brand;
	
	public Color color;

	public int level;
	public int rank;

	public float accuracyBonus = 0;
	public float rangeBonus = 0;
	public float quickReloadXfpdCost = 0;
	public int xfpdCost = 0;
	public int goldCost = 0;
	
	static public VoidDelegate OnBallsActualQuantityModified;
	
	public void Init(string _id, string _name, string _prefab, string _idBrand, string _color, string _level, string _rank, string _accuracyBonus, string _rangeBonus, string _quickReloadXfpdCost, string _xfpCost, string _goldCost)
	{
		id = int.Parse(_id);
		name = _name;
		prefab = _prefab;
		
		brand = GameData.GetInstance().datas.GetBrandById( int.Parse(_idBrand) );
		// An unknown brand only logs an error. Parsing continues with brand left null.
		if(brand == null)
			DB_Debug.AddLogError("No brand with id : " + _idBrand);
		
		// The colour comes as "r/g/b" with parts from 0 to 255, so "255/128/0" becomes (1, 0.502,
		// 0) with alpha 1. Fewer than three parts throws.
		string[] _tabColor = _color.Split('/');
		color = new Color( ((float)int.Parse(_tabColor[0]))/255, ((float)int.Parse(_tabColor[1]))/255, ((float)int.Parse(_tabColor[2]))/255 );
		level = int.Parse(_level);
		rank = int.Parse(_rank);
		// Invariant culture makes "0.5" parse the same on devices whose locale uses a comma as the
		// decimal separator.
		accuracyBonus = float.Parse(_accuracyBonus, CultureInfo.InvariantCulture);
		rangeBonus = float.Parse(_rangeBonus, CultureInfo.InvariantCulture);
		quickReloadXfpdCost = float.Parse(_quickReloadXfpdCost, CultureInfo.InvariantCulture);
		xfpdCost = int.Parse(_xfpCost);
		goldCost = int.Parse(_goldCost);
	}
	
	public delegate void VoidDelegate();
}
