/*
 * Builds the king-of-the-hill final scoreboard on Show. Players from the game mode are ranked by
 * score in descending order, and one row is instantiated per player with its stats and weapon
 * name. The elapsed game time is formatted as mm:ss. The table is laid out at the end of the
 * frame, and only when this object is active.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

public class IG_EndGameScores_KingOfTheHill : IG_Base
{
    public UILabel elapsedTimeLabel;
    public UITable scoreGrid;
    public GameObject prefabScoreboardElement;

    GM_KingOfTheHill gmKingOfTheHill;

    void Awake()
    {
        gmKingOfTheHill = FindObjectOfType<GM_KingOfTheHill>();
    }

    public override void Show()
    {
        base.Show();
        SetElapsedTime();
        FillGrids();
    }

    private void FillGrids()
    {
        // Stable descending sort: equal scores keep their original relative order.
        List<PhotonPlayer> orderedPlayerList = GetSortedPlayerList();

        foreach (PhotonPlayer player in orderedPlayerList)
        {
            UIPlayerScore playerScoreGO = NGUITools.AddChild(scoreGrid.gameObject, prefabScoreboardElement).GetComponent<UIPlayerScore>();
            int ranking = orderedPlayerList.IndexOf(player) + 1;
            // The victory XP from the current mode's game type appears only for rank 1, and the
            // others show 0.
            int boostXP = ranking == 1 ? GameData.GetInstance().datas.GetGameType(gmKingOfTheHill.GetCurrentGameMode()).xp_victory : 0;
            // Requires each player's character to carry an EquipmentBuilder with an equipped
            // weapon; a missing one throws here.
            string pistolName = gmKingOfTheHill.GetPlayersCharacter(player).GetComponent<EquipmentBuilder>().equipedWeapon.name;
            playerScoreGO.Initialize(ranking.ToString(), player.name, gmKingOfTheHill.GetLevelOfPlayer(player).ToString(), gmKingOfTheHill.GetKillOfPlayer(player).ToString(),
                gmKingOfTheHill.GetDeathOfPlayer(player).ToString(), boostXP.ToString(), gmKingOfTheHill.GetScoreOfPlayer(player).ToString(), pistolName, orderedPlayerList.IndexOf(player) % 2 == 0);
            // Zero-padded rank names keep name order equal to rank order up to 99 players.
            playerScoreGO.name = ranking.ToString("00");
        }
        if (gameObject.activeSelf)
            StartCoroutine(RepositionGrid());
    }

    private void SetElapsedTime()
    {
        float elapsedTime = gmKingOfTheHill.GetTotalGameTime();
        int min = (int)(elapsedTime / 60f);
        // Whole minutes, then the floored leftover seconds. Example: 179.9 s gives 02:59.
        float sec = Mathf.Floor(elapsedTime - (min * 60f));
        elapsedTimeLabel.text = min.ToString("00") + ":" + sec.ToString("00");
    }

    IEnumerator RepositionGrid()
    {
        yield return new WaitForEndOfFrame();
        scoreGrid.Reposition();
    }

    private void OnNextButtonPressed()
    {
        GUI_Manager.GetInstance().ShowEndGameRewardsKingOfTheHillUI();
        // Opens the king-of-the-hill rewards screen and hides this scoreboard.
        GUI_Manager.GetInstance().HideEndGameScoresKingOfTheHillUI();
    }

    private List<PhotonPlayer> GetSortedPlayerList()
    {
        return gmKingOfTheHill.GetPlayerList().OrderByDescending(p => gmKingOfTheHill.GetScoreOfPlayer(p)).ToList();
    }
}
