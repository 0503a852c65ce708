/*
 * Stands in for Photon PUN 1.x's PhotonPlayer, RoomInfo and Room. The rooms and their players
 * live in the in-process cloud (PhotonCloud in PhotonNetwork.cs). Custom properties merge, and a
 * null value deletes its key, as Photon does. Own code, written from the callers in src/.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class PhotonPlayer
{
	private int actorID;
	private string nameField;
	public readonly bool isLocal;
	public Hashtable customProperties = new Hashtable();

	public PhotonPlayer(bool isLocal, int actorID, string name)
	{
		this.isLocal = isLocal;
		this.actorID = actorID;
		nameField = name;
	}

	public int ID
	{
		get { return actorID; }
		internal set { actorID = value; }
	}

	public string name
	{
		get { return nameField; }
		set
		{
			if (!isLocal)
			{
				Debug.LogError("PhotonPlayer: only the local player's name can be set");
				return;
			}
			nameField = value;
		}
	}

	public bool isMasterClient
	{
		get
		{
			if (PhotonNetwork.offlineMode)
				return isLocal;
			Room room = PhotonCloud.RoomOf(this);
			return room != null && room.masterClientId == actorID;
		}
	}

	/// <summary>Merges the given properties (a null value deletes its key) and sends OnPhotonPlayerPropertiesChanged.</summary>
	public void SetCustomProperties(Hashtable propertiesToSet)
	{
		if (propertiesToSet == null)
			return;
		Hashtable changed = PhotonCloud.CopyStringKeys(propertiesToSet);
		PhotonCloud.MergeProperties(customProperties, changed);
		PhotonCloud.SendMonoMessage("OnPhotonPlayerPropertiesChanged", this, changed);
	}

	public static PhotonPlayer Find(int ID)
	{
		foreach (PhotonPlayer p in PhotonNetwork.playerList)
		{
			if (p.ID == ID)
				return p;
		}
		return null;
	}

	public override string ToString()
	{
		return string.Format("#{0:00} '{1}'", actorID, nameField);
	}
}

/// <summary>A room as the lobby lists it: only the properties listed for the lobby are seen.</summary>
public class RoomInfo
{
	protected string nameField;
	protected int playerCountField;
	protected int maxPlayersField;
	protected bool openField = true;
	protected bool visibleField = true;
	protected Hashtable customPropertiesField = new Hashtable();

	internal RoomInfo(string name)
	{
		nameField = name;
	}

	/// <summary>A lobby entry for the room: only the properties listed for the lobby.</summary>
	internal RoomInfo(Room room)
	{
		nameField = room.nameField;
		playerCountField = room.playerCountField;
		maxPlayersField = room.maxPlayersField;
		openField = room.openField;
		visibleField = room.visibleField;
		if (room.propsListedInLobby != null)
		{
			foreach (string key in room.propsListedInLobby)
			{
				if (key != null && room.customPropertiesField.ContainsKey(key))
					customPropertiesField[key] = room.customPropertiesField[key];
			}
		}
	}

	public string name
	{
		get { return nameField; }
	}

	public int playerCount
	{
		get { return playerCountField; }
	}

	public int maxPlayers
	{
		get { return maxPlayersField; }
	}

	public bool open
	{
		get { return openField; }
	}

	public bool visible
	{
		get { return visibleField; }
	}

	public Hashtable customProperties
	{
		get { return customPropertiesField; }
	}

	public bool removedFromList { get; internal set; }

	public override string ToString()
	{
		return string.Format("Room: '{0}' visible: {1} open: {2} max: {3} count: {4}", nameField, visibleField, openField, maxPlayersField, playerCountField);
	}
}

/// <summary>A room of the in-process cloud, as its players see it (all its properties).</summary>
public class Room : RoomInfo
{
	internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
	internal readonly List<PhotonCloud.BufferedRpc> buffered = new List<PhotonCloud.BufferedRpc>();
	internal string[] propsListedInLobby;
	internal int masterClientId;
	internal int nextActorId = 1;
	internal bool offline;

	internal Room(string name, bool visible, bool open, int maxPlayers, IDictionary props, string[] propsToListInLobby) : base(name)
	{
		visibleField = visible;
		openField = open;
		maxPlayersField = maxPlayers;
		propsListedInLobby = propsToListInLobby;
		if (props != null)
			PhotonCloud.MergeProperties(customPropertiesField, PhotonCloud.CopyStringKeys(props));
	}

	public new int maxPlayers
	{
		get { return maxPlayersField; }
		set { maxPlayersField = value; }
	}

	public new bool open
	{
		get { return openField; }
		set { openField = value; }
	}

	public new bool visible
	{
		get { return visibleField; }
		set { visibleField = value; }
	}

	internal bool IsFull
	{
		get { return maxPlayersField > 0 && players.Count >= maxPlayersField; }
	}

	internal void AddPlayer(PhotonPlayer player)
	{
		players.Add(player);
		playerCountField = players.Count;
	}

	internal void RemovePlayer(PhotonPlayer player)
	{
		players.Remove(player);
		playerCountField = players.Count;
	}

	/// <summary>Merges the given properties (a null value deletes its key) and sends OnPhotonCustomRoomPropertiesChanged.</summary>
	public void SetCustomProperties(Hashtable propertiesToSet)
	{
		if (propertiesToSet == null)
			return;
		Hashtable changed = PhotonCloud.CopyStringKeys(propertiesToSet);
		PhotonCloud.MergeProperties(customPropertiesField, changed);
		PhotonCloud.SendMonoMessage("OnPhotonCustomRoomPropertiesChanged", changed);
	}

	/// <summary>What the lobby shows of this room.</summary>
	internal RoomInfo ToLobbyInfo()
	{
		return new RoomInfo(this);
	}
}
