/*
 * Holds the game's saved state in one serializable object: the player record, game info, one list
 * per kind of catalogue data, and the device time of the last data update. ReinitLinks replaces
 * each nested reference with the instance of the same id taken from the matching list, so
 * equipment, fields, packs and the player share objects. UpdateHighestValues copies per-stat
 * maximums into static fields on the data classes. The lookup helpers scan the lists linearly and
 * return null on no match. The equip, delivery and air methods change flags on those shared
 * instances and notify the shop product menu or the popup builder when present.
 */
using System.Collections.Generic;
using System;
using System.Linq;

[Serializable]
public class SaveDataContainer
{
    /// <summary>
    /// Unlike the other lists this one has no initializer, so it stays null until it is assigned or
    /// filled by deserialization.
    /// </summary>
    public List<object> actus;

    //Classes
    public PlayerData player = new PlayerData();

    public List<TankData> listTanks = new List<TankData>();

    public List<BallData> listBalls = new List<BallData>();

    public List<ShopData> listShops = new List<ShopData>();

    public List<EquipmentData> listEquipments = new List<EquipmentData>();

    public List<DiscountData> listDiscounts = new List<DiscountData>();

    public List<EquipmentUpgradeData> listEquipmentUpgrades = new List<EquipmentUpgradeData>();

    public List<AchievementData> listAchievements = new List<AchievementData>();

    public List<MecanoUpgradeData> listMecanoUpgrades = new List<MecanoUpgradeData>();

    public List<GameTypeData> listGameTypes = new List<GameTypeData>();

    public List<FieldData> listFields = new List<FieldData>();

    public List<LeagueData> listLeagues = new List<LeagueData>();

    public List<BundleData> listBundles = new List<BundleData>();

    public List<RankData> listRanks = new List<RankData>();

    public List<BrandData> listBrands = new List<BrandData>();

    public List<ColorData> listColors = new List<ColorData>();

    public List<EquipmentPackData> listEquipmentPacks = new List<EquipmentPackData>();

    public List<DailyBonusData> listDailyBonus = new List<DailyBonusData>();

    public GameInfos gameInfos = new GameInfos();

    public List<SoloLandsData> listSoloLands = new List<SoloLandsData>();

    public List<PromoData> listPromos = new List<PromoData>();

    /// <summary>
    /// Starts as the default DateTime until set; UpdateObjectsDelivery and GetRemainingTime both
    /// measure elapsed time from this value against DateTime.Now.
    /// </summary>
    public DateTime lastDataUpdateDeviceTime = new DateTime();

