/*
 * Fills the profile panel with the player's name, level, experience and five equipment stat
 * gauges. Initialize is the only entry point and must run after Awake, which caches GameData. Each
 * gauge sums one stat over the currently equipped items and scales it against the best possible
 * set from EquipmentData.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_PlayerProfile : MonoBehaviour
{
    #region Variables
    [SerializeField]
    private UILabel pseudo;

    [SerializeField]
    private UILabel level;

    [SerializeField]
    private UILabel experience;

    [SerializeField]
    private UISprite levelGauge;

    [SerializeField]
    private UIStretch accuracyGauge;

    [SerializeField]
    private UIStretch weightGauge;

    [SerializeField]
    private UIStretch styleGauge;

    [SerializeField]
    private UIStretch capacityGauge;

    [SerializeField]
    private UIStretch ventilationGauge;

    private GameData gameData;
    #endregion

    #region defaultFunctions
    private void Awake()
    {
        gameData = GameData.GetInstance();
    }
    #endregion

    #region publicFunctions
    public void Initialize()
    {
        SetPseudo();
        SetLevel();
        SetExperience();
        SetWeight();
        SetAccuracy();
        SetStyle();
        SetCapacity();
        SetVentilation();
        SetTips();
    }
    #endregion

    #region privateFunctions
    private void SetPseudo()
    {
        // The name is wrapped in h1 tags before going to the label.
        pseudo.text = string.Format("<h1>{0}</h1>", gameData.datas.player.pseudo);
    }

    private void SetLevel()
    {
        // The localized "Level" word is uppercased and the level number is coloured with NGUI
        // colour tags.
        level.text = string.Format("{0} [ffb400]{1}[-]", Localization.instance.Get("Level").ToUpper(), gameData.datas.player.level);
        // The fill comes from MyProfileMini rather than being computed here.
        levelGauge.fillAmount = MyProfileMini.instance.GetFillAmount();
    }

    private void SetExperience()
    {
        experience.text = string.Format("XP {0}", gameData.datas.player.XP);
    }

    private void SetWeight()
    {
        float value = ValueToGauge(EquipmentData.GetBestWeightItemsSet(), GetTotalWeight());
        // Only the horizontal relative size changes, so the gauge grows in width.
        weightGauge.relativeSize.x = value;
    }

    private void SetAccuracy()
    {
        float value = ValueToGauge(EquipmentData.GetBestAccuracyItemsSet(), GetTotalAccuracy());
        accuracyGauge.relativeSize.x = value;
    }

    private void SetStyle()
    {
        float value = ValueToGauge(EquipmentData.GetBestStyleItemsSet(), GetTotalStyle());
        styleGauge.relativeSize.x = value;
    }

    private void SetCapacity()
    {
        float value = ValueToGauge(EquipmentData.GetBestCapacityItemsSet(), GetTotalCapacity());
        capacityGauge.relativeSize.x = value;
    }

    private void SetVentilation()
    {
        float value = ValueToGauge(EquipmentData.GetBestVentilationItemsSet(), GetTotalVentilation());
        ventilationGauge.relativeSize.x = value;
    }

    private void SetTips()
    {
    }


    private float GetTotalWeight()
    {
        float total = 0;

        // The equipped list is fetched on every call; an empty list leaves the total at 0, which
        // ValueToGauge raises to its 0.01 minimum.
        List<EquipmentData> equipedItems = gameData.datas.GetEquipedItems();

        foreach (EquipmentData item in equipedItems)
        {
            total += item.GetTotalWeight();          
        }

        return total;
    }

    private float GetTotalAccuracy()
    {
        float total = 0;

        List<EquipmentData> equipedItems = gameData.datas.GetEquipedItems();

        foreach (EquipmentData item in equipedItems)
        {
            // Accuracy counts both the moving and the static accuracy of each item.
            total += item.GetTotalAccuracyMove();
            total += item.GetTotalAccuracyStatic();
        }

        return total;
    }

    private float GetTotalStyle()
    {
        float total = 0;

        List<EquipmentData> equipedItems = gameData.datas.GetEquipedItems();

        foreach (EquipmentData item in equipedItems)
        {
            total += item.GetTotalStyle();
        }

        return total;
    }

    private float GetTotalCapacity()
    {
        float total = 0;

        List<EquipmentData> equipedItems = gameData.datas.GetEquipedItems();

        foreach (EquipmentData item in equipedItems)
        {
            total += item.GetTotalTotalCapacity();
        }

        return total;
    }

    private float GetTotalVentilation()
    {
        float total = 0;

        List<EquipmentData> equipedItems = gameData.datas.GetEquipedItems();

        foreach (EquipmentData item in equipedItems)
        {
            total += item.GetTotalVentilation();
        }

        return total;
    }

    /// <summary>
    /// Returns current over highest, scaled up by 7 percent, with a floor of 0.01. Example: current
    /// 40, highest 50 gives 40 * 1.07 / 50 = 0.856. Current 50, highest 50 gives 1.07, so a set
    /// matching the best set fills past 1.
    /// </summary>
    private float ValueToGauge(float highestValue, float currentValue)
    {
        float minimum = 0.01f;
        float percentageBonus = 1.07f;
        float toGauge = (currentValue) * percentageBonus / highestValue;
        // Zero over zero yields NaN, which is replaced by the minimum so the gauge never
        // disappears.
        toGauge = float.IsNaN(toGauge) ? minimum : toGauge;

        return Mathf.Max(toGauge, minimum);
    }
    #endregion
}
