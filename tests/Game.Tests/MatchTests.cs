using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;
using Hashtable = ExitGames.Client.Photon.Hashtable;

// Matches, from the field the lobby loads to the rewards: the local player Ann against Bob, another client driven
// through the Photon relay, with the web-service stand-in.
public class MatchTests : ServerTest, System.IDisposable
{
	readonly Relay relay = new Relay();
	Relay.Peer bob;
	int bobID;

	public MatchTests() : base(false) { }

	public new void Dispose()
	{
		PromoManager.promoAccepted = false;
		PhotonNetwork.Disconnect();
		relay.Dispose();
		base.Dispose();
	}

	// Ann, logged in, in a two-player room of that game type whose field is loaded as the lobby loads it; Bob in it too.
	void LoadField(int gameType, Loader.LoadingTypes loadingType)
	{
		CreateAccount("ann@example.com", "Ann");
		PhotonNetwork.playerName = "Ann";
		PhotonNetwork.ConnectToMaster("localhost", 5055, "local-app", GlobalStaticParameters.PhotonGameVersion);
		Assert.True(UnityHost.RunUntil(() => PhotonNetwork.insideLobby, 600));
		PhotonNetwork.CreateRoom("Match", true, true, 2, new Hashtable { { "GameType", gameType.ToString() }, { "FieldId", 0 }, { "Password", "" } }, null);
		Assert.True(UnityHost.RunUntil(() => PhotonNetwork.room != null, 600));
		bob = relay.Join("Bob");
		bob.Send("JOIN", "Match", "Bob", "");
		bobID = int.Parse(bob.Expect("JOINED")[1]);
		FieldData field = GameData.GetInstance().datas.GetFieldsWithGameModeId(gameType)[0];
		Loader.GetInstance().LoadMap(field.scene, field.name, field.thumbnailName, loadingType, 0, string.Empty, false);
		Assert.True(UnityHost.RunUntil(() => Application.loadedLevelName == field.scene && GM_Base.Instance != null, 1200));
	}

	// An RPC of Bob's client, as its Photon client would send it.
	void BobRpc(int viewID, string method, string targets, params object[] args)
	{
		bob.Send("RPC", viewID.ToString(), method, targets, "0", PhotonNetwork.time.ToString("R", CultureInfo.InvariantCulture), PhotonRelay.Encode(args));
	}

	static bool Shown(string name)
	{
		return GameObject.Find(name) != null;
	}

	// Bob's client: its character, then its registration with the master (Ann), who starts the match when the room is full
	Competition StartCompetition()
	{
		LoadField(1, Loader.LoadingTypes.Competition);
		BobRpc(147, "GenerateOtherPlayer", "OthersBuffered", 2001);
		BobRpc(147, "RegisterPlayer", "MasterClient", 1, 1000);
		Assert.True(UnityHost.RunUntil(() => Shown("InGameGUI/AttenteConnexion/BlueTable/WaitingDragPanel(Clone)"), 600));
		return (Competition)GameMode.Instance;
	}

	[Fact]
	public void APlayerWhoFillsTheRoomAfterTheWaitingTimeLeavesTheStartCountdownAsItRuns()
	{
		LoadField(1, Loader.LoadingTypes.Competition);
		BobRpc(147, "GenerateOtherPlayer", "OthersBuffered", 2001);
		UILabel title = GUI_Manager.GetInstance().attenteConnexion.title;
		Assert.True(UnityHost.RunUntil(() => title.text.StartsWith("The game starts in"), 400, 0.1f), "the waiting time never ran out");
		ExpectRpc("InitStartCountdown");
		BobRpc(147, "RegisterPlayer", "MasterClient", 1, 1000);
		ExpectRpc("SetPlayerParams");
		Assert.True(UnityHost.RunUntil(() => ((Competition)GameMode.Instance).GetRound() == 1, 400, 0.1f));
		while (bob.Has("RPC"))
			Assert.NotEqual("InitStartCountdown", bob.Expect("RPC")[3]);
	}

	[Fact]
	public void ACompetitionRoundOutOfTimeWithTheTeamsEvenIsADraw()
	{
		Competition competition = StartCompetition();
		Assert.True(UnityHost.RunUntil(() => competition.GetRound() == 1 && Shown("InGameGUI/InGameAndOut/SabGUI"), 2400, 0.1f));
		Assert.True(UnityHost.RunUntil(() => competition.GetRound() == 2, 400, 1f), "the round never ran out of time");
		Assert.Equal((0, 0), (competition.GetBlueScore(), competition.GetRedScore()));
	}