    /// <summary>
    /// Recomputes every cached maximum from the current list contents. The targets are static
    /// fields, so the last call on any container wins for the whole program. An empty list stores
    /// -1 for each of its stats.
    /// </summary>
    public void UpdateHighestValues()
    {
        // Ball maximums come from the ball bonus values, while the equipment block below reads the
        // "Basic" stats rather than upgraded ones.
        BallData.highestAccuracyBonus = GetMaxValue(listBalls.Select(b => b.accuracyBonus).ToArray());
        BallData.highestRangeBonus = GetMaxValue(listBalls.Select(b => b.rangeBonus).ToArray());

        EquipmentData.highestAccuracyMove = GetMaxValue(listEquipments.Select(e => e.accuracyMoveBasic).ToArray());
        EquipmentData.highestAccuracyStatic = GetMaxValue(listEquipments.Select(e => e.accuracyStaticBasic).ToArray());
        EquipmentData.highestCapacity = GetMaxValue(listEquipments.Select(e => e.capacityBasic).ToArray());
        EquipmentData.highestFireRate = GetMaxValue(listEquipments.Select(e => e.fireRateBasic).ToArray());
        EquipmentData.highestRange = GetMaxValue(listEquipments.Select(e => e.rangeBasic).ToArray());
        EquipmentData.highestReloadSpeed = GetMaxValue(listEquipments.Select(e => e.reloadSpeedBasic).ToArray());
        EquipmentData.highestStyle = GetMaxValue(listEquipments.Select(e => e.styleBasic).ToArray());
        EquipmentData.highestTotalCapacity = GetMaxValue(listEquipments.Select(e => e.totalCapacityBasic).ToArray());
        EquipmentData.highestVentilation = GetMaxValue(listEquipments.Select(e => e.ventilationBasic).ToArray());
        EquipmentData.highestWeight = GetMaxValue(listEquipments.Select(e => e.weightBasic).ToArray());

        // Upgrade and mecano maximums are taken from each entry's own raw stat values, one static
        // field per stat.
        EquipmentUpgradeData.highestAccuracyMove = GetMaxValue(listEquipmentUpgrades.Select(u => u.accuracyMove).ToArray());
        EquipmentUpgradeData.highestAccuracyStatic = GetMaxValue(listEquipmentUpgrades.Select(u => u.accuracyStatic).ToArray());
        EquipmentUpgradeData.highestCapacity = GetMaxValue(listEquipmentUpgrades.Select(u => u.capacity).ToArray());
        EquipmentUpgradeData.highestFireRate = GetMaxValue(listEquipmentUpgrades.Select(u => u.fireRate).ToArray());
        EquipmentUpgradeData.highestRange = GetMaxValue(listEquipmentUpgrades.Select(u => u.range).ToArray());
        EquipmentUpgradeData.highestReloadSpeed = GetMaxValue(listEquipmentUpgrades.Select(u => u.reloadSpeed).ToArray());
        EquipmentUpgradeData.highestStyle = GetMaxValue(listEquipmentUpgrades.Select(u => u.style).ToArray());
        EquipmentUpgradeData.highestTotalCapacity = GetMaxValue(listEquipmentUpgrades.Select(u => u.totalCapacity).ToArray());
        EquipmentUpgradeData.highestVentilation = GetMaxValue(listEquipmentUpgrades.Select(u => u.ventilation).ToArray());
        EquipmentUpgradeData.highestWeight = GetMaxValue(listEquipmentUpgrades.Select(u => u.weight).ToArray());

        MecanoUpgradeData.highestAccuracyMove = GetMaxValue(listMecanoUpgrades.Select(m => m.accuracyMove).ToArray());
        MecanoUpgradeData.highestAccuracyStatic = GetMaxValue(listMecanoUpgrades.Select(m => m.accuracyStatic).ToArray());
        MecanoUpgradeData.highestCapacity = GetMaxValue(listMecanoUpgrades.Select(m => m.capacity).ToArray());
        MecanoUpgradeData.highestFireRate = GetMaxValue(listMecanoUpgrades.Select(m => m.fireRate).ToArray());
        MecanoUpgradeData.highestRange = GetMaxValue(listMecanoUpgrades.Select(m => m.range).ToArray());
        MecanoUpgradeData.highestReloadSpeed = GetMaxValue(listMecanoUpgrades.Select(m => m.reloadSpeed).ToArray());
        MecanoUpgradeData.highestStyle = GetMaxValue(listMecanoUpgrades.Select(m => m.style).ToArray());
        MecanoUpgradeData.highestTotalCapacity = GetMaxValue(listMecanoUpgrades.Select(m => m.totalCapacity).ToArray());
        MecanoUpgradeData.highestVentilation = GetMaxValue(listMecanoUpgrades.Select(m => m.ventilation).ToArray());
        MecanoUpgradeData.highestWeight = GetMaxValue(listMecanoUpgrades.Select(m => m.weight).ToArray());
    }

    /// <summary>
    /// Linear scan that seeds with the first element, so negative data is handled correctly: [-3,
    /// -2] gives -2. The -1 fallback applies only to an empty array. For [2, 5, 3] the result moves
    /// 2 → 5 and stays 5.
    /// </summary>
    private float GetMaxValue(float[] _values)
    {
        float maxValue = -1;

        if (_values.Length > 0)
        {
            maxValue = _values[0];
            for (int i = 1; i < _values.Length; i++)
            {
                if (maxValue < _values[i])
                {
                    maxValue = _values[i];
                }
            }
        }

        return maxValue;
    }

