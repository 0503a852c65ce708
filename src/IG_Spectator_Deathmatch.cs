/*
 * Runs the deathmatch spectator screen. It points the OrbitalCamera at an alive player's mask
 * transform and counts a respawn delay down once per second. Observe picks the first entry of the
 * game mode's alive list; when nobody is alive, it releases the camera target and hides the name
 * panel. The camera's OnTargetLost event re-runs Observe and is subscribed only while this
 * component is enabled. Hide cancels the countdown and disables the camera.
 */
using System.Collections.Generic;
using UnityEngine;

public class IG_Spectator_Deathmatch : IG_Base
{
    #region Attributes

    private List<PhotonPlayer> alivePlayers = null;

    private int currentlyObservedPlayerIndex;

    private PhotonPlayer observedPlayer;

    public UILabel respawnTimerLabel;
    public UILabel observedPlayerName;
    public GameObject playerObservationLayout;

    private OrbitalCamera orbitalCamera;
    private GM_Deathmatch gmDeathmatch;

    private int respawnDelay;
    /// <summary>
    /// Setting the property also rewrites the label through the localized RespawnIn format, so
    /// assign through the property rather than the field.
    /// </summary>
    private int RespawnDelay
    {
        get
        {
            return respawnDelay;
        }
        set
        {
            respawnDelay = value;
            respawnTimerLabel.text = string.Format(Localization.instance.Get("RespawnIn"), respawnDelay.ToString());
        }
    }

    #endregion

    #region Methods

    private void Awake()
    {
        gmDeathmatch = FindObjectOfType<GM_Deathmatch>();
        orbitalCamera = FindObjectOfType<OrbitalCamera>();
    }

    /// <summary>
    /// Awake runs before OnEnable, so orbitalCamera is already set here if the scene has one.
    /// </summary>
    private void OnEnable()
    {
        if (orbitalCamera != null)
        {
            orbitalCamera.OnTargetLost += OnTargetLost;
        }
    }

    private void OnDisable()
    {
        if (orbitalCamera != null)
        {
            orbitalCamera.OnTargetLost -= OnTargetLost;
        }
    }

    public override void Show()
    {
        base.Show();
        Observe();
        StartRespawnCounter();
    }

    private void Observe()
    {
        RefreshAlivePlayersList();
        if (alivePlayers != null && alivePlayers.Count > 0)
        {
            ObservePlayer(alivePlayers[0]);
        }
        else
        {
            orbitalCamera.Enable(null);
            playerObservationLayout.SetActive(false);
        }
    }

    /// <summary>
    /// Make the camera observe a player.
    /// </summary>
    /// <param name="player">
    /// A <see cref="PhotonPlayer"/>
    /// </param>
    public void ObservePlayer(PhotonPlayer player)
    {
        observedPlayer = player;
        observedPlayerName.text = observedPlayer.name;
        playerObservationLayout.SetActive(true);
        orbitalCamera.Enable(gmDeathmatch.GetPlayersCharacter(observedPlayer).GetComponent<EquipmentBuilder>().maskTransform);
    }

    private void RefreshAlivePlayersList()
    {
        alivePlayers = gmDeathmatch.GetAlivePlayers();
    }

    public override void Hide(bool _keepVisible = false)
    {
        base.Hide(_keepVisible);
        // Cancels every pending Invoke on this component, including the respawn tick.
        CancelInvoke();

        if (orbitalCamera != null)
        {
            orbitalCamera.Disable();
        }

        playerObservationLayout.SetActive(false);
    }

    #region RespawnTimer

    private void StartRespawnCounter()
    {
        RespawnDelay = gmDeathmatch.GetRespawnDelay();
        // The first tick comes after one second and then every second after that. For example, a
        // delay of 3 shows 3, 2, 1, 0 and then stops.
        InvokeRepeating("UpdateRespawnTimer", 1f, 1f);
    }

    private void UpdateRespawnTimer()
    {
        RespawnDelay--;

        if (RespawnDelay <= 0)
        {
            RespawnDelay = 0;
            CancelInvoke("UpdateRespawnTimer");
        }
    }

    #endregion

    private void OnBuyInstantRespawnButtonPressed()
    {
        gmDeathmatch.BuyInstantRespawn();
    }

    private void OnTargetLost()
    {
        DB_Debug.AddLog("OnTargetLost");
        Observe();
    }

    /// <summary>
    /// Acts only when at least two players are alive, and wraps around at the end. If the observed
    /// player is no longer in the list, IndexOf gives -1, so this picks index 0.
    /// </summary>
    private void ObserveNextPlayer()
    {
        RefreshAlivePlayersList();
        if (alivePlayers.Count > 1)
        {
            int indexObserved = alivePlayers.IndexOf(observedPlayer);
            indexObserved++;

            if (indexObserved >= alivePlayers.Count)
            {
                indexObserved = 0;
            }

            ObservePlayer(alivePlayers[indexObserved]);
        }
    }

    /// <summary>
    /// Wraps to the end of the list. An observed player missing from the list gives -1 - 1 = -2,
    /// which also wraps to the last index.
    /// </summary>
    private void ObservePreviousPlayer()
    {
        RefreshAlivePlayersList();
        if (alivePlayers.Count > 1)
        {
            int indexObserved = alivePlayers.IndexOf(observedPlayer);
            indexObserved--;

            if (indexObserved < 0)
            {
                indexObserved = alivePlayers.Count - 1;
            }

            ObservePlayer(alivePlayers[indexObserved]);
        }
    }

    #endregion
}
