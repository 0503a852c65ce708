/*
 * Shows the end-of-match rewards screen for the deathmatch mode and handles the replay or quit
 * choices that follow it. Show sets the win or lose header, then SetRewards computes currency and
 * XP from the game-type table and the local player's Photon kill count, reports them, and starts
 * the counters. A replay request subscribes to GameData's could-join events, sends the check and
 * stores the join to run in callback. Whichever reply arrives removes both handlers; success runs
 * callback, and failure opens a popup chosen by the error string.
 */
using UnityEngine;
using System.Linq;
using System;

public class IG_EndGameRewards_Deathmatch : IG_Base
{
    public delegate void Callback();
    
    public UISprite iconReward;
    public UILabel title;
    public NGUI_Label_Compteur xfpEarned;
    public NGUI_Label_Compteur expEarned;

    /// <summary>
    /// Found once in Awake. Every later method reads the winner flag, the game mode and the quit
    /// behaviour from it.
    /// </summary>
    GM_Deathmatch gmDeathmatch;
    GameData _Data;
    Localization _Loc;
    /// <summary>
    /// Join action for a successful could-join reply. PlayAgainSameMode or PlayAgainRandom sets it,
    /// and OnCanPlayAgain invokes it.
    /// </summary>
    public Callback callback;

    void Awake()
    {
        gmDeathmatch = FindObjectOfType<GM_Deathmatch>();
        _Data = GameData.GetInstance();
        _Loc = Localization.instance;
    }

    public override void Show()
    {
        base.Show();
        PromoManager.CheckPromotion();
        CheckIfWinner();
        SetRewards();
    }

    private void CheckIfWinner()
    {
        title.text = string.Format("<h1> {0} </h1>", gmDeathmatch.winner ? _Loc.Get("Congrats!") : _Loc.Get("YouLose"));
        iconReward.spriteName = gmDeathmatch.winner ? "ico_multi_end_deathmatch_win_000" : "ico_multi_end_flag_loose_000";
    }

    private void SetRewards()
    {
        GameTypeData gameTypeData = _Data.datas.GetGameType(gmDeathmatch.GetCurrentGameMode());

        // Calcul des récompenses
        int earnedXFPD = gameTypeData.XFPD_base;
        // The unboxing casts need killcount and deathcount to be stored as int; any other type
        // throws. Example: base 10, hit 5 and 3 kills give 25, and a win with victory 20 makes 45.
        earnedXFPD += gameTypeData.XFPD_hit * (int)PhotonNetwork.player.customProperties["killcount"];

        int earnedXP = gameTypeData.xp_base;
        earnedXP += gameTypeData.xp_hit * (int)PhotonNetwork.player.customProperties["killcount"];

        if (gmDeathmatch.winner)
        {
            earnedXFPD += gameTypeData.XFPD_victory;
            earnedXP += gameTypeData.xp_victory;
        }

        // Only XP is multiplied by the boost, not the currency. The 45 above with a boost of 2
        // becomes 90.
        earnedXP *= GameData.GetInstance().datas.player.boostXp;

        // The same totals go to the server, to the PlayerLevel on this object and to the counters,
        // so all three agree.
        GameData.GetInstance().SendEndGameDeathmatch(earnedXFPD, earnedXP, (int)PhotonNetwork.player.customProperties["killcount"], (int)PhotonNetwork.player.customProperties["deathcount"]);

        gameObject.GetComponent<PlayerLevel>().updateXp(earnedXP);

        SetXFPEarned(earnedXFPD);
        SetExpEarned(earnedXP);
    }

    private void QuitGame(object o)
    {
        gmDeathmatch.QuitGame(null);
    }
    
    private void QuitGameToDownload(object _o)
    {
        gmDeathmatch.QuitGame(null);
        Application.OpenURL(GlobalStaticParameters.GameStoreURL);
    }