    /// <summary>
    /// Orders all lists by ID.
    /// </summary>
    public void OrderListsByID()
    {
        // Each list is replaced by a new sorted List, so any code still holding the old list
        // object does not see the new order. OrderBy is stable, so entries with equal ids keep
        // their relative order. listSoloLands is not reordered here.
        listTanks = listTanks.OrderBy(t => t.id).ToList();
        listBalls = listBalls.OrderBy(b => b.id).ToList();
        listShops = listShops.OrderBy(s => s.id).ToList();
        listEquipments = listEquipments.OrderBy(s => s.id).ToList();
        listDiscounts = listDiscounts.OrderBy(s => s.id).ToList();
        listEquipmentUpgrades = listEquipmentUpgrades.OrderBy(s => s.id).ToList();
        listAchievements = listAchievements.OrderBy(s => s.id).ToList();
        listMecanoUpgrades = listMecanoUpgrades.OrderBy(s => s.id).ToList();
        listGameTypes = listGameTypes.OrderBy(s => s.id).ToList();
        listFields = listFields.OrderBy(s => s.id).ToList();
        listLeagues = listLeagues.OrderBy(s => s.id).ToList();
        listBundles = listBundles.OrderBy(s => s.id).ToList();
        listRanks = listRanks.OrderBy(s => s.id).ToList();
        listBrands = listBrands.OrderBy(s => s.id).ToList();
        listColors = listColors.OrderBy(s => s.id).ToList();
        listEquipmentPacks = listEquipmentPacks.OrderBy(s => s.id).ToList();
        listDailyBonus = listDailyBonus.OrderBy(d => d.id).ToList();
        listPromos = listPromos.OrderBy(p => p.id).ToList();
    }