	[Fact]
	public void ACompetitionsRoundsGoToTheTeamThatPutsTheOtherOutOrBuzzesUntilOneWinsThree()
	{
		Competition competition = StartCompetition();
		int wins = 0, losses = 0;
		competition.OnWinGame += () => wins++;
		competition.OnLoseGame += () => losses++;
		GameObject ann = competition.GetPlayerGameObject(PhotonNetwork.player.ID);
		GameObject bobCharacter = competition.GetPlayerGameObject(bobID);

		// Round 1: Bob puts Ann out (Red), so Blue wins it; rounds 2 and 3: Ann puts Bob out; round 4: Ann presses Blue's buzzer
		Assert.True(UnityHost.RunUntil(() => competition.CanPlayerBeHit(ann, bobCharacter), 2400, 0.1f), "the first round never started");
		// Ann, before Bob in the room, at the round's drawn spawn point; Bob at the next one
		Assert.Equal(GameObject.Find("SpawnPoints").transform.GetChild((int)ExpectRpc("StartRound")[1]).position, ann.transform.position);
		Assert.Equal(PlayerParams.Team.Red, competition.GetTeamOfPlayer(PhotonNetwork.player.ID));
		Assert.False(competition.CanPlayerBeHit(ann, ann));
		BobRpc(ann.GetComponent<PhotonView>().viewID, "ReceiveHit", "All", bobID, false);
		Assert.True(UnityHost.RunUntil(() => competition.GetBlueScore() == 1, 600));
		Assert.True(Shown("InGameGUI/InGameAndOut/RoundVictoryBlue"));
		for (int round = 2; round <= 3; round++)
		{
			Assert.True(UnityHost.RunUntil(() => competition.CanPlayerBeHit(bobCharacter, ann), 2400, 0.1f));
			bobCharacter.GetComponent<FPS_Hit>().GetHit(ann);
			Assert.True(UnityHost.RunUntil(() => competition.GetRedScore() == round - 1, 600));
			Assert.False(Shown("InGameGUI/InGameAndOut/SabGUI/BluePlayersSprites1"));
		}
		Assert.True(UnityHost.RunUntil(() => competition.CanPlayerBeHit(bobCharacter, ann), 2400, 0.1f));
		ann.transform.position = GameObject.Find("Buzzers/BuzzerBlue").transform.position;
		UnityHost.RunFrame();
		Assert.True(Shown("InGameGUI/OnlyInGame/Buzzer"));
		competition.SendBuzzerActivation(ann, ann.GetComponent<XFP_Player>().currentBuzzer);
		Assert.True(UnityHost.RunUntil(() => competition.GameEnded, 600));

		Assert.Equal(PlayerParams.Team.Red, competition.winner);
		Assert.Equal((1, 0), (wins, losses));
		Assert.Single(AudioTests.Playing("music_win"));
		Assert.Equal("3", GameObject.Find("InGameGUI/InGameAndOut/SabGUI/RedScore").GetComponent<UILabel>().text);
		Assert.True(UnityHost.RunUntil(() => Shown("InGameGUI/EndGameScores"), 600, 0.1f));
		Assert.True(UnityHost.RunUntil(() => GameData.GetInstance().datas.player.victoryNbr == 1, 600), "the win never reached the server");
		Program.Deliver("InGameGUI SwitchToRewardsPanel");
		Assert.Contains("Congratulations", GameObject.Find("InGameGUI/EndGameRewards/Title").GetComponent<UILabel>().text);
		UnityHost.RunFrames(90); // the counters' second
		int xfpd = GameData.GetInstance().datas.player.XFPD + int.Parse(Text("InGameGUI/EndGameRewards/XfpEarned"));

		// Play again: the competition's matchmaking from the field, its countdown once however often the screen shows;
		// Bob, gone first, is in the waiting room with the ID he had in the match, and leaves it (the ended match's
		// players manager took that for his leave again: KeyNotFoundException at IG_InGameAndOut.RemoveLabel)
		bob.Send("LEAVE");
		Assert.True(UnityHost.RunUntil(() => PhotonNetwork.room.playerCount == 1, 600));
		Program.Deliver("InGameGUI PlayAgain");
		Assert.True(UnityHost.RunUntil(() => Shown("InGameGUI/MatchmakingReplay") && PhotonNetwork.insideLobby, 600));
		GUI_Manager.GetInstance().matchmakingReplay.Show(); // from the lobby, on to the waiting room
		Assert.Single(SAB_MatchmakingManager.Instance.OnTimerUpdated.GetInvocationList());
		Assert.NotNull(SAB_MatchMakingValidation.Instance); // kept with the matchmaker, which goes on to it from the field
		Assert.True(UnityHost.RunUntil(() => PhotonNetwork.room != null && PhotonNetwork.room.name == "WaitingRoom-0", 600));
		bob.Send("JOIN", "WaitingRoom-0", "Bob", "");
		Assert.Equal(bobID, int.Parse(bob.Expect("JOINED")[1]));
		Assert.True(UnityHost.RunUntil(() => PhotonNetwork.room.playerCount == 2, 600));
		bob.Send("LEAVE");
		Assert.True(UnityHost.RunUntil(() => PhotonNetwork.room.playerCount == 1, 600));

		// The rewards shown, credited by the server from the hits and decisive actions sent: the next start loads them
		NextStart();
		WaitForLoad(2);
		Assert.Equal(xfpd, GameData.GetInstance().datas.player.XFPD);
	}

