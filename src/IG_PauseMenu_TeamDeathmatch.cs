/*
 * Drives the team deathmatch pause screen. Rows for the local player's team go in one table and
 * rows for the other team in a second, both inside a root table. The team names, scores and
 * backgrounds are laid out from the local player's side. Show adds a row for any listed player who
 * lacks one and then refreshes every row, and each refresh also rewrites the team headers. Rows
 * are keyed by PhotonPlayer, and layout passes on all three tables are deferred to the end of the
 * frame.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static PlayerParams;

public class IG_PauseMenu_TeamDeathmatch : IG_Base
{
    #region Attributes

    [SerializeField]
    private UILabel remainingTime;
    public UITable localPlayerTeamGrid;
    public UITable enemyTeamGrid;
    public UITable rootGrid;

    public GameObject prefabScoreboardElement;
    public UILabel localPlayerTeamName;
    public UILabel localPlayerTeamScore;
    public UILabel enemyTeamName;
    public UILabel enemyTeamScore;

    private GM_TeamDeathmatch gmTeamDeathmatch;

    public UISprite winningTeamBackground;
    public UISprite losingTeamBackground;

    private Dictionary<PhotonPlayer, UIPlayerScore> playerStats =
        new Dictionary<PhotonPlayer, UIPlayerScore>();

    #endregion

    #region Methods

    private void Awake()
    {
        gmTeamDeathmatch = FindObjectOfType<GM_TeamDeathmatch>();
    }

    public override void Show()
    {
        base.Show();
        isVisible = true;
        UpdateScoreBoard();
    }

    /// <summary>
    /// Players missing from the board are added here, so Show also picks up players who joined
    /// while the screen was hidden.
    /// </summary>
    private void UpdateScoreBoard()
    {
        List<PhotonPlayer> players = gmTeamDeathmatch.GetPlayerList();
        foreach (PhotonPlayer player in players)
        {
            if (!playerStats.ContainsKey(player))
            {
                AddPlayerToScoreBoard(player);
            }

            UpdatePlayerStats(player);
        }
    }

    /// <summary>
    /// The local player's team is always written to the local-side labels and to
    /// winningTeamBackground, whatever the scores. Any team other than Blue is handled as Red.
    /// </summary>
    private void SetTeamScore()
    {
        Team playerTeam = gmTeamDeathmatch.GetTeamOfPlayer(PhotonNetwork.player);

        Color blueColor = GUIColor.electricBlue;
        blueColor.a = 145;

        Color redColor = GUIColor.lightPink;
        redColor.a = 145;

        if (playerTeam == Team.Blue)
        {
            localPlayerTeamName.text = "FIRE PAINTERS";
            enemyTeamName.text = "PCB CREW";

            winningTeamBackground.color = GUIColor.RGBToBin(blueColor);
            losingTeamBackground.color = GUIColor.RGBToBin(redColor);

            localPlayerTeamScore.text = gmTeamDeathmatch.GetScoreOfTeam(Team.Blue).ToString();
            enemyTeamScore.text = gmTeamDeathmatch.GetScoreOfTeam(Team.Red).ToString();
        }
        else
        {
            localPlayerTeamName.text = "PCB CREW";
            enemyTeamName.text = "FIRE PAINTERS";

            winningTeamBackground.color = GUIColor.RGBToBin(redColor);
            losingTeamBackground.color = GUIColor.RGBToBin(blueColor);

            localPlayerTeamScore.text = gmTeamDeathmatch.GetScoreOfTeam(Team.Red).ToString();
            enemyTeamScore.text = gmTeamDeathmatch.GetScoreOfTeam(Team.Blue).ToString();
        }
    }

    public override void Hide(bool _keepVisible = false)
    {
        base.Hide(_keepVisible);
        isVisible = false;
    }

    public void SetRemainingTime(float _value)
    {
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
        gmTeamDeathmatch.QuitGame(null);
    }

    /// <summary>
    /// Lays out the two inner tables first and then the root table that contains them.
    /// </summary>
    private IEnumerator RepositionGrid()
    {
        yield return new WaitForEndOfFrame();
        localPlayerTeamGrid.Reposition();
        enemyTeamGrid.Reposition();
        rootGrid.Reposition();
    }

    public void RemovePlayerFromBoard(PhotonPlayer playerToRemove)
    {
        if (playerStats.ContainsKey(playerToRemove))
        {
            Destroy(playerStats[playerToRemove].gameObject);
            playerStats.Remove(playerToRemove);

            // Uses the flag from Show and Hide, because StartCoroutine needs the object to be
            // active.
            if (isVisible)
            {
                StartCoroutine(RepositionGrid());
            }
        }
    }

    public void AddPlayerToScoreBoard(PhotonPlayer playerToAdd)
    {
        if (!playerStats.ContainsKey(playerToAdd))
        {
            // Player team is on top
            UITable parentGrid = gmTeamDeathmatch.GetTeamOfPlayer(playerToAdd) == gmTeamDeathmatch.GetTeamOfPlayer(PhotonNetwork.player) ? localPlayerTeamGrid : enemyTeamGrid;
            // The team is read only once, at creation, so an existing row is not moved to the
            // other table later.
            var playerScore = NGUITools.AddChild(parentGrid.gameObject, prefabScoreboardElement).GetComponent<UIPlayerScore>();
            playerStats.Add(playerToAdd, playerScore);

            if (gameObject.activeSelf)
            {
                UpdatePlayerStats(playerToAdd);
            }
        }
    }

    /// <summary>
    /// Rank is computed across the players of both teams sorted by descending score, not within the
    /// player's own team. Rank 1 is given the game type's xp_victory. The alternating flag is true
    /// for even positions, which are ranks 1, 3 and so on.
    /// </summary>
    public void UpdatePlayerStats(PhotonPlayer player)
    {
        if (playerStats.ContainsKey(player))
        {
            var sortedPlayers = GetSortedPlayerList();

            int rank = sortedPlayers.IndexOf(player) + 1;
            int xp = rank == 1 ? GameData.GetInstance().datas.GetGameType(gmTeamDeathmatch.GetCurrentGameMode()).xp_victory : 0;
            string weaponName = gmTeamDeathmatch.GetPlayersCharacter(player).GetComponent<EquipmentBuilder>().equipedWeapon.name;

            playerStats[player].Initialize(rank.ToString(), player.name,
                                           gmTeamDeathmatch.GetLevelOfPlayer(player).ToString(),
                                           gmTeamDeathmatch.GetKillOfPlayer(player).ToString(),
                                           gmTeamDeathmatch.GetDeathOfPlayer(player).ToString(),
                                           xp.ToString(),
                                           gmTeamDeathmatch.GetScoreOfPlayer(player).ToString(),
                                           weaponName,
                                           sortedPlayers.IndexOf(player) % 2 == 0);

            // Zero-padded so that name order follows rank; for example, rank 3 becomes 03, which
            // sorts before 12.
            playerStats[player].name = rank.ToString("00");

            // Team totals are refreshed here, so any score change that reaches a row also updates
            // the headers.
            SetTeamScore();
            if (gameObject.activeSelf)
            {
                StartCoroutine(RepositionGrid());
            }
        }
    }

    private List<PhotonPlayer> GetSortedPlayerList()
    {
        // Ties keep their order from the game mode's list, because orderby is a stable sort.
        return (from player in gmTeamDeathmatch.GetPlayerList() orderby gmTeamDeathmatch.GetScoreOfPlayer(player) descending select player).ToList<PhotonPlayer>();
    }

    #endregion
}
