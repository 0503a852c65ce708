/*
 * Stores a rank's id, name and two level counts, nbr_level and xp_level, all parsed from strings.
 */
using UnityEngine;

public class RankData
{
    public int id;
    public string name;
    public int nbr_level;
    public int xp_level;

    public void Init(string _id, string _name, string _nbr_level, string _xp_level)
    {
        id = int.Parse(_id);
        name = _name;
        nbr_level = int.Parse(_nbr_level);
        xp_level = int.Parse(_xp_level);
    }
}
