/*
 * Runs this process as one Photon client against a local Relay, while a Relay.Peer plays the
 * second client by sending text commands and waiting for replies with Expect. Payloads cross the
 * relay through PhotonRelay.Encode, Decode and EncodeTable. PhotonManager's API takes
 * System.Collections.Hashtable, while the relay encodes the Photon Hashtable aliased above. Each
 * wait is a RunUntil with a frame bound whose result is asserted. The relay and peers are disposed
 * at the end of each test through using, except for the host that one test disposes itself to make
 * it leave.
 */
using System.Collections;
using UnityEngine;
using Xunit;
using PhotonHashtable = ExitGames.Client.Photon.Hashtable;

// The Photon cloud shared through the relay: this process is one player, Relay.Peer the other.
public class PhotonTests : EngineTest
{
	[Fact]
	public void ARoomMadeHereIsJoinedFromElsewhereAndTheChatGoesBothWays()
	{
		using Relay relay = new Relay();
		PhotonManager photon = PhotonManager.GetInstance();
		bool created = false;
		photon.OnCreatedRoomCallback += () => created = true;
		// The room is created from the lobby callback, so the connection has to reach the lobby
		// before CreateRoom runs.
		photon.OnJoinedLobbyCallback += () => photon.CreateRoom("Arena", true, true, 8, new Hashtable { { "Map", "Warehouse" } }, new[] { "Map" });
		photon.ConnectToPhoton();
		Assert.True(UnityHost.RunUntil(() => created, 120));
		Assert.True(PhotonNetwork.isMasterClient);
		PhotonNetwork.isMessageQueueRunning = true; // PhotonManager paused it on joining, for the level's load
		PhotonChat.GetInstance().SendChatMessage("hello");
		// The sent line comes back as the only chat entry, prefixed with the local player's name
		// and wrapped in markup.
		Assert.Equal("[FF9900]" + PhotonNetwork.player.name + ": hello[-]", Assert.Single(PhotonChat.Instance.GetChatEntries()));

		using Relay.Peer other = relay.Join("Bob");
		other.Send("JOIN", "Arena", "Bob", "");
		string[] joined = other.Expect("JOINED");
		Assert.Equal("1", joined[6]); // the master is this process's player
		string[] chat = other.Expect("INST");
		Assert.Equal("PhotonChat", chat[2]);
		// The chat's view ID is the first element of the int array decoded from field 6 of the
		// INST message; the peer's RPC below addresses it.
		int view = ((int[])PhotonRelay.Decode(chat[6]))[0];
		// Waits until the join is seen here too, so the next chat line reaches two players.
		Assert.True(UnityHost.RunUntil(() => PhotonNetwork.room.playerCount == 2, 10));
		PhotonChat.Instance.SendChatMessage("welcome");
		Assert.Equal(new object[] { "welcome" }, PhotonRelay.Decode(other.Expect("RPC")[7]));
		// Flush pushes the queued command to the relay so that it reaches this process.
		other.Send("RPC", view.ToString(), "AddChatEntry", "All", "0", "0", PhotonRelay.Encode(new object[] { "hi" }));
		other.Flush();

		// Three entries: hello, welcome and the peer's hi, in that order.
		Assert.True(UnityHost.RunUntil(() => PhotonChat.Instance.GetChatEntries().Count == 3, 10));
		Assert.Equal("Bob: hi", PhotonChat.Instance.GetChatEntries()[2]);
	}

	[Fact]
	public void ARoomHostedElsewhereIsFoundByItsMapAndJoined()
	{
		using Relay relay = new Relay();
		using Relay.Peer other = relay.Join("Bob");
		// Two rooms are made, so the filter has to pick one: only Warehouse contains ware, which
		// shows the name match is a substring that ignores case.
		other.Send("CREATE", "Other", "1", "1", "8", PhotonRelay.EncodeTable(new PhotonHashtable { { "Map", "Beach" }, { "Password", "" } }), "Map,Password", "Bob", "");
		other.Expect("CREATED");
		other.Send("CREATE", "Arena", "1", "1", "8", PhotonRelay.EncodeTable(new PhotonHashtable { { "Map", "Warehouse" }, { "Password", "" } }), "Map,Password", "Bob", "");
		other.Expect("CREATED");
		PhotonManager photon = PhotonManager.GetInstance();
		RoomInfo[] found = null;
		bool joined = false;
		photon.OnJoinedLobbyCallback += () => photon.GetFilteredRoomList(new Hashtable { { "MapName", "ware" }, { "DisplayFullRooms", false } });
		// Records the filtered list and joins its first room, if there is one.
		photon.OnFilteringRoomListCompleted += rooms => { found = rooms; if (rooms.Length > 0) photon.JoinRoomByName(rooms[0].name); };
		photon.OnJoinedRoomCallback += () => joined = true;
		photon.ConnectToPhoton();

		Assert.True(UnityHost.RunUntil(() => joined, 120));
		Assert.Equal("Arena", Assert.Single(found).name);
		Assert.Equal("Arena", PhotonNetwork.room.name);
		// The peer created the room, so it stays master and is listed first.
		Assert.False(PhotonNetwork.isMasterClient);
		Assert.Equal(2, PhotonNetwork.room.playerCount);
		Assert.Equal("Bob", PhotonNetwork.playerList[0].name);
	}

