/*
 * Runs the step after a Competition match is found. Each client announces accept or cancel to the
 * other players by buffered RPCs, counts accepts, and loads the chosen map once the count reaches
 * the room's maximum players. A cancel received from another player, a disconnect while the menu
 * is shown, or a failed field lookup calls ReturnToWaitingRoom, which leaves the room. A countdown
 * driven by InvokeRepeating reports the remaining seconds through a delegate and cancels
 * automatically at zero.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// RPCs are sent through the PhotonView on the same GameObject, fetched in Awake.
/// </summary>
[RequireComponent(typeof( PhotonView ))]
public class SAB_MatchMakingValidation : MonoBehaviour {

    public delegate void VoidDelegate();
    public delegate void IntegerDelegate( int integerValue );
    
    public VoidDelegate OnValidationRequired;
    public VoidDelegate OnValidationTerminated;

    public VoidDelegate OnLocalPlayerAccepted;
    public VoidDelegate OnLocalPlayerCanceled;
    public IntegerDelegate OnRemainingTimeUpdated;
    public IntegerDelegate OnRemotePlayerAccepted;

    private int actualRemainingTime;
    /// <summary>
    /// Countdown length in seconds; it starts at 20 and is replaced by the game info value once
    /// GameData finishes loading.
    /// </summary>
    private int baseRemainingTime = 20;
    /// <summary>
    /// Whole seconds between a trigger being sent and received, subtracted from the countdown so
    /// that all clients end near the same moment.
    /// </summary>
    private int delay;

    /// <summary>
    /// Accepts seen by this client, its own included; reaching the room's maxPlayers launches the
    /// game.
    /// </summary>
    private int acceptedCallsCount;

    private PhotonView m_photonView;
    private bool menuShown;
    /// <summary>
    /// Once true, ReturnToWaitingRoom does nothing more, so several cancels or disconnects leave
    /// the room only once.
    /// </summary>
    private bool terminating = false;
    
    private FieldData fieldToLoad;

    private Localization _Loc;
    private GameData _Data;

#region SINGLETON

    private static SAB_MatchMakingValidation m_instance;
    public static SAB_MatchMakingValidation Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = GameObject.FindObjectOfType<SAB_MatchMakingValidation>();
                if (m_instance == null)
                {
                    Debug.LogWarning("No instance of SAB_MatchMakingValidation found!");
                }
            }

            return m_instance;
        }
    }

    private void Awake( )
    {
        m_instance = this;
        m_photonView = GetComponent<PhotonView>( );
    }

#endregion

    // Use this for initialization
    void Start () {
        _Loc = Localization.instance;
        _Data = GameData.GetInstance( );
	
    }

    void OnEnable( )
    {
        // GameData's event is static, so the handler is removed again in OnDisable to stop a
        // disabled component from being called.
        GameData.OnEndLoadDatas += InitializeVariables;
    }

    void OnDisable( )
    {
        GameData.OnEndLoadDatas -= InitializeVariables;
    }

    private void InitializeVariables( )
    {
        baseRemainingTime = _Data.datas.gameInfos.allowedTimeToJoin;
    }

    public void InitValidation( )
    {
        // FieldId holds an index into the game mode 1 field list, the same kind of index the room
        // creator stores; an invalid one abandons the match.
        int fieldID = (int)PhotonNetwork.room.customProperties[ "FieldId" ];
        List<FieldData> fields = _Data.datas.GetFieldsWithGameModeId( 1 );
        if ( fieldID < 0 || fieldID >= fields.Count )
        {
            DB_Debug.AddLog("SAB_MatchmakingValidation - InitValidation - Unknown field: " + fieldID);
            ReturnToWaitingRoom();
            return;
        }
        fieldToLoad = fields[ fieldID ];
        LaunchGame();
    }

    [RPC]
    private void TriggerValidationForRemotePlayers( double time, int fieldIndex, PhotonMessageInfo info )
    {
        DB_Debug.AddLog("SAB_MatchmakingValidation - TriggerValidationForRemotePlayers");

        // Example: sent at 103.0 and received at 105.2 gives 2.2, rounded up to 3 seconds; a gap
        // longer than the whole countdown is treated as 0.
        delay = Mathf.CeilToInt((float)PhotonNetwork.time - (float)time);
        if ( delay > baseRemainingTime )
        {
            delay = 0;
        }
        DB_Debug.AddLog(PhotonNetwork.time+"@"+time+"@"+delay);

        if ( fieldIndex < 0 || fieldIndex >= _Data.datas.listFields.Count() )
        {
            DB_Debug.AddLog("SAB_MatchmakingValidation - TriggerValidationForRemotePlayers - Unknown field: " + fieldIndex);
            return;
        }

        // This index is checked against the full field list, not a game-mode list; InitValidation
        // then sets fieldToLoad again from the room property.
        fieldToLoad = _Data.datas.listFields[ fieldIndex ];

        InitValidation();
    }

    /// <summary>
    /// Called by the UI when the user cancel the match
    /// </summary>
    public void Cancel( )
    {
        DB_Debug.AddLog("SAB_MatchmakingValidation - Cancel");
        GameData.GetInstance( ).SendLeaveQueueWhenGameFound( );
        
        // OthersBuffered also delivers the cancel to players who join the room later.
        m_photonView.RPC("OnRemotePlayerCanceled", PhotonTargets.OthersBuffered );
        StopTimer( );

        AG_AudioEngineSingleton.GetInstance().play_event_source( "sfx_menu_startingbeep_low", 1f );
        
        TerminateValidation( );
        
        if ( OnLocalPlayerCanceled != null )
        {
            OnLocalPlayerCanceled( );
        }
    }

    private void TerminateValidation( )
    {
        menuShown = false;
        CancelInvoke( );

        if ( OnValidationTerminated != null )
        {
            OnValidationTerminated( );
        }
    }

    /// <summary>
    /// The local accept counts once here, and each other player's accept counts once in
    /// RemotePlayerAccepted.
    /// </summary>
    public void Accept( )
    {
        DB_Debug.AddLog("SAB_MatchmakingValidation - Accept");
        m_photonView.RPC( "RemotePlayerAccepted", PhotonTargets.OthersBuffered );
        
        StopTimer( );
        UpdateAcceptedCalls( );

        if ( OnLocalPlayerAccepted != null )
        {
            OnLocalPlayerAccepted( );
        }
    }

    [RPC]
    private void RemotePlayerAccepted( PhotonMessageInfo info )
    {
        DB_Debug.AddLog("SAB_MatchmakingValidation - RemotePlayerAccepted: "+info.sender.name);
        UpdateAcceptedCalls( );

        if ( OnRemotePlayerAccepted != null )
        {
            OnRemotePlayerAccepted( acceptedCallsCount );
        }
    }

    private void OnPhotonPlayerDisconnected( PhotonPlayer disconnectedPlayer )
    {
        if ( menuShown )
        {
            DB_Debug.AddLog("SAB_MatchMakingValidation - OnPhotonPlayerDisconnected: "+disconnectedPlayer);
            ReturnToWaitingRoom();
        }
    }

    void OnLeftRoom()
    {
        if ( menuShown )
        {
            DB_Debug.AddLog("SAB_MatchMakingValidation - OnLeftRoom");
            TerminateValidation( );
        }
    }

    private void UpdateAcceptedCalls()
    {
        acceptedCallsCount++;
        DB_Debug.AddLog("SAB_MatchMakingValidation - AcceptedCalls " + string.Format( "[{0}|{1}]", acceptedCallsCount, PhotonNetwork.room.maxPlayers ) );
        // Example: with maxPlayers 2, the local accept makes the count 1 and the remote one makes
        // it 2, which launches the game; the order of the two does not matter.
        if ( acceptedCallsCount == PhotonNetwork.room.maxPlayers )
        {
            LaunchGame();
        }
    }

    private void LaunchGame()
    {
        DB_Debug.AddLog("SAB_MatchMakingValidation - Everyone accepted - Launching game - "+fieldToLoad.name);

        // Stops the countdown and any other pending Invoke, so a late timeout cannot cancel a
        // match that is already loading.
        CancelInvoke();

        GameData.GetInstance().SendJoinGame();

        Loader.GetInstance().LoadMap(fieldToLoad.scene, _Loc.Get("Loading") + "...\n" + fieldToLoad.name, fieldToLoad.thumbnailName, Loader.LoadingTypes.Competition, 0, string.Empty, false);
    }

    private void CheckForPlayerConnection()
    {
        DB_Debug.AddLog( "SAB_MatchmakingValidation - CheckForPlayerConnection" );
        // A room that is not full at this check counts as a player failing to connect and sends
        // this client back to the waiting room.
        if ( PhotonNetwork.room.playerCount != PhotonNetwork.room.maxPlayers )
        {
            DB_Debug.AddLog( "SAB_MatchmakingValidation - CheckForPlayerConnection - Player(s) not connected." );
            ReturnToWaitingRoom();
        }
        else
        {
            DB_Debug.AddLog( "SAB_MatchmakingValidation - CheckForPlayerConnection - All players connected." );
        }
    }

    [RPC]
    private void OnRemotePlayerCanceled( PhotonMessageInfo info )
    {
        DB_Debug.AddLog("SAB_MatchmakingValidation - OnRemotePlayerCanceled - "+ info.sender.name);
        ReturnToWaitingRoom();
    }

    private void ReturnToWaitingRoom()
    {
        if ( !terminating )
        {
            terminating = true;
            CancelInvoke();
            PopupBuilder.GetInstance().CreateValidationPopup().Init(_Loc.Get( "Matchmaking" ), _Loc.Get( "PlayerRefuseJoin" ) );
            PhotonNetwork.LeaveRoom( );
        }
    }

    private void StartTimer()
    {
        if (!IsInvoking("UpdateRemainingTime"))
        {
            // Example: with 20 seconds and a delay of 3, the first value shown is 17, and the
            // first tick one second later shows 16.
            SetRemainingTime( baseRemainingTime - delay );
            InvokeRepeating("UpdateRemainingTime", 1f, 1f);
        }
    }

    private void StopTimer()
    {
        if (IsInvoking("UpdateRemainingTime"))
        {
            CancelInvoke("UpdateRemainingTime");
        }
    }

    private void UpdateRemainingTime()
    {
        SetRemainingTime(actualRemainingTime -= 1);

        // At zero the local player is cancelled automatically, which also notifies the others.
        if (actualRemainingTime <= 0)
        {
            DB_Debug.AddLog("SAB_MatchmakingValidation - Time Elapsed - Player forced to cancel");
            Cancel();
        }
        else if ( actualRemainingTime < baseRemainingTime )
        {
            // The high beep plays on each tick while the remaining time is below the starting base
            // value.
            AG_AudioEngineSingleton.GetInstance().play_event_source( "sfx_menu_startingbeep_high", 1f );
        }
    }

    private void SetRemainingTime( int remainingTime )
    {
        actualRemainingTime = remainingTime;

        if ( OnRemainingTimeUpdated != null )
        {
            OnRemainingTimeUpdated(actualRemainingTime);
        }
    }
}
