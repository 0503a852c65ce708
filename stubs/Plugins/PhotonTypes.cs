/*
 * Stands in for the small types of Photon PUN 1.x and of ExitGames.Client.Photon (the [RPC]
 * attribute, enums, server settings, message info, stream, Hashtable). The Photon Cloud is the
 * relay in stubs/PhotonServer (see PhotonNetwork.cs). Own code, written from the callers in src/.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ExitGames.Client.Photon
{
	/// <summary>Photon's property table: a dictionary whose missing key reads as null and whose entries enumerate as DictionaryEntry.</summary>
	public class Hashtable : Dictionary<object, object>
	{
		public Hashtable()
		{
		}

		public Hashtable(int capacity) : base(capacity)
		{
		}

		public new object this[object key]
		{
			get
			{
				object value;
				return TryGetValue(key, out value) ? value : null;
			}
			set { base[key] = value; }
		}

		public new System.Collections.IDictionaryEnumerator GetEnumerator()
		{
			return ((System.Collections.IDictionary)this).GetEnumerator();
		}

		public override string ToString()
		{
			List<string> parts = new List<string>();
			foreach (KeyValuePair<object, object> e in (IEnumerable<KeyValuePair<object, object>>)this)
				parts.Add(e.Key + "=" + e.Value);
			return "{" + string.Join(", ", parts.ToArray()) + "}";
		}
	}

	public enum DebugLevel : byte
	{
		OFF = 0,
		ERROR = 1,
		WARNING = 2,
		INFO = 3,
		ALL = 5
	}
}

/// <summary>Marks a method that PhotonView.RPC may call by name.</summary>
[AttributeUsage(AttributeTargets.Method)]
public class RPC : Attribute
{
}

public enum PhotonTargets
{
	All,
	Others,
	MasterClient,
	AllBuffered,
	OthersBuffered
}

public enum ConnectionState
{
	Disconnected,
	Connecting,
	Connected,
	Disconnecting,
	InitializingApplication
}

/// <summary>The detailed client state (the states the in-process cloud goes through).</summary>
public enum PeerState
{
	PeerCreated,
	Connecting,
	ConnectedToMaster,
	JoinedLobby,
	Joining,
	Joined,
	Leaving,
	Disconnecting,
	Disconnected
}

public enum DisconnectCause
{
	ExceptionOnConnect,
	SecurityExceptionOnConnect,
	TimeoutDisconnect,
	InternalReceiveException,
	DisconnectByServer,
	DisconnectByServerLogic,
	DisconnectByServerUserLimit,
	Exception,
	InvalidRegion,
	MaxCcuReached
}

public enum CloudServerRegion
{
	EU,
	US,
	Asia,
	Japan
}

public enum PhotonLogLevel
{
	ErrorsOnly,
	Informational,
	Full
}

public enum MatchmakingMode : byte
{
	FillRoom,
	SerialMatching,
	RandomMatching
}

public enum ViewSynchronization
{
	Off,
	ReliableDeltaCompressed,
	Unreliable,
	UnreliableOnChange
}

public class TypedLobby
{
	public static readonly TypedLobby Default = new TypedLobby();
	public string name = string.Empty;
}

/// <summary>The project's Photon settings. Every region maps to the relay that PHOTON_SERVER names.</summary>
public class ServerSettings
{
	public string AppID = "local-app";
	public int ServerPort = 5055;
	public string ServerAddress = "localhost";

	public static string FindServerAddressForRegion(CloudServerRegion region)
	{
		return PhotonNetwork.PhotonServerSettings.ServerAddress;
	}
}

public static class PingCloudRegions
{
	/// <summary>Every region's host resolves to the relay's, the host part of PHOTON_SERVER.</summary>
	public static string ResolveHost(string hostName)
	{
		string relay = Environment.GetEnvironmentVariable("PHOTON_SERVER");
		return string.IsNullOrEmpty(relay) ? hostName : relay.Substring(0, relay.LastIndexOf(':'));
	}
}

/// <summary>The client's peer: only the settings the scripts write.</summary>
public class NetworkingPeer
{
	public ExitGames.Client.Photon.DebugLevel DebugOut = ExitGames.Client.Photon.DebugLevel.ERROR;
	public int DisconnectTimeout = 10000;
	public int SentCountAllowance = 5;
}

public class PhotonMessageInfo
{
	private readonly double timeInt;
	public readonly PhotonPlayer sender;
	public readonly PhotonView photonView;

	public PhotonMessageInfo(PhotonPlayer player, double timestamp, PhotonView view)
	{
		sender = player;
		timeInt = timestamp;
		photonView = view;
	}

	public double timestamp
	{
		get { return timeInt; }
	}

	public override string ToString()
	{
		return string.Format("[PhotonMessageInfo: player='{0}' timestamp={1}]", sender, timestamp);
	}
}

/// <summary>The values a PhotonView's observed script writes or reads in OnPhotonSerializeView.</summary>
public class PhotonStream
{
	private readonly bool write;
	private readonly List<object> data;
	private int readIndex;

	public PhotonStream(bool write, object[] incomingData)
	{
		this.write = write;
		data = incomingData == null ? new List<object>() : new List<object>(incomingData);
	}

	public bool isWriting
	{
		get { return write; }
	}

	public bool isReading
	{
		get { return !write; }
	}

	public int Count
	{
		get { return data.Count; }
	}

	public void SendNext(object obj)
	{
		if (!write)
		{
			Debug.LogError("PhotonStream: SendNext while reading");
			return;
		}
		data.Add(obj);
	}

	public object ReceiveNext()
	{
		if (write)
		{
			Debug.LogError("PhotonStream: ReceiveNext while writing");
			return null;
		}
		return readIndex < data.Count ? data[readIndex++] : null;
	}

	public object[] ToArray()
	{
		return data.ToArray();
	}
}
