/*
 * Describes one upgrade with the same stat set as EquipmentUpgradeData plus a duration. Init fills
 * it from strings, parsing floats with the invariant culture. It has no type, prefab, delivery or
 * player state.
 */
using UnityEngine;
using System;
using System.Globalization;

[System.Serializable]
public class MecanoUpgradeData
{
    /// <summary>
    /// These are separate from EquipmentUpgradeData's fields of the same names. They start at zero,
    /// and this class never changes them.
    /// </summary>
    public static float highestWeight = 0f;
    public static float highestAccuracyStatic = 0f;
    public static float highestAccuracyMove = 0f;
    public static float highestRange = 0f;
    public static float highestFireRate = 0f;
    public static float highestCapacity = 0f;
    public static float highestTotalCapacity = 0f;
    public static float highestReloadSpeed = 0f;
    public static float highestVentilation = 0f;
    public static float highestStyle = 0f;

    public int id;
    public string name;

    //Stats
    public float weight;
    public float accuracyStatic;
    public float accuracyMove;
    public float range;
    public float fireRate;
    public float capacity;
    public float totalCapacity;
    public float reloadSpeed;
    public float ventilation;
    public float style;
    public float duration;

    //Cost
    public int xfpdCost;
    public int goldCost;

    /// <summary>
    /// Arguments must come in the listed order: eleven float values (the ten stats and duration),
    /// then the two costs. A single unparsable value throws and leaves the later fields unset.
    /// </summary>
    public void Init(string _id, string _name, string _weight, string _accuracy_Static, string _accuracy_Move, string _range, string _fireRate, string _capacity, string _totalCapacity, string _reloadSpeed, string _ventillation, string _style, string _duration, string _xfpdCost, string _goldCost)
    {
        id = int.Parse(_id);
        name = _name;

        weight = float.Parse(_weight, CultureInfo.InvariantCulture);
        accuracyStatic = float.Parse(_accuracy_Static, CultureInfo.InvariantCulture);
        accuracyMove = float.Parse(_accuracy_Move, CultureInfo.InvariantCulture);
        range = float.Parse(_range, CultureInfo.InvariantCulture);
        fireRate = float.Parse(_fireRate, CultureInfo.InvariantCulture);
        capacity = float.Parse(_capacity, CultureInfo.InvariantCulture);
        totalCapacity = float.Parse(_totalCapacity, CultureInfo.InvariantCulture);
        reloadSpeed = float.Parse(_reloadSpeed, CultureInfo.InvariantCulture);
        ventilation = float.Parse(_ventillation, CultureInfo.InvariantCulture);
        style = float.Parse(_style, CultureInfo.InvariantCulture);
        duration = float.Parse(_duration, CultureInfo.InvariantCulture);

        xfpdCost = int.Parse(_xfpdCost);
        goldCost = int.Parse(_goldCost);
    }
}
