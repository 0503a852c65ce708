/*
 * Connects to Photon and relays its callbacks to static one-shot delegates. ConnectUsingSettings
 * stores the success callback, creates one ConnectionHandler GameObject carrying this component so
 * Photon's messages reach an instance, and connects to the saved region. OnJoinedLobby then runs
 * the success callback once and clears it. UpdateRoomList stores a callback that the next room
 * list update runs and clears.
 */
using UnityEngine;

public class PhotonConnectionManager : MonoBehaviour
{
	//[===========================================================================]
	#region Variables

	public static Callback onSuccessRef;
	public static Callback onUpdatedRef;
	
	//----------------
	private static GameObject handler;

	#endregion
	//[===========================================================================]
	public delegate void Callback();

	//[===========================================================================]
	#region Methods

	public static void ConnectUsingSettings(Callback onSuccess)
	{
		// Calls made while connecting or connected do nothing, so their callback is dropped and
		// any earlier one still waits.
		if (PhotonNetwork.connectionState == ConnectionState.Disconnected)
		{
			onSuccessRef = onSuccess;

			InstantiateHandler();

          // GetInt returns 0 when PreferedRegion was never saved, so the region with value 0 is
          // used.
          CloudServerRegion region = (CloudServerRegion)PlayerPrefs.GetInt("PreferedRegion");

			Connect(region);
		}
	}
	//########
	public static void Connect(CloudServerRegion region)
	{
		// Without network access no connection is tried and only a popup is shown, so onSuccessRef
		// stays set.
		if(Application.internetReachability != NetworkReachability.NotReachable)
		{
			PhotonNetwork.playerName = GameData.GetInstance().datas.player.pseudo;
			string serverhost = ServerSettings.FindServerAddressForRegion(region);
			PhotonNetwork.ConnectToMaster(serverhost, PhotonNetwork.PhotonServerSettings.ServerPort, PhotonNetwork.PhotonServerSettings.AppID, GlobalStaticParameters.PhotonGameVersion);
		}
		else
		{
			PopupBuilder.GetInstance().CreateValidationPopup().Init(Localization.instance.Get("Multiplayer"), Localization.instance.Get("NoInternet"));
		}
	}

	//########
	public static void UpdateRoomList(Callback onUpdated)
	{
		// Only stores the callback; the refresh itself comes from Photon's next room list update.
		onUpdatedRef = onUpdated;
	}
	
	//[---------------------------------------------------------------------------]
	private void OnReceivedRoomListUpdate()
	{
		if (onUpdatedRef != null)
		{
			onUpdatedRef();
		}

		onUpdatedRef = null;
	}

	//[---------------------------------------------------------------------------]
	private static void InstantiateHandler()
	{
		if (handler == null)
		{
			handler = new GameObject("ConnectionHandler");
			handler.AddComponent<PhotonConnectionManager>();
		}
	}

	#endregion
	//[===========================================================================]
    #region EventsMethods
	
	void OnFailedToConnectToPhoton(DisconnectCause cause)
	{
		PopupBuilder.GetInstance().CreateValidationPopup().Init(Localization.instance.Get("Error"), cause.ToString());
	}

	void OnJoinedLobby()
	{
		if (onSuccessRef != null)
		{
			onSuccessRef();
		}
		
		onSuccessRef = null;
	}

	#endregion
	//[===========================================================================]
}
