/*
 * Fills the competition's waiting room: callers set the titles, then call SetPlayerInfos for each
 * player, which keeps one row per player id in rows and refreshes that row on each call.
 */
using System.Collections.Generic;
using UnityEngine;

// The competition's waiting room: the countdown title and one row (WaitingDragPanel) per registered player, in its
// team's table.
public class IG_AttenteConnexion : IG_Base
{
	public UILabel title;
	public UILabel blueTeamTitle;
	public UILabel redTeamTitle;

	public GameObject prefabWaitingElement;
	public UITable blueTable;
	public UITable redTable;

	private Dictionary<int, WaitingDragPanel> rows = new Dictionary<int, WaitingDragPanel>();

	public void SetTitle(string _title)
	{
		title.text = _title;
	}

	public void SetBlueTeamTitle(string _title)
	{
		blueTeamTitle.text = _title;
	}

	public void SetRedTeamTitle(string _title)
	{
		redTeamTitle.text = _title;
	}

	public void SetPlayerInfos(PlayerParams.Team _team, int _playerId, string _pseudo, int _level, int _elo, bool _connected, bool _even)
	{
		UITable table = _team == PlayerParams.Team.Blue ? blueTable : redTable;
		WaitingDragPanel row;
		// A row under the other table means the player changed team, so it is destroyed and a new
		// one is added below.
		if (rows.TryGetValue(_playerId, out row) && row.transform.parent != table.transform)
		{
			Destroy(row.gameObject);
			row = null;
		}
		if (row == null)
			rows[_playerId] = row = NGUITools.AddChild(table.gameObject, prefabWaitingElement).GetComponent<WaitingDragPanel>();
		row.Init(_pseudo, _level, _elo, _connected, _even, _playerId == PhotonNetwork.player.ID, _team, _even);
		// The table is repositioned after every call, so new or moved rows take their place.
		table.Reposition();
	}
}
