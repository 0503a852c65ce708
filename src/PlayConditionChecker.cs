/*
 * Checks that the player may start an online game before the multiplayer menu connects: the device
 * must reach the network, no Photon connection may be open, a region must be chosen, and the web
 * service must accept (GameData.SendCouldJoinGame). On success it calls the given delegate; on a
 * refusal it shows why (not enough air, maintenance, update needed). UI_Multiplayer and
 * GUI_MultiplayerIndex run it, each passing its next step.
 */
using System;
using UnityEngine;

public static class PlayConditionChecker
{
	/// <summary>
	/// Holds the caller's next step from the request until its answer; both answers clear it, so a
	/// later answer cannot run a step from an earlier request.
	/// </summary>
	private static GameData.VoidDelegate onSuccess;

	public static void SendCouldJoinGameVerification(GameData.VoidDelegate _onSuccess)
	{
		Localization _Loc = Localization.instance;
		GameData _Data = GameData.GetInstance();

		DB_Debug.AddLog("InternetReachability: " + Application.internetReachability);

		if (Application.internetReachability != NetworkReachability.NotReachable) {
			// Any state but Disconnected or Disconnecting only logs an error; no popup is shown
			// and no request is sent.
			if (PhotonNetwork.connectionState != ConnectionState.Disconnected && PhotonNetwork.connectionState != ConnectionState.Disconnecting)
				DB_Debug.AddLogError("Player should be disconnected.");
			else {
				if (!PlayerPrefs.HasKey("PreferedRegion")) {
					PopupBuilder.GetInstance().CreateValidationPopup().Init(
							_Loc.Get("Matchmaking"),
							_Loc.Get("SelectRegion")
						);
				} else {
					PopupBuilder.GetInstance().ShowWaitingMessage(_Loc.Get("ReachingServer"));

					onSuccess = _onSuccess;
					// Both handlers stay subscribed until one of them answers, and each handler
					// removes both, so only the first answer of this request is acted on.
					_Data.OnCouldJoinGameFail += OnCouldJoinGameFail;
					_Data.OnCouldJoinGameSuccess += OnCouldJoinGameSuccess;

					_Data.SendCouldJoinGame();
				}
			}
		} else {
			PopupBuilder.GetInstance().CreateValidationPopup().Init(
							_Loc.Get("Matchmaking"),
							_Loc.Get("SelectRegion")
						);
		}
	}

	private static void OnCouldJoinGameFail(string error)
	{
		Localization _Loc = Localization.instance;
		GameData _Data = GameData.GetInstance();

		DB_Debug.AddLogError("OnCouldJoinGameFail - " + error);

		_Data.OnCouldJoinGameFail -= OnCouldJoinGameFail;
		_Data.OnCouldJoinGameSuccess -= OnCouldJoinGameSuccess;
		onSuccess = null;

		PopupBuilder.GetInstance().DestroyWaitingMessage();
		GA.API.Design.NewEvent("InGame:Game:OnCouldJoinGameFail:" + error);

		// The error is matched as an exact string; any other error only logs, closes the waiting
		// message and sends the analytics event, with no popup.
		if (error == "not enought air") {
			DateTime futureDate = _Data.datas.lastDataUpdateDeviceTime.AddSeconds(_Data.datas.player.delayBeforeAirUpdate);
			double timeBeforeTaxi = futureDate.Subtract(DateTime.Now).TotalSeconds;
			// With 150 seconds left until the next air update, minutesLeft is 2 and secondsLeft is
			// 150 - 120 = 30; both casts truncate toward zero.
			int minutesLeft = (int)(timeBeforeTaxi / 60);
			int secondsLeft = (int)(timeBeforeTaxi - (minutesLeft * 60));

			PopupBuilder.GetInstance().CreateAirWarningPopup().Init(
					_Loc.Get("Matchmaking"),
					string.Format(_Loc.Get("CouldNotJoin"), minutesLeft, secondsLeft)
				);
		} else if (error == "maintenance") {
			PopupBuilder.GetInstance().CreateValidationPopup().Init(
				_Loc.Get("Matchmaking"),
				_Loc.Get("MaintenanceText"),
				QuitGame,
				null
			);
		} else if (error == "update") {
			PopupBuilder.GetInstance().CreateValidationPopup().Init(
				_Loc.Get("Matchmaking"),
				_Loc.Get("LatestVersion"),
				QuitGameToDownload,
				null
			);
		}
	}

	/// <summary>
	/// The object parameter only gives the method the shape the validation popup's callback
	/// expects.
	/// </summary>
	private static void QuitGameToDownload(object _o)
	{
		Application.OpenURL(GlobalStaticParameters.GameStoreURL);
		Application.Quit();
	}

	private static void QuitGame(object o)
	{
		Application.Quit();
	}

	private static void OnCouldJoinGameSuccess()
	{
		GameData _Data = GameData.GetInstance();

		DB_Debug.AddLog("Could join game success: " + _Data.datas.player.AirActual);

		_Data.OnCouldJoinGameFail -= OnCouldJoinGameFail;
		_Data.OnCouldJoinGameSuccess -= OnCouldJoinGameSuccess;

		GA.API.Design.NewEvent("InGame:Game:CouldJoinGameSuccess");

		// The step is copied and the field cleared before the call, so a step that starts a new
		// check can set a fresh onSuccess without having it wiped here.
		GameData.VoidDelegate next = onSuccess;
		onSuccess = null;
		if (next != null)
			next();
	}
}
