/*
 * Fills one scoreboard row with a player's results, then styles it. The row whose name matches the
 * local Photon player gets the localColor background, and other rows alternate between two colors
 * based on _isEven. A rank-1 row that belongs to someone else gets localColor text on several
 * labels. Rank-1 and local rows are both rescaled.
 */
using UnityEngine;

public class UIPlayerScore : MonoBehaviour {

	[SerializeField]private UILabel playerRank;
	[SerializeField]private UILabel playerName;
	[SerializeField]private UILabel playerLevel;
	[SerializeField]private UILabel playerKillCount;
	[SerializeField]private UILabel playerDeathCount;
	[SerializeField]private UILabel playerBonusXP;
	[SerializeField]private UILabel playerTotalPerformance;
	[SerializeField]private UILabel playerMarker;
	[SerializeField]private UISprite background;

	/// <summary>
	/// Components are written on a 0-255 scale and are used only after passing through
	/// GUIColor.RGBToBin.
	/// </summary>
	private Color evenColor = new Color(132,132,132,255);
	private Color oddColor = new Color(82,82,82,255);
	private Color localColor = new Color(254,155,0,255);

	public void Initialize (
		string _rank,
		string _name,
		string _level,
		string _killCount,
		string _deathCount,
		string _bonusXP,
		string _totalPerformance,
		string _marker,
		bool _isEven
	){
		playerRank.text = _rank;
		playerName.text = _name;
		playerLevel.text = _level;
		playerKillCount.text = _killCount;
		playerDeathCount.text = _deathCount;
		// The bonus is always prefixed with "+", so "50" shows as "+50".
		playerBonusXP.text = string.Format("+{0}",_bonusXP);
		playerTotalPerformance.text = _totalPerformance;
		playerMarker.text = _marker;
		// Players are matched by name, so any row with the same name as the local player is styled
		// as local.
		if(_name != PhotonNetwork.player.name){
			background.color = _isEven ? GUIColor.RGBToBin(evenColor) : GUIColor.RGBToBin(oddColor);
		} else {
			background.color = GUIColor.RGBToBin(localColor);
		}

		// _rank must parse as an integer, or int.Parse throws. The level, kill and death labels
		// keep their color.
		if(int.Parse(_rank) == 1 && _name != PhotonNetwork.player.name){
			playerRank.color = GUIColor.RGBToBin(localColor);
			playerName.color = GUIColor.RGBToBin(localColor);
			playerBonusXP.color = GUIColor.RGBToBin(localColor);
			playerTotalPerformance.color = GUIColor.RGBToBin(localColor);
			playerMarker.color = GUIColor.RGBToBin(localColor);
		} 
		// Every label in a rank-1 row or the local player's row is scaled to 25 on x and y, and z
		// is set to 0.
		if(int.Parse(_rank) == 1 || _name == PhotonNetwork.player.name){
			playerRank.transform.localScale = new Vector3(25f,25f,0);
			playerName.transform.localScale = new Vector3(25f,25f,0);
			playerLevel.transform.localScale = new Vector3(25f,25f,0);
			playerKillCount.transform.localScale = new Vector3(25f,25f,0);
			playerDeathCount.transform.localScale = new Vector3(25f,25f,0);
			playerBonusXP.transform.localScale = new Vector3(25f,25f,0);
			playerTotalPerformance.transform.localScale = new Vector3(25f,25f,0);
			playerMarker.transform.localScale = new Vector3(25f,25f,0);
		}

	}
}
