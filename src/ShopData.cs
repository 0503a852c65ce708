/*
 * Stores a shop entry's id, name, prefab, unlimited flag and remaining time, parsing the float
 * with the invariant culture.
 */
using UnityEngine;
using System.Globalization;

[System.Serializable]
public class ShopData
{
    public int id;
    public string name;
    public string prefab;
    public bool unlimited;

    public float remainingTime;

    public void Init(string _id, string _name, string _prefab, string _unlimited, string _remainingTime)
    {
        id = int.Parse(_id);
        name = _name;
        prefab = _prefab;
        unlimited = bool.Parse(_unlimited);

        remainingTime = float.Parse(_remainingTime, CultureInfo.InvariantCulture);
    }
}
