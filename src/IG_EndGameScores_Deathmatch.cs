/*
 * Fills the deathmatch final scoreboard when shown. The code sorts the game mode's players by
 * score, highest first, and adds one row per player. Each row holds rank, name, level, kills,
 * deaths, victory XP, score and equipped weapon name. Then it sets the elapsed-time label and
 * repositions the table at the end of the frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

public class IG_EndGameScores_Deathmatch : IG_Base
{
    public UILabel elapsedTimeLabel;
    public UITable scoreGrid;
    public GameObject prefabScoreboardElement;

    GM_Deathmatch gmDeathmatch;

    void Awake()
    {
        gmDeathmatch = FindObjectOfType<GM_Deathmatch>();
    }

    public override void Show()
    {
        base.Show();
        SetElapsedTime();
        FillGrids();
    }

    private void FillGrids()
    {
        // OrderByDescending is stable, so tied scores keep the game mode's list order.
        List<PhotonPlayer> orderedPlayerList = GetSortedPlayerList();

        foreach (PhotonPlayer player in orderedPlayerList)
        {
            UIPlayerScore playerScoreGO = NGUITools.AddChild(scoreGrid.gameObject, prefabScoreboardElement).GetComponent<UIPlayerScore>();
            // Rank is the 1-based position in the sorted list. The even-index flag below marks
            // ranks 1, 3, 5 and so on.
            int ranking = orderedPlayerList.IndexOf(player) + 1;
            // Only rank 1 shows the mode's victory XP; every other row shows 0.
            int boostXP = ranking == 1 ? GameData.GetInstance().datas.GetGameType(gmDeathmatch.GetCurrentGameMode()).xp_victory : 0;
            string pistolName = gmDeathmatch.GetPlayersCharacter(player).GetComponent<EquipmentBuilder>().equipedWeapon.name;
            playerScoreGO.Initialize(ranking.ToString(), player.name, gmDeathmatch.GetLevelOfPlayer(player).ToString(), gmDeathmatch.GetKillOfPlayer(player).ToString(),
                gmDeathmatch.GetDeathOfPlayer(player).ToString(), boostXP.ToString(), gmDeathmatch.GetScoreOfPlayer(player).ToString(), pistolName, orderedPlayerList.IndexOf(player) % 2 == 0);
            // Rows are named by zero-padded rank, so "02" sorts before "10" by name.
            playerScoreGO.name = ranking.ToString("00");
        }
        // A coroutine can only start on an active GameObject, hence the check.
        if (gameObject.activeSelf)
            StartCoroutine(RepositionGrid());
    }

    private void SetElapsedTime()
    {
        float elapsedTime = gmDeathmatch.GetTotalGameTime();
        int min = (int)(elapsedTime / 60f);
        // Example: 61.5 s gives 1 minute and 1 second, shown as 01:01.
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
        GUI_Manager.GetInstance().ShowEndGameRewardsDeathmatchUI();
        // Shows the rewards screen before hiding this one.
        GUI_Manager.GetInstance().HideEndGameScoresDeathmatchUI();
    }

    private List<PhotonPlayer> GetSortedPlayerList()
    {
        return gmDeathmatch.GetPlayerList().OrderByDescending(p => gmDeathmatch.GetScoreOfPlayer(p)).ToList();
    }
}