    /// <summary>
    /// Reinits the links.
    /// </summary>
    public void ReinitLinks()
    {
        //REINIT Equipment LINKS
        for (int i = 0; i < listEquipments.Count; i++)
        {
            // Brand is dereferenced without a null check, unlike discount, color and shop below,
            // so every equipment must carry a brand here. If the brand id is not in listBrands,
            // the field becomes null.
            listEquipments[i].brand = GetBrandById(listEquipments[i].brand.id);

            if (listEquipments[i].discount != null)
            {
                listEquipments[i].discount = GetDiscountById(listEquipments[i].discount.id);
            }

            if (listEquipments[i].baseColor != null)
            {
                listEquipments[i].baseColor = GetColorById(listEquipments[i].baseColor.id);
            }

            if (listEquipments[i].shop != null)
            {
                listEquipments[i].shop = GetShopById(listEquipments[i].shop.id);
            }

            // Actual upgrades are wrapper entries, so only their inner mecanoUpgrade and
            // equipmentUpgrade fields are relinked. The usable lists hold the data objects
            // directly, so their elements themselves are replaced.
            for (int j = 0; j < listEquipments[i].listActualMecanoUpgrades.Count; j++)
            {
                listEquipments[i].listActualMecanoUpgrades[j].mecanoUpgrade = GetMecanoUpgradeById(listEquipments[i].listActualMecanoUpgrades[j].mecanoUpgrade.id);
            }

            for (int j = 0; j < listEquipments[i].listActualUpgrades.Count; j++)
            {
                listEquipments[i].listActualUpgrades[j].equipmentUpgrade = GetEquipmentUpgradeById(listEquipments[i].listActualUpgrades[j].equipmentUpgrade.id);
            }

            for (int j = 0; j < listEquipments[i].listUsableMecanoUpgrades.Count; j++)
            {
                listEquipments[i].listUsableMecanoUpgrades[j] = GetMecanoUpgradeById(listEquipments[i].listUsableMecanoUpgrades[j].id);
            }

            for (int j = 0; j < listEquipments[i].listUsableUpgrades.Count; j++)
            {
                listEquipments[i].listUsableUpgrades[j] = GetEquipmentUpgradeById(listEquipments[i].listUsableUpgrades[j].id);
            }
            // Color entries are wrappers too: usable ones are relinked through .color and actual
            // ones through .equipmentColor, both against listColors.
            for (int j = 0; j < listEquipments[i].listUsableColors.Count; j++)
            {
                listEquipments[i].listUsableColors[j].color = GetColorById(listEquipments[i].listUsableColors[j].color.id);
            }

            for (int j = 0; j < listEquipments[i].listActualColors.Count; j++)
            {
                listEquipments[i].listActualColors[j].equipmentColor = GetColorById(listEquipments[i].listActualColors[j].equipmentColor.id);
            }
        }

        //REINIT FIELD LINKS
        for (int i = 0; i < listFields.Count; i++)
        {
            // Fields without game types are skipped. Relinking matters for
            // GetFieldsWithGameModeId, whose Contains test only matches instances that came from
            // listGameTypes when equality is by reference.
            if (listFields[i].gameTypes != null)
            {
                for (int j = 0; j < listFields[i].gameTypes.Count; j++)
                {
                    listFields[i].gameTypes[j] = GetGameTypeById(listFields[i].gameTypes[j].id);
                }
            }
        }

        //REINIT ACHIEVMENT LINKS
        for (int i = 0; i < listAchievements.Count; i++)
        {
            // Only achievements that grant a ball are relinked; an unknown ball id leaves the
            // reward null.
            if (listAchievements[i].ball_Reward != null)
            {
                listAchievements[i].ball_Reward = GetBallById(listAchievements[i].ball_Reward.id);
            }
        }

        //REINIT Balls LINKS
        for (int i = 0; i < listBalls.Count; i++)
        {
            // As with equipment, every ball must have a non-null brand or this line throws.
            listBalls[i].brand = GetBrandById(listBalls[i].brand.id);
        }

        //REINIT PACKS LINKS
        for (int i = 0; i < listEquipmentPacks.Count; i++)
        {
            for (int j = 0; j < listEquipmentPacks[i].listEquipments.Count; j++)
            {
                // Packs end up pointing at the same EquipmentData instances as listEquipments, so
                // owned and equiped flags set elsewhere are visible through the pack.
                listEquipmentPacks[i].listEquipments[j] = GetEquipmentById(listEquipmentPacks[i].listEquipments[j].id);
            }
        }

        // REINIT PLAYER LINKS
        player.currentTank = GetTankById(player.currentTank.id);
        // currentTank and currentRank on the player must be non-null before this runs. UpdateAir
        // later reads currentTank.maxAir, so the relinked tank must exist in listTanks.
        player.currentRank = GetRankById(player.currentRank.id);
    }

    public TankData GetTankById(int _id)
    {
        // Same pattern as the other by-id lookups: the first match in list order, or null when the
        // id is absent.
        return listTanks.Where(t => t.id == _id).FirstOrDefault();
    }

    public BallData GetBallById(int _id)
    {
        return listBalls.Where(b => b.id == _id).FirstOrDefault();
    }

    public BallData GetEquippedBalls()
    {
        return player.CurrentBall;
    }

    /// <summary>
    /// An unknown id stores null as the player's current ball.
    /// </summary>
    public void EquipBall(int _ballId)
    {
        BallData ball = GetBallById(_ballId);
        player.CurrentBall = ball;
    }

    public ShopData GetShopById(int _id)
    {
        return listShops.Where(s => s.id == _id).FirstOrDefault();
    }

    public EquipmentData GetEquipmentById(int _id)
    {
        return listEquipments.Where(e => e.id == _id).FirstOrDefault();
    }

    /// <summary>
    /// Builds a new list on each call, filtered on the equiped flag.
    /// </summary>
    public List<EquipmentData> GetEquipedItems()
    {
        return listEquipments.Where(e => e.equiped == true).ToList();
    }

