/*
 * Holds one equipment item's catalogue stats, prices, and allowed upgrades and colours, plus the
 * player's ownership, fitted upgrades, timed mecano boosts and chosen colours. Init fills the
 * catalogue part from database strings and resolves ids through GameData lookups. Load then fills
 * the player part and ends by recomputing the upgrade and mecano sums. Each GetTotal method adds
 * the basic, upgrade and mecano values, so those sums must be recomputed whenever the actual lists
 * change. Static methods scan every item by type to build best-possible set totals, and the name
 * getters join the prefab with the equipped or base colour to name materials.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

[System.Serializable]
public class EquipmentData
{
    /// <summary>
    /// Init parses the type from text with Enum.Parse, which accepts either a member name or its
    /// number. Reordering these members therefore changes which type a stored number maps to.
    /// </summary>
    public enum EquipmentType
    {
        MarkerElectronic,           // 0
        MarkerMecanic,              // 1
        Goggle,                     // 2
        Jersey,                     // 3
        Pant,                       // 4
        Harness                     // 5
    }; 

    /// <summary>
    /// Parsed the same way as EquipmentType, so a stored number refers to a member's position here,
    /// e.g. "2" gives SemiPro.
    /// </summary>
    public enum Tier
    {
        Beginner,                   // 0 - default uniform - no Team            
        Intermediate,               // 1 - default uniforms - with Team - production 0
        SemiPro,                    // 2 - pro uniforms - with Team - production  
        Pro                         // 3 - exlusive Edition - with Team
    };

    // -----------------------------------------------------------------
    // -------------------------- FIELDSs ------------------------------
    // -----------------------------------------------------------------
    public int id;
    public string name;
    public string prefab;
    public BrandData brand;
    public EquipmentType type;
    public Tier tier;
    public ShopData shop;

    // Max static param --> will be used for the gauge calculation
    // Data from DB
    public static float highestWeight;
    public static float highestAccuracyStatic;
    public static float highestAccuracyMove;
    public static float highestRange;
    public static float highestFireRate;
    public static float highestCapacity;
    public static float highestTotalCapacity;
    public static float highestReloadSpeed;
    public static float highestVentilation;
    public static float highestStyle;

    // Data from Character State
    public bool owned;
    public bool equiped;
    public float remainingDeliveryTime;

    // Basic state : c'est la donnée de base du matériel, sans upgrade ni accessoire
    public float weightBasic;
    public float accuracyStaticBasic;
    public float accuracyMoveBasic;
    public float rangeBasic;
    public float fireRateBasic;
    public float capacityBasic;
    public float totalCapacityBasic;
    public float reloadSpeedBasic;
    public bool reloadShootBasic;
    public float ventilationBasic;
    public float styleBasic;

    /// <summary>
    /// Parsed with int.Parse in Init and stored as float, so the source text must be a whole
    /// number.
    /// </summary>
    public float xfpdCost;
    public float goldCost;
    public float deliveryDelay;
    public bool onlyInSolo;

    // Upgrade state
    public List<EquipmentUpgradeData> listUsableUpgrades = new List<EquipmentUpgradeData>();
    public List<MecanoUpgradeData> listUsableMecanoUpgrades = new List<MecanoUpgradeData>();
    public List<EquipmentColorData> listUsableColors = new List<EquipmentColorData>();
    public List<EquipedEquipmentUpgradeData> listActualUpgrades = new List<EquipedEquipmentUpgradeData>();
    public List<EquipedMecanoUpgradeData> listActualMecanoUpgrades = new List<EquipedMecanoUpgradeData>();
    public List<EquipedEquipmentColorData> listActualColors = new List<EquipedEquipmentColorData>();
    
    public ColorData baseColor;

    // Upgrade state
    public float weightUpgrade;
    public float accuracyStaticUpgrade;
    public float accuracyMoveUpgrade;
    public float rangeUpgrade;
    public float fireRateUpgrade;
    public float totalCapacityUpgrade;
    public float reloadSpeedUpgrade;
    public bool reloadShootUpgrade;
    public float ventilationUpgrade;
    public float styleUpgrade;

    public DiscountData discount;

    // Accessory : Mecano repair)
    public float weightMecanoUpgrade;
    public float accuracyStaticMecanoUpgrade;
    public float accuracyMoveMecanoUpgrade;
    public float rangeMecanoUpgrade;
    public float fireRateMecanoUpgrade;
    public float totalCapacityMecanoUpgrade;
    public float reloadSpeedMecanoUpgrade;
    public float ventilationMecanoUpgrade;
    public float styleMecanoUpgrade;
    // -----------------------------------------------------------------
    // -------------------------- METHODEs -----------------------------
    // -----------------------------------------------------------------

    public void Init(string _id, string _name, string _prefab, string _branId
        , string _type, string _tier, string _shopId, string _discoutnId
        , List<object> _usableUpgrades, List<object> _usableMecanoUpgrades, List<object> _usableColors
        , string _weightBasic, string _accuracyStaticBasic, string _accuracyMoveBasic, string _rangeBasic, string _fireRateBasic
        , string _capacityBasic, string _totalCapacityBasic, string _reloadSpeedBasic, string _reloadShootBasic
        , string _ventilationBasic, string _styleBasic, string _xfpdCost, string _goldCost, string _deliveryDelay
        , string _baseColorId, string _onlyInSolo)
   {
        // int.Parse throws FormatException on text that is not an integer, and nothing here
        // catches it. One malformed field therefore aborts the whole item's setup partway, leaving
        // earlier fields set and later ones at their defaults.
        id = int.Parse(_id);
        name = _name;
        prefab = _prefab;

        // A missing brand is only logged, so brand stays null and setup continues. The same
        // pattern applies to shop and baseColor below.
        brand = GameData.GetInstance().datas.GetBrandById(int.Parse(_branId));
        if(brand == null)
        {
            DB_Debug.AddLogError("No brand with id : " + _branId);
        }

        // Enum.Parse is case-sensitive here and throws ArgumentException for a name that matches
        // no member.
        type = (EquipmentType)System.Enum.Parse(typeof(EquipmentType), _type);

        tier = (Tier)System.Enum.Parse(typeof(Tier), _tier);

        shop = GameData.GetInstance().datas.GetShopById(int.Parse(_shopId));
        if(shop == null)
        {
            DB_Debug.AddLogError("No shop with id : " + _shopId);
        }

        discount = GameData.GetInstance().datas.GetDiscountById(int.Parse(_discoutnId));

        // UsableUpgrades
        listUsableUpgrades = new List<EquipmentUpgradeData>();
        // Ids with no matching upgrade are logged and skipped, so this list can end up shorter
        // than the input. Each element must be a string, or the cast throws InvalidCastException.
        for (int i = 0; i < _usableUpgrades.Count; i++)
        {
            EquipmentUpgradeData u = GameData.GetInstance().datas.GetEquipmentUpgradeById(int.Parse((string)_usableUpgrades[i]));
            if (u == null)
            {
                DB_Debug.AddLogError("EquipmentUpgradeData n'a pas d'ID : " + _usableUpgrades[i]);
            }
            else
            {
                listUsableUpgrades.Add(u);
            }
        }

        // UsableMecanoUpgrades
        listUsableMecanoUpgrades = new List<MecanoUpgradeData>();
        for (int i = 0; i < _usableMecanoUpgrades.Count; i++)
        {
            MecanoUpgradeData u = GameData.GetInstance().datas.GetMecanoUpgradeById(int.Parse((string)_usableMecanoUpgrades[i]));
            if (u == null)
            {
                DB_Debug.AddLogError("MecanoUpgradeData n'a pas d'ID : " + _usableMecanoUpgrades[i]);
            }
            else
            {
                listUsableMecanoUpgrades.Add(u);
            }
        }

        // UsableColors
        listUsableColors = new List<EquipmentColorData>();
        // Each entry must be a Dictionary<string, object> holding string values under id, xfpdCost
        // and goldCost. A missing key throws KeyNotFoundException, and a non-string value fails
        // the cast.
        foreach (Dictionary<string, object> color in _usableColors)
        {
            EquipmentColorData c = new EquipmentColorData();
            c.Init((string)color["id"], (string)color["xfpdCost"], (string)color["goldCost"]);
            listUsableColors.Add(c);
        }

        // If this lookup fails, baseColor stays null. The default material-name getters and
        // GetDefaultColor then depend on this value.
        baseColor = GameData.GetInstance().datas.GetColorById(int.Parse(_baseColorId));
        if(baseColor == null)
        {
            DB_Debug.AddLogError(
                "Pas de couleur de base pour l'équipement : " + _name + " ayant l'id de " + _baseColorId
            );
        }

        // Basic
        weightBasic = float.Parse(_weightBasic, CultureInfo.InvariantCulture);
        accuracyStaticBasic = float.Parse(_accuracyStaticBasic, CultureInfo.InvariantCulture);
        accuracyMoveBasic = float.Parse(_accuracyMoveBasic, CultureInfo.InvariantCulture);
        rangeBasic = float.Parse(_rangeBasic, CultureInfo.InvariantCulture);
        fireRateBasic = float.Parse(_fireRateBasic, CultureInfo.InvariantCulture);
        capacityBasic = float.Parse(_capacityBasic, CultureInfo.InvariantCulture);
        totalCapacityBasic = float.Parse(_totalCapacityBasic, CultureInfo.InvariantCulture);
        reloadSpeedBasic = float.Parse(_reloadSpeedBasic, CultureInfo.InvariantCulture);
        // bool.Parse accepts "True" or "false" in any letter case but throws FormatException on
        // text such as "1" or "yes".
        reloadShootBasic = bool.Parse(_reloadShootBasic);
        ventilationBasic = float.Parse(_ventilationBasic, CultureInfo.InvariantCulture);
        styleBasic = float.Parse(_styleBasic, CultureInfo.InvariantCulture);

        // Unlike the stats above, these use int.Parse with the current culture, so "12.5" throws
        // instead of being rounded.
        xfpdCost = int.Parse(_xfpdCost);
        goldCost = int.Parse(_goldCost);
        deliveryDelay = int.Parse(_deliveryDelay);
        onlyInSolo = bool.Parse(_onlyInSolo);

    }

    public void Load(string _owned, string _equiped
                     , List<object> _actualUpgrades, List<object> _actualMecanoUpgrades, List<object> _actualColors
                     , string _remainingTime)
   {
       // Call this after Init: the totals computed at the end add these player values to the basic
       // stats that Init set.
       owned = bool.Parse(_owned);
       equiped = bool.Parse(_equiped);

        // ActualUpgrades
        listActualUpgrades = new List<EquipedEquipmentUpgradeData>();
       // Each entry needs string values under id, owned, equiped and remainingTime. Entries whose
       // id matches no catalogue upgrade are logged and left out.
       foreach (Dictionary<string, object> actualUpgrade in _actualUpgrades)
       {
            EquipmentUpgradeData usableUpgrade = GameData.GetInstance().datas.GetEquipmentUpgradeById(int.Parse((string)actualUpgrade["id"]));
            if (usableUpgrade == null)
            {
                DB_Debug.AddLogError("EquipmentData.Init : EquipmentUpgradeData 'a pas d'ID : " + actualUpgrade["id"]);
            }
            else
            {
                EquipedEquipmentUpgradeData au = new EquipedEquipmentUpgradeData(usableUpgrade
                                                                                , (string)actualUpgrade["owned"]
                                                                                , (string)actualUpgrade["equiped"]
                                                                                , (string)actualUpgrade["remainingTime"]);
                listActualUpgrades.Add(au);
            }
        }

       // ActaulMecanoUpgrades
       listActualMecanoUpgrades = new List<EquipedMecanoUpgradeData>();
       foreach (Dictionary<string, object> actualMecanoUpgrade in _actualMecanoUpgrades)
       {
           MecanoUpgradeData usableMecanoUpgrade = GameData.GetInstance().datas.GetMecanoUpgradeById(int.Parse((string)actualMecanoUpgrade["id"]));
           if (usableMecanoUpgrade == null)
           {
               DB_Debug.AddLogError("EquipmentData.Init : MecanoUpgradeData n'a pas d'ID : " + (string)actualMecanoUpgrade["id"]);
           }
           else
           {
               // The remaining time is parsed with InvariantCulture, unlike the owned and equiped
               // strings, which are passed on unparsed to the constructor above.
               float remainingTime = float.Parse((string)actualMecanoUpgrade["remainingTime"], CultureInfo.InvariantCulture);
               EquipedMecanoUpgradeData amu = new EquipedMecanoUpgradeData(usableMecanoUpgrade, remainingTime);
               listActualMecanoUpgrades.Add(amu);
           }
       }

       // ActualColors
        listActualColors = new List<EquipedEquipmentColorData>();
        // Colours are added as given, with no check on how many are equipped. The getters that use
        // First need at least one equipped entry.
        foreach (Dictionary<string, object> color in _actualColors)
        {
            EquipedEquipmentColorData c = new EquipedEquipmentColorData();
            c.Init((string)color["id"], (string)color["owned"], (string)color["equiped"]);
            listActualColors.Add(c);
        }

        remainingDeliveryTime = float.Parse(_remainingTime, CultureInfo.InvariantCulture);

        // Recomputes both sum groups so the GetTotal methods reflect the loaded upgrades. This
        // step also removes mecano boosts whose time has already run out.
        CalculateTotalParameters();
    }

    public string GetJerseyPantMaterialName()
    {
        // First throws InvalidOperationException when no colour is equipped. With prefab P and an
        // equipped colour named C, the result is P_C.
        EquipedEquipmentColorData color = listActualColors.Where(l => l.equiped == true).First();
        return prefab + "_" + color.equipmentColor.name;
    }

    public string GetJerseyPantDefaultMaterialName()
    {
        return prefab + "_" + baseColor.name;
    }

    /// <summary>
    /// Same lookup as above with _MAT_ inserted, so prefab P and colour C give P_MAT_C.
    /// </summary>
    public string GetEquipementMaterialName()
    {
        EquipedEquipmentColorData color = listActualColors.Where(l => l.equiped == true).First();
        return prefab + "_MAT_" + color.equipmentColor.name;
    }

    public string GetEquipementDefaultMaterialName()
    {
        return prefab + "_MAT_" + baseColor.name;
    }
    
    /// <summary>
    /// Uses a fixed prefix instead of prefab, so every goggle with the same colour name maps to the
    /// same glass material.
    /// </summary>
    public string GetMaskGlassMaterialName()
    {
        EquipedEquipmentColorData color = listActualColors.Where(l => l.equiped == true).First();
        return "Goggle_Glass_MAT_" + color.equipmentColor.name;
    }

    public string GetMaskGlassDefaultMaterialName()
    {
        return "Goggle_Glass_MAT_" + baseColor.name;
    }
    
    /// <summary>
    /// The loop body returns on its first pass, so the result is the material named after the first
    /// usable colour, or null when listUsableColors is empty.
    /// </summary>
    public Material GetMaterialJerseyPant()
    {
        foreach (EquipmentColorData c in listUsableColors)
        {
            return (Material)AssetBundleDownloader.LoadResource(prefab + "_" + c.color.name, typeof(Material));
        }
        return null;
    }
    /// <summary>
    /// Each step zeroes its fields before summing, so calling this repeatedly never double-counts.
    /// </summary>
    public void CalculateTotalParameters()
    {
        CalculateActualUpgrades();
        CalculateMecanoUpgrades();
    }

    public float GetTotalWeight()
    {
        return weightBasic + weightUpgrade + weightMecanoUpgrade;
    }
    public float GetTotalAccuracyStatic()
    {
        return accuracyStaticBasic + accuracyStaticUpgrade + accuracyStaticMecanoUpgrade;
    }
    public float GetTotalAccuracyMove()
    {
        return accuracyMoveBasic + accuracyMoveUpgrade + accuracyMoveMecanoUpgrade;
    }
    public float GetTotalRange()
    {
        return rangeBasic + rangeUpgrade + rangeMecanoUpgrade;
    }
    public float GetTotalFireRate()
    {
        return fireRateBasic + fireRateUpgrade + fireRateMecanoUpgrade;
    }
    /// <summary>
    /// Returns only the basic value, because unlike the other stats capacity has no upgrade or
    /// mecano field.
    /// </summary>
    public float GetTotalCapacity()
    {
        return capacityBasic;
    }
    /// <summary>
    /// Floors the total divided by 150. For example, a total of 400 gives 2.67, which floors to 2,
    /// and any total below 150 gives 0.
    /// </summary>
    public int GetNumberOfPods()
    {
        return Mathf.FloorToInt(GetTotalTotalCapacity() / 150f);
    }
    public float GetTotalTotalCapacity()
    {
        return totalCapacityBasic + totalCapacityUpgrade + totalCapacityMecanoUpgrade;
    }
    public float GetTotalReloadSpeed()
    {
        return reloadSpeedBasic + reloadSpeedUpgrade + reloadSpeedMecanoUpgrade;
    }
    /// <summary>
    /// A logical OR of the two parts. Mecano upgrades carry no reload-shoot flag, so they never
    /// affect this value.
    /// </summary>
    public bool GetTotalReloadShoot()
    {
        return reloadShootBasic || reloadShootUpgrade;
    }
    public float GetTotalVentilation()
    {
        return ventilationBasic + ventilationUpgrade + ventilationMecanoUpgrade;
    }
    public float GetTotalStyle()
    {
        return styleBasic + styleUpgrade + styleMecanoUpgrade;
    }
    /// <summary>
    /// Adds the highest per-item total for each of the four worn types, then only the larger of the
    /// two marker types' maxima. For example, goggle 2, jersey 3, pant 1, harness 4 and markers 5
    /// and 7 give 17. LINQ Max throws InvalidOperationException if any type has no items.
    /// </summary>
    public static float GetBestWeightItemsSet()
    {
        float ret = 0;
        ret += GameData.GetInstance().datas.GetEquipmentByType(EquipmentData.EquipmentType.Goggle).Max(e => e.GetTotalWeight());
        ret += GameData.GetInstance().datas.GetEquipmentByType(EquipmentData.EquipmentType.Jersey).Max(e => e.GetTotalWeight());
        ret += GameData.GetInstance().datas.GetEquipmentByType(EquipmentData.EquipmentType.Pant).Max(e => e.GetTotalWeight());
        ret += GameData.GetInstance().datas.GetEquipmentByType(EquipmentData.EquipmentType.Harness).Max(e => e.GetTotalWeight());
        ret += Mathf.Max(GameData.GetInstance().datas.GetEquipmentByType(EquipmentData.EquipmentType.MarkerElectronic).Max(e => e.GetTotalWeight())
                        , GameData.GetInstance().datas.GetEquipmentByType(EquipmentData.EquipmentType.MarkerMecanic).Max(e => e.GetTotalWeight()));
        return ret;
    }
    /// <summary>
    /// Same scheme as GetBestWeightItemsSet, applied to style.
    /// </summary>
    public static float GetBestStyleItemsSet() 
    {
        float ret = 0;
        ret += GameData.GetInstance().datas.GetEquipmentByType(EquipmentData.EquipmentType.Goggle).Max(e => e.GetTotalStyle());
        ret += GameData.GetInstance().datas.GetEquipmentByType(EquipmentData.EquipmentType.Jersey).Max(e => e.GetTotalStyle());
        ret += GameData.GetInstance().datas.GetEquipmentByType(EquipmentData.EquipmentType.Pant).Max(e => e.GetTotalStyle());
        ret += GameData.GetInstance().datas.GetEquipmentByType(EquipmentData.EquipmentType.Harness).Max(e => e.GetTotalStyle());
        ret += Mathf.Max(GameData.GetInstance().datas.GetEquipmentByType(EquipmentData.EquipmentType.MarkerElectronic).Max(e => e.GetTotalStyle())
                        , GameData.GetInstance().datas.GetEquipmentByType(EquipmentData.EquipmentType.MarkerMecanic).Max(e => e.GetTotalStyle()));
        return ret;
    }
    /// <summary>
    /// Same scheme, applied to ventilation.
    /// </summary>
    public static float GetBestVentilationItemsSet() 
    {
        float ret = 0;

        ret += GameData.GetInstance().datas.GetEquipmentByType(EquipmentData.EquipmentType.Goggle).Max(e => e.GetTotalVentilation());
        ret += GameData.GetInstance().datas.GetEquipmentByType(EquipmentData.EquipmentType.Jersey).Max(e => e.GetTotalVentilation());
        ret += GameData.GetInstance().datas.GetEquipmentByType(EquipmentData.EquipmentType.Pant).Max(e => e.GetTotalVentilation());
        ret += GameData.GetInstance().datas.GetEquipmentByType(EquipmentData.EquipmentType.Harness).Max(e => e.GetTotalVentilation());
        ret += Mathf.Max(GameData.GetInstance().datas.GetEquipmentByType(EquipmentData.EquipmentType.MarkerElectronic).Max(e => e.GetTotalVentilation())
                        , GameData.GetInstance().datas.GetEquipmentByType(EquipmentData.EquipmentType.MarkerMecanic).Max(e => e.GetTotalVentilation()));
        return ret;
    }
    /// <summary>
    /// Same scheme, applied to GetTotalTotalCapacity rather than GetTotalCapacity.
    /// </summary>
    public static float GetBestCapacityItemsSet() 
    {
        float ret = 0;

        ret += GameData.GetInstance().datas.GetEquipmentByType(EquipmentData.EquipmentType.Goggle).Max(e => e.GetTotalTotalCapacity());
        ret += GameData.GetInstance().datas.GetEquipmentByType(EquipmentData.EquipmentType.Jersey).Max(e => e.GetTotalTotalCapacity());
        ret += GameData.GetInstance().datas.GetEquipmentByType(EquipmentData.EquipmentType.Pant).Max(e => e.GetTotalTotalCapacity());
        ret += GameData.GetInstance().datas.GetEquipmentByType(EquipmentData.EquipmentType.Harness).Max(e => e.GetTotalTotalCapacity());
        ret += Mathf.Max(GameData.GetInstance().datas.GetEquipmentByType(EquipmentData.EquipmentType.MarkerElectronic).Max(e => e.GetTotalTotalCapacity())
                        , GameData.GetInstance().datas.GetEquipmentByType(EquipmentData.EquipmentType.MarkerMecanic).Max(e => e.GetTotalTotalCapacity()));
        return ret;
    }
    /// <summary>
    /// Takes the maximum of each item's static-plus-move sum. An item with 3 and 1 (sum 4) beats
    /// one with 2 and 1 (sum 3), even though it is not best on both parts.
    /// </summary>
    public static float GetBestAccuracyItemsSet() 
    {
        float ret = 0;

        ret += GameData.GetInstance().datas.GetEquipmentByType(EquipmentData.EquipmentType.Goggle).Max(e => e.GetTotalAccuracyMove() + e.GetTotalAccuracyStatic());
        ret += GameData.GetInstance().datas.GetEquipmentByType(EquipmentData.EquipmentType.Jersey).Max(e => e.GetTotalAccuracyMove() + e.GetTotalAccuracyStatic());
        ret += GameData.GetInstance().datas.GetEquipmentByType(EquipmentData.EquipmentType.Pant).Max(e => e.GetTotalAccuracyMove() + e.GetTotalAccuracyStatic());
        ret += GameData.GetInstance().datas.GetEquipmentByType(EquipmentData.EquipmentType.Harness).Max(e => e.GetTotalAccuracyMove() + e.GetTotalAccuracyStatic());
        ret += Mathf.Max(GameData.GetInstance().datas.GetEquipmentByType(EquipmentData.EquipmentType.MarkerElectronic).Max(e => e.GetTotalAccuracyStatic() + e.GetTotalAccuracyMove())
                        , GameData.GetInstance().datas.GetEquipmentByType(EquipmentData.EquipmentType.MarkerMecanic).Max(e => e.GetTotalAccuracyStatic() + e.GetTotalAccuracyMove()));

        return ret;
    }

    /// <summary>
    /// Returns the list itself, not a copy. Edits made through it change this item, and
    /// CalculateTotalParameters must run afterwards for the totals to follow.
    /// </summary>
    public List<EquipedEquipmentUpgradeData> GetActualUpgrades()
    {
        return listActualUpgrades;
    }

    public void CalculateActualUpgrades()
    {
        weightUpgrade = 0;
        accuracyStaticUpgrade = 0;
        accuracyMoveUpgrade = 0;
        rangeUpgrade = 0;
        fireRateUpgrade = 0;
        totalCapacityUpgrade = 0;
        reloadSpeedUpgrade = 0;
        reloadShootUpgrade = false;
        ventilationUpgrade = 0;
        styleUpgrade = 0;

        // Only equipped entries are summed, as GetSpecificUpgrade also considers only equipped
        // ones.
        for (int i = 0; i < listActualUpgrades.Count; i++)
        {
            if (!listActualUpgrades[i].equiped) continue;
            EquipmentUpgradeData u = listActualUpgrades[i].equipmentUpgrade;
            weightUpgrade += u.weight;
            accuracyStaticUpgrade += u.accuracyStatic;
            accuracyMoveUpgrade += u.accuracyMove;
            rangeUpgrade += u.range;
            fireRateUpgrade += u.fireRate;
            totalCapacityUpgrade += u.totalCapacity;
            reloadSpeedUpgrade += u.reloadSpeed;
            // Stays true once any upgrade has the flag, so a sequence of false, true, false ends
            // as true.
            reloadShootUpgrade = reloadShootUpgrade ? reloadShootUpgrade : u.reloadShoot;
            ventilationUpgrade += u.ventilation;
            styleUpgrade += u.style;
        }

    }
    public EquipmentUpgradeData GetSpecificUpgrade(EquipmentUpgradeData.EquipmentUpgradeType _type)
    {
        // Only equipped entries of the requested type count. The first match in list order wins,
        // and no match gives null.
        return listActualUpgrades.Where(u => u.equiped && u.equipmentUpgrade.type == _type).Select(u => u.equipmentUpgrade).FirstOrDefault();
    }
    public List<EquipedMecanoUpgradeData> GetActualMecanoUpgrades()
    {
        return listActualMecanoUpgrades;
    }

    public void CalculateMecanoUpgrades()
    {
        weightMecanoUpgrade = 0;
        accuracyStaticMecanoUpgrade = 0;
        accuracyMoveMecanoUpgrade = 0;
        rangeMecanoUpgrade = 0;
        fireRateMecanoUpgrade = 0;
        totalCapacityMecanoUpgrade = 0;
        reloadSpeedMecanoUpgrade = 0;
        ventilationMecanoUpgrade = 0;
        styleMecanoUpgrade = 0;

        // Expired entries are removed in place, and i-- keeps the shifted element from being
        // skipped. With [A expired, B], i=0 removes A, B moves to slot 0, i becomes -1 and then 0,
        // so B is still summed.
        for (int i = 0; i < listActualMecanoUpgrades.Count; i++)
        {
            MecanoUpgradeData u = listActualMecanoUpgrades[i].mecanoUpgrade;

            // An entry counts only while GameData reports time left for its delay. Zero is treated
            // as expired.
            float remainingTime = GameData.GetInstance().datas.GetRemainingTime(listActualMecanoUpgrades[i].delay);
            if (remainingTime <= 0)
            {
                listActualMecanoUpgrades.RemoveAt(i);
                i--;
            }
            else
            {
                weightMecanoUpgrade += u.weight;
                accuracyStaticMecanoUpgrade += u.accuracyStatic;
                accuracyMoveMecanoUpgrade += u.accuracyMove;
                rangeMecanoUpgrade += u.range;
                fireRateMecanoUpgrade += u.fireRate;
                totalCapacityMecanoUpgrade += u.totalCapacity;
                reloadSpeedMecanoUpgrade += u.reloadSpeed;
                ventilationMecanoUpgrade += u.ventilation;
                styleMecanoUpgrade += u.style;
            }
        }
    }

    /// <summary>
    /// Includes every actual upgrade, equipped or not, in list order. An empty list gives an empty
    /// array.
    /// </summary>
    public int[] GetActualUpgradesID()
    {
        int[] ret = new int[listActualUpgrades.Count];
        for(int i = 0; i < listActualUpgrades.Count; i++)
        {
            ret[i] = listActualUpgrades[i].equipmentUpgrade.id;
        }
        return ret;
    }

    // COLORS

    public ColorData GetCurrentColor()
    {
        // Throws InvalidOperationException when no colour is equipped, unlike
        // GetActualCurrentColor, which returns null instead.
        return listActualColors.Where(c => c.equiped == true).First().equipmentColor;
    }

    public ColorData GetDefaultColor()
    {
        return baseColor;
    }

    public EquipedEquipmentColorData GetActualColorWithID(int _idColor)
    {
        // With duplicate colour ids the first entry in list order is returned, and no match gives
        // null.
        List<EquipedEquipmentColorData> listDc = listActualColors.Where(e => e.equipmentColor.id == _idColor).ToList();
        if (listDc.Count > 0)
        {
            return listDc.First();
        }
        return null;
    }

    public EquipedEquipmentColorData GetActualCurrentColor()
    {
        // The null-returning counterpart of GetCurrentColor, returning the wrapper entry rather
        // than its ColorData.
        List<EquipedEquipmentColorData> listDc = listActualColors.Where(e => e.equiped == true).ToList();
        if (listDc.Count > 0)
        {
            return listDc.First();
        }
        return null;
    }
}
