/*
 * Drives the competition pause screen. It shows a title, both team scores and the time left, and
 * keeps one scoreboard row per player for each team. Rows are held in two dictionaries keyed by
 * player id, one per team, and are created, refreshed and destroyed only through SetPlayerScore
 * and RemovePlayerScore. Showing the screen schedules a layout pass of the outer table, and the
 * three button handlers hand control to GUI_Manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using static PlayerParams;
using UnityEngine;

public class IG_PauseMenu_Competition : IG_Base
{
    #region Attribute

    public UILabel titleLabel;
    public UILabel blueScore;
    public UILabel redScore;
    public UILabel remainingTime;

    public GameObject prefabScoreboardElement;

    public UITable generalTable;
    public UITable blueScoreboardGrid;
    public UITable redScoreboardGrid;

    /// <summary>
    /// Rows of each team keyed by player id. Each row's GameObject is a child of that team's table,
    /// so removing an entry must also destroy its object.
    /// </summary>
    private Dictionary<int, ScoreDragPanel> blueScores = new Dictionary<int, ScoreDragPanel>();
    private Dictionary<int, ScoreDragPanel> redScores = new Dictionary<int, ScoreDragPanel>();

    #endregion

    #region Methods

    /// <summary>
    /// Waits until the end of the frame so that rows added or destroyed this frame are settled
    /// before the outer table lays out its children.
    /// </summary>
    IEnumerator RepositionGrids()
    {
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

    /// <summary>
    /// Any team other than Red goes to the blue dictionary and table. The first call for an id
    /// creates a row under the team table, and later calls only re-run Init on that same row with
    /// the new values.
    /// </summary>
    public void SetPlayerScore(Team _team, int _playerId, string _playerPseudo, int _playerLevel, int _actions, int _hit, int _out)
    {
        Dictionary<int, ScoreDragPanel> t_tmpDictionary = blueScores;
        UITable t_tmpTabel = blueScoreboardGrid;

        if (_team == Team.Red)
        {
            t_tmpDictionary = redScores;
            t_tmpTabel = redScoreboardGrid;
        }

        if (!t_tmpDictionary.ContainsKey(_playerId))
        {
            GameObject t_tmpGameObj = NGUITools.AddChild(t_tmpTabel.gameObject, prefabScoreboardElement);
            t_tmpDictionary.Add(_playerId, t_tmpGameObj.GetComponent<ScoreDragPanel>());
        }
        t_tmpDictionary[_playerId].Init(_team, _playerPseudo, _playerLevel, _actions, _hit, _out);
    }

    public void RemovePlayerScore(Team _team, int _playerId)
    {
        Dictionary<int, ScoreDragPanel> t_tmpDictionary = blueScores;
        if (_team == Team.Red)
        {
            t_tmpDictionary = redScores;
        }

        // An unknown id is only logged, and nothing is destroyed.
        if (t_tmpDictionary.ContainsKey(_playerId))
        {
            Destroy(t_tmpDictionary[_playerId].gameObject);
            t_tmpDictionary.Remove(_playerId);
        }
        else
        {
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
        titleLabel.text = _title;
    }

    public void SetRemainingTime(float _value)
    {
        // Splits seconds into zero-padded minutes and seconds. For example, 125.7 gives t_min 2
        // and t_sec floor(5.7) = 5, which shows as 02:05. Zero or less shows 00:00 wrapped in NGUI
        // color markup.
        if (_value > 0)
        {
            int t_min = (int)(_value / 60);
            float t_sec = Mathf.Floor(_value - t_min * 60);

            remainingTime.text = t_min.ToString("00") + ":" + t_sec.ToString("00");
        }
        else
        {
            remainingTime.text = "[FF0000]00:00[-]";
        }
    }

    public void Resume()
    {
        GUI_Manager.GetInstance().ResumeGame();
    }

    public void Options()
    {
        GUI_Manager.GetInstance().ShowOptions();
    }

    public void Quit()
    {
        GUI_Manager.GetInstance().QuitGame();
    }

    #endregion
}
