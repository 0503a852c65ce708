using System.Linq;
using UnityEngine;
using Xunit;
using Hashtable = ExitGames.Client.Photon.Hashtable;

// Matches: the managers of the game modes, their rules and screens, against the web-service and Photon stand-ins.
public class MatchTests : ServerTest, System.IDisposable
{
	readonly Relay relay = new Relay();
	Relay.Peer bobPeer;

	public MatchTests() : base(false) { }

	public new void Dispose()
	{
		relay.Dispose();
		base.Dispose();
	}

	// The local player, logged in, alone in a room of that game type with one other player ("Bob").
	PhotonPlayer JoinRoomWithBob(int gameType)
	{
		CreateAccount("ann" + gameType + "@example.com", "Ann");
		PhotonNetwork.ConnectToMaster("localhost", 5055, "local-app", "1");
		Assert.True(UnityHost.RunUntil(() => PhotonNetwork.insideLobby, 60));
		PhotonNetwork.CreateRoom("Match", true, true, 2, new Hashtable { { "GameType", gameType.ToString() }, { "FieldId", 1 } }, null);
		Assert.True(UnityHost.RunUntil(() => PhotonNetwork.room != null, 60));
		bobPeer = relay.Join("Bob");
		bobPeer.Send("JOIN", "Match", "Bob", "");
		bobPeer.Expect("JOINED");
		Assert.True(UnityHost.RunUntil(() => PhotonNetwork.room.playerCount == 2, 60));
		return PhotonNetwork.playerList.First(p => !p.isLocal);
	}

	static GameObject Character(PhotonPlayer owner, PlayerParams.Team team)
	{
		GameObject character = new GameObject("Character" + owner.ID);
		character.AddComponent<PhotonView>().ownerId = owner.ID;
		character.AddComponent<PlayerParams>().actualTeam = team;
		return character;
	}

	[Fact]
	public void ACompetitionIsWonByTheTeamThatWinsThreeRounds()
	{
		PhotonPlayer bob = JoinRoomWithBob(1);
		Character(PhotonNetwork.player, PlayerParams.Team.Blue);
		Character(bob, PlayerParams.Team.Red);
		Competition competition = new GameObject("GM_Competition").AddComponent<Competition>();
		int rounds = 0, wins = 0, losses = 0;
		competition.OnEndRound += () => rounds++;
		competition.OnWinGame += () => wins++;
		competition.OnLoseGame += () => losses++;
		UnityHost.RunFrame();

		competition.StartInitPlayers();
		for (int round = 1; round <= 3; round++)
		{
			Assert.True(UnityHost.RunUntil(() => competition.CanPlayerBeHit(competition.GetPlayerGameObject(bob.ID), competition.GetPlayerGameObject(PhotonNetwork.player.ID)), 600));
			Assert.False(competition.CanPlayerBeHit(competition.GetPlayerGameObject(bob.ID), competition.GetPlayerGameObject(bob.ID)));
			competition.OnPlayerHit(bob.ID, PhotonNetwork.player.ID);
			Assert.Equal(round, rounds);
			Assert.Equal(round, competition.GetBlueScore());
		}
		Assert.True(competition.GameEnded);
		Assert.Equal(PlayerParams.Team.Blue, competition.winner);
		Assert.Equal((1, 0), (wins, losses));
		Assert.Equal(3, competition.GetHits(PhotonNetwork.player.ID));
		Assert.True(UnityHost.RunUntil(() => GameData.GetInstance().datas.player.victoryNbr == 1, 600), "the win never reached the server");
	}
}