    public List<EquipmentData> GetOwnedItems()
    {
        return listEquipments.Where(e => e.owned == true).ToList();
    }

    public List<EquipmentData> GetEquipmentByType(EquipmentData.EquipmentType _type)
    {
        return listEquipments.Where(e => e.type == (_type)).ToList();
    }

    /// <summary>
    /// Both marker types are returned together, matching how GetEquipedItemWithType treats them as
    /// one slot.
    /// </summary>
    public List<EquipmentData> GetMarqueurs()
    {
        return listEquipments.Where(e => e.type == (EquipmentData.EquipmentType.MarkerMecanic) || e.type == (EquipmentData.EquipmentType.MarkerElectronic)).ToList();
    }

    public EquipmentData GetEquipedItemWithType(EquipmentData.EquipmentType _type)
    {
        EquipmentData equipedItem;

        // Mechanical and electronic markers share one slot: asking for either type returns
        // whichever marker is currently equipped. Equipping an electronic marker therefore
        // unequips a mechanical one.
        if (_type == (EquipmentData.EquipmentType.MarkerMecanic) || _type == (EquipmentData.EquipmentType.MarkerElectronic))
        {
            equipedItem = GetEquipedItems().Where(e => e.type == (EquipmentData.EquipmentType.MarkerMecanic) || e.type == (EquipmentData.EquipmentType.MarkerElectronic)).FirstOrDefault();
        }
        else
        {
            equipedItem = GetEquipedItems().Where(e => e.type == _type).FirstOrDefault();
        }

        return equipedItem;
    }

    /// <summary>
    /// The id must exist, or equipment.type throws. The previous item in the same slot is cleared
    /// first; if nothing was equipped, the new item is just flagged. Re-equipping the current item
    /// sets its flag false and then true.
    /// </summary>
    public void EquipEquipment(int _idEquipment, int _idColor)
    {
        EquipmentData equipment = GetEquipmentById(_idEquipment);
        EquipmentData equipedItem = GetEquipedItemWithType(equipment.type);
        if (equipedItem != null)
        {
            equipedItem.equiped = false;
        }
        equipment.equiped = true;

        // The color change happens only when _idColor is among this equipment's actual colors;
        // otherwise the item is equipped and its color flags are left untouched.
        EquipedEquipmentColorData equipedColor = equipment.GetActualColorWithID(_idColor);

        if (equipedColor != null)
        {
            // The lookup happens before the new color is flagged. The open product menu then gets
            // the old color id, or -1 when none was found.
            EquipedEquipmentColorData lastEquippedColor = equipment.GetActualCurrentColor();

            if(lastEquippedColor!=null)
            {
                lastEquippedColor.equiped = false;

                if (HC_ShopProductMenu.Instance != null) // Update the thumbnail of the product menu equipment if this one is currently opened
                {
                    HC_ShopProductMenu.Instance.UpdateEquippedColor(_idEquipment, _idColor, lastEquippedColor.equipmentColor.id);
                }
            }
            else if (HC_ShopProductMenu.Instance != null) // Update the thumbnail of the product menu equipment if this one is currently opened
            {
                HC_ShopProductMenu.Instance.UpdateEquippedColor(_idEquipment, _idColor, -1);
            }
            equipedColor.equiped = true;
        }
    }

