/*
 * Creates and joins Photon rooms for private games, and is reached through a singleton that is
 * looked up in the scene the first time it is needed. CreateRoom puts an optional password, the
 * map name, the field id and the game type into the room's custom properties and shows all four in
 * the lobby. The room is named after the local player.
 */
using System.Collections;

using ExitGames.Client.Photon;

using UnityEngine;

using Hashtable = ExitGames.Client.Photon.Hashtable;

public class CUS_PrivateGames : MonoBehaviour
{
	/// <summary>
	/// The static singleton instance
	/// </summary>
	private static CUS_PrivateGames m_instance;
	
	/// <summary>
	/// Gets the singleton instance
	/// </summary>
	public static CUS_PrivateGames Instance 
	{
		get 
		{
			if ( m_instance == null )
			{
				// On first use the component is looked up in the scene; if there is none, the
				// property logs a warning and returns null.
				m_instance=(CUS_PrivateGames)FindObjectOfType(typeof(CUS_PrivateGames));
				if ( m_instance == null )
				{
					Debug.LogWarning("CUS_PrivateGames - Instance(property) - No instance found!");
				}
			}
			return m_instance;
		}
	}	
	
    public void JoinRoom(string name) {
		PhotonNetwork.JoinRoom(name);
	}
	
	public void CreateRoom(int maxPlayers, string password, FieldData map, GameTypeData type)
	{
		Hashtable roomSettings = new Hashtable();
		
		// With an empty password the room has no Password property at all, although Password is
		// still listed as a lobby property.
		if(password != string.Empty) 
		{
			DB_Debug.AddLog("Password protected room");
			roomSettings.Add("Password", password);
		}
		
       	roomSettings.Add("Map", map.name);
		roomSettings.Add("FieldId", map.id);
		roomSettings.Add("GameType", type.id.ToString());
		
		// Shared settings: password, map, fieldid, mode
        string[] roomPropsInLobby = new string[] { "Password", "Map", "FieldId", "GameType" };

        PhotonNetwork.CreateRoom(PhotonNetwork.player.name, true, true, maxPlayers, roomSettings, roomPropsInLobby);
	}
}
