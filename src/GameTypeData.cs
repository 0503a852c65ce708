/*
 * Holds one match mode's win rules, time limits, rewards and entry limits; Init fills every field
 * by parsing text values, throwing on the first one that fails and leaving the fields already set
 * in place.
 */
using System;

[Serializable]
public class GameTypeData
{
    public int id;
    public string name;
    public string prefabName;

    //How to win
    public bool useMaxGameDuration;
    public float maxGameDuration;
    public bool useMaxRoundDuration;
    public float maxRoundDuration;
    public int roundScoreToWin;
    public int gameScoreToWin;

    //Reward base win $XFPD_BASE, $gold_base, $xp_base
    public int XFPD_base;
    public int gold_base;
    public int xp_base;

    /// <summary>
    /// Each reward occasion (base, victory, hit, objective) comes in the same three currencies:
    /// XFPD, gold and xp.
    /// </summary>
    public int XFPD_victory;
    public int gold_victory;
    public int xp_victory;

    public int XFPD_hit;
    public int gold_hit;
    public int xp_hit;

    public int XFPD_objective;
    public int gold_objective;
    public int xp_objective;

    //Others
    public int pingLimit;
    public int requiredLevel;
    public int playerLives;

    public GameTypeData()
    {
    }


    /// <summary>
    /// Arguments are positional text; within each reward occasion the order is XFPD, gold, xp,
    /// unlike the assignments below, so a swapped argument still parses but lands in the wrong
    /// field.
    /// </summary>
    public void Init(string _id, string _name, string _prefabName, string _useMaxGameDuration, string _maxGameDuration, string _useMaxRoundDuration, string _maxRoundDuration, string _roundScoreToWin, string _gameScoreToWin, string _XFPD_base, string _gold_base, string _xp_base, string _XFPD_victory, string _gold_victory, string _xp_victory, string _XFPD_hit, string _gold_hit, string _xp_hit, string _XFPD_objective, string _gold_objective, string _xp_objective, string _pingLimit, string _requiredLevel, string _playerLives)
    {
        id = int.Parse(_id);
        name = _name;
        prefabName = _prefabName;

        // bool.Parse accepts only "True" or "False" in any letter case and throws FormatException
        // otherwise.
        useMaxGameDuration = bool.Parse(_useMaxGameDuration);
        // Invariant culture makes "90.5" read as 90.5 even where the locale uses a comma decimal
        // separator; the int parses below use the current culture.
        maxGameDuration = float.Parse(_maxGameDuration, System.Globalization.CultureInfo.InvariantCulture);
        useMaxRoundDuration = bool.Parse(_useMaxRoundDuration);
        maxRoundDuration = float.Parse(_maxRoundDuration, System.Globalization.CultureInfo.InvariantCulture);

        roundScoreToWin = int.Parse(_roundScoreToWin);
        gameScoreToWin = int.Parse(_gameScoreToWin);

        xp_base = int.Parse(_xp_base);
        xp_hit = int.Parse(_xp_hit);
        xp_objective = int.Parse(_xp_objective);
        xp_victory = int.Parse(_xp_victory);
        
        gold_base = int.Parse(_gold_base);
        gold_hit = int.Parse(_gold_hit);
        gold_objective = int.Parse(_gold_objective);
        gold_victory = int.Parse(_gold_victory);

        XFPD_base = int.Parse(_XFPD_base);
        XFPD_hit = int.Parse(_XFPD_hit);
        XFPD_objective = int.Parse(_XFPD_objective);
        XFPD_victory = int.Parse(_XFPD_victory);
        
        pingLimit = int.Parse(_pingLimit);
        requiredLevel = int.Parse(_requiredLevel);
        playerLives = int.Parse(_playerLives);
    }
}
