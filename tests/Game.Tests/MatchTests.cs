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
		relay.Dispose();
		base.Dispose();
	}

	// Ann, logged in, in a two-player room of that game type whose field is loaded as the lobby loads it; Bob in it too.
	void LoadField(int gameType, Loader.LoadingTypes loadingType)
	{
		CreateAccount("ann@example.com", "Ann");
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

	[Fact]
	public void ACompetitionsRoundsGoToTheTeamThatPutsTheOtherOutOrBuzzesUntilOneWinsThree()
	{
		LoadField(1, Loader.LoadingTypes.Competition);
		Competition competition = (Competition)GameMode.Instance;
		int wins = 0, losses = 0;
		competition.OnWinGame += () => wins++;
		competition.OnLoseGame += () => losses++;
		// Bob's client: its character, then its registration with the master (Ann), who starts the match when the room is full
		BobRpc(147, "GenerateOtherPlayer", "OthersBuffered", 2001);
		BobRpc(147, "RegisterPlayer", "MasterClient", 1, 1000);
		Assert.True(UnityHost.RunUntil(() => Shown("InGameGUI/AttenteConnexion/BlueTable/WaitingDragPanel(Clone)"), 600));
		GameObject ann = competition.GetPlayerGameObject(PhotonNetwork.player.ID);
		GameObject bobCharacter = competition.GetPlayerGameObject(bobID);

		// Round 1: Bob puts Ann out (Red), so Blue wins it; rounds 2 and 3: Ann puts Bob out; round 4: Ann presses Blue's buzzer
		Assert.True(UnityHost.RunUntil(() => competition.CanPlayerBeHit(ann, bobCharacter), 2400, 0.1f), "the first round never started");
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
	}
}
