/*
 * Models the solo campaign. SoloLevelData is one map with its unlock threshold and star rewards,
 * and SoloLandsData groups maps into a land with its own threshold and reward equipment. A land's
 * Init builds its levels from a dictionary keyed by level id and resolves reward ids through
 * GameData. Load then applies the player's saved total and per-level stars. The helpers find a
 * level by id or scene name, sum stars, and step to neighbouring levels by list position, which
 * requires ids to start at 1 and the list to be in id order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class SoloLevelData
{
    public int id; //Generate automatically
    public string sceneName;
    public int starsRequired; // If totalStarsOf previous map >= starsRequired -> can play this map | if -1, default open
    public int starXFP; //Give only the first time the player have all the stars
    public int starXP; //Give only the first time the player have all the stars

    //Player
    public int starsCollected;
    public bool alreadyPlayed;

    public void Init(string _id, string _sceneName, string _starsRequired, string _starXFP, string _starXP)
    {
        id = int.Parse(_id);
        sceneName = _sceneName;
        starsRequired = int.Parse(_starsRequired);
        starXFP = int.Parse(_starXFP);
        starXP = int.Parse(_starXP);
    }

    /// <summary>
    /// Any saved record marks the map as played, even one with zero stars.
    /// </summary>
    public void Load(string _starsCollected)
    {
        starsCollected = int.Parse(_starsCollected);
        alreadyPlayed = true;
    }
}

[Serializable]
public class SoloLandsData
{
    public int id; //Generate automatically
    public string name;
    public int starsRequired;//If totalStarsOf previous land >= starsRequired -> can play this land | if -1, default open
    public List<SoloLevelData> listLevels;
    public int starsToFinishWorld; //Give only the first time the player get the reward
    public List<EquipmentData> rewardItems; // Give only the first time the player get the reward

    //Datas for the player
    public int totalStarsCollected;
    public bool rewardObtained;

    public void Init(string _id, string _name, string _starsRequired, string _starsToFinishWorld, Dictionary<string, object> _maps, List<object> _rewardItems)
    {
        id = int.Parse(_id);
        name = _name;
        starsRequired = int.Parse(_starsRequired);
        listLevels = new List<SoloLevelData>();
        rewardItems = new List<EquipmentData>();
        starsToFinishWorld = int.Parse(_starsToFinishWorld);

        // Each key is a level id and each value is a dictionary of string fields. The list order
        // follows the dictionary's enumeration order, which GetPreviousLevel and GetNextLevel
        // index into.
        foreach (string s in _maps.Keys)
        {
            Dictionary<string, object> map = (Dictionary<string, object>)_maps[s];

            SoloLevelData level = new SoloLevelData();
            level.Init(s, (string)map["sceneName"], (string)map["starsRequired"], (string)map["starXFP"], (string)map["starXP"]);

            listLevels.Add(level);
        }

        SaveDataContainer saveData = GameData.GetInstance().datas;
        // Every reward entry must be a string id. Unknown ids are logged and left out.
        foreach (string s in _rewardItems)
        {
            EquipmentData data = saveData.GetEquipmentById(int.Parse(s));

            if(data != null)
                rewardItems.Add(data);
            else
                DB_Debug.AddLogError("Impossible de récupérer l'objet avec l'id " + s);
        }
    }

    public void Load(string _totalStarsCollected, string _rewardObtained, Dictionary<string, object> _maps)
    {
        // The stored total is taken as given. UpdateTotalStars recomputes it from the levels.
        totalStarsCollected = int.Parse(_totalStarsCollected);
        rewardObtained = bool.Parse(_rewardObtained);

        foreach (string s in _maps.Keys)
        {
            // Saved entries for ids not in this land log an error inside GetLevelWithID and are
            // skipped.
            SoloLevelData level = GetLevelWithID(int.Parse(s));

            if (level != null)
            {
                Dictionary<string, object> map = _maps[s] as Dictionary<string, object>;
                level.Load((string)map["starsCollected"]);
            }
        }
    }

    public SoloLevelData GetLevelWithID(int _id)
    {
        // With duplicate ids, the first match in list order wins. No match gives null after
        // logging.
        List<SoloLevelData> tempData = listLevels.Where(m => m.id == _id).ToList();

        if (tempData.Count == 0)
        {
            DB_Debug.AddLogError("No solo map with id " + _id + " in land " + name);

            return null;
        }

        return tempData.First();
    }

    public SoloLevelData GetLevelWithSceneName(string _sceneName)
    {
        // Matching is an exact, case-sensitive string comparison. The first match wins, and none
        // gives null after logging.
        List<SoloLevelData> tempData = listLevels.Where(m => m.sceneName == _sceneName).ToList();

        if (tempData.Count == 0)
        {
            DB_Debug.AddLogError("No solo map with sceneName " + _sceneName + " in land " + name);

            return null;
        }

        return tempData.First();
    }

    public int UpdateTotalStars()
    {
        // Overwrites whatever Load stored with the sum of starsCollected across all levels.
        totalStarsCollected = 0;

        for (int i = 0; i < listLevels.Count; i++)
        {
            totalStarsCollected += listLevels[i].starsCollected;
        }

        return totalStarsCollected;
    }

    public SoloLevelData GetPreviousLevel(SoloLevelData _level)
    {
        // Ids are 1-based with index = id − 1, so the previous level sits at index id − 2. Level 3
        // gives index 1, which is level id 2. Level 1 gives −1 and returns null.
        int previousLevelID = _level.id - 2; //Accès à la liste

        if (previousLevelID >= 0)
        {
            return listLevels[previousLevelID];
        }
        else
        {
            return null;
        }
    }

    public SoloLevelData GetNextLevel(SoloLevelData _level)
    {
        // The next level's index equals the current id. Level 3 gives index 3, which is id 4. The
        // last level gives an index equal to Count and returns null.
        int nextLevelID = _level.id; //Accès à la liste

        if(nextLevelID < listLevels.Count)
        {
            return listLevels[nextLevelID];
        }
        else
        {
            return null;
        }
    }
}
