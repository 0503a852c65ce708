/*
 * The parameters of a player's character: its pseudo, its team and the spawn it started from. Team's order
 * matters: a team id is cast to it (Red = 0, Blue = 1), and its names are used as tags (a ball's owner and
 * the player it hits are team mates when their tags match).
 */
using UnityEngine;

public class PlayerParams : MonoBehaviour
{
	public enum Team { Red, Blue, None }

	public string pseudo = "";
	public Team actualTeam = Team.None;
	public SpawnScript.StartPositionType myStartPosition;

	public string GetPseudo()
	{
		return pseudo;
	}

	public void SetPseudo(string _pseudo)
	{
		pseudo = _pseudo;
	}

	public Team GetTeam()
	{
		return actualTeam;
	}

	// The local player's mask background on the HUD takes the team's colour.
	public void SetTeam(Team _team, bool _isLocal)
	{
		actualTeam = _team;
		gameObject.tag = _team.ToString();
		if (_isLocal)
			GUI_Manager.GetInstance().onlyInGame.SetFondMasque(_team);
	}
}