	// Bob's character in Ann's field, with its starting properties, as its GM_Deathmatch makes it
	GameObject BobJoinsTheDeathmatch(GM_Deathmatch gm)
	{
		Assert.True(UnityHost.RunUntil(() => gm.GetPlayersCharacter(PhotonNetwork.player) != null, 1200), "Ann's character never came");
		Vector3 announced = (Vector3)ExpectRpc("InstantiateProxyCharacter")[1];
		BobProps(new Hashtable { { "killcount", 0 }, { "deathcount", 0 }, { "level", 1 }, { "lives", 3 } });
		BobRpc(990, "InstantiateProxyCharacter", "OthersBuffered", 2001, new Vector3(30f, 0f, 30f));
		BobRpc(2001, "InitWeapon", "OthersBuffered", 1, new int[0], 1);
		BobProps(new Hashtable { { "dead", 0 } });
		PhotonPlayer bobPlayer = PhotonPlayer.Find(bobID);
		Assert.True(UnityHost.RunUntil(() => gm.GetPlayersCharacter(bobPlayer) != null && PhotonPropertiesManager.GetPlayerProperty<int>("lives", bobPlayer) == 3, 600));
		Assert.Equal(announced, gm.GetPlayersCharacter(PhotonNetwork.player).transform.position); // her revive kept the spawn point Bob's client placed her at
		return gm.GetPlayersCharacter(bobPlayer);
	}

	// The next RPC of that name that Bob's client gets
	object[] ExpectRpc(string method)
	{
		string[] rpc;
		do
			Assert.True(UnityHost.RunUntil(() => bob.Has("RPC"), 1200), "no " + method + " for Bob");
		while ((rpc = bob.Expect("RPC"))[3] != method);
		return (object[])PhotonRelay.Decode(rpc[7]);
	}

	void BobProps(Hashtable props)
	{
		bob.Send("PLAYERPROPS", bobID.ToString(), PhotonRelay.EncodeTable(props));
	}

	// Ann's ball puts Bob out: his client takes his last life and tells the others who shot him
	void AnnPutsBobOut(GameObject bobCharacter, int deaths)
	{
		bobCharacter.GetComponent<FPS_Hit>().GetHit(GM_Base.Instance.GetComponent<GM_Deathmatch>().GetPlayersCharacter(PhotonNetwork.player));
		ExpectRpc("ReceiveHit");
		BobProps(new Hashtable { { "lives", 0 }, { "deathcount", deaths } });
		BobRpc(990, "OnPlayerTouched", "Others", PhotonNetwork.player.ID);
		BobProps(new Hashtable { { "dead", 1 } });
		BobProps(new Hashtable { { "dead", 0 }, { "lives", 3 } });
	}

	static string Text(string path)
	{
		return GameObject.Find(path).GetComponent<UILabel>().text;
	}

