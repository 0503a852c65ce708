/*
 * Runs King of the Hill on top of deathmatch, counting each player's hill captures in the
 * networked player property "cs". IncreasePlayerScore adds one capture for the local player. Every
 * client reacts when a "cs" change arrives through OnPhotonPlayerPropertiesChanged: it updates the
 * gauges, announces the capture and, on the master client, activates a new random hill. The master
 * client sends hill changes to the others through the buffered ChangeHill RPC. A player whose
 * capture count reaches scoreToWin ends the game.
 */
using UnityEngine;
using System.Collections;

public class GM_KingOfTheHill : GM_Deathmatch
{
    #region Private attributes

    /// <summary>
    /// Cached from HillManager.instance in Start, after base.Start has run; used to pick or
    /// activate hills and to cancel the local player's capture timer.
    /// </summary>
    private HillManager hillManager;

    #endregion


    #region Unity callbacks

    protected override void Start()
    {
        base.Start();

        hillManager = HillManager.instance;
    }

    #endregion


    #region Protected and private methods

    // ********************************** Mandatory methods

    protected override void ResetPlayerProperties()
    {
        base.ResetPlayerProperties();
        // Writing 0 raises a "cs" change like any capture does, so OnPlayerScored also runs for
        // resets.
        PhotonPropertiesManager.SetPlayerProperty("cs", 0);
    }

    protected override void OnPhotonPlayerPropertiesChanged(object[] parameters)
    {
        base.OnPhotonPlayerPropertiesChanged(parameters);
        PhotonPlayer player = (PhotonPlayer)parameters[0];
        ExitGames.Client.Photon.Hashtable changedProps = (ExitGames.Client.Photon.Hashtable)parameters[1];

        // Keys are compared by their string form, so the "cs" check below matches whatever object
        // type the key was sent as.
        System.Collections.Generic.List<string> props = new System.Collections.Generic.List<string>();
        foreach (System.Collections.DictionaryEntry p in changedProps)
        {
            if (!props.Contains(p.Key.ToString()))
            {
                props.Add(p.Key.ToString());
            }
        }

        if (props.Contains("cs"))
        {
            OnPlayerScored(player);
        }
    }

    public override void OnPlayerHit (int playerHitID, int shooterID)
	{
		base.OnPlayerHit (playerHitID, shooterID);

        // The timer is cancelled only on the client whose own player was hit, and only once that
        // player's "lives" property is zero or below.
        if (playerHitID == PhotonNetwork.player.ID && GetPlayerLives(PhotonNetwork.player) <= 0)
        {
            hillManager.CancelPlayerTimer();
        }
    }

    private int GetPlayerLives(PhotonPlayer player)
    {
        return PhotonPropertiesManager.GetPlayerProperty<int>("lives", player);
    }

    private void OnPlayerScored(PhotonPlayer player)
    {
        int currentPlayerCaptureScore = GetCaptureScoreOfPlayer(player);

        if (player.isLocal)
        {
            // The fill is a fraction of the win target: 3 captures with scoreToWin 5 gives 0.6.
            guiManager.inGameAndOut.pbdGUI.SetBlueGauge((float)currentPlayerCaptureScore / (float)scoreToWin);
            guiManager.inGameAndOut.pbdGUI.SetBlueGaugeLabel(PhotonNetwork.player.name);
            guiManager.inGameAndOut.pbdGUI.SetBlueGaugeValue(currentPlayerCaptureScore);
        }
        else if (currentPlayerCaptureScore > bestOpponentScore)
        {
            // bestOpponentScore only rises, so the red gauge keeps the highest opponent score
            // seen; a lower score from another opponent leaves it unchanged.
            bestOpponentScore = currentPlayerCaptureScore;
            guiManager.inGameAndOut.pbdGUI.SetRedGauge((float)currentPlayerCaptureScore / (float)scoreToWin);
            guiManager.inGameAndOut.pbdGUI.SetRedGaugeLabel(player.name);
            guiManager.inGameAndOut.pbdGUI.SetRedGaugeValue(currentPlayerCaptureScore);
        }

        // A score of zero, as written by ResetPlayerProperties, updates the gauges but skips the
        // announcement, the hill change and the win check.
        if (currentPlayerCaptureScore != 0)
        {
            string msg = string.Format("{0} {1}!", GetColoredPlayerPseudo(player), Localization.instance.Get("HillCaptured"));
            GUITopConsole.instance.AddMessage(msg);
            GUIConsole.Instance.AddInfos(player.name + " " + Localization.instance.Get("HillCaptured") + "!");

            // Only the master client picks the next hill, so a single choice is made per capture.
            if (PhotonNetwork.isMasterClient)
            {
                hillManager.ActivateRandomHill();
            }

            if (currentPlayerCaptureScore >= scoreToWin)
            {
                TerminateGame();
            }
        }
    }

