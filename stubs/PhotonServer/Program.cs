/*
 * Plain stand-in for the Photon Cloud, the server the game's Photon clients share: a relay on
 * 127.0.0.1 (port from the first argument, default 5055; 0 lets the system choose) that keeps the rooms, their players,
 * custom properties, master client and buffered messages, and passes messages between the players
 * of a room. The PhotonNetwork stand-in (stubs/Plugins/PhotonNetwork.cs) talks to it, one line a
 * message, each word escaped as a URI component; property values stay in the client's encoding.
 * Every request gets its answer after the events it caused for the others.
 *
 * Client to relay: HELLO name | LOBBY | CREATE name visible open max props lobbyKeys playerName playerProps
 * | JOIN name playerName playerProps | RANDOM expectedProps max playerName playerProps | LEAVE
 * | ROOMPROPS props | PLAYERPROPS actor props | FLAGS open visible max | MASTER actor | KICK actor
 * | RPC view method targets actor time args | INST prefab ... | SER view values | SYNC
 * Relay to client: WELCOME time | LOBBY | ROOMS (name count max open visible props)* | FAIL callback
 * | JOINED/CREATED actor name visible open max master props lobbyKeys (actor name props)* | LEFT
 * | ENTER actor name props | EXIT actor master | MASTER actor | ROOMPROPS props | PLAYERPROPS actor props
 * | FLAGS open visible max | RPC sender ... | INST sender ... | SER sender ... | SYNC
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

class Peer
{
	public StreamWriter writer;
	public TcpClient client;
	public string name = "";
	public bool inLobby;
	public Room room;
	public int actor;
	public Dictionary<string, string> props = new Dictionary<string, string>();

	public void Send(params string[] words)
	{
		try { writer.Write(string.Join(" ", words.Select(Uri.EscapeDataString)) + "\n"); }
		catch (Exception) { }
	}
}

class Room
{
	public string name;
	public bool visible, open;
	public int max, master, nextActor = 1;
	public Dictionary<string, string> props = new Dictionary<string, string>();
	public string[] lobbyKeys = new string[0];
	public List<Peer> players = new List<Peer>();
	public List<KeyValuePair<Peer, string[]>> buffered = new List<KeyValuePair<Peer, string[]>>();

	public void SendOthers(Peer from, params string[] words)
	{
		foreach (Peer p in players)
			if (p != from) p.Send(words);
	}

	public string Listed()
	{
		return Program.Table(props.Where(e => lobbyKeys.Contains(e.Key)));
	}
}

static class Program
{
	static readonly object gate = new object();
	static readonly List<Room> rooms = new List<Room>();
	static readonly List<Peer> peers = new List<Peer>();
	static readonly Stopwatch clock = Stopwatch.StartNew();
	static string lastListing = "";

	static int Main(string[] args)
	{
		int port = args.Length > 0 ? int.Parse(args[0]) : 5055;
		TcpListener listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		Console.WriteLine("Photon relay listening on 127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
		while (true)
		{
			TcpClient client = listener.AcceptTcpClient();
			client.NoDelay = true;
			Peer peer = new Peer { client = client, writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { AutoFlush = true } };
			new Thread(() => Serve(peer)) { IsBackground = true }.Start();
		}
	}

	static void Serve(Peer peer)
	{
		lock (gate) peers.Add(peer);
		try
		{
			StreamReader reader = new StreamReader(peer.client.GetStream(), Encoding.UTF8);
			string line;
			while ((line = reader.ReadLine()) != null)
			{
				string[] w = line.Split(' ').Select(Uri.UnescapeDataString).ToArray();
				lock (gate)
				{
					Handle(peer, w);
					SendListing(false);
				}
			}
		}
		catch (Exception) { }
		lock (gate)
		{
			Leave(peer);
			peers.Remove(peer);
			if (peer.name != "") Console.WriteLine(peer.name + " disconnected");
			SendListing(false);
		}
		peer.client.Close();
	}

	static void Handle(Peer peer, string[] w)
	{
		Room room = peer.room;
		string actor = peer.actor.ToString();
		switch (w[0])
		{
		case "HELLO":
			peer.name = w[1];
			Console.WriteLine(peer.name + " connected");
			peer.Send("WELCOME", clock.Elapsed.TotalSeconds.ToString("R", CultureInfo.InvariantCulture));
			break;
		case "LOBBY":
			peer.inLobby = true;
			SendListing(true, peer);
			peer.Send("LOBBY");
			break;
		case "CREATE":
			if (rooms.Any(r => r.name == w[1]))
			{
				peer.Send("FAIL", "OnPhotonCreateRoomFailed");
				break;
			}
			Room created = new Room { name = w[1], visible = w[2] == "1", open = w[3] == "1", max = int.Parse(w[4]), props = Parse(w[5]), lobbyKeys = w[6].Split(',', StringSplitOptions.RemoveEmptyEntries) };
			rooms.Add(created);
			Console.WriteLine(peer.name + " created room " + created.name);
			Enter(peer, created, "CREATED", w[7], w[8]);
			break;
		case "JOIN":
			Room named = rooms.FirstOrDefault(r => r.name == w[1]);
			if (named == null || !named.open || Full(named))
				peer.Send("FAIL", "OnPhotonJoinRoomFailed");
			else
				Enter(peer, named, "JOINED", w[2], w[3]);
			break;
		case "RANDOM":
			Dictionary<string, string> expected = Parse(w[1]);
			int max = int.Parse(w[2]);
			Room found = rooms.FirstOrDefault(r => r.open && r.visible && !Full(r) && (max == 0 || r.max == max)
				&& expected.All(e => r.lobbyKeys.Contains(e.Key) && r.props.TryGetValue(e.Key, out string v) && v == e.Value));
			if (found == null)
				peer.Send("FAIL", "OnPhotonRandomJoinFailed");
			else
				Enter(peer, found, "JOINED", w[3], w[4]);
			break;
		case "LEAVE":
			Leave(peer);
			peer.Send("LEFT");
			break;
		case "SYNC":
			peer.Send("SYNC");
			break;
		}
		if (room == null)
			return;
		switch (w[0])
		{
		case "ROOMPROPS":
			Merge(room.props, Parse(w[1]));
			room.SendOthers(peer, "ROOMPROPS", w[1]);
			break;
		case "PLAYERPROPS":
			Peer owner = room.players.FirstOrDefault(p => p.actor.ToString() == w[1]);
			if (owner != null) Merge(owner.props, Parse(w[2]));
			room.SendOthers(peer, w);
			break;
		case "FLAGS":
			room.open = w[1] == "1";
			room.visible = w[2] == "1";
			room.max = int.Parse(w[3]);
			room.SendOthers(peer, w);
			break;
		case "MASTER":
			room.master = int.Parse(w[1]);
			foreach (Peer p in room.players) p.Send(w);
			break;
		case "KICK":
			Peer kicked = room.players.FirstOrDefault(p => p.actor.ToString() == w[1]);
			if (kicked != null) kicked.client.Close();
			break;
		case "RPC":
			// RPC view method targets actor args: targets is PUN's PhotonTargets name, actor a single receiver or 0.
			string[] rpc = new[] { "RPC", actor }.Concat(w.Skip(1)).ToArray();
			foreach (Peer p in room.players)
			{
				bool to = w[4] != "0" ? p.actor.ToString() == w[4] : w[3] == "MasterClient" ? p.actor == room.master : p != peer;
				if (to) p.Send(rpc);
			}
			if (w[4] == "0" && w[3].EndsWith("Buffered"))
				room.buffered.Add(new KeyValuePair<Peer, string[]>(peer, rpc));
			break;
		case "INST":
			string[] inst = new[] { "INST", actor }.Concat(w.Skip(1)).ToArray();
			room.SendOthers(peer, inst);
			room.buffered.Add(new KeyValuePair<Peer, string[]>(peer, inst));
			break;
		case "SER":
			room.SendOthers(peer, new[] { "SER", actor }.Concat(w.Skip(1)).ToArray());
			break;
		}
	}

	static bool Full(Room r)
	{
		return r.max > 0 && r.players.Count >= r.max;
	}

	// The peer enters the room: the others hear of it first, then it gets the room and the buffered messages.
	static void Enter(Peer peer, Room room, string answer, string playerName, string playerProps)
	{
		peer.inLobby = false;
		peer.room = room;
		peer.actor = room.nextActor++;
		peer.props = Parse(playerProps);
		if (room.players.Count == 0)
			room.master = peer.actor;
		room.SendOthers(peer, "ENTER", peer.actor.ToString(), playerName, playerProps);
		room.players.Add(peer);
		List<string> words = new List<string> { answer, peer.actor.ToString(), room.name, room.visible ? "1" : "0", room.open ? "1" : "0", room.max.ToString(), room.master.ToString(), Table(room.props), string.Join(",", room.lobbyKeys) };
		foreach (Peer p in room.players)
			words.AddRange(new[] { p.actor.ToString(), p == peer ? playerName : p.name, Table(p.props) });
		peer.name = playerName;
		if (answer == "JOINED")
			Console.WriteLine(playerName + " joined room " + room.name);
		peer.Send(words.ToArray());
		foreach (KeyValuePair<Peer, string[]> b in room.buffered)
			peer.Send(b.Value);
	}

	// The peer leaves its room: its buffered messages go, the master role passes to the lowest actor, the others hear of it.
	static void Leave(Peer peer)
	{
		Room room = peer.room;
		if (room == null)
			return;
		peer.room = null;
		room.players.Remove(peer);
		room.buffered.RemoveAll(b => b.Key == peer);
		if (room.players.Count == 0)
		{
			rooms.Remove(room);
			return;
		}
		if (room.master == peer.actor)
			room.master = room.players.Min(p => p.actor);
		room.SendOthers(peer, "EXIT", peer.actor.ToString(), room.master.ToString());
	}

	// Sends the lobby's room list to the peers in the lobby when it changed (or to the one that asks).
	static void SendListing(bool force, Peer to = null)
	{
		List<string> words = new List<string> { "ROOMS" };
		foreach (Room r in rooms.Where(r => r.visible))
			words.AddRange(new[] { r.name, r.players.Count.ToString(), r.max.ToString(), r.open ? "1" : "0", "1", r.Listed() });
		string listing = string.Join(" ", words);
		if (!force && listing == lastListing)
			return;
		lastListing = listing;
		foreach (Peer p in to != null ? new List<Peer> { to } : peers.Where(p => p.inLobby).ToList())
			p.Send(words.ToArray());
	}

	// A property table: key=value pairs joined by '&', each escaped; a value "n" (null) deletes its key when merged.
	internal static Dictionary<string, string> Parse(string table)
	{
		Dictionary<string, string> d = new Dictionary<string, string>();
		foreach (string pair in table.Split('&', StringSplitOptions.RemoveEmptyEntries))
		{
			string[] kv = pair.Split('=');
			d[Uri.UnescapeDataString(kv[0])] = Uri.UnescapeDataString(kv[1]);
		}
		return d;
	}

	internal static string Table(IEnumerable<KeyValuePair<string, string>> entries)
	{
		return string.Join("&", entries.Select(e => Uri.EscapeDataString(e.Key) + "=" + Uri.EscapeDataString(e.Value)));
	}

	static void Merge(Dictionary<string, string> target, Dictionary<string, string> changes)
	{
		foreach (KeyValuePair<string, string> e in changes)
		{
			if (e.Value == "n") target.Remove(e.Key);
			else target[e.Key] = e.Value;
		}
	}
}