    public void UpdateObjectsDelivery()
    {
        // Delivery is measured from lastDataUpdateDeviceTime. With the last update at 10:00:00 and
        // remainingDeliveryTime 90, the item is due at 10:01:30, and any check at or after that
        // time marks it owned.
        foreach (EquipmentData equip in listEquipments)
        {
            if (!equip.owned && equip.remainingDeliveryTime > 0)
            {
                DateTime date = new DateTime();
                // DateTime.Now is local time, so the stored update time must also be local device
                // time for the comparison to hold.
                date = lastDataUpdateDeviceTime.AddSeconds(Convert.ToDouble(equip.remainingDeliveryTime));

                if (date.CompareTo(DateTime.Now) <= 0)
                {
                    // Once owned is true, the first condition skips this item on later calls, even
                    // though remainingDeliveryTime is left unchanged.
                    equip.owned = true;

                    // The popup gets the equipment id as its object argument and calls
                    // CallEquipItem with it when the player accepts.
                    PopupBuilder.GetInstance().CreateYesNoPopup().Init(
                        Localization.instance.Get("Equipment"),
                        string.Format(Localization.instance.Get("EquipmentDelivered"), equip.name),
                                        new Popup.ObjectDelegate(CallEquipItem), equip.id, null, null);

                    if (HC_ShopProductMenu.Instance != null)
                    {
                        // baseColor is read here without a null check, so a delivered item needs a
                        // base color whenever the product menu is open.
                        HC_ShopProductMenu.Instance.UpdateEquippedColor(equip.id, equip.baseColor.id, 0);
                        HC_ShopProductMenu.Instance.UpdateColorButton();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Receives the id boxed as object from the popup delegate, hence Convert.ToInt32. An item of
    /// the same slot must already be equipped, otherwise the .id read on the null result throws.
    /// </summary>
    public void CallEquipItem(object _idEquipement)
    {
        EquipmentData equipment = GetEquipmentById(Convert.ToInt32(_idEquipement));
        int ancienEquipement = GetEquipedItemWithType(equipment.type).id;
        // Equipping is handed to GameData with the new id, the previously equipped id and the
        // item's base color id.
        GameData.GetInstance().EquipItem(Convert.ToInt32(_idEquipement), ancienEquipement, equipment.baseColor.id);
    }

    public void UpdateAir()
    {
        // Adds one unit only while the result stays within the tank limit. With maxAir 10,
        // AirActual 9 becomes 10, and at 10 nothing changes.
        if (player.AirActual + 1 <= player.currentTank.maxAir)
        {
            player.AirActual++;
        }
    }

    public DiscountData GetDiscountById(int _id)
    {
        return listDiscounts.Where(d => d.id == _id).FirstOrDefault();
    }

    public EquipmentUpgradeData GetEquipmentUpgradeById(int _id)
    {
        return listEquipmentUpgrades.Where(eu => eu.id == _id).FirstOrDefault();
    }

    public AchievementData GetAchievmentById(int _id)
    {
        return listAchievements.Where(a => a.id == _id).FirstOrDefault();
    }

    /// <summary>
    /// With several promos enabled, the first in list order wins, which after OrderListsByID is the
    /// lowest id.
    /// </summary>
    public PromoData GetCurrentPromo()
    {
        return listPromos.Where(p => p.enabled == true).FirstOrDefault();
    }
    public PromoData GetPromoById(int _id)
    {
        return listPromos.Where(p => p.id == _id).FirstOrDefault();
    }

    public PromoData GetPromoBySku(string _sku)
    {
        // The SKU match is exact string equality, so it is case-sensitive.
        return listPromos.Where(p => p.sku == _sku).FirstOrDefault();
    }

    public MecanoUpgradeData GetMecanoUpgradeById(int _id)
    {
        return listMecanoUpgrades.Where(m => m.id == _id).FirstOrDefault();
    }

    public GameTypeData GetGameTypeById(int _id)
    {
        return listGameTypes.Where(g => g.id == _id).FirstOrDefault();
    }

    /// <summary>
    /// The enum's numeric value is used as the game type id, so listGameTypes ids must line up with
    /// the enum values.
    /// </summary>
    public GameTypeData GetGameType(UIGameMode.GameMode gameMode)
    {
        return GetGameTypeById((int)gameMode);
    }

    public FieldData GetFieldById(int _id)
    {
        return listFields.Where(f => f.id == _id).FirstOrDefault();
    }

    /// <summary>
    /// Names come out in list order; after OrderListsByID that is ascending id order, but an array
    /// index is not itself a field id.
    /// </summary>
    public string[] GetFieldsNameArrayById()
    {
        return listFields.Select(f => f.name).ToArray();
    }

    public FieldData GetFieldByName(string _name)
    {
        return listFields.Where(f => f.name == _name).FirstOrDefault();
    }

    public List<FieldData> GetFieldsWithGameModeId(int _gameModeId)
    {
        GameTypeData currentGameType = GetGameTypeById(_gameModeId);
        // An unknown mode id gives a null game type, which only matches fields whose gameTypes
        // contain a null entry.
        return listFields.Where(f => f.gameTypes != null && f.gameTypes.Contains(currentGameType)).ToList();
    }


    public LeagueData GetLeagueById(int _id)
    {
        return listLeagues.Where(l => l.id == _id).FirstOrDefault();
    }

    public RankData GetRankById(int _id)
    {
        return listRanks.Where(r => r.id == _id).FirstOrDefault();
    }

    public BundleData GetBundleById(int _id)
    {
        return listBundles.Where(b => b.id == _id).FirstOrDefault();
    }

    public List<BundleData> GetActivatedBundles()
    {
        return listBundles.Where(b => b.activated == true).ToList();
    }

    public DailyBonusData GetDailyBonusById(int _id)
    {
        return listDailyBonus.Where(d => d.id == _id).FirstOrDefault();
    }

    /// <summary>
    /// The parameter is compared with dayNumber, not with the bonus id.
    /// </summary>
    public DailyBonusData GetDailyBonusByDayNumber(int _id)
    {
        return listDailyBonus.Where(d => d.dayNumber == _id).FirstOrDefault();
    }

    /// <summary>
    /// Returns the first bonus flagged current in list order, or null when none is flagged.
    /// </summary>
    public DailyBonusData GetCurrentDailyBonus()
    {
        List<DailyBonusData> currentDailyBonusData = listDailyBonus.Where(d => d.current == true).ToList();

        if (currentDailyBonusData.Count > 0)
        {
            return currentDailyBonusData[0];
        }

        return null;
    }

    public BrandData GetBrandById(int _id)
    {
        return listBrands.Where(b => b.id == _id).FirstOrDefault();
    }

    public SoloLandsData GetSoloLandByID(int _id)
    {
        // On a missing id an error is logged and null is returned. With duplicate ids the first
        // one in list order is returned.
        List<SoloLandsData> soloLandData = listSoloLands.Where(l => l.id == _id).ToList();

        if (soloLandData.Count == 0)
        {
            DB_Debug.AddLogError("No solo land with id " + _id + " in land " + _id);
            return null;
        }
        return soloLandData.First();
    }

    /// <summary>
    /// Sums the collected stars over every solo land; an empty list gives 0.
    /// </summary>
    public int GetPlayerTotalStars()
    {
        int totalCollectedStars = 0;

        foreach (SoloLandsData soloLand in listSoloLands)
        {
            totalCollectedStars += soloLand.totalStarsCollected;
        }

        return totalCollectedStars;
    }

    public ColorData GetColorById(int _id)
    {
        return listColors.Where(c => c.id == _id).FirstOrDefault();
    }

    /// <summary>
    /// Subtracts the seconds elapsed since the last data update from the delay. With delay 60 and
    /// 75 seconds elapsed, the result is -15, so callers must handle negative values.
    /// </summary>
    public float GetRemainingTime(float _delay)
    {
        TimeSpan timespan = DateTime.Now.Subtract(lastDataUpdateDeviceTime);

        float remainingTime = _delay - (float)timespan.TotalSeconds;

        return remainingTime;
    }

    /// <summary>
    /// Add the given id to the player list if it's not already here
    /// </summary>
    /// <param name="promoID"></param>
    public void AddUsedPromoID(int promoID)
    {
        // Checking before adding keeps usedPromos free of duplicates, so each promo id is recorded
        // once.
        if (!player.usedPromos.Contains(promoID))
        {
            player.usedPromos.Add(promoID);
        }
    }
}