	[Fact]
	public void PropertiesMergeOnBothSidesAndTheHostLeavingMakesThisPlayerTheMaster()
	{
		using Relay relay = new Relay();
		// Not declared with using, because the test disposes it itself to make the host leave.
		Relay.Peer host = relay.Join("Bob");
		host.Send("CREATE", "Field", "1", "1", "4", PhotonRelay.EncodeTable(new PhotonHashtable { { "GameType", "2" } }), "GameType", "Bob", "");
		host.Expect("CREATED");
		// Connects through PhotonNetwork directly, without PhotonManager's callbacks.
		PhotonNetwork.ConnectToMaster("app-eu.exitgamescloud.com", 5055, "app", "1.0");
		Assert.True(UnityHost.RunUntil(() => PhotonNetwork.insideLobby, 10));
		// The room list in the lobby holds GameType as the string "2" that was encoded.
		Assert.Equal("2", PhotonNetwork.GetRoomList()[0].customProperties["GameType"]);
		PhotonNetwork.JoinRoom("Field");
		Assert.True(UnityHost.RunUntil(() => PhotonNetwork.room != null, 10));

		PhotonPropertiesManager.SetPlayerProperty("killcount", 0);
		PhotonPropertiesManager.UpdatePlayerProperty("killcount", PhotonPropertiesManager.Operation.ADD, 2);
		// The set and the update each send their own message: first 0, then the sum 2.
		Assert.Equal(new[] { "PLAYERPROPS", "2", "killcount=i0" }, host.Expect("PLAYERPROPS"));
		Assert.Equal(new[] { "PLAYERPROPS", "2", "killcount=i2" }, host.Expect("PLAYERPROPS"));
		// A null value removes GameType from the room properties, while starttime is added as a
		// double.
		host.Send("ROOMPROPS", PhotonRelay.EncodeTable(new PhotonHashtable { { "starttime", 12.5 }, { "GameType", null } }));
		host.Flush();
		Assert.True(UnityHost.RunUntil(() => PhotonNetwork.room.customProperties.ContainsKey("starttime"), 10));
		Assert.Equal(12.5, PhotonPropertiesManager.GetRoomProperty<double>("starttime"));
		Assert.False(PhotonPropertiesManager.RoomPropertyExists("GameType"));

		Assert.False(PhotonNetwork.isMasterClient);
		host.Dispose();
		Assert.True(UnityHost.RunUntil(() => PhotonNetwork.room.playerCount == 1, 100));
		// With the host gone this process is the only player left, and it becomes the master.
		Assert.True(PhotonNetwork.isMasterClient);
	}

	[Fact]
	public void TheOtherPlayersStreamReachesItsCopyHereInOrder()
	{
		using Relay relay = new Relay();
		using Relay.Peer other = relay.Join("Bob");
		other.Send("CREATE", "Field", "1", "1", "4", "", "", "Bob", "");
		other.Expect("CREATED");
		PhotonNetwork.ConnectToMaster("app-eu.exitgamescloud.com", 5055, "app", "1.0");
		Assert.True(UnityHost.RunUntil(() => PhotonNetwork.insideLobby, 10));
		PhotonNetwork.JoinRoom("Field");
		Assert.True(UnityHost.RunUntil(() => PhotonNetwork.room != null, 10));
		GameObject copy = new GameObject("Bob");
		copy.AddComponent<PhotonView>().viewID = 1001; // a view of actor 1, Bob
		FPS_Animator animator = copy.AddComponent<FPS_Animator>();
		RemotePlayer remote = copy.AddComponent<RemotePlayer>();
		// The same transform serves as both view parent and head bones.
		remote._viewParent = remote._HeadBones = new GameObject("Head").transform;

		// as LocalPlayer writes them: place, animation state, view
		object[] values = { new Vector3(4, 0, 2), Quaternion.identity, 0.5f, 0f, true, false, false, false, 3, false, false, false, false, 0f, 0f, 1f, 1.6f, false, false, false, false, Quaternion.identity };
		other.Send("SER", "1001", PhotonRelay.Encode(values));
		// Element 8 is the animation state, 3 in the first update and 4 in the second. The
		// animator ending at 4 shows the updates were applied in the order they were sent.
		values[8] = 4;
		other.Send("SER", "1001", PhotonRelay.Encode(values));
		other.Flush();
		Assert.True(UnityHost.RunUntil(() => animator.actualState == 4, 10));
		Assert.True(animator.running);
		// 120 frames let the copy move toward the streamed x of 4.
		UnityHost.RunFrames(120);
		Assert.Equal(4f, copy.transform.position.x, 1);
	}
}
