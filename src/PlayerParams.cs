/*
 * The parameters of a player's character: its pseudo and its team. Team's order matters: a team id
 * is cast to it (Red = 0, Blue = 1), and its names are used as tags.
 */
using UnityEngine;

public class PlayerParams : MonoBehaviour
{
	public enum Team { Red, Blue, None }

	public string pseudo = "";
	public Team actualTeam = Team.None;

	public string GetPseudo()
	{
		return pseudo;
	}

	public Team GetTeam()
	{
		return actualTeam;
	}
}