	[Fact]
	public void ADeathmatchCountsHitsLivesAndOutsOnBothSidesThenEndsOnTimeWithScoresRewardsAndALevelUp()
	{
		Application.platform = RuntimePlatform.WindowsPlayer;
		LoadField(2, Loader.LoadingTypes.Deathmatch);
		GM_Deathmatch gm = (GM_Deathmatch)GM_Base.Instance;
		GameObject bobCharacter = BobJoinsTheDeathmatch(gm);
		GameObject ann = gm.GetPlayersCharacter(PhotonNetwork.player);
		Assert.Contains(ann.transform.position, GameObject.Find("SpawnPoints").GetComponentsInChildren<Transform>().Skip(1).Select(t => t.position));
		Assert.Equal("Bob", Text("InGameGUI/InGameAndOut/LabelsParent/PlayerLabel(Clone)/Pseudo"));

		// Bob ten metres to Ann's right: she turns to him and shoots, and a ball of her marker hits him (her revive loaded the
		// marker, and his character's arrival left her input free)
		BobRpc(2001, "SetPosition", "All", ann.transform.position + ann.transform.right * 10);
		FPS_View view = ann.GetComponent<FPS_View>();
		float aim = view.rotation.x + 90;
		Input.SetAxis("Rotation_X", 0.3f);
		Assert.True(UnityHost.RunUntil(() => view.rotation.x >= aim, 900), "Ann never turned");
		Input.SetAxis("Rotation_X", 0);
		Input.SetButton("Fire1", true);
		Assert.Equal(PhotonNetwork.player.ID, ExpectRpc("ReceiveHit")[0]);
		Input.SetButton("Fire1", false);

		// Ann puts Bob out twice: her kills count, his label shows "OUT" on the way
		AnnPutsBobOut(bobCharacter, 1);
		Assert.True(UnityHost.RunUntil(() => gm.GetKillOfPlayer(PhotonNetwork.player) == 1, 600));
		AnnPutsBobOut(bobCharacter, 2);
		Assert.True(UnityHost.RunUntil(() => gm.GetKillOfPlayer(PhotonNetwork.player) == 2 && bobCharacter.activeSelf, 600));
		Assert.Equal("2", Text("InGameGUI/InGameAndOut/PbdGUI/BlueGaugeValue"));

		// Bob hits Ann three times: a life each, then she is out and watches the others until she pays to come back
		for (int hit = 1; hit <= 3; hit++)
		{
			if (hit == 1) // a ball of Bob's marker, as his client shoots it, meets Ann's body
				BobRpc(2001, "Fire", "All", bobCharacter.transform.position + Vector3.up * 1.4f, ann.transform.position + Vector3.up);
			else
				BobRpc(ann.GetComponent<PhotonView>().viewID, "ReceiveHit", "All", bobID, false);
			Assert.True(UnityHost.RunUntil(() => PhotonPropertiesManager.GetPlayerProperty<int>("lives", PhotonNetwork.player) == 3 - hit, 600));
			ExpectRpc("OnPlayerTouched");
		}
		Assert.True(UnityHost.RunUntil(() => Shown("InGameGUI/SpectatorDeathmatch"), 600, 0.1f));
		Assert.Equal(1, gm.GetDeathOfPlayer(PhotonNetwork.player));
		Assert.False(ann.activeSelf);
		Program.Deliver("SpectatorDeathmatch OnBuyInstantRespawnButtonPressed");
		Assert.True(UnityHost.RunUntil(() => ann.activeSelf && !Shown("InGameGUI/SpectatorDeathmatch"), 600));
		Assert.Equal(495, GameData.GetInstance().datas.player.XFPD);
		Assert.Equal(3, PhotonPropertiesManager.GetPlayerProperty<int>("lives", PhotonNetwork.player));

		// The pause menu lists both players
		Program.Deliver("PbdGUI PauseGame");
		Assert.Equal(new[] { "Ann", "Bob" }, GameObject.Find("InGameGUI/PauseMenuDeathmatch/ScoreGrid").GetComponentsInChildren<UIPlayerScore>().OrderBy(r => r.name).Select(r => r.transform.Find("PlayerName").GetComponent<UILabel>().text));
		Program.Deliver("PauseMenuDeathmatch Resume");
		GUI_Manager.GetInstance().inGameAndOut.pbdGUI.SetRemainingTime(119.6f);
		Assert.Equal("01:59", Text("InGameGUI/InGameAndOut/PbdGUI/RemainingTime"));

		// Time is up: the scores, then the rewards, sent to the server, with Ann's first level-up
		Assert.True(UnityHost.RunUntil(() => Shown("InGameGUI/EndGameScoresDeathmatch"), 400, 1f), "the match never ended");
		Assert.True(gm.winner);
		UnityHost.RunFrame(); // the respawns' charge, sent as the match ended, answered before the player goes on
		Program.Deliver("EndGameScoresDeathmatch OnNextButtonPressed");
		Assert.Equal(2, GameData.GetInstance().datas.player.level);
		Program.Deliver("Ok OnClick"); // the level-up panel closed by its button
		UnityHost.RunFrame();
		Assert.Contains("Congratulations", Text("InGameGUI/EndGameRewardsDeathmatch/Title"));
		Assert.True(UnityHost.RunUntil(() => GameData.GetInstance().datas.player.XFPD == 495 + 10 + 2 * 3 + 20, 600), "the rewards never reached the server");
	}

