/*
 * Fixed settings shared by the whole game, beside CurrentBundleVersion. The web-service address is
 * a setting: the environment variable WEBSERVICE_URL when it is set, else the address the game was
 * built with.
 */
using UnityEngine;

public static class GlobalStaticParameters
{
	// En production, DB_Debug passe en NoDebug
	public static readonly bool prodBuild = false;

	private static readonly string defaultWebserviceURL = "https://api.gameserver.example:3000/webservice";

	public static string WebserviceURL
	{
		get
		{
			string _url = System.Environment.GetEnvironmentVariable("WEBSERVICE_URL");
			return string.IsNullOrEmpty(_url) ? defaultWebserviceURL : _url;
		}
	}

	// Page du jeu sur le store, ouverte quand une mise à jour est demandée
	public static readonly string GameStoreURL = "market://details?id=com.example.game";

	// Les joueurs ne se rencontrent sur Photon qu'avec la même version du jeu
	public static readonly string PhotonGameVersion = CurrentBundleVersion.version;

	// Envoi des invitations d'amis (FriendManager)
	public static readonly string InviteFriendUrl = "https://api.gameserver.example:3000/invite";
}
