/*
 * Describes one upgrade part for equipment. Init fills the catalogue values (type, stats, costs
 * and delivery delay) from strings, and Load later adds the player's ownership, equip state and
 * remaining delivery time. Floats are parsed with the invariant culture, so a dot decimal
 * separator works on any device locale. Any single unparsable value throws, and the fields after
 * it stay unset.
 */
using UnityEngine;
using System;
using System.Globalization;

[System.Serializable]
public class EquipmentUpgradeData
{
    /// <summary>
    /// These are shared by every instance and start at zero. Nothing in this class writes them.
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

    /// <summary>
    /// The explicit values 0 to 3 let a numeric string parse to the same member as its name.
    /// </summary>
    public enum EquipmentUpgradeType
    {
        Canon = 0,
        Microchip = 1,
        Tank = 2,
        Loader = 3
    }

    public int id;
    public string name;
    public string prefab;
    public EquipmentUpgradeType type;

    //Stats
    public float weight;
    public float accuracyStatic;
    public float accuracyMove;
    public float range;
    public float fireRate;
    public float capacity;
    public float totalCapacity;
    public float reloadSpeed;
    public bool reloadShoot;
    public float ventilation;
    public float style;

    //Cost
    public int xfpdCost;
    public int goldCost;

    public float deliveryDelay;

    //Player
    public bool owned;
    public bool equiped;
    public float remainingDeliveryTime;

    public void Init(string _id, string _name, string _prefab, string _type, string _weight, string _accuracy_Static, string _accuracy_Move, string _range, string _fireRate, string _capacity, string _totalCapacity, string _reloadSpeed, string _reloadShoot, string _ventillation, string _style, string _xfpdCost, string _goldCost, string _deliveryDelay)
    {
        id = int.Parse(_id);
        name = _name;
        prefab = _prefab;
        // Enum.Parse takes a member name such as "Loader" or a numeric string such as "3". It is
        // case-sensitive and throws on an unknown name.
        type = (EquipmentUpgradeType)Enum.Parse(typeof(EquipmentUpgradeType), _type);

        weight = float.Parse(_weight, CultureInfo.InvariantCulture);
        accuracyStatic = float.Parse(_accuracy_Static, CultureInfo.InvariantCulture);
        accuracyMove = float.Parse(_accuracy_Move, CultureInfo.InvariantCulture);
        range = float.Parse(_range, CultureInfo.InvariantCulture);
        fireRate = float.Parse(_fireRate, CultureInfo.InvariantCulture);
        capacity = float.Parse(_capacity, CultureInfo.InvariantCulture);
        totalCapacity = float.Parse(_totalCapacity, CultureInfo.InvariantCulture);
        reloadSpeed = float.Parse(_reloadSpeed, CultureInfo.InvariantCulture);
        // bool.Parse accepts "True" or "false" in any letter case and throws on anything else,
        // such as "1".
        reloadShoot = bool.Parse(_reloadShoot);
        ventilation = float.Parse(_ventillation, CultureInfo.InvariantCulture);
        style = float.Parse(_style, CultureInfo.InvariantCulture);

        xfpdCost = int.Parse(_xfpdCost);
        goldCost = int.Parse(_goldCost);

        deliveryDelay = float.Parse(_deliveryDelay, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Sets player-specific state, kept apart from the catalogue fields that Init sets.
    /// </summary>
    public void Load(string _owned, string _equiped, string _remainingTime)
    {
        owned = bool.Parse(_owned);
        equiped = bool.Parse(_equiped);
        remainingDeliveryTime = float.Parse(_remainingTime, CultureInfo.InvariantCulture);
    }
}
