/*
 * Stores a tank's id, level, unlimited flag, maximum air, and its XFPD and gold costs, all parsed
 * from strings. bool.Parse throws unless the flag reads true or false.
 */
using UnityEngine;
using System;

[System.Serializable]
public class TankData
{
    public int id;
    public int tankLevel;
    public bool unlimited;
    public int maxAir;

    //Cost
    public int xfpdCost;
    public int goldCost;

    public void Init(string _id, string _tankLevel, string _unlimited, string _maxAir, string _xfpdCost, string _goldCost)
    {
        id = int.Parse(_id);
        tankLevel = int.Parse(_tankLevel);
        unlimited = bool.Parse(_unlimited);
        maxAir = int.Parse(_maxAir);

        xfpdCost = int.Parse(_xfpdCost);
        goldCost = int.Parse(_goldCost);
    }
}
