/*
 * Stands in for Photon PUN 1.x's PhotonPlayer, RoomInfo and Room, as the client sees them: the
 * rooms live in the relay (stubs/PhotonServer), which passes property changes to the room's other
 * players. Custom properties merge, and a null value deletes its key, as Photon does. Own code,
 * written from the callers in src/.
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

	/// <summary>Merges the given properties (a null value deletes its key) and sends OnPhotonPlayerPropertiesChanged, here and, in a room, to the other players.</summary>
	public void SetCustomProperties(Hashtable propertiesToSet)
	{
		if (propertiesToSet == null)
			return;
		Hashtable changed = PhotonCloud.CopyStringKeys(propertiesToSet);
		PhotonCloud.MergeProperties(customProperties, changed);
		if (PhotonCloud.RoomOf(this) != null && !PhotonCloud.offline)
			PhotonRelay.Send("PLAYERPROPS", actorID.ToString(), PhotonRelay.EncodeTable(changed));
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

	internal RoomInfo(string name, int playerCount, int maxPlayers, bool open, bool visible, Hashtable listedProperties)
	{
		nameField = name;
		playerCountField = playerCount;
		maxPlayersField = maxPlayers;
		openField = open;
		visibleField = visible;
		customPropertiesField = listedProperties;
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

/// <summary>The room the local player is in, as its players see it (all its properties).</summary>
public class Room : RoomInfo
{
	internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
	internal string[] propsListedInLobby;
	internal int masterClientId;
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
		set { SetFlags(openField, visibleField, value); SendFlags(); }
	}

	public new bool open
	{
		get { return openField; }
		set { SetFlags(value, visibleField, maxPlayersField); SendFlags(); }
	}

	public new bool visible
	{
		get { return visibleField; }
		set { SetFlags(openField, value, maxPlayersField); SendFlags(); }
	}

	internal void SetFlags(bool open, bool visible, int maxPlayers)
	{
		openField = open;
		visibleField = visible;
		maxPlayersField = maxPlayers;
	}

	private void SendFlags()
	{
		if (!offline && PhotonCloud.room == this)
			PhotonRelay.Send("FLAGS", openField ? "1" : "0", visibleField ? "1" : "0", maxPlayersField.ToString());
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

	/// <summary>Merges the given properties (a null value deletes its key) and sends OnPhotonCustomRoomPropertiesChanged, here and to the room's other players.</summary>
	public void SetCustomProperties(Hashtable propertiesToSet)
	{
		if (propertiesToSet == null)
			return;
		Hashtable changed = PhotonCloud.CopyStringKeys(propertiesToSet);
		PhotonCloud.MergeProperties(customPropertiesField, changed);
		if (!offline && PhotonCloud.room == this)
			PhotonRelay.Send("ROOMPROPS", PhotonRelay.EncodeTable(changed));
		PhotonCloud.SendMonoMessage("OnPhotonCustomRoomPropertiesChanged", changed);
	}
}
