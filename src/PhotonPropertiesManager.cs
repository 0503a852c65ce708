/*
 * Wraps Photon custom properties for the local player and the current room. The nested classes
 * hold the key strings every client must share. Setters and updates send a one-key Hashtable, so
 * other keys are left as they are, while getters read the locally held table. Update methods read
 * the current value, apply an Operation with an int or float operand, and send the result back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public static class PhotonPropertiesManager
{
	//==========================================================
	#region PROPERTIES CLASSES
	public class RoomProperties
	{
		public const string startTime 	= "starttime";
		public const string gameType	= "GameType";
		public const string blueScore 	= "blue";
		public const string redScore 	= "red";
	}
	
	public class PlayerProperties
	{
		public const string isDead 			= "dead";
		public const string killCount 		= "killcount";
		public const string deathCount 		= "deathcount";
		public const string level			= "level";
		public const string lives			= "lives";

		public const string captureScore	= "cs";
		public const string team 			= "team";
	}
	
	#endregion
	//==========================================================
	#region ENUMERATORS
	public enum Operation
	{ 
		/// <summary>
		/// Applied as current value, then operator, then operand; for example, SUB with 3 on 10
		/// gives 7.
		/// </summary>
		ADD,
		SUB,
		MULT,
		DIV		
	};

	#endregion
	//==========================================================
	#region PLAYER PROPERTIES METHODS

	public static void CleanPlayerProperties()
	{
		ExitGames.Client.Photon.Hashtable props = PhotonNetwork.player.customProperties;
		
		// Keys are copied into a list first because setting entries while enumerating the table's
		// own key collection would break the enumerator; every key must be a string or the loop's
		// cast throws.
		foreach (string key in new List<object>(props.Keys))
		{
			// A null value is how Photon is told to clear a property.
			props[key] = null;
		}
		
		PhotonNetwork.SetPlayerCustomProperties(props);
	}
	//[---------------------------------------------------------------------------]
	public static void SetPlayerProperty(string key, object val)
	{
		ExitGames.Client.Photon.Hashtable ht	= new ExitGames.Client.Photon.Hashtable();
		ht.Add( key, val );
		
		//----
		PhotonNetwork.SetPlayerCustomProperties(ht);
	}

	//[---------------------------------------------------------------------------]
	public static T GetPlayerProperty<T>(string key, PhotonPlayer player)
	{
		if(player.customProperties.ContainsKey(key))
		{
			// The cast unboxes, so T must match the stored type exactly: an int read as float
			// throws.
			return (T)player.customProperties[key];
		}
		else
		{
			// A missing key gives default(T), such as 0 for int or null for string, which looks
			// the same as a stored default; PlayerPropertyExists tells the two apart.
			return default(T);
		}
	}

	public static bool PlayerPropertyExists(string key, PhotonPlayer player)
	{
		return player.customProperties.ContainsKey(key);
	}

	//[---------------------------------------------------------------------------]
	public static void UpdatePlayerProperty(string key, Operation operation, int n)
	{
		// The key must exist and hold a boxed int, or this cast throws.
		int val = ((int)PhotonNetwork.player.customProperties[key]);
		
		switch (operation)
		{
			case Operation.ADD:
			val += n;
			break;
			
			case Operation.SUB:
			val -= n;
			break;
			
			case Operation.MULT:
			val *= n;
			break;
			
			case Operation.DIV:
			// Integer division truncates, so 7 DIV 2 gives 3, and it throws when n is 0.
			val /= n;
			break;
		}
		
		//----
		ExitGames.Client.Photon.Hashtable ht	= new ExitGames.Client.Photon.Hashtable();
		ht.Add( key, val );
		
		//----
		PhotonNetwork.player.SetCustomProperties(ht);
    }
	//[---------------------------------------------------------------------------]
	public static void UpdatePlayerProperty(string key, Operation operation, float n)
	{
		// A float operand selects this overload: passing 2 calls the int version and 2f calls this
		// one.
		float val = ((float)PhotonNetwork.player.customProperties[key]);
		
		switch (operation)
		{
			case Operation.ADD:
			val += n;
			break;
			
			case Operation.SUB:
			val -= n;
			break;
			
			case Operation.MULT:
			val *= n;
			break;
			
			case Operation.DIV:
			// Dividing by 0 gives infinity or NaN instead of throwing.
			val /= n;
			break;
		}
		
		//----
		ExitGames.Client.Photon.Hashtable ht	= new ExitGames.Client.Photon.Hashtable();
		ht.Add( key, val );
		
		//----
		PhotonNetwork.player.SetCustomProperties(ht);
    }

	#endregion
	//==========================================================
	#region ROOM PROPERTIES METHODS

	//[---------------------------------------------------------------------------]
	public static void CleanRoomProperties()
	{
		// The room methods read PhotonNetwork.room directly, so the client must be in a room.
		ExitGames.Client.Photon.Hashtable props = PhotonNetwork.room.customProperties;
		
		foreach (string key in new List<object>(props.Keys))
		{
			props[key] = null;
		}
		
		PhotonNetwork.room.SetCustomProperties(props);
	}
	
	//[---------------------------------------------------------------------------]
	public static T GetRoomProperty<T>(string key)
	{
		if(PhotonNetwork.room.customProperties.ContainsKey(key))
		{
			return (T)PhotonNetwork.room.customProperties[key];
		}
		else
		{
			return default(T);
		}
	}

	//[---------------------------------------------------------------------------]
	public static void SetRoomProperty(string key, object val)
	{
		ExitGames.Client.Photon.Hashtable ht	= new ExitGames.Client.Photon.Hashtable();
		ht.Add( key, val );
		
		//----
		PhotonNetwork.room.SetCustomProperties(ht);
	}

	public static bool RoomPropertyExists(string key)
	{
		return PhotonNetwork.room.customProperties.ContainsKey(key);
	}

	//[---------------------------------------------------------------------------]
	public static void UpdateRoomProperty(string key, Operation operation, int n)
	{
		// Same read, operation and send as the player version, applied to the room.
		int val = ((int)PhotonNetwork.room.customProperties[key]);
		
		switch (operation)
		{
			case Operation.ADD:
			val += n;
			break;
			
			case Operation.SUB:
			val -= n;
			break;
			
			case Operation.MULT:
			val *= n;
			break;
			
			case Operation.DIV:
			val /= n;
			break;
		}
		
		//----
		ExitGames.Client.Photon.Hashtable ht	= new ExitGames.Client.Photon.Hashtable();
		ht.Add( key, val );
		
		//----
		PhotonNetwork.room.SetCustomProperties(ht);
    }
	//[---------------------------------------------------------------------------]
	public static void UpdateRoomProperty(string key, Operation operation, float n)
	{
		float val = ((float)PhotonNetwork.room.customProperties[key]);
		
		switch (operation)
		{
			case Operation.ADD:
			val += n;
			break;
			
			case Operation.SUB:
			val -= n;
			break;
			
			case Operation.MULT:
			val *= n;
			break;
			
			case Operation.DIV:
			val /= n;
			break;
		}
		
		//----
		ExitGames.Client.Photon.Hashtable ht	= new ExitGames.Client.Photon.Hashtable();
		ht.Add( key, val );
		
		//----
		PhotonNetwork.room.SetCustomProperties(ht);
    }

	#endregion
	//==========================================================
}
