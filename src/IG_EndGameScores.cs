/*
 * Maintains a team scoreboard with one row per player id in a blue and a red table, plus labels
 * for team scores, title and remaining time. SetPlayerScore creates a row the first time an id
 * appears and reinitializes it afterwards. RemovePlayerScore destroys the row and forgets the id.
 * Show lays the tables out one frame end later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IG_EndGameScores : IG_Base
{
    public UILabel title;

    public UILabel blueScore, redScore;
    public UILabel remainingTime;

    public GameObject prefabScoreboardElement;

    public UITable generalTable;
    public UITable blueScoreboardGrid;
    public UITable redScoreboardGrid;

    /// <summary>
    /// Row lookup per team keyed by player id. Each key owns one instantiated row, which
    /// RemovePlayerScore destroys.
    /// </summary>
    private Dictionary<int, ScoreDragPanel> blueScores = new Dictionary<int, ScoreDragPanel>();
    private Dictionary<int, ScoreDragPanel> redScores = new Dictionary<int, ScoreDragPanel>();

    IEnumerator RepositionGrids()
    {
        // Waiting for the end of the frame lets rows added this frame exist before the table lays
        // them out.
        yield return new WaitForEndOfFrame();
        generalTable.Reposition();
    }

    public override void Show()
    {
        base.Show();
        StartCoroutine(RepositionGrids());
    }

    public override void Hide(bool _keepVisible = false)
    {
        base.Hide(_keepVisible);
    }

    public void SetPlayerScore(PlayerParams.Team _team, int _playerId, string _playerPseudo, int _playerLevel, int _actions, int _hit, int _out)
    {
        Debug.Log("SetPlayerScore");

        Dictionary<int, ScoreDragPanel> dic = blueScores;
        UITable grid = blueScoreboardGrid;

        // Any team other than Red falls back to the blue dictionary and table.
        if (_team == PlayerParams.Team.Red)
        {
            dic = redScores;
            grid = redScoreboardGrid;
        }

        // A repeat id reuses its existing row instead of adding a duplicate.
        if (!dic.ContainsKey(_playerId))
        {
            GameObject prefab = NGUITools.AddChild(grid.gameObject, prefabScoreboardElement);
            dic.Add(_playerId, prefab.GetComponent<ScoreDragPanel>());
        }

        dic[_playerId].Init(_team, _playerPseudo, _playerLevel, _actions, _hit, _out);
    }

    public void RemovePlayerScore(PlayerParams.Team _team, int _playerId)
    {
        Debug.Log("RemovePlayerScore");

        Dictionary<int, ScoreDragPanel> dic = blueScores;

        if (_team == PlayerParams.Team.Red)
        {
            dic = redScores;
        }

        if (dic.ContainsKey(_playerId))
        {
            Destroy(dic[_playerId].gameObject);
            dic.Remove(_playerId);
        }
        else
        {
            // Removing an unknown id only logs an error.
            DB_Debug.AddLogError("Pas de waiting content avec un Id de joueur de " + _playerId);
        }
    }

    public void SetBlueScore(int _value)
    {
        blueScore.text = _value.ToString();
    }

    public void SetRedScore(int _value)
    {
        redScore.text = _value.ToString();
    }

    public void SetTitle(string _title)
    {
        title.text = _title;
    }

    public void SetRemainingTime(float _value)
    {
        int min = (int)(_value / 60f);
        // Example: 125.7 s gives 2 minutes and floor(5.7) = 5 seconds, so the label reads 02:05.
        float sec = Mathf.Floor(_value - (min * 60f));
        remainingTime.text = min.ToString("00") + ":" + sec.ToString("00");
    }
}
