/*
 * Builds a play-map record from text: Init parses the id, copies the names, then swaps each listed
 * game-type id for the matching GameTypeData from the shared save data, logging and skipping ids
 * with no match.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class FieldData
{
    public int id;
    public string name;
    public string scene;
    public string thumbnailName;

    public List<GameTypeData> gameTypes;//available gameTypes in this field

    public FieldData()
    {

    }

    public void Init(string _id, string _name, string _scene, string _thumbnailName, List<object> _gameTypes)
    {
        id = int.Parse(_id);
        name = _name;
        scene = _scene;
        thumbnailName = _thumbnailName;

        gameTypes = new List<GameTypeData>();
        SaveDataContainer data = GameData.GetInstance().datas;
        // Each element is cast to string, so a non-string entry throws, and a non-numeric id
        // throws before the lookup.
        foreach (string gameTypeID in _gameTypes)
        {
            GameTypeData gt = data.GetGameTypeById(int.Parse(gameTypeID));
            if (gt == null)
            {
                DB_Debug.AddLogError("No game type with ID : " + gameTypeID);
            }
            else
            {
                gameTypes.Add(gt);
            }
        }
    }
}
