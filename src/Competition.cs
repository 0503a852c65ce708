/*
 * Runs the competition match's round cycle over Photon RPCs on this object's view. Every client
 * builds its roster in InitPlayers, then the master client sends StartRound to all, and each
 * client counts down once a second before freeing its player and starting its own round clock.
 * Only the master ends a round, through SendEndRound, which sends EndRound to all. EndRound raises
 * the team scores; then either the master schedules the next round or each client runs EndGame on
 * its own, since all of them hold the same scores. The roster in teams and the hit, out and action
 * counts last across rounds, while outPlayers is reset by each StartRound.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// The competition match (game type 1): two teams play rounds. A round is won by putting every player of the other
// team out, or by pressing the other team's buzzer; when the round's time is over, the team with more players left
// wins it, and an even count is a draw. The first team to win gameScoreToWin rounds wins the match, or the team
// ahead when the match's time is over. The master client decides the end of each round and tells every client.
// PhotonPlayersManager, which it starts, gathers the players and their teams before the first round.
[RequireComponent(typeof(PhotonView))]
public class Competition : GameMode
{
	public delegate void CompetitionEvent();
	/// <summary>
	/// RoundCountdown raises this once for each number it shows (3, 2, 1 with the default length),
	/// and OnRoundCountdownEnd once when play starts.
	/// </summary>
	public CompetitionEvent OnRoundCountdownChange;
	public CompetitionEvent OnRoundCountdownEnd;
	public CompetitionEvent OnEndRound;
	public CompetitionEvent OnWinGame;
	public CompetitionEvent OnLoseGame;

	public int roundCountdownLength = 3;
	public float delayBetweenRounds = 5f;
	/// <summary>
	/// These defaults are replaced in Start by the competition game type's data.
	/// </summary>
	private float maxRoundDuration = 180f;
	private float maxGameDuration = 600f;
	private int gameScoreToWin = 3;

	private PhotonView m_PhotonView;
	private GUI_Manager _GUI;
	private PhotonPlayersManager playersManager;
	private XFP_Player myPlayer;
	/// <summary>
	/// The roster, keyed by Photon player ID, is filled only in InitPlayers, for the players whose
	/// character exists at that moment; the alive and out counts, the spawn resets and the score
	/// lists all go by it.
	/// </summary>
	private Dictionary<int, PlayerParams.Team> teams = new Dictionary<int, PlayerParams.Team>();
	private Dictionary<int, GameObject> characters = new Dictionary<int, GameObject>();
	/// <summary>
	/// The players put out in the current round, cleared by each StartRound.
	/// </summary>
	private HashSet<int> outPlayers = new HashSet<int>();
	/// <summary>
	/// The three counts add up over the whole match: hits by shooter, outs by the player hit, and
	/// buzzer presses by the presser.
	/// </summary>
	private Dictionary<int, int> hits = new Dictionary<int, int>();
	private Dictionary<int, int> outs = new Dictionary<int, int>();
	private Dictionary<int, int> actions = new Dictionary<int, int>();
	private int blueScore, redScore;
	/// <summary>
	/// The number of the last started round; it stays 0 before the first one, and PlayerLeaveGame
	/// uses that to skip its end-of-match check.
	/// </summary>
	private int round;
	private int roundCountdown;
	private bool roundRunning;
	private double roundStartTime;
	private double gameStartTime;
	public PlayerParams.Team winner = PlayerParams.Team.None;

	protected override void Awake()
	{
		base.Awake();
		m_PhotonView = GetComponent<PhotonView>();
		// A fixed view ID, the same on each client, so that an RPC sent from this view reaches its
		// counterpart on the other clients.
		m_PhotonView.viewID = PhotonViewManager.ManualIDs.gameMode;
		playersManager = PhotonPlayersManager.GetInstance();
	}

	private void Start()
	{
		_GUI = GUI_Manager.GetInstance();
		GameTypeData data = GameData.GetInstance().datas.GetGameType(UIGameMode.GameMode.Competition);
		maxRoundDuration = data.maxRoundDuration;
		maxGameDuration = data.maxGameDuration;
		gameScoreToWin = data.gameScoreToWin;
	}

	#region Players
	public override void StartInitPlayers()
	{
		// Every client sets up its players here, but only the master starts the first round.
		InitPlayers();
		if (PhotonNetwork.isMasterClient)
			NextRound();
	}

	// Once: the players' teams and labels, the match's screens. The master's first round can come before this
	// client's own start countdown is over.
	private void InitPlayers()
	{
		// This runs once, after the local character exists; a later call returns at once because
		// myPlayer is already set.
		if (myPlayer != null || GetPlayerGameObject(PhotonNetwork.player.ID) == null)
			return;
		gameStartTime = PhotonNetwork.time;
		foreach (PhotonPlayer player in PhotonNetwork.playerList)
		{
			GameObject character = GetPlayerGameObject(player.ID);
			if (character == null)
				continue;
			PlayerParams.Team team = playersManager.GetTeamOfPlayer(player.ID);
			teams[player.ID] = team;
			PlayerParams playerParams = character.GetComponent<PlayerParams>();
			playerParams.pseudo = player.name;
			playerParams.SetTeam(team, player.isLocal);
			if (player.isLocal)
			{
				_GUI.myPlayer = myPlayer = character.GetComponent<XFP_Player>();
				myPlayer.InitEquipment();
			}
			else
			{
				_GUI.inGameAndOut.AddLabel(character.GetComponent<EquipmentBuilder>().maskTransform, player.name);
				_GUI.inGameAndOut.SetPlayerLabelColor(player.name, team);
			}
			UpdatePlayerScore(player.ID);
		}
		FindObjectOfType<OrbitalCamera>().Disable();
		_GUI.HideAttenteConnexionUI();
		_GUI.SetCurrentPauseMenu(_GUI.pauseMenuCompetition);
		_GUI.inGameAndOut.ShowSABGUI();
		_GUI.ShowInGameAndOutUI();
		_GUI.ShowOnlyInGameUI();
		_GUI.inGameAndOut.ShowJoinTeamMessage(GetTeamOfPlayer(PhotonNetwork.player.ID));
	}

	/// <summary>
	/// Cached characters come first. A destroyed one compares equal to null in Unity, so the method
	/// falls through to a scan matched by the PhotonView owner and caches what it finds.
	/// </summary>
	public override GameObject GetPlayerGameObject(int playerID)
	{
		GameObject character;
		if (characters.TryGetValue(playerID, out character) && character != null)
			return character;
		foreach (PlayerParams playerParams in FindObjectsOfType<PlayerParams>())
		{
			PhotonView view = playerParams.GetComponent<PhotonView>();
			if (view != null && view.ownerId == playerID)
				return characters[playerID] = playerParams.gameObject;
		}
		return null;
	}

	/// <summary>
	/// Returns true only when this departure ends the match. A team with nobody left in the roster,
	/// alive or out, loses. For example, if blue had one player left and that player leaves, red
	/// wins at once.
	/// </summary>
	public override bool PlayerLeaveGame(int playerID)
	{
		if (teams.ContainsKey(playerID))
			_GUI.pauseMenuCompetition.RemovePlayerScore(teams[playerID], playerID);
		teams.Remove(playerID);
		characters.Remove(playerID);
		outPlayers.Remove(playerID);
		if (GameEnded || round == 0)
			return false;
		if (AliveCount(PlayerParams.Team.Blue) + OutCount(PlayerParams.Team.Blue) == 0)
			EndGame(PlayerParams.Team.Red);
		else if (AliveCount(PlayerParams.Team.Red) + OutCount(PlayerParams.Team.Red) == 0)
			EndGame(PlayerParams.Team.Blue);
		return GameEnded;
	}

	public PlayerParams.Team GetTeamOfPlayer(int playerID)
	{
		PlayerParams.Team team;
		return teams.TryGetValue(playerID, out team) ? team : PlayerParams.Team.None;
	}

	private int AliveCount(PlayerParams.Team team)
	{
		return teams.Count(t => t.Value == team && !outPlayers.Contains(t.Key));
	}

	private int OutCount(PlayerParams.Team team)
	{
		return teams.Count(t => t.Value == team && outPlayers.Contains(t.Key));
	}

	private void UpdatePlayerScore(int playerID)
	{
		_GUI.pauseMenuCompetition.SetPlayerScore(GetTeamOfPlayer(playerID), playerID, playersManager.GetPlayerPseudo(playerID), playersManager.GetPlayerLevel(playerID), GetActions(playerID), GetHits(playerID), GetOuts(playerID));
	}

	private static int Get(Dictionary<int, int> counts, int playerID)
	{
		int count;
		return counts.TryGetValue(playerID, out count) ? count : 0;
	}
	#endregion

	#region Rounds
	// One spawn point drawn for the round: each player takes the one after the player before, so no two share one
	private void NextRound()
	{
		// The round number and the random first spawn index travel inside the RPC, so every client
		// uses the same values; Random.Range with ints excludes its upper bound.
		m_PhotonView.RPC("StartRound", PhotonTargets.All, round + 1, Random.Range(0, SpawnPointManager.instance.transform.childCount));
	}

	[RPC]
	private void StartRound(int _round, int _firstSpawnPoint)
	{
		// A client can get StartRound before its own StartInitPlayers has run, so it sets up its
		// players here first.
		InitPlayers();
		round = _round;
		if (myPlayer == null) // this client's own character isn't made yet: it plays from the next round
			return;
		outPlayers.Clear();
		roundCountdown = roundCountdownLength;
		// Everyone back in, the local player at its spawn point, held until the countdown's end
		foreach (int playerID in teams.Keys)
		{
			GameObject character = GetPlayerGameObject(playerID);
			if (character == null)
				continue;
			character.SetActive(true);
			character.GetComponent<FPS_Hit>().Reset();
			if (playerID != PhotonNetwork.player.ID)
			{
				_GUI.inGameAndOut.DisablePlayerOutSprite(PhotonPlayer.Find(playerID).name);
				_GUI.inGameAndOut.EnablePlayerLabel(PhotonPlayer.Find(playerID).name);
			}
		}
		Transform spawnPoints = SpawnPointManager.instance.transform;
		// Each player's offset is the number of room members with a lower ID, so the spawn points
		// are distinct while there are no more players than points. For example, with 4 points, a
		// first index of 3 and two lower IDs, the index is (3+2)%4 = 1.
		Transform spawnPoint = spawnPoints.GetChild((_firstSpawnPoint + PhotonNetwork.playerList.Count(p => p.ID < PhotonNetwork.player.ID)) % spawnPoints.childCount);
		// The position goes to all clients by RPC, so the others see the move, while the rotation
		// is set only locally.
		myPlayer.GetComponent<PhotonView>().RPC("SetPosition", PhotonTargets.All, spawnPoint.position);
		myPlayer._View.SetRotation(spawnPoint.rotation.eulerAngles);
		myPlayer.ReinitPlayer();
		myPlayer.DesactivatePlayer();
		_GUI.onlyInGame.HideOutHit();
		_GUI.inGameAndOut.HideRoundVictory();
		_GUI.inGameAndOut.HideBuzzerPressed();
		_GUI.inGameAndOut.sabGUI.InitBluePlayers(teams.Count(t => t.Value == PlayerParams.Team.Blue));
		_GUI.inGameAndOut.sabGUI.InitRedPlayers(teams.Count(t => t.Value == PlayerParams.Team.Red));
		// The countdown ticks at 0 s and then every second. With a length of 3, the calls at 0, 1
		// and 2 s show 3, 2 and 1, and the call at 3 s frees the player.
		InvokeRepeating("RoundCountdown", 0f, 1f);
	}

	private void RoundCountdown()
	{
		if (roundCountdown > 0)
		{
			_GUI.inGameAndOut.SetCountdownText(roundCountdown.ToString());
			if (OnRoundCountdownChange != null) OnRoundCountdownChange();
			roundCountdown--;
			return;
		}
		CancelInvoke("RoundCountdown");
		_GUI.inGameAndOut.HideCountdownText();
		myPlayer.ActivatePlayer();
		// Each client starts its own round clock for the display, but only the master's clock
		// decides the timeout.
		roundStartTime = PhotonNetwork.time;
		roundRunning = true;
		if (OnRoundCountdownEnd != null) OnRoundCountdownEnd();
	}

	private void Update()
	{
		if (roundRunning)
		{
			float remainingTime = maxRoundDuration - (float)(PhotonNetwork.time - roundStartTime);
			_GUI.inGameAndOut.sabGUI.SetRemainingTime(remainingTime);
			if (_GUI.pauseMenuCompetition.isVisible)
				_GUI.pauseMenuCompetition.SetRemainingTime(remainingTime);
		}
		// SendEndRound clears roundRunning at once, so the master sends the timeout only once and
		// not again on the frames before EndRound comes back.
		if (roundRunning && PhotonNetwork.isMasterClient && PhotonNetwork.time - roundStartTime >= maxRoundDuration)
		{
			int blueAlive = AliveCount(PlayerParams.Team.Blue);
			int redAlive = AliveCount(PlayerParams.Team.Red);
			// An even count is a draw and scores nothing; for example, 2 blue alive against 2 red
			// alive gives None.
			SendEndRound(blueAlive > redAlive ? PlayerParams.Team.Blue : redAlive > blueAlive ? PlayerParams.Team.Red : PlayerParams.Team.None);
		}
	}

	private void SendEndRound(PlayerParams.Team team)
	{
		roundRunning = false;
		m_PhotonView.RPC("EndRound", PhotonTargets.All, (int)team);
	}

	[RPC]
	private void EndRound(int _team)
	{
		PlayerParams.Team team = (PlayerParams.Team)_team;
		roundRunning = false;
		// This also stops a countdown that is still running if the round ends before play starts.
		CancelInvoke("RoundCountdown");
		if (team == PlayerParams.Team.Blue)
			blueScore++;
		else if (team == PlayerParams.Team.Red)
			redScore++;
		_GUI.inGameAndOut.ShowRoundVictory(team, 0f);
		_GUI.inGameAndOut.sabGUI.SetBlueScore(blueScore);
		_GUI.inGameAndOut.sabGUI.SetRedScore(redScore);
		_GUI.pauseMenuCompetition.SetBlueScore(blueScore);
		_GUI.pauseMenuCompetition.SetRedScore(redScore);
		if (OnEndRound != null) OnEndRound();

		// Each client decides the match's end from its own scores and its own gameStartTime, with
		// no further RPC. For example, with gameScoreToWin at 3, a score of 3 to 1 ends the match
		// for blue, and 2 to 2 when the match time is over is a draw.
		if (blueScore >= gameScoreToWin || redScore >= gameScoreToWin || PhotonNetwork.time - gameStartTime >= maxGameDuration)
			EndGame(blueScore > redScore ? PlayerParams.Team.Blue : redScore > blueScore ? PlayerParams.Team.Red : PlayerParams.Team.None);
		else if (PhotonNetwork.isMasterClient)
			Invoke("NextRound", delayBetweenRounds);
	}

	private void EndGame(PlayerParams.Team team)
	{
		GameEnded = true;
		roundRunning = false;
		// Cancelling every invoke also drops a pending NextRound or a running countdown.
		CancelInvoke();
		winner = team;
		// A draw counts as a loss for every player, so OnLoseGame fires.
		bool won = team != PlayerParams.Team.None && team == GetTeamOfPlayer(PhotonNetwork.player.ID);
		if (won && OnWinGame != null)
			OnWinGame();
		else if (!won && OnLoseGame != null)
			OnLoseGame();
		SendResult(won);
		_GUI.inGameAndOut.ShowMatchVictory(team, 1f);
		myPlayer.DesactivatePlayer();
		Invoke("ShowScores", 5f);
	}

	private void ShowScores()
	{
		_GUI.HideAll();
		foreach (int playerID in teams.Keys)
			_GUI.endGameScores.SetPlayerScore(GetTeamOfPlayer(playerID), playerID, playersManager.GetPlayerPseudo(playerID), playersManager.GetPlayerLevel(playerID), GetActions(playerID), GetHits(playerID), GetOuts(playerID));
		_GUI.endGameScores.SetBlueScore(blueScore);
		_GUI.endGameScores.SetRedScore(redScore);
		_GUI.endGameScores.SetTitle(Localization.instance.Get(winner != PlayerParams.Team.None && winner == GetTeamOfPlayer(PhotonNetwork.player.ID) ? "Congrats!" : "YouLose"));
		// The elapsed match time since this client's setup, not the time left, is what the scores
		// screen receives here.
		_GUI.endGameScores.SetRemainingTime((float)(PhotonNetwork.time - gameStartTime));
		_GUI.ShowEndGameScoresUI();
	}

	// The result, with each player's hits, outs and decisive actions by pseudo, to the web service
	private void SendResult(bool won)
	{
		Dictionary<int, PlayerParams> players = new Dictionary<int, PlayerParams>();
		foreach (int playerID in teams.Keys)
		{
			GameObject character = GetPlayerGameObject(playerID);
			if (character != null)
				players[playerID] = character.GetComponent<PlayerParams>();
		}
		System.Collections.Hashtable gameInfos = new System.Collections.Hashtable();
		gameInfos["PlayerHit"] = players.ToDictionary(p => p.Value.GetPseudo(), p => GetHits(p.Key));
		gameInfos["PlayerOut"] = players.ToDictionary(p => p.Value.GetPseudo(), p => GetOuts(p.Key));
		gameInfos["PlayerDecisivesActions"] = players.ToDictionary(p => p.Value.GetPseudo(), p => GetActions(p.Key));
		gameInfos["GameType"] = (int)UIGameMode.GameMode.Competition;
		gameInfos["gameId"] = 0;
		GameData.GetInstance().SendEndGame(won, players, gameInfos);
	}
	#endregion

	#region Hits and buzzers
	/// <summary>
	/// A player can be hit only during a running round, only if not already out, and only by
	/// someone of the other team; two players that are both missing from the roster both count as
	/// None, so they cannot hit each other.
	/// </summary>
	public override bool CanPlayerBeHit(GameObject playerHit, GameObject shooter)
	{
		PhotonView hitView = playerHit.GetComponent<PhotonView>();
		PhotonView shooterView = shooter.GetComponent<PhotonView>();
		return roundRunning && !outPlayers.Contains(hitView.ownerId)
			&& GetTeamOfPlayer(hitView.ownerId) != GetTeamOfPlayer(shooterView.ownerId);
	}

	public override void OnPlayerHit(int playerHitID, int shooterID)
	{
		// HashSet.Add returns false for a player who is already out, so a second hit on the same
		// player counts nothing.
		if (!roundRunning || !outPlayers.Add(playerHitID))
			return;
		hits[shooterID] = Get(hits, shooterID) + 1;
		outs[playerHitID] = Get(outs, playerHitID) + 1;
		UpdatePlayerScore(shooterID);
		UpdatePlayerScore(playerHitID);

		PhotonPlayer playerHit = PhotonPlayer.Find(playerHitID);
		GUIConsole.Instance.AddHit(PhotonPlayer.Find(shooterID), playerHit);
		if (GetTeamOfPlayer(playerHitID) == PlayerParams.Team.Blue)
			_GUI.inGameAndOut.sabGUI.BluePlayerOut();
		else
			_GUI.inGameAndOut.sabGUI.RedPlayerOut();
		GetPlayerGameObject(playerHitID).GetComponent<FPS_Hit>().SetOut();
		if (playerHit.isLocal)
			myPlayer.GetHit(false);
		else
		{
			_GUI.inGameAndOut.EnablePlayerOutSprite(playerHit.name);
			_GUI.inGameAndOut.PlayPlayerOutSpriteAnimation(playerHit.name);
		}

		// Only the master checks whether the hit player's team is now all out. For example, when
		// the third of three red players is hit, AliveCount(Red) is 0 and the round goes to blue.
		if (PhotonNetwork.isMasterClient)
		{
			PlayerParams.Team team = GetTeamOfPlayer(playerHitID);
			if (AliveCount(team) == 0)
				SendEndRound(team == PlayerParams.Team.Blue ? PlayerParams.Team.Red : PlayerParams.Team.Blue);
		}
	}

	/// <summary>
	/// The pressing player must be in the roster, not out, and at the other team's buzzer; the RPC
	/// carries the presser's team as the round's winner.
	/// </summary>
	public override void SendBuzzerActivation(GameObject player, Buzzer buzzer)
	{
		int playerID = player.GetComponent<PhotonView>().ownerId;
		PlayerParams.Team team = GetTeamOfPlayer(playerID);
		if (roundRunning && !outPlayers.Contains(playerID) && team != PlayerParams.Team.None && buzzer.team != team)
			m_PhotonView.RPC("BuzzerPressed", PhotonTargets.All, (int)team);
	}

	[RPC]
	private void BuzzerPressed(int _team, PhotonMessageInfo _info)
	{
		// The press is credited to the client that sent the RPC, on every client. Two
		// near-simultaneous presses both count as actions, but only the first one, while the round
		// is still running on the master, ends the round.
		actions[_info.sender.ID] = Get(actions, _info.sender.ID) + 1;
		UpdatePlayerScore(_info.sender.ID);
		_GUI.inGameAndOut.ShowBuzzerPressed((PlayerParams.Team)_team);
		if (PhotonNetwork.isMasterClient && roundRunning)
			SendEndRound((PlayerParams.Team)_team);
	}
	#endregion

	#region Getters
	public int GetRound() { return round; }
	public int GetBlueScore() { return blueScore; }
	public int GetRedScore() { return redScore; }
	public int GetHits(int playerID) { return Get(hits, playerID); }
	public int GetOuts(int playerID) { return Get(outs, playerID); }
	public int GetActions(int playerID) { return Get(actions, playerID); }
	#endregion
}
