/*
 * Drives the deathmatch pause screen, with one UIPlayerScore row per PhotonPlayer under a single
 * table, filled from the GM_Deathmatch found at Awake. AddPlayerToBoard creates rows,
 * UpdatePlayerStats fills them and RemovePlayerFromBoard destroys them. Every fill recomputes the
 * player's rank by sorting the game mode's player list on score. Show marks the screen visible and
 * refreshes each existing row, and layout changes are deferred to the end of the frame through a
 * coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class IG_PauseMenu_Deathmatch : IG_Base
{
    #region Attributes

    [SerializeField]
    private UILabel remainingTime;
    public UITable scoreGrid;
    public GameObject prefabScoreboardElement;
    private GM_Deathmatch gmDeathmatch;

    /// <summary>
    /// One row per player. Keys are only added or removed by the board methods, never inside the
    /// refresh loop.
    /// </summary>
    private Dictionary<PhotonPlayer, UIPlayerScore> playerStats =
        new Dictionary<PhotonPlayer, UIPlayerScore>();

    #endregion

    #region Methods

    private void Awake()
    {
        gmDeathmatch = FindObjectOfType<GM_Deathmatch>();
    }

    public override void Show()
    {
        base.Show();
        isVisible = true;
        UpdateScoreBoard();
    }

    public override void Hide(bool _keepVisible = false)
    {
        base.Hide(_keepVisible);
        isVisible = false;
    }

    /// <summary>
    /// Only refreshes rows already on the board, so players without a row are not added here.
    /// </summary>
    private void UpdateScoreBoard()
    {
        foreach (var player in playerStats.Keys)
        {
            UpdatePlayerStats(player);
        }
    }

    IEnumerator RepositionGrid()
    {
        yield return new WaitForEndOfFrame();
        scoreGrid.Reposition();
    }

    #region Called From UI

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
        gmDeathmatch.QuitGame(null);
    }

    #endregion

    #region Public

    /// <summary>
    /// Rank is the player's 1-based position in the list sorted by descending score. Only rank 1 is
    /// given the game type's xp_victory, and all others get 0. The weapon name is read from the
    /// EquipmentBuilder on the player's character, so that character must exist. The last flag is
    /// true for even positions, which are ranks 1, 3, 5 and so on.
    /// </summary>
    public void UpdatePlayerStats(PhotonPlayer player)
    {
        if (playerStats.ContainsKey(player))
        {
            var sortedPlayers = GetSortedPlayerList();

            int rank = sortedPlayers.IndexOf(player) + 1;
            int xp = rank == 1 ? GameData.GetInstance().datas.GetGameType(gmDeathmatch.GetCurrentGameMode()).xp_victory : 0;
            string weaponName = gmDeathmatch.GetPlayersCharacter(player).GetComponent<EquipmentBuilder>().equipedWeapon.name;

            playerStats[player].Initialize(rank.ToString(), player.name,
                                           gmDeathmatch.GetLevelOfPlayer(player).ToString(),
                                           gmDeathmatch.GetKillOfPlayer(player).ToString(),
                                           gmDeathmatch.GetDeathOfPlayer(player).ToString(),
                                           xp.ToString(),
                                           gmDeathmatch.GetScoreOfPlayer(player).ToString(),
                                           weaponName,
                                           sortedPlayers.IndexOf(player) % 2 == 0);

            // Names the row with its zero-padded rank, so 7 becomes 07 and 10 stays 10, and name
            // order matches rank order.
            playerStats[player].name = rank.ToString("00");

            // StartCoroutine needs an active GameObject, so the layout pass is skipped while the
            // menu is inactive and Show refreshes the rows later.
            if (gameObject.activeSelf)
            {
                StartCoroutine(RepositionGrid());
            }
        }
    }

    public void AddPlayerToBoard(PhotonPlayer playerToAdd)
    {
        if (!playerStats.ContainsKey(playerToAdd))
        {
            var playerScore = NGUITools.AddChild(scoreGrid.gameObject, prefabScoreboardElement).GetComponent<UIPlayerScore>();
            playerStats.Add(playerToAdd, playerScore);

            // While the menu is inactive the new row stays empty until the next Show refreshes it.
            if (gameObject.activeSelf)
            {
                UpdatePlayerStats(playerToAdd);
            }
        }
    }

    public void RemovePlayerFromBoard(PhotonPlayer playerToRemove)
    {
        DB_Debug.AddLog("RemovefromBoard " + playerToRemove.name);
        if (playerStats.ContainsKey(playerToRemove))
        {
            DB_Debug.AddLog("RemovefromBoard " + true);

            Destroy(playerStats[playerToRemove].gameObject);
            playerStats.Remove(playerToRemove);

            // Uses the visibility flag set by Show and Hide rather than activeSelf.
            if (isVisible)
            {
                StartCoroutine(RepositionGrid());
            }
        }
    }

    /// <summary>
    /// Players with equal scores keep their order from the game mode's list, because LINQ orderby
    /// is a stable sort.
    /// </summary>
    private List<PhotonPlayer> GetSortedPlayerList()
    {
        return (from player in gmDeathmatch.GetPlayerList() orderby gmDeathmatch.GetScoreOfPlayer(player) descending select player).ToList<PhotonPlayer>();
    }

    #endregion

    #endregion
}
