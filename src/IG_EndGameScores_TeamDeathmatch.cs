/*
 * Fills the team deathmatch end-of-game scoreboard when it is shown: elapsed match time, both team
 * names, colours and scores, then one row per player under the winning or losing team table. Every
 * figure is read from the GM_TeamDeathmatch found in Awake, so that object must exist in the scene
 * before Show runs. Player rows are ranked against the whole match rather than within their team,
 * and the tables are laid out one frame after the rows are added. The next button swaps this panel
 * for the rewards panel.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class IG_EndGameScores_TeamDeathmatch : IG_Base
{
    public UILabel elapsedTimeLabel;
    public UITable winningTeamGrid;
    public UITable losingTeamGrid;
    public UITable rootGrid;
    public GameObject prefabScoreboardElement;
    public UILabel winningTeamLabel;
    public UILabel losingTeamLabel;
    public UILabel winningTeamScore;
    public UILabel losingTeamScore;
	public UISprite winningTeamBackground;
	public UISprite losingTeamBackground;

    private GM_TeamDeathmatch gmTeamDeathmatch;

    void Awake()
    {
        gmTeamDeathmatch = FindObjectOfType<GM_TeamDeathmatch>();
    }

    public override void Show()
    {
        base.Show();
        SetElapsedTime();
        SetTeamScore();
        FillGrids();
    }

    private void SetTeamScore()
    {
        PlayerParams.Team winningTeam = gmTeamDeathmatch.GetWinningTeam();
        // Any value other than Blue falls to the else branch, so the Red team then fills the
        // winning side.
        if (winningTeam == PlayerParams.Team.Blue)
        {
            winningTeamLabel.text = "FIRE PAINTERS";
            losingTeamLabel.text = "PCB CREW ";
			winningTeamBackground.color = GUIColor.RGBToBin(GUIColor.electricBlue);
			losingTeamBackground.color = GUIColor.RGBToBin(GUIColor.lightPink);
            winningTeamScore.text = gmTeamDeathmatch.GetScoreOfTeam(PlayerParams.Team.Blue).ToString();
            losingTeamScore.text = gmTeamDeathmatch.GetScoreOfTeam(PlayerParams.Team.Red).ToString();
        }
        else
        {
            winningTeamLabel.text = "PCB CREW";
            losingTeamLabel.text = "FIRE PAINTERS ";
			winningTeamBackground.color = GUIColor.RGBToBin(GUIColor.lightPink);
			losingTeamBackground.color = GUIColor.RGBToBin(GUIColor.electricBlue);
            winningTeamScore.text = gmTeamDeathmatch.GetScoreOfTeam(PlayerParams.Team.Red).ToString();
            losingTeamScore.text = gmTeamDeathmatch.GetScoreOfTeam(PlayerParams.Team.Blue).ToString();
        }
    }

    private void FillGrids()
    {

        // Ranks come from this combined list of both teams sorted by score, so a team table can
        // show gaps: if Blue players sit at overall positions 1 and 3, their rows read 1 and 3.
        List<PhotonPlayer> sortedPlayerList = GetSortedPlayerList();

        PlayerParams.Team winningTeam = gmTeamDeathmatch.GetWinningTeam();

        List<PhotonPlayer> sortedBluePlayerList = GetSortedBluePlayerList();
        foreach (var player in sortedBluePlayerList)
        {
            UITable table = winningTeam == PlayerParams.Team.Blue ? winningTeamGrid : losingTeamGrid;
            UIPlayerScore scoreboardElement = NGUITools.AddChild(table.gameObject, prefabScoreboardElement).GetComponent<UIPlayerScore>();
            // IndexOf returns -1 for a player missing from the combined list, which gives rank 0.
            int rank = (sortedPlayerList.IndexOf(player) + 1);
            // Only the player ranked first across the whole match gets the game type's xp_victory
            // value; every other row shows 0.
            int xpMulti = rank == 1 ? GameData.GetInstance().datas.GetGameType(gmTeamDeathmatch.GetCurrentGameMode()).xp_victory : 0;
            string currentWeaponName = gmTeamDeathmatch.GetPlayersCharacter(player).GetComponent<EquipmentBuilder>().equipedWeapon.name;
            // The last argument alternates row shading by position inside this team's list, not by
            // overall rank.
            scoreboardElement.Initialize(rank.ToString(), player.name, gmTeamDeathmatch.GetLevelOfPlayer(player).ToString(), gmTeamDeathmatch.GetKillOfPlayer(player).ToString(), gmTeamDeathmatch.GetDeathOfPlayer(player).ToString(), xpMulti.ToString(), gmTeamDeathmatch.GetScoreOfPlayer(player).ToString(), currentWeaponName, sortedBluePlayerList.IndexOf(player) % 2 == 0);
            // Naming the row by two-digit rank, e.g. rank 3 becomes "03", keeps the names in rank
            // order when compared as text.
            scoreboardElement.name = rank.ToString("00");
        }

        List<PhotonPlayer> sortedRedPlayerList = GetSortedRedPlayerList();
        foreach (var player in sortedRedPlayerList)
        {
            UITable table = winningTeam == PlayerParams.Team.Red ? winningTeamGrid : losingTeamGrid;
            UIPlayerScore scoreboardElement = NGUITools.AddChild(table.gameObject, prefabScoreboardElement).GetComponent<UIPlayerScore>();
            int rank = (sortedPlayerList.IndexOf(player) + 1);
            int xpMulti = rank == 1 ? GameData.GetInstance().datas.GetGameType(gmTeamDeathmatch.GetCurrentGameMode()).xp_victory : 0;
            string currentWeaponName = gmTeamDeathmatch.GetPlayersCharacter(player).GetComponent<EquipmentBuilder>().equipedWeapon.name;
            // Unlike the Blue loop, level, kills and deaths are read straight from the player's
            // customProperties under "level", "killcount" and "deathcount" rather than through the
            // game mode.
            scoreboardElement.Initialize(rank.ToString(), player.name, player.customProperties["level"].ToString(), player.customProperties["killcount"].ToString(), player.customProperties["deathcount"].ToString(), xpMulti.ToString(), gmTeamDeathmatch.GetScoreOfPlayer(player).ToString(), currentWeaponName, sortedRedPlayerList.IndexOf(player) % 2 == 0);
            scoreboardElement.name = rank.ToString("00");
        }

        // Unity cannot start a coroutine on an inactive GameObject, so the layout pass is skipped
        // while the panel is inactive.
        if (gameObject.activeSelf)
        {
            StartCoroutine(RepositionGrid());
        }
    }

    private void SetElapsedTime()
    {
        float totalGameTime = gmTeamDeathmatch.GetTotalGameTime();
        // Example: 125.7 seconds gives minTotal 2 and secs Floor(5.7) = 5, shown as "02:05".
        int minTotal = (int)(totalGameTime / 60);
        float secs = Mathf.Floor(totalGameTime - (minTotal * 60));
        elapsedTimeLabel.text = minTotal.ToString("00") + ":" + secs.ToString("00");
    }

    private System.Collections.IEnumerator RepositionGrid()
    {
        // Waiting until the frame ends lets the rows added by FillGrids exist before the tables
        // measure them; the team tables are laid out before the root so it uses their new sizes.
        yield return new WaitForEndOfFrame();
        winningTeamGrid.Reposition();
        losingTeamGrid.Reposition();
        rootGrid.Reposition();
    }

    private void OnNextButtonPressed()
    {
        // The rewards panel is shown before this one is hidden.
        GUI_Manager.GetInstance().ShowEndGameRewardsTeamDeathmatchUI();
        GUI_Manager.GetInstance().HideEndGameScoresTeamDeathmatchUI();
    }

    /// <summary>
    /// OrderByDescending is a stable sort, so in all three lists players with equal scores keep the
    /// order the game mode returned them in.
    /// </summary>
    private List<PhotonPlayer> GetSortedBluePlayerList()
    {
        return gmTeamDeathmatch.GetPlayersOfTeam(PlayerParams.Team.Blue).OrderByDescending(p => gmTeamDeathmatch.GetScoreOfPlayer(p)).ToList();
    }

    private List<PhotonPlayer> GetSortedRedPlayerList()
    {
        return gmTeamDeathmatch.GetPlayersOfTeam(PlayerParams.Team.Red).OrderByDescending(p => gmTeamDeathmatch.GetScoreOfPlayer(p)).ToList();
    }

    private List<PhotonPlayer> GetSortedPlayerList()
    {
        return gmTeamDeathmatch.GetPlayerList().OrderByDescending(p => gmTeamDeathmatch.GetScoreOfPlayer(p)).ToList();
    }
}