    private void PlayAgainSameMode()
    {
        // Handlers are added on every call and removed only when a reply arrives, so a second call
        // before a reply subscribes them twice.
        _Data.OnCouldJoinGameFail += OnCantPlayAgain;
        _Data.OnCouldJoinGameSuccess += OnCanPlayAgain;
        _Data.SendCouldJoinGame();
        callback = JoinSameModeGame;
    }

    private void PlayAgainRandom()
    {
        _Data.OnCouldJoinGameFail += OnCantPlayAgain;
        _Data.OnCouldJoinGameSuccess += OnCanPlayAgain;
        _Data.SendCouldJoinGame();

        callback = JoinRandomGame;
    }

    private void OnCanPlayAgain()
    {
        _Data.OnCouldJoinGameFail -= OnCantPlayAgain;
        _Data.OnCouldJoinGameSuccess -= OnCanPlayAgain;

        if (callback != null)
            callback();
    }

    private void JoinSameModeGame()
    {
        // A one-life default replays with mode 6; any other lives count uses mode 2.
        if (gmDeathmatch.playerLivesDefault == 1)
            PBD_DeathmatchManager.Instance.Initialize(6);
        else
            PBD_DeathmatchManager.Instance.Initialize(2);
    }

    private void JoinRandomGame()
    {
        RoomInfo randomGame = GetRandomAvailableRoom();
        // Int Random.Range excludes its upper bound, so the fallback is 2, 3 or 4, the same set
        // the room filter accepts. A room's GameType must parse as an integer or int.Parse throws.
        if (randomGame == null)
            PBD_DeathmatchManager.Instance.Initialize(UnityEngine.Random.Range(2, 5));
        else
            PBD_DeathmatchManager.Instance.Initialize(int.Parse((string)randomGame.customProperties["GameType"]));
    }

    private RoomInfo GetRandomAvailableRoom()
    {
        return PhotonNetwork.GetRoomList().Where(
            (room) => (((string)room.customProperties["GameType"] == (2).ToString() ||
                (string)room.customProperties["GameType"] == (4).ToString() ||
                (string)room.customProperties["GameType"] == (3).ToString()) && room.open == true))
                .FirstOrDefault();
    }

    private void OnCantPlayAgain(string error)
    {
        _Data.OnCouldJoinGameFail -= OnCantPlayAgain;
        _Data.OnCouldJoinGameSuccess -= OnCanPlayAgain;

        // Errors are matched exactly. An error matching none of the three branches shows no popup,
        // though both handlers are already removed.
        if (error == "not enought air")
        {
            DateTime nextAir = _Data.datas.lastDataUpdateDeviceTime.AddSeconds(_Data.datas.player.delayBeforeAirUpdate);

            double secondsRestant = nextAir.Subtract(DateTime.Now).TotalSeconds;

            // Splits the time left until the next air refresh into whole minutes and seconds. For
            // example, 125.7 s gives 2 and 5.
            int minRestantes = (int)(secondsRestant / 60);
            int secRestantes = (int)(secondsRestant - (minRestantes * 60));

            var pop = PopupBuilder.GetInstance().CreateAirWarningPopup();
            pop.Init(_Loc.Get("Multiplayer"), String.Format(_Loc.Get("CouldNotJoin"), minRestantes, secRestantes));
        }

        else if (error == "maintenance")
        {
            var pop = PopupBuilder.GetInstance().CreateValidationPopup();
            pop.Init(_Loc.Get("Multiplayer"), _Loc.Get("MaintenanceText"), QuitGame, null);
        }

        else if (error == "update")
        {
            var pop = PopupBuilder.GetInstance().CreateValidationPopup();
            pop.Init(_Loc.Get("Multiplayer"), _Loc.Get("LatestVersion"), QuitGameToDownload, null);
        }
    }

    public void SetXFPEarned(int xfpCount)
    {
        xfpEarned.ActiveCompteur(0, xfpCount, 0f);
    }

    public void SetExpEarned(int expCount)
    {
        expEarned.ActiveCompteur(0, expCount, 0f);
    }
}
