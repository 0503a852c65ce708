/*
 * Holds one equipment pack's catalogue entry. Init builds it from string fields, parsing numbers
 * and booleans and turning each listed equipment id into an EquipmentData found through GameData,
 * so that catalogue must already be loaded.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

[System.Serializable]
public class EquipmentPackData
{
    public int id;
    public string name;
    public string prefab;
    public int xfpdCost;
    public int goldCost;
    public float remainingTime;
    public bool unlimited;
    public float deliveryDelay;

    public List<EquipmentData> listEquipments;

    /// <summary>
    /// Starts with an empty list so a pack that has not been initialised still has a usable
    /// collection.
    /// </summary>
    public EquipmentPackData()
    {
        listEquipments = new List<EquipmentData>();
    }

    public void Init(string _id, string _name, string _prefab, string _xfpdCost, string _goldCost, string _remainingTime, string _unlimited, string _deliveryDelay, List<object> _equipments)
    {
        id = int.Parse(_id);
        name = _name;
        prefab = _prefab;
        xfpdCost = int.Parse(_xfpdCost);
        goldCost = int.Parse(_goldCost);
        // Floats use the invariant culture so a dot decimal separator parses the same on any
        // device locale.
        remainingTime = float.Parse(_remainingTime, CultureInfo.InvariantCulture);
        unlimited = bool.Parse(_unlimited);

        listEquipments = new List<EquipmentData>();

        for (int i = 0; i < _equipments.Count; i++)
        {
            // Each entry must be a string holding an integer id. Otherwise the cast or int.Parse
            // throws.
            EquipmentData tempEquipment = GameData.GetInstance().datas.GetEquipmentById(int.Parse((string)_equipments[i]));

            // Ids with no matching equipment are logged and skipped, so the list can end up
            // shorter than the input.
            if (tempEquipment == null)
            {
                DB_Debug.AddLogError("Aucun EquipmentData avec un ID de : " + _equipments[i]);
            }
            else
            {
                listEquipments.Add(tempEquipment);
            }
        }

        deliveryDelay = float.Parse(_deliveryDelay, CultureInfo.InvariantCulture);
    }
}
