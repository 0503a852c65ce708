/*
 * Discount record parsed from strings. remainingTime uses invariant culture, so a dot decimal
 * parses on any device locale, while priceReduction must be a whole number.
 */
using UnityEngine;
using System;
using System.Globalization;

[System.Serializable]
public class DiscountData
{
	public int id;
	public string name;
	public string prefab;
	public int priceReduction;
	public float remainingTime;
	
	public void Init(string _id, string _name, string _prefab, string _priceReduction, string _remainingTime)
	{
		id = int.Parse(_id);
		name = _name;
		prefab = _prefab;
		priceReduction = int.Parse(_priceReduction);
		remainingTime = float.Parse(_remainingTime, CultureInfo.InvariantCulture);
	}
}