	protected override void End()
	{
		guiManager.HideAll();
		GUI_Manager.GetInstance().ShowEndGameScoresKingOfTheHillUI();
	}

	public override int GetScoreOfPlayer(PhotonPlayer player)
	{
        int captureScore = GetCaptureScoreOfPlayer(player);
        int killScore = GetKillOfPlayer(player);
        int deathScore = GetDeathOfPlayer(player);

        // The division by 4f keeps the fraction before flooring. For example, 2 captures, 5 kills
        // and 1 death give (4 + 1) * 100 = 500, while 0 captures, 3 kills and 0 deaths give 0.75 *
        // 100 = 75.
        return Mathf.FloorToInt((((captureScore * 2) + ((killScore - deathScore) / 4f)) * 100));
	}

    public int GetCaptureScoreOfPlayer(PhotonPlayer player)
    {
        return PhotonPropertiesManager.GetPlayerProperty<int>("cs", player);
    }

	protected override void OnInstantiatedCharacter ()
	{
		base.OnInstantiatedCharacter();
        // The master client activates a first hill once its own character exists; other clients
        // only show the gauges.
        if (PhotonNetwork.isMasterClient)
        {
            hillManager.ActivateRandomHill();
        }
        guiManager.inGameAndOut.pbdGUI.ShowGauges();
	}

    #endregion


    #region Public methods

    public void IncreasePlayerScore()
    {
        PhotonPropertiesManager.UpdatePlayerProperty("cs", PhotonPropertiesManager.Operation.ADD, 1);
    }

    public void OnHillChanged(int hillID)
    {
        if (PhotonNetwork.isMasterClient)
        {
            // OthersBuffered skips the master client, which already announces the change below,
            // and Photon keeps the call for players who join later.
            m_photonView.RPC("ChangeHill", PhotonTargets.OthersBuffered, hillID);

            GUITopConsole.instance.AddMessage(Localization.instance.Get("HillActivated") + "!");
            GUIConsole.Instance.AddInfos(Localization.instance.Get("HillActivated") + "!");
        }
    }

    // ****  UI methods
    protected override void EnableWelcomeUI()
	{
		guiManager.ShowAttenteConnexionKingOfTheHillUI();
	}

	protected override void DisableWelcomeUI()
	{
		guiManager.HideAttenteConnexionKingOfTheHillUI();
	}

    #endregion

    #region RPC methods

    [RPC]
    private void ChangeHill(int hillID, PhotonMessageInfo info)
    {
        // The send timestamp lets hill activation account for when the master client sent the
        // change, rather than when this client received it.
        hillManager.ActivateHillByID(hillID, info.timestamp);

        GUITopConsole.instance.AddMessage(Localization.instance.Get("HillActivated") + "!");
        GUIConsole.Instance.AddInfos(Localization.instance.Get("HillActivated") + "!");
    }

    #endregion







	//----------------------------------------------------------------------------------------------------------------------------
	//						UI
	//----------------------------------------------------------------------------------------------------------------------------
	protected override void EnableGOButton()
	{
		guiManager.HideAttenteConnexionKingOfTheHillUI();
		// The waiting screen is hidden and the start is triggered right away, without waiting for
		// a press.
		OnGoButtonPressed ();
	}



	//----------------------------------------------------------------------------------------------------------------------------
	//						PauseGUIListener
	//----------------------------------------------------------------------------------------------------------------------------

	protected override void OnKillCountPropertyChanged (PhotonPlayer player)
	{
		// The kill count only refreshes the pause menu here; scoring in this mode comes from
		// captures, not kills.
		int killCount = PhotonPropertiesManager.GetPlayerProperty<int>("killcount", player);
        UpdatePauseMenuOnKillCountChanged(player, killCount);
	}

}