	[Fact]
	public void ATeamDeathmatchSplitsTheTeamsCountsEachKillOnceForTheShootersTeamAndRewardsTheWinningTeam()
	{
		LoadField(3, Loader.LoadingTypes.Deathmatch);
		GM_TeamDeathmatch gm = (GM_TeamDeathmatch)GM_Base.Instance;
		// The master puts itself in the smaller team, Blue, then asks Bob's client to join the other, which it does
		Assert.True(UnityHost.RunUntil(() => gm.GetPlayersCharacter(PhotonNetwork.player) != null && gm.GetPlayersCharacter(PhotonNetwork.player).tag == "Blue", 1200));
		GameObject bobCharacter = BobJoinsTheDeathmatch(gm);
		GameObject ann = gm.GetPlayersCharacter(PhotonNetwork.player);
		BobProps(new Hashtable { { "team", ExpectRpc("AssignTeamToLocalPlayer")[0] } });
		Assert.True(UnityHost.RunUntil(() => bobCharacter.tag == "Red", 600));
		Assert.False(gm.CanPlayerBeHit(ann, ann));

		AnnPutsBobOut(bobCharacter, 1);
		AnnPutsBobOut(bobCharacter, 2);
		Assert.True(UnityHost.RunUntil(() => gm.GetScoreOfTeam(PlayerParams.Team.Blue) == 2, 600));
		// Bob's kill is his client's to count for Red
		BobProps(new Hashtable { { "killcount", 1 } });
		Assert.True(UnityHost.RunUntil(() => gm.GetKillOfPlayer(PhotonPlayer.Find(bobID)) == 1, 600));
		UnityHost.RunFrames(10);
		Assert.Equal(0, gm.GetScoreOfTeam(PlayerParams.Team.Red));
		Assert.Equal("2", Text("InGameGUI/InGameAndOut/PbdGUI/BlueGaugeValue"));
		Program.Deliver("PbdGUI PauseGame");
		Assert.Equal("Ann", Text("InGameGUI/PauseMenuTeamDeathmatch/LocalPlayerTeamGrid/01/PlayerName"));
		Assert.Equal("Bob", Text("InGameGUI/PauseMenuTeamDeathmatch/EnemyTeamGrid/02/PlayerName"));
		Program.Deliver("PauseMenuTeamDeathmatch Resume");
		gm.BuyInstantRespawn();

		Assert.True(UnityHost.RunUntil(() => Shown("InGameGUI/EndGameScoresTeamDeathmatch"), 400, 1f), "the match never ended");
		Assert.True(gm.winner);
		Program.Deliver("EndGameScoresTeamDeathmatch OnNextButtonPressed");
		Assert.Contains("Congratulations", Text("InGameGUI/EndGameRewardsTeamDeathmatch/Title"));
		Assert.True(UnityHost.RunUntil(() => GameData.GetInstance().datas.player.XFPD == 500 - 5 + 10 + 25 + 2 * 3, 600), "the respawn's charge or the rewards never reached the server");
	}

