/*
 * Runs a team deathmatch between Blue and Red. A player's team is stored in the player property
 * "team" and mirrored on the character's tag, and most lookups read the tag. The master client
 * puts each new character in the smaller team, setting its own team directly and sending other
 * players an RPC so that each writes its own "team" property. Every client applies "team" changes
 * through SetTeam. Team scores are the room properties "blue" and "red", raised once per kill on
 * the killer's client; changes to them refresh the gauges and end the game at scoreToWin.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


public class GM_TeamDeathmatch : GM_Deathmatch
{
    public override bool CanPlayerBeHit(GameObject playerHit, GameObject shooter)
    {
        // A hit is allowed only if the base rules allow it, both characters carry a tag other than
        // "Untagged", and the tags differ, so teammates cannot hit each other.
        bool result = base.CanPlayerBeHit(playerHit, shooter);
        if (result &&
            shooter.tag != "Untagged" &&
            playerHit.tag != "Untagged" &&
            playerHit.tag != shooter.tag)
            return true;
        return false;
    }

    protected override void ResetPlayerProperties()
    {
        // Only the master client clears the shared room scores, so one write resets them for
        // everyone before the per-player reset.
        if(PhotonNetwork.isMasterClient)
        {
            PhotonPropertiesManager.SetRoomProperty("blue", 0);
            PhotonPropertiesManager.SetRoomProperty("red", 0);
        }

        base.ResetPlayerProperties();
    }

    protected override void OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable propsThatChanged)
    {
        base.OnPhotonCustomRoomPropertiesChanged(propsThatChanged);

        // Both checks below are independent, so a change carrying both keys refreshes both gauges.
        System.Collections.Generic.List<string> props = new System.Collections.Generic.List<string>();
        foreach(System.Collections.DictionaryEntry prop in propsThatChanged)
        {
            if (!props.Contains(prop.Key.ToString()))
            {
                props.Add(prop.Key.ToString());
            }
        }

        if(props.Contains("blue"))
        {
            OnBlueTeamScoreIncreased();
        }

        if(props.Contains("red"))
        {
            OnRedTeamScoreIncreased();
        }
    }

    private void OnBlueTeamScoreIncreased()
    {
        int currentScore = GetScoreOfTeam(PlayerParams.Team.Blue);

        // For example, a team score of 10 with scoreToWin 40 fills the gauge to 0.25.
        guiManager.inGameAndOut.pbdGUI.SetBlueGauge((float)currentScore / (float)scoreToWin);
        guiManager.inGameAndOut.pbdGUI.SetBlueGaugeValue(currentScore);

        PlayerParams.Team playerTeam = GetTeamOfPlayer(PhotonNetwork.player);
        if(playerTeam == PlayerParams.Team.Blue)
        {
            guiManager.inGameAndOut.pbdGUI.SetBlueGaugeLabel(string.Format("FIRE PAINTERS ({0})", Localization.instance.Get("YourTeam")));
        }
        else
        {
            guiManager.inGameAndOut.pbdGUI.SetBlueGaugeLabel("FIRE PAINTERS");
        }

        // Any client that sees the score reach the target calls TerminateGame.
        if(currentScore >= scoreToWin)
        {
            TerminateGame();
        }
    }

    private void OnRedTeamScoreIncreased()
    {
        int currentScore = GetScoreOfTeam(PlayerParams.Team.Red);

        guiManager.inGameAndOut.pbdGUI.SetRedGauge((float)currentScore / (float)scoreToWin);
        guiManager.inGameAndOut.pbdGUI.SetRedGaugeValue(currentScore);

        PlayerParams.Team playerTeam = GetTeamOfPlayer(PhotonNetwork.player);
        if(playerTeam == PlayerParams.Team.Red)
        {
            guiManager.inGameAndOut.pbdGUI.SetRedGaugeLabel(string.Format("PCB CREW ({0})", Localization.instance.Get("YourTeam")));
        }
        else
        {
            guiManager.inGameAndOut.pbdGUI.SetRedGaugeLabel("PCB CREW");
        }

        if(currentScore >= scoreToWin)
        {
            TerminateGame();
        }
    }

    private int GetSmallestTeam()
    {
        int bluePlayerCount = 0;
        int redPlayerCount = 0;

        // Characters are counted by tag; any character with another tag, such as "Untagged",
        // counts for neither team.
        foreach(GameObject character in playersCharacters.Values)
        {
            if (character.tag == PlayerParams.Team.Blue.ToString())
                bluePlayerCount++;
            else if (character.tag == PlayerParams.Team.Red.ToString())
                redPlayerCount++;
        }

        // Returns 0 only when blue strictly outnumbers red; a tie, including no characters at all,
        // returns 1. SetTeam later casts this number to PlayerParams.Team.
        return bluePlayerCount > redPlayerCount ? 0 : 1;
    }

    protected override void OnInstantiatedCharacter()
    {
        // Computed on every client but used only on the master client.
        int TeamID = GetSmallestTeam();
        if (PhotonNetwork.isMasterClient)
        {
            AssignTeamToLocalPlayer(TeamID);
        }
        guiManager.inGameAndOut.pbdGUI.ShowGauges();

        // Both handlers read the current room scores, so a client that arrives mid-game sees the
        // existing totals. Both also run the win check.
        UpdateGauges();
    }

    /// <summary>
    /// Runs on the receiving client, so each player writes its own "team" property; the master
    /// client also calls this directly for itself.
    /// </summary>
    [RPC]
    private void AssignTeamToLocalPlayer(int teamID)
    {
        PhotonPropertiesManager.SetPlayerProperty("team", teamID);
    }
    private void AssignTeamToPlayer(PhotonPlayer player, int teamID)
    {
        // The local player is skipped here because OnInstantiatedCharacter already sets the master
        // client's own team.
        if (!player.isLocal)
        {
            m_photonView.RPC("AssignTeamToLocalPlayer", player, teamID);
        }
    }

    //UpdateGauges
    private void UpdateGauges()
    {
        OnRedTeamScoreIncreased();
        OnBlueTeamScoreIncreased();
    }

    protected override void OnInstantiatedProxy(PhotonPlayer player)
    {
        int TeamID = GetSmallestTeam();
        if (PhotonNetwork.isMasterClient)
        {
            AssignTeamToPlayer(player, TeamID);
        }
        else if (player.customProperties.ContainsKey("team"))
        {
            // On other clients, a proxy whose team was already set gets it applied now, because
            // SetTeam needs the character in playersCharacters.
            SetTeam(player, PhotonPropertiesManager.GetPlayerProperty<int>("team", player));
        }
    }

    protected override void OnKillCountPropertyChanged(PhotonPlayer player)
    {
        DB_Debug.AddLog(string.Format("GM_Deathmatch - OnKillCountPropertyChanged - {0} killed {1} players",
            player.name, PhotonPropertiesManager.GetPlayerProperty<int>("killcount", player)));

        // Any tag other than Blue, including "Untagged", is treated as Red here.
        PlayerParams.Team playerteam = (playersCharacters[player].tag == PlayerParams.Team.Blue.ToString() ? PlayerParams.Team.Blue : PlayerParams.Team.Red);

        int killCount = PhotonPropertiesManager.GetPlayerProperty<int>("killcount", player);
        UpdatePauseMenuOnKillCountChanged(player, killCount);

        // Only the killer's own client adds the point, so each kill raises the team score once. A
        // kill count of 0, as after a reset, adds nothing.
        if (player.isLocal && PhotonPropertiesManager.GetPlayerProperty<int>("killcount", player) != 0)
        {
            //On augmente le score de l'équipe associée au joueur, une fois : sur le client du tireur
            if (playerteam == PlayerParams.Team.Blue)
                PhotonPropertiesManager.UpdateRoomProperty("blue", PhotonPropertiesManager.Operation.ADD, 1);
            else
                PhotonPropertiesManager.UpdateRoomProperty("red", PhotonPropertiesManager.Operation.ADD, 1);
        }
    }

    private void SetTeam(PhotonPlayer player, int teamID)
    {
        PlayerParams.Team team = (PlayerParams.Team)teamID;
        // This applies the team to the character's PlayerParams, telling it whether the player is
        // local.
        playersCharacters[player].GetComponent<PlayerParams>().SetTeam(team, player.isLocal);

        if (!player.isLocal)
        {
            // Remote players also get a team-coloured name label and a join announcement; the
            // local player gets neither.
            guiManager.inGameAndOut.SetPlayerLabelColor(player.name, team);
            GUITopConsole.instance.AddMessage(GetColoredPlayerPseudo(player) + " " + Localization.instance.Get("HasJoinGame") + ".");
        }
    }

    public int GetTeamScoreOfPlayer(PhotonPlayer player)
    {
        if (playersCharacters[player].tag == PlayerParams.Team.Blue.ToString())
            return PhotonPropertiesManager.GetRoomProperty<int>("blue");
        else
            return PhotonPropertiesManager.GetRoomProperty<int>("red");
    }

    protected override void End()
    {
        guiManager.HideAll();
        GUI_Manager.GetInstance().ShowEndGameScoresTeamDeathmatchUI();
    }
    

    public override int GetScoreOfPlayer(PhotonPlayer player)
	{
        int kills = GetKillOfPlayer(player);
        int deaths = GetDeathOfPlayer(player);

        // Integer division truncates before multiplying by 50. For example, 5 kills and 2 deaths
        // give 3 * 5 / 3 = 5, times 50 = 250. With 1 kill and 3 deaths, -2 / 4 truncates to 0.
        return Mathf.FloorToInt(((kills - deaths) * kills / (deaths + 1) * 50));
    }



	//----------------------------------------------------------------------------------------------------------------------------
	//						UI
	//----------------------------------------------------------------------------------------------------------------------------
	protected override void EnableWelcomeUI()
	{
		guiManager.ShowAttenteConnexionTeamDeathmatchUI();
	}
	protected override void DisableWelcomeUI()
	{
		guiManager.HideAttenteConnexionTeamDeathmatchUI();
	}
	protected override void EnableGOButton()
	{
		guiManager.HideAttenteConnexionTeamDeathmatchUI();
		OnGoButtonPressed();
	}



	//----------------------------------------------------------------------------------------------------------------------------
	//						PauseGUIListener
	//----------------------------------------------------------------------------------------------------------------------------
	protected override void UpdatePauseMenuOnDeathCountChanged (PhotonPlayer player, int deathCount)
	{
        UpdatePlayerStatsFromPauseMenu(player);
	}

	protected override void UpdatePauseMenuOnKillCountChanged (PhotonPlayer player, int killCount)
	{
        UpdatePlayerStatsFromPauseMenu(player);
	}

	protected override void RemovePlayerFromPauseMenu(PhotonPlayer player)
	{
		guiManager.pauseMenuTeamDeathmatch.RemovePlayerFromBoard(player);
	}

    private void UpdatePlayerStatsFromPauseMenu(PhotonPlayer player)
    {
        PlayerParams.Team team = GetTeamOfPlayer(player);

        // Players whose character has no team tag yet are left off the board.
        if (team == PlayerParams.Team.None)
            return;

        guiManager.pauseMenuTeamDeathmatch.UpdatePlayerStats(player);
    }

	protected override void InitializeGUI()
	{
		guiManager.inGameAndOut.ShowPBDGUI();
		guiManager.inGameAndOut.ShowTopConsole();
		guiManager.SetCurrentPauseMenu (guiManager.pauseMenuTeamDeathmatch);
	}

	protected override void SetPauseMenuRemainingTime(float remainingTime)
	{
		// The remaining time is pushed only while the team pause menu is on screen.
		if(guiManager.pauseMenuTeamDeathmatch.isVisible)
		{
			guiManager.pauseMenuTeamDeathmatch.SetRemainingTime(remainingTime);
		}
	}



	//----------------------------------------------------------------------------------------------------------------------------
	//						TEAM ASSIGNATION
	//----------------------------------------------------------------------------------------------------------------------------
	public int GetScoreOfTeam (PlayerParams.Team team)
	{
		if (team == PlayerParams.Team.Blue)
			return PhotonPropertiesManager.GetRoomProperty<int>("blue");
		else
			return PhotonPropertiesManager.GetRoomProperty<int>("red");
	}

    public PlayerParams.Team GetTeamOfPlayer(PhotonPlayer player)
    {
        // This throws if the player has no entry in playersCharacters; any tag other than Blue or
        // Red maps to None.
        string tag = playersCharacters[player].tag;

        if (PlayerParams.Team.Blue.ToString() == tag)
        {
            return PlayerParams.Team.Blue;
        }
        else if (PlayerParams.Team.Red.ToString() == tag)
        {
            return PlayerParams.Team.Red;
        }
        else
        {
            return PlayerParams.Team.None;
        }
    }

    /// <summary>
    /// Retourne la liste des players dans l'équipe spécifiée
    /// </summary>
    /// <param name="team"></param>
    /// <returns></returns>
    public List<PhotonPlayer> GetPlayersOfTeam (PlayerParams.Team team)
	{
		// Membership comes from each character's tag through GetTeamOfPlayer, so players without a
		// team appear in neither Blue nor Red.
		return GetPlayerList().Where(p => GetTeamOfPlayer(p) == team).ToList();
	}

    // The players of the winning team win
    public override void DetermineIfWinner()
    {
        // Every player on the winning team counts as a winner; a player with no team never does.
        winner = GetTeamOfPlayer(PhotonNetwork.player) == GetWinningTeam();
    }

    /// <summary>
    /// Returns winning team
    /// </summary>
    /// <returns></returns>
    public PlayerParams.Team GetWinningTeam()
    {
        // Blue wins only with a strictly higher score, so a tie goes to Red.
        if (GetScoreOfTeam(PlayerParams.Team.Blue) > GetScoreOfTeam(PlayerParams.Team.Red))
            return PlayerParams.Team.Blue;
        else
            return PlayerParams.Team.Red;
    }


    protected override void DisplayHitMessage(PhotonPlayer shooter, PhotonPlayer hit)
	{
		PlayerParams shooterParams = playersCharacters[shooter].GetComponent<PlayerParams>();
		// The pseudo fields are refreshed from the Photon names before the console reads them.
		shooterParams.pseudo = shooter.name;
		PlayerParams hitParams = playersCharacters[hit].GetComponent<PlayerParams>();
		hitParams.pseudo = hit.name;
		GUIConsole.Instance.AddHit(shooterParams, hitParams);

        GUITopConsole.instance.AddMessage(string.Format("{0} {1} {2}.", GetColoredPlayerPseudo(shooter), Localization.instance.Get("hit"), GetColoredPlayerPseudo(hit)));
    }

    protected override string GetColoredPlayerPseudo(PhotonPlayer player)
    {
        // The name is wrapped in colour markup tags for its team, and players with no team get the
        // plain name.
        if (GetTeamOfPlayer(player) == PlayerParams.Team.Blue)
            return string.Format("[00EAFF]{0}[-]", player.name);
        else if (GetTeamOfPlayer(player) == PlayerParams.Team.Red)
            return string.Format("[FF004F]{0}[-]", player.name);
        return player.name;
    }

    protected override void OnPhotonPlayerPropertiesChanged(object[] parameters)
    {
        base.OnPhotonPlayerPropertiesChanged(parameters);

        PhotonPlayer player = (PhotonPlayer)parameters[0];
        ExitGames.Client.Photon.Hashtable changedProps = (ExitGames.Client.Photon.Hashtable)parameters[1];

        System.Collections.Generic.List<string> props = new System.Collections.Generic.List<string>();

        foreach (System.Collections.DictionaryEntry p in changedProps)
        {
            if (!props.Contains(p.Key.ToString()))
            {
                props.Add(p.Key.ToString());
            }
        }

        // Every client applies a "team" change to the character's tag, which GetTeamOfPlayer,
        // GetSmallestTeam and the scoring code read.
        if (props.Contains("team"))
        {
            SetTeam(player, PhotonPropertiesManager.GetPlayerProperty<int>("team", player));
        }
    }
}
