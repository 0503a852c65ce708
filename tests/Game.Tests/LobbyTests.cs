/*
 * Tests the menu's multiplayer floor: region choice, mode limits, deathmatch matchmaking, quick
 * play, the competition waiting room, the debug lobby, private games and the older index with its
 * queue. A Relay object plays the Photon server, and each Relay.Peer joins it as another player. A
 * peer sends raw commands such as CREATE, JOIN or RPC, and reads with Expect what the game's
 * client sends back. Tests press the UI through Program.Deliver messages and wait on PhotonNetwork
 * state or the loaded scene name through RunUntil.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using PhotonHashtable = ExitGames.Client.Photon.Hashtable;

// The multiplayer floor of the menu scene, against the web-service stand-in and the Photon relay,
// with Relay.Peer as the other player.
public class LobbyTests : ServerTest, IDisposable
{
	/// <summary>
	/// A new relay for each test, since xUnit makes a new class instance for every test.
	/// </summary>
	readonly Relay relay = new Relay();

	public LobbyTests() : base(false) { }

	public new void Dispose()
	{
		relay.Dispose();
		base.Dispose();
	}

	// A new account on the multiplayer floor, with a region chosen.
	GameData OpenMultiplayer(string region = "EU")
	{
		// Goes through CreateAccount, so this must be the test's first load.
		GameData data = CreateAccount("eve@example.com", "Eve");
		Program.Deliver("MainController ScreenMultiFromMainMenu");
		// Gives the floor change 120 frames before its buttons are clicked.
		UnityHost.RunFrames(120);
		// A null region leaves the region panel open for the test to choose from.
		if (region != null)
			Program.Deliver(region + " OnClick");
		return data;
	}

	static string Label(string path)
	{
		// Fails with a null reference when nothing is at that path.
		return GameObject.Find(path).GetComponent<UILabel>().text;
	}

	static void WaitForScene(string scene)
	{
		Assert.True(UnityHost.RunUntil(() => Application.loadedLevelName == scene, 1200), "never loaded " + scene + ": " + Application.loadedLevelName);
	}

	[Fact]
	public void TheRegionChosenOnThePanelIsFoundAgainOnTheNextStart()
	{
		OpenMultiplayer(null);
		Assert.True(GameObject.Find("Floor2_MultiIndex/RegionSelection") != null);
		// The colour tags mark the warning until a region is picked, and picking one also closes
		// the panel.
		Assert.Equal("[FF0000]No region selected.[-]", Label("Floor2_MultiIndex/Title/Region/Label"));
		Program.Deliver("US OnClick");
		Assert.Equal("US", Label("Floor2_MultiIndex/Title/Region/Label"));
		Assert.True(GameObject.Find("Floor2_MultiIndex/RegionSelection") == null);

		// After a restart the region is still chosen and the panel stays shut.
		NextStart();
		WaitForLoad(2);
		Program.Deliver("MainController ScreenMultiFromMainMenu");
		UnityHost.RunFrames(120);
		Assert.Equal("US", Label("Floor2_MultiIndex/Title/Region/Label"));
		Assert.True(GameObject.Find("Floor2_MultiIndex/RegionSelection") == null);
	}

	[Fact]
	public void AModeIsRefusedUnderItsLevelAndForWantOfAir()
	{
		GameData data = OpenMultiplayer();
		Program.Deliver("TeamDeathmatch OnClick");
		// A new account is below level 15, so Team Deathmatch is refused with a notice.
		Assert.Contains("level 15", WaitFor<ValidationPopup>().message.text);

		// Each join spends one air, so the loop spends all of it; Arcade then warns that there is
		// no air, and Photon is never connected.
		for (int air = data.datas.player.AirActual; air > 0; air--)
			data.SendJoinGame();
		UnityHost.RunFrames(2);
		Program.Deliver("Deathmatch OnClick");
		WaitFor<GameModePopup>().SendMessage("Arcade");
		WaitFor<AirWarningPopup>();
		Assert.Equal(ConnectionState.Disconnected, PhotonNetwork.connectionState);
	}

	[Fact]
	public void TwoPlayersAreMatchedIntoOneDeathmatchRoomAndBothLoadTheField()
	{
		OpenMultiplayer();
		Program.Deliver("Deathmatch OnClick");
		WaitFor<GameModePopup>().SendMessage("Arcade");
		Assert.True(UnityHost.RunUntil(() => PhotonNetwork.room != null, 600));
		// The room properties hold the mode as a string, an empty password for a public game, and
		// FieldId as an index into the mode's fields, whose name is the Map.
		Assert.Equal("2", PhotonNetwork.room.customProperties["GameType"]);
		Assert.Equal("", PhotonNetwork.room.customProperties["Password"]);
		FieldData field = GameData.GetInstance().datas.GetFieldsWithGameModeId(2)[(int)PhotonNetwork.room.customProperties["FieldId"]];
		Assert.Equal(field.name, PhotonNetwork.room.customProperties["Map"]);
		WaitForScene(field.scene);

		using Relay.Peer other = relay.Join("Bob");
		// Bob asks for a random room with the same mode and password, and the room name in his
		// JOINED reply must be Eve's room.
		other.Send("RANDOM", PhotonRelay.EncodeTable(new PhotonHashtable { { "GameType", "2" }, { "Password", "" } }), "0", "Bob", "");
		Assert.Equal(PhotonNetwork.room.name, other.Expect("JOINED")[2]);
	}

	[Fact]
	public void TheBackButtonLeavesTheCompetitionQueueForTheIndex()
	{
		OpenMultiplayer();
		Program.Deliver("Competition OnClick");
		Assert.True(UnityHost.RunUntil(() => PhotonNetwork.room != null, 600));
		UnityHost.RunFrames(120);
		// While queued, the index floor is gone; Back must disconnect and bring the floor back.
		Assert.Null(GameObject.Find("Floor2_MultiIndex"));
		Program.Deliver("Back OnClick");
		Assert.True(UnityHost.RunUntil(() => PhotonNetwork.connectionState == ConnectionState.Disconnected, 60));
		Assert.True(UnityHost.RunUntil(() => GameObject.Find("Floor2_MultiIndex") != null, 120));
	}

	[Fact]
	public void CompetitionReachesTheWaitingRoomAgainOnceAMatchHasLoadedTheMenuAgain()
	{
		OpenMultiplayer();
		MainController first = UnityEngine.Object.FindObjectOfType<MainController>();
		Program.Deliver("LoadMap MainMenu Menu 0 - true");
		// Waits for a new MainController from the reloaded menu, not the one that was taken away.
		Assert.True(UnityHost.RunUntil(() => UnityEngine.Object.FindObjectOfType<MainController>() is MainController c && c != first, 600));
		UnityHost.RunFrames(120);
		Program.Deliver("MainController ScreenMultiFromMainMenu");
		UnityHost.RunFrames(120);
		Program.Deliver("Competition OnClick");
		Assert.True(UnityHost.RunUntil(() => PhotonNetwork.room != null, 600));
		// After the reload, the queue still reaches the first waiting room.
		Assert.Equal("WaitingRoom-0", PhotonNetwork.room.name);
	}

	[Fact]
	public void AWaitingRoomThatCannotBeMadeEndsTheCompetitionQueueAfterItsRetries()
	{
		using Relay.Peer other = relay.Join("Bob");
		// Bob holds WaitingRoom-0 first, so the game's attempts to make it fail until its retries
		// end in CouldNotConnect and a disconnect.
		other.Send("CREATE", "WaitingRoom-0", "0", "1", "255", PhotonRelay.EncodeTable(new PhotonHashtable()), "", "Bob", "");
		other.Expect("CREATED");
		OpenMultiplayer();
		Program.Deliver("Competition OnClick");
		Assert.Equal(Localization.instance.Get("CouldNotConnect"), WaitFor<ValidationPopup>().message.text);
		Assert.True(UnityHost.RunUntil(() => PhotonNetwork.connectionState == ConnectionState.Disconnected, 60));
	}

	[Fact]
	public void QuickPlayJoinsTheOpenRoomOfAnotherPlayer()
	{
		using Relay.Peer other = relay.Join("Bob");
		// An open mode-4 room on field index 1; QuickPlay must join it, load that field and be
		// announced to Bob as Eve.
		other.Send("CREATE", "Hill", "1", "1", "8", PhotonRelay.EncodeTable(new PhotonHashtable { { "GameType", "4" }, { "Password", "" }, { "FieldId", 1 } }), "GameType,Password,FieldId", "Bob", "");
		other.Expect("CREATED");
		OpenMultiplayer();
		Program.Deliver("QuickPlay OnClick");

		WaitForScene(GameData.GetInstance().datas.GetFieldsWithGameModeId(4)[1].scene);
		Assert.Equal("Hill", PhotonNetwork.room.name);
		Assert.Equal("Eve", other.Expect("ENTER")[2]);
	}

	[Fact]
	public void TwoPlayersOfTheWaitingRoomAreSentToOneCompetitionRoomAndLoadItsField()
	{
		OpenMultiplayer();
		Program.Deliver("Competition OnClick");
		Assert.True(UnityHost.RunUntil(() => PhotonNetwork.room != null, 600));
		Assert.Equal("WaitingRoom-0", PhotonNetwork.room.name);
		using Relay.Peer other = relay.Join("Bob");
		other.Send("JOIN", "WaitingRoom-0", "Bob", PhotonRelay.EncodeTable(new PhotonHashtable { { "Priority", 0 } }));
		other.Expect("JOINED");

		Assert.True(UnityHost.RunUntil(() => other.Has("RPC"), 1500));
		// In a relayed RPC, index 3 is the method and index 7 its encoded arguments; SwitchRoom's
		// arguments are the new room's name and, here, 2.
		string[] switchRoom = other.Expect("RPC");
		Assert.Equal("SwitchRoom", switchRoom[3]);
		object[] args = (object[])PhotonRelay.Decode(switchRoom[7]);
		Assert.True(UnityHost.RunUntil(() => PhotonNetwork.room != null && PhotonNetwork.room.name == (string)args[0], 600));
		other.Send("LEAVE");
		other.Expect("LEFT");
		// Bob follows Eve to the new room, so both are in it when its field loads.
		other.Send("JOIN", (string)args[0], "Bob", "");
		other.Expect("JOINED");
		FieldData field = GameData.GetInstance().datas.GetFieldsWithGameModeId(1)[(int)PhotonNetwork.room.customProperties["FieldId"]];
		WaitForScene(field.scene);
		Assert.Equal(2, args[1]);
	}

	[Fact]
	public void TheDebugLobbyFindsARoomJoinsItLoadsItsMapAndChatsThere()
	{
		using Relay.Peer other = relay.Join("Bob");
		other.Send("CREATE", "Arena", "1", "1", "8", PhotonRelay.EncodeTable(new PhotonHashtable { { "Map", "Photon_Urban_Carparc" }, { "Password", "" } }), "Map,Password", "Bob", "");
		other.Expect("CREATED");
		using Relay.Peer third = relay.Join("Cid"); // a second open room, listed after Bob's, is not joined with it
		third.Send("CREATE", "Woods", "1", "1", "8", PhotonRelay.EncodeTable(new PhotonHashtable { { "Map", "Photon_Chantilly_2013" }, { "Password", "" } }), "Map,Password", "Cid", "");
		third.Expect("CREATED");
		Program.CreateMenuScene();
		Program.Deliver("LoadMap PhotonLobby");
		WaitForScene("PhotonLobby");
		Program.Deliver("GUI EUROPE");
		// EUROPE connects to the lobby, and FILTER lists the open rooms, after which a JOIN button
		// is drawn.
		Assert.True(UnityHost.RunUntil(() => PhotonNetwork.insideLobby, 60));
		UnityHost.RunFrame();
		Program.Deliver("GUI FILTER");
		UnityHost.RunFrames(3);
		Assert.Contains("JOIN", UnityHost.guiButtons);
		Program.Deliver("GUI JOIN");

		WaitForScene("Photon_Urban_Carparc");
		Assert.Equal("Arena", PhotonNetwork.room.name);
		other.Send("RPC", "903", "AddChatEntry", "All", "0", "0", PhotonRelay.Encode(new object[] { "hi" }));
		other.Flush();
		// Bob's chat RPC shows as his name and text; "GUI = hello" then types into the field, and
		// Send relays it back to Bob.
		Assert.True(UnityHost.RunUntil(() => PhotonChat.Instance.GetChatEntries().Count == 1, 60));
		Assert.Equal("[FF9900]Bob: hi[-]", PhotonChat.Instance.GetChatEntries()[0]);
		Program.Deliver("GUI = hello");
		UnityHost.RunFrame();
		Program.Deliver("GUI Send");
		UnityHost.RunFrame();
		Assert.Equal(new object[] { "hello" }, PhotonRelay.Decode(other.Expect("RPC")[7]));
	}

	[Fact]
	public void APrivateGameIsRefusedWithAWrongPasswordAndJoinedWithTheRightOne()
	{
		using Relay.Peer other = relay.Join("Bob");
		other.Send("CREATE", "Bob", "1", "1", "4", PhotonRelay.EncodeTable(new PhotonHashtable { { "Password", "secret" }, { "Map", "Woods" }, { "FieldId", 1 }, { "GameType", "2" } }), "Password,Map,FieldId,GameType", "Bob", "");
		other.Expect("CREATED");
		// A buffered proxy-character RPC is stored in the room before Eve joins; it must still
		// make Bob's proxy once the field is up.
		other.Send("RPC", "990", "InstantiateProxyCharacter", "OthersBuffered", "0", "0", PhotonRelay.Encode(new object[] { 2001, Vector3.zero }));
		OpenMultiplayer();
		Program.Deliver("MultiplayerIndex OnMenuShown");
		Program.Deliver("MultiplayerIndex OnPrivateButtonPressed");
		Assert.True(UnityHost.RunUntil(() => GameObject.Find("PrivateGames/Panel") != null, 600));
		// The private panel opens with Competition selected.
		Assert.Equal("Competition", GameObject.Find("PrivateGames/Panel/GameTypes").GetComponent<UIPopupList>().selection);
		Assert.True(UnityHost.RunUntil(() => PhotonNetwork.insideLobby, 60));

		Program.Deliver("RoomName OnInput Bob");
		Program.Deliver("RoomPassword OnInput secre");
		Program.Deliver("PrivateGames Join");
		// OnInput appends: "secre" is refused, then "t" makes "secret" and the join goes through.
		Assert.Equal("Please enter a correct password.", WaitFor<ValidationPopup>().message.text);
		Program.Deliver("RoomPassword OnInput t");
		Program.Deliver("PrivateGames Join");
		WaitForScene(GameData.GetInstance().datas.GetFieldById(1).scene);
		Assert.Equal("Bob", PhotonNetwork.room.name);
		Assert.True(UnityHost.RunUntil(() => GameObject.Find("PhotonCharacter-Proxy(Bob)") != null, 60), "the room's stored RPC, dispatched while the menu was up, was dropped");
	}

	[Fact]
	public void TheOldestIndexConnectsAndItsQueueShowsTheServersAwaitingTime()
	{
		OpenMultiplayer();
		Program.Deliver("OldMultiplayerIndex OnMenuShown");
		Assert.True(UnityHost.RunUntil(() => PhotonNetwork.insideLobby, 60));
		Program.Deliver("MultiplayerQueue OnMenuShown");
		Assert.True(UnityHost.RunUntil(() => PhotonNetwork.room != null, 60));
		// The older queue's room is marked Matchmaking, and its awaiting-time label shows the
		// server's 30 s estimate.
		Assert.Equal("Matchmaking", PhotonNetwork.room.customProperties["FieldType"]);
		Assert.True(UnityHost.RunUntil(() => Label("MultiplayerQueue/AwaitingTime") != null, 60));
		Assert.Equal("[999999]<icone class=\"clock\"> Estimated time: 30 s", Label("MultiplayerQueue/AwaitingTime"));
	}
}
