/*
 * Holds the signed-in player's profile, currencies, progress and statistics, and reports changes
 * to XFPD, Gold, AirActual and CurrentBall through IntegerDelegate callbacks. Those four setters
 * write the backing field, log the new value through DB_Debug, then call the delegate if one is
 * assigned. Init fills every field from strings and resolves rank, daily bonus, tank and ball
 * through GameData. That catalogue, including gameInfos for the air timer, must therefore be
 * loaded first. Because Init assigns through the properties, any handlers already attached fire
 * during loading.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;

[System.Serializable]
public class PlayerData
{
    public delegate void IntegerDelegate(int intValue);

    //Delegates
    [XmlIgnore]
    public IntegerDelegate OnAirActualModified;
    [XmlIgnore]
    public IntegerDelegate OnXFPDModified;
    [XmlIgnore]
    public IntegerDelegate OnGoldModified;
    [XmlIgnore]
    public IntegerDelegate OnCurrentBallModified;

    public int id;

    public string pseudo;
    public string mail;
    /// <summary>
    /// This field is private without SerializeField, so Unity's serializer skips it. The public
    /// XFPD property is what XmlSerializer writes.
    /// </summary>
    private int xfpd;
    public int XFPD { 
        get
        {
            return xfpd;
        }
        set
        {
            xfpd = value;
            DB_Debug.AddLog("XFPDValue Modified: " + xfpd);
            if (OnXFPDModified != null)
            {
                OnXFPDModified(value);
            }
        }
    }
    private int gold;
    public int Gold { 
        get
        {
            return gold;
        }
        set
        {
            gold = value;
            DB_Debug.AddLog("GoldValue Modified: " + gold);
            if (OnGoldModified != null)
            {
                OnGoldModified(value);
            }
        }
    }
    public RankData currentRank;
    public int level;
    public int XP;
    public int boostXp;

    /// <summary>
    /// Unlike xfpd and gold, this backing field is marked for Unity serialization.
    /// </summary>
    [SerializeField]
    private int airActual;
    public int AirActual {
        get
        {
            return airActual;
        }
        set
        {
            airActual = value;
            DB_Debug.AddLog("AirValue Modified: " + airActual);
            if(OnAirActualModified != null)
            {
                OnAirActualModified(value);
            }
        }
    }
    public float delayBeforeAirUpdate;
    public int elo;
    public int k;

    public string registrationID;
    //Friend ID list
    public List<object> friends;

    public float playTime;

    public int victoryNbr;
    public int defeatNbr;
    public int hitNbr;
    public int outNbr;
    public int totalXFPDEarned;
    public int totalGoldEarned;
    public int totalXPEarned;

    public DateTime inscriptionDate;
    public DateTime lastConnectionDate;
    public DateTime lastPlayerAirUpdate;

    public List<int> usedPromos;

    public TankData currentTank;
    private BallData currentBall;
    public BallData CurrentBall
    {
        get
        {
            return currentBall;
        }
        set
        {
            // A null ball is stored but neither logged nor reported. Listeners receive the ball's
            // rank, not the object.
            currentBall = value;
            if (currentBall == null)
            {
                return;
            }
            DB_Debug.AddLog("Currentball Modified: " + currentBall.rank);
            if (OnCurrentBallModified != null)
            {
                OnCurrentBallModified(currentBall.rank);
            }
        }
    }

    /// <summary>
    /// The defaults keep currentTank and currentBall non-null before Init runs. They are set
    /// directly, so no callback fires. Init can replace them with null when a lookup fails.
    /// </summary>
    public PlayerData()
    {
        currentTank = new TankData();
        currentBall = new BallData();
    }

    public void Init(string _id, string _pseudo, string _mail, string _XFPD, string _gold, string _currentRankID, string _level, string _xp, string _consecutiveDay, string _newBonus, string _currentTankId, string _currentBallId, string _airActual, string _delayBeforeAirUpdate, string _elo, string _k, string _playTime, string _victoryNbr, string _defeatNbr, string _hitNbr, string _outNbr, string _totalXFPDEarned, string _totalGoldEarned, string _totalXPEarned, string _inscriptionDate, string _lastConnectionDate, string _registrationID, List<object> _friends, string _boostXp, List<int> _usedPromos)
    {
        id = int.Parse(_id);
        pseudo = _pseudo;
        mail = _mail;
        // Going through the properties logs each value and fires OnXFPDModified and
        // OnGoldModified.
        XFPD = int.Parse(_XFPD);
        Gold = int.Parse(_gold);
        boostXp = int.Parse(_boostXp);

        currentRank = GameData.GetInstance().datas.GetRankById(int.Parse(_currentRankID));
        if(currentRank == null)
        {
            DB_Debug.AddLogError("Pas de rank avec un ID de : " + _currentRankID);
        }
        level = int.Parse(_level);
        XP = int.Parse(_xp);

        // The consecutive-day count selects the daily bonus entry, which is then loaded with
        // "True" and the new-bonus flag.
        DailyBonusData currentBonus = GameData.GetInstance().datas.GetDailyBonusByDayNumber(int.Parse(_consecutiveDay));
        if (currentBonus != null)
        {
            currentBonus.Load("True", _newBonus);
        }
        else
        {
            DB_Debug.AddLogError("Pas de daily bonus avec un nbr de jours de : " + _consecutiveDay);
        }

        currentTank = GameData.GetInstance().datas.GetTankById(int.Parse(_currentTankId));
        if (currentTank == null)
        {
            DB_Debug.AddLogError("Pas de tank avec un ID de : " + _currentTankId);
        }

        // Assigned through the property so that listeners hear of the new ball. The null check
        // reads the backing field the setter just wrote.
        CurrentBall = GameData.GetInstance().datas.GetBallById(int.Parse(_currentBallId));
        if (currentBall == null)
        {
            DB_Debug.AddLogError("Pas de ball avec un ID de : " + _currentBallId);
        }

        
        DB_Debug.AddLog("PlayerData - Init - AirActual: " + _airActual);
        AirActual = int.Parse(_airActual);

        delayBeforeAirUpdate = float.Parse(_delayBeforeAirUpdate, CultureInfo.InvariantCulture);
        // Backdates the last air update so that one full delay after it falls delayBeforeAirUpdate
        // seconds from now. With a 5-minute delay and 120 s left, it is set 180 s in the past, and
        // 180 s later plus 120 s completes the 300 s.
        lastPlayerAirUpdate = DateTime.Now.AddSeconds(-(GameData.GetInstance().datas.gameInfos.airUpdateDelayMin * 60f - delayBeforeAirUpdate));

        elo = int.Parse(_elo);
        k = int.Parse(_k);

        playTime = float.Parse(_playTime, CultureInfo.InvariantCulture);

        victoryNbr = int.Parse(_victoryNbr);
        defeatNbr = int.Parse(_defeatNbr);
        hitNbr = int.Parse(_hitNbr);
        outNbr = int.Parse(_outNbr);
        totalXFPDEarned = int.Parse(_totalXFPDEarned);
        totalGoldEarned = int.Parse(_totalGoldEarned);
        totalXPEarned = int.Parse(_totalXPEarned);

        // DateTime.Parse uses the current culture, unlike the invariant-culture float parsing
        // above, and throws on an unreadable date.
        inscriptionDate = DateTime.Parse(_inscriptionDate);
        lastConnectionDate = DateTime.Parse(_lastConnectionDate);
        registrationID = _registrationID;

        // Both lists are kept by reference, not copied.
        friends = _friends;

        usedPromos = _usedPromos;
    }
}
