/*
 * Keeps a blue and a red scoreboard on the pause screen, each a grid of rows keyed by player id,
 * and fills in the labels for the team scores, the title and the remaining time. Both the set and
 * remove calls pick their team's dictionary and grid the same way: Red selects the red side, and
 * every other team value falls back to blue.
 */
using UnityEngine;
using System.Collections.Generic;

public class IG_PauseMenu : IG_Base
{
	public UILabel title;
	public UILabel blueScore;
	public UILabel redScore;
	public UILabel remainingTime;
	public GameObject blueScoreboard;
	public GameObject redScoreboard;
	public GameObject prefabScoreboardElement;
	public UIGrid blueScoreboardGrid;
	public UIGrid redScoreboardGrid;

	private Dictionary<int, ScoreDragPanel> blueScores = new Dictionary<int, ScoreDragPanel>();
	private Dictionary<int, ScoreDragPanel> redScores = new Dictionary<int, ScoreDragPanel>();

	public override void Show()
	{
		base.Show();
	}

	public override void Hide(bool _keepVisible = false)
	{
		base.Hide(_keepVisible);
	}

	public void SetPlayerScore(PlayerParams.Team _team, int _playerId, string _playerPseudo, int _playerLevel, int _actions, int _hit, int _out)
	{
		Dictionary<int, ScoreDragPanel> scoreDicoTeam = blueScores;
		UIGrid scoreboardGridTeam = blueScoreboardGrid;

		if(_team == PlayerParams.Team.Red)
		{
			scoreDicoTeam = redScores;
			scoreboardGridTeam = redScoreboardGrid;
		}

		// A player id seen for the first time gets a new row created under its team's grid, so
		// later calls for the same id reuse that row.
		if(!scoreDicoTeam.ContainsKey(_playerId))
		{
			GameObject playerWaitingInfos = NGUITools.AddChild(scoreboardGridTeam.gameObject, prefabScoreboardElement);
			scoreDicoTeam.Add(_playerId, playerWaitingInfos.GetComponent<ScoreDragPanel>());
		}

		// Init runs on every call, so calling again with new numbers updates an existing row in
		// place.
		scoreDicoTeam[_playerId].Init(_team, _playerPseudo, _playerLevel, _actions, _hit, _out);
	}

	public void RemovePlayerScore(PlayerParams.Team _team, int _playerId)
	{
		Dictionary<int, ScoreDragPanel> scoreDicoTeam = blueScores;

		if(_team == PlayerParams.Team.Red)
		{
			scoreDicoTeam = redScores;
		}

		// An id with no row is only logged as an error; nothing is destroyed or removed.
		if (scoreDicoTeam.ContainsKey(_playerId))
		{
			Destroy(scoreDicoTeam[_playerId].gameObject);
			scoreDicoTeam.Remove(_playerId);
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
		title.text = _title;
	}

	public void SetRemainingTime(float _value)
	{
		if (_value > 0f)
		{
			// For 125.7 seconds, minutes is 2 and seconds is Floor(5.7) = 5, giving "02:05"; the
			// fraction is always dropped.
			int minutes = (int)(_value / 60);
			float seconds = Mathf.Floor(_value - 60 * minutes);

			remainingTime.text = minutes.ToString("00") + ":" + seconds.ToString("00");
		}
		else
		{
			// Zero or negative time shows 00:00 in red markup.
			remainingTime.text = "[FF0000]00:00[-]";
		}
	}
}