	[Fact]
	public void KingOfTheHillScoresThePlayerWhoHoldsTheActiveHillAndEndsAtTheCaptureGoal()
	{
		LoadField(4, Loader.LoadingTypes.Deathmatch);
		GM_KingOfTheHill gm = (GM_KingOfTheHill)GM_Base.Instance;
		BobJoinsTheDeathmatch(gm);
		GameObject ann = gm.GetPlayersCharacter(PhotonNetwork.player);
		// The master drew the first hill and told Bob's client which
		ExpectRpc("ChangeHill");
		Transform hills = GameObject.Find("Hills").transform;

		// Bob holds a hill: his score shows in the red gauge; with an out of Ann's, a quarter of a capture more in his performance
		BobProps(new Hashtable { { "cs", 1 }, { "killcount", 1 } });
		Assert.True(UnityHost.RunUntil(() => Text("InGameGUI/InGameAndOut/PbdGUI/RedGaugeValue") == "1", 600));
		ExpectRpc("ChangeHill");
		Assert.Equal(225, gm.GetScoreOfPlayer(PhotonPlayer.Find(bobID)));

		// Ann away from the hill scores nothing; on it for its capture time, she takes it, and another hill comes
		UnityHost.RunFrames(600);
		Assert.Equal(0, gm.GetCaptureScoreOfPlayer(PhotonNetwork.player));
		for (int capture = 1; capture <= 3; capture++)
		{
			Transform hill = hills.Cast<Transform>().Single(h => h.gameObject.activeSelf);
			ann.transform.position = hill.position;
			Assert.True(UnityHost.RunUntil(() => gm.GetCaptureScoreOfPlayer(PhotonNetwork.player) == capture, 600), "capture " + capture);
			if (capture < 3)
				Assert.False(hill.gameObject.activeSelf);
		}
		Assert.True(UnityHost.RunUntil(() => Shown("InGameGUI/EndGameScoresKingOfTheHill"), 600, 0.1f), "the match never ended");
		Assert.True(gm.winner);
		// Over: the hill shown scores no more (each capture ended the match again, its scores listed once more)
		ann.transform.position = hills.Cast<Transform>().Single(h => h.gameObject.activeSelf).position;
		UnityHost.RunFrames(400);
		Assert.Equal(3, gm.GetCaptureScoreOfPlayer(PhotonNetwork.player));
	}

	// Ann alone in the Deathmatch until its time is up, then on its rewards
	GM_Deathmatch PlayDeathmatchToItsRewards()
	{
		GM_Deathmatch gm = (GM_Deathmatch)GM_Base.Instance;
		Assert.True(UnityHost.RunUntil(() => gm.GetPlayersCharacter(PhotonNetwork.player) != null, 1200));
		Assert.True(UnityHost.RunUntil(() => Shown("InGameGUI/EndGameScoresDeathmatch"), 400, 1f), "the match never ended");
		Program.Deliver("EndGameScoresDeathmatch OnNextButtonPressed");
		return gm;
	}

	[Fact]
	public void APromotionOfferedAfterAMatchIsTriedInTheNextOneThenRefused()
	{
		LoadField(2, Loader.LoadingTypes.Deathmatch);
		GM_Deathmatch first = PlayDeathmatchToItsRewards();
		WaitFor<TryPromoPopup>().DestroyPopup();

		// Play again: the same mode, in a new room (the ended one is closed), the promoted marker in hand
		Program.Deliver("EndGameRewardsDeathmatch PlayAgainSameMode");
		Assert.True(UnityHost.RunUntil(() => GM_Base.Instance != null && GM_Base.Instance != first && PhotonNetwork.room.name != "Match", 1200), "no new match");
		GM_Deathmatch second = (GM_Deathmatch)GM_Base.Instance;
		Assert.True(UnityHost.RunUntil(() => second.GetPlayersCharacter(PhotonNetwork.player) != null && second.GetPlayersCharacter(PhotonNetwork.player).GetComponent<EquipmentBuilder>().equipedWeapon != null, 1200));
		Assert.Equal("Volt Two", second.GetPlayersCharacter(PhotonNetwork.player).GetComponent<EquipmentBuilder>().equipedWeapon.name);

		// After it, the own marker back and the offer to buy at the store's price, refused
		PlayDeathmatchToItsRewards();
		BuyPromoPopup offer = WaitFor<BuyPromoPopup>();
		Assert.Contains(offer.GetComponentsInChildren<UILabel>(), l => l.text == "Buy it! (n/a)");
		Assert.False(GameData.GetInstance().datas.GetEquipmentById(2).equiped);
		offer.Cancel();
		UnityHost.RunFrames(30);
		Assert.Null(Object.FindObjectOfType<BuyPromoPopup>());
		Assert.Null(Object.FindObjectOfType<TryPromoPopup>());
	}
}
