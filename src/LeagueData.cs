/*
 * Stores a league's id, name and elo value, parsed from strings.
 */
using UnityEngine;

[System.Serializable]
public class LeagueData
{
    public int id;
    public string name;
    public int elo;

    public void Init(string _id, string _name, string _elo)
    {
        id = int.Parse(_id);
        name = _name;
        elo = int.Parse(_elo);
    }
}
