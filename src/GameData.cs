/*
 * Central access point between the menus and the back end. One persistent instance holds every
 * loaded value in datas and is the only caller of most DataCom operations. Connect runs the boot
 * and login sequence: server state first (maintenance, version, content bundles), then the saved
 * account, or the choice popup (log in, create an account, Facebook, guest), then the full data
 * load, which ends by raising the static OnEndLoadDatas. Each Send/Buy/Equip/Call member sends its
 * request; the answer updates datas, closes the waiting popup and raises the matching event.
 * Handlers are added to the shared OnlineDataCom with += because other scripts listen on it too.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

public class GameData : MonoBehaviour
{
	public delegate void VoidDelegate();

	/// <summary>
	/// Plain static field, not an event: MainMenu tests it and raises it itself when it comes back
	/// to the menu without reloading.
	/// </summary>
	public static VoidDelegate OnEndLoadDatas;

	private static GameData Instance;

	private static string _deviceIdentifier;
	// Lu à la demande : un initialiseur statique appellerait l'API moteur au chargement du type
	public static string deviceIdentifier
	{
		get
		{
			if (string.IsNullOrEmpty(_deviceIdentifier))
				_deviceIdentifier = SystemInfo.deviceUniqueIdentifier;
			return _deviceIdentifier;
		}
	}

	/// <summary>
	/// Never null: some menus read it in Awake, before any load, and the parsers fill the current
	/// container in place.
	/// </summary>
	public SaveDataContainer datas = NewDatas();

	// Identifiants en attente entre les popups et OnlineDataCom
	public string mailUtilisateur = string.Empty;
	public string passwordUtilisateur = string.Empty;
	public string facebookId = string.Empty;

	private bool isGuest = false;
	public bool IsGuest
	{
		get { return isGuest; }
	}

	public event DataCom.VoidCallback OnCouldJoinGameSuccess;
	public event DataCom.StringCallback OnCouldJoinGameFail;
	// Le menu de file d'attente appelle GetAwaitingTime lui-même : s'abonner suffit à brancher la réponse
	private DataCom.StringCallback onGetAwaitingTimeSuccess;
	public event DataCom.StringCallback OnGetAwaitingTimeSuccess
	{
		add { GetDataCom(); onGetAwaitingTimeSuccess += value; }
		remove { onGetAwaitingTimeSuccess -= value; }
	}
	public event DataCom.VoidCallback OnBuyBallsSuccess;
	public event DataCom.VoidCallback OnEquipBallsSuccess;
	public event DataCom.IntCallback OnBuyEquipmentSuccess;
	public event DataCom.DualIntCallback OnBuyColorSuccess;
	public event DataCom.DualIntCallback OnEquipItemSuccess;
	public event DataCom.VoidCallback OnQuickReloadSuccess;
	public event DataCom.StringCallback OnQuickReloadFail;

	private DataCom dataCom;
	private AccountPopup accountPopup;
	private List<BundleData> bundlesToLoad = new List<BundleData>();
	private string pendingProduct = string.Empty;

	#region Instance
	public static GameData GetInstance()
	{
		if (Instance == null)
		{
			GameObject _go = GameObject.Find("GameData");
			if (_go == null)
			{
				Object _prefab = Resources.Load("GameData");
				if (_prefab != null)
				{
					_go = Instantiate(_prefab) as GameObject;
					_go.name = "GameData";
				}
				else
				{
					_go = new GameObject("GameData");
				}
			}

			Instance = _go.GetComponent<GameData>();
			if (Instance == null)
				Instance = _go.AddComponent<GameData>();
		}

		return Instance;
	}

	private static SaveDataContainer NewDatas()
	{
		SaveDataContainer _datas = new SaveDataContainer();
		_datas.player.pseudo = string.Empty;
		return _datas;
	}

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		if (Instance == null)
			Instance = this;
	}

	void OnDestroy()
	{
		if (dataCom != null)
			RemoveCallbacks(dataCom);
	}

	/// <summary>
	/// The shared online back end, with this object's handlers added the first time it is seen.
	/// </summary>
	private DataCom GetDataCom()
	{
		if (dataCom == null)
		{
			dataCom = DataCom.GetOnlineDataComInstance();
			AddCallbacks(dataCom);
		}
		return dataCom;
	}

	private void AddCallbacks(DataCom _com)
	{
		_com.GetDisconnectedDatasCallback += OnGetDisconnectedDatas;
		_com.GetDisconnectedDatasCallbackError += OnGetDisconnectedDatasError;
		_com.GetConnectionInfosCallback += OnGetConnectionInfos;
		_com.GetConnectionInfosCallbackError += OnLoginError;
		_com.CreateAccountCallback += OnCreateAccount;
		_com.CreateAccountCallbackError += OnCreateAccountError;
		_com.DoesFacebookKeyExistCallback += OnDoesFacebookKeyExist;
		_com.DoesFacebookKeyExistCallbackError += OnLoginError;
		_com.GetDatasCallback += OnGetDatas;
		_com.GetDatasCallbackError += OnLoginError;

		_com.CouldJoinGameCallback += OnCouldJoinGame;
		_com.CouldJoinGameCallbackError += OnCouldJoinGameError;
		_com.JoinGameCallback += OnRemainingAir;
		_com.JoinGameCallbackError += OnRequestError;
		_com.LeaveQueueWhenGameFoundCallback += OnRemainingAir;
		_com.LeaveQueueWhenGameFoundCallbackError += OnRequestError;
		_com.GetAwaitingTimeCallback += OnGetAwaitingTime;
		_com.SendEndGameDeathmatchCallback += OnSendEndGameDeathmatch;
		_com.SendEndGameDeathmatchCallbackError += OnRequestError;
		_com.SendUsedInstantRespawnCallback += OnSendUsedInstantRespawn;
		_com.SendUsedInstantRespawnCallbackError += OnRequestError;
		_com.EndGameCallback += OnEndGame;
		_com.EndGameCallbackError += OnRequestError;
		_com.ChangeLevelRewardCallback += OnChangeLevelReward;
		_com.ChangeLevelRewardCallbackError += OnRequestError;
		_com.SetSoloProgressionCallback += OnSetSoloProgression;
		_com.SetSoloProgressionCallbackError += OnRequestError;
		_com.BuyFillInAirCallback += OnBuyFillInAir;
		_com.BuyFillInAirCallbackError += OnBuyError;
		_com.SendAchatCallback += OnSendAchat;
		_com.SendAchatCallbackError += OnBuyError;
		_com.UpdateAchatStateCallback += OnUpdateAchatState;
		_com.UpdateAchatStateCallbackError += OnRequestError;

		_com.BuyBallsCallback += OnBuyBalls;
		_com.BuyBallsCallbackError += OnBuyError;
		_com.EquipBallCallback += OnEquipBalls;
		_com.EquipBallCallbackError += OnBuyError;
		_com.BuyEquipmentCallback += OnBuyEquipment;
		_com.BuyEquipmentCallbackError += OnBuyError;
		_com.BuyColorCallback += OnBuyColor;
		_com.BuyColorCallbackError += OnBuyError;
		_com.EquipItemCallback += OnEquipItem;
		_com.EquipItemCallbackError += OnBuyError;
		_com.BuyQuickDeliveryCallback += OnBuyQuickDelivery;
		_com.BuyQuickDeliveryCallbackError += OnBuyError;
		_com.BuyQuickReloadBallsCallback += OnBuyQuickReloadBalls;
		_com.BuyQuickReloadBallsCallbackError += OnBuyQuickReloadBallsError;
	}

	private void RemoveCallbacks(DataCom _com)
	{
		_com.GetDisconnectedDatasCallback -= OnGetDisconnectedDatas;
		_com.GetDisconnectedDatasCallbackError -= OnGetDisconnectedDatasError;
		_com.GetConnectionInfosCallback -= OnGetConnectionInfos;
		_com.GetConnectionInfosCallbackError -= OnLoginError;
		_com.CreateAccountCallback -= OnCreateAccount;
		_com.CreateAccountCallbackError -= OnCreateAccountError;
		_com.DoesFacebookKeyExistCallback -= OnDoesFacebookKeyExist;
		_com.DoesFacebookKeyExistCallbackError -= OnLoginError;
		_com.GetDatasCallback -= OnGetDatas;
		_com.GetDatasCallbackError -= OnLoginError;

		_com.CouldJoinGameCallback -= OnCouldJoinGame;
		_com.CouldJoinGameCallbackError -= OnCouldJoinGameError;
		_com.JoinGameCallback -= OnRemainingAir;
		_com.JoinGameCallbackError -= OnRequestError;
		_com.LeaveQueueWhenGameFoundCallback -= OnRemainingAir;
		_com.LeaveQueueWhenGameFoundCallbackError -= OnRequestError;
		_com.GetAwaitingTimeCallback -= OnGetAwaitingTime;
		_com.SendEndGameDeathmatchCallback -= OnSendEndGameDeathmatch;
		_com.SendEndGameDeathmatchCallbackError -= OnRequestError;
		_com.SendUsedInstantRespawnCallback -= OnSendUsedInstantRespawn;
		_com.SendUsedInstantRespawnCallbackError -= OnRequestError;
		_com.EndGameCallback -= OnEndGame;
		_com.EndGameCallbackError -= OnRequestError;
		_com.ChangeLevelRewardCallback -= OnChangeLevelReward;
		_com.ChangeLevelRewardCallbackError -= OnRequestError;
		_com.SetSoloProgressionCallback -= OnSetSoloProgression;
		_com.SetSoloProgressionCallbackError -= OnRequestError;
		_com.BuyFillInAirCallback -= OnBuyFillInAir;
		_com.BuyFillInAirCallbackError -= OnBuyError;
		_com.SendAchatCallback -= OnSendAchat;
		_com.SendAchatCallbackError -= OnBuyError;
		_com.UpdateAchatStateCallback -= OnUpdateAchatState;
		_com.UpdateAchatStateCallbackError -= OnRequestError;

		_com.BuyBallsCallback -= OnBuyBalls;
		_com.BuyBallsCallbackError -= OnBuyError;
		_com.EquipBallCallback -= OnEquipBalls;
		_com.EquipBallCallbackError -= OnBuyError;
		_com.BuyEquipmentCallback -= OnBuyEquipment;
		_com.BuyEquipmentCallbackError -= OnBuyError;
		_com.BuyColorCallback -= OnBuyColor;
		_com.BuyColorCallbackError -= OnBuyError;
		_com.EquipItemCallback -= OnEquipItem;
		_com.EquipItemCallbackError -= OnBuyError;
		_com.BuyQuickDeliveryCallback -= OnBuyQuickDelivery;
		_com.BuyQuickDeliveryCallbackError -= OnBuyError;
		_com.BuyQuickReloadBallsCallback -= OnBuyQuickReloadBalls;
		_com.BuyQuickReloadBallsCallbackError -= OnBuyQuickReloadBallsError;
	}
	#endregion

	#region Connexion
	/// <summary>
	/// Boot sequence: server state first, then the login (see OnGetDisconnectedDatas).
	/// </summary>
	public void Connect()
	{
		DB_Debug.AddLog("GameData - Connect");
		GetDataCom().GetDisconnectedDatas();
	}

	private void OnGetDisconnectedDatas(IDictionary _answer)
	{
		// Le parseur a déjà rempli gameInfos et listBundles
		if (datas.gameInfos.maintenance)
		{
			DB_Debug.AddLog("GameData - maintenance");
			ShowMessage(Localization.instance.Get("Maintenance"), datas.gameInfos.maintenanceMessage, null);
			return;
		}

		if (datas.gameInfos.version > float.Parse(CurrentBundleVersion.version, CultureInfo.InvariantCulture))
		{
			DB_Debug.AddLog("GameData - update needed: " + datas.gameInfos.version);
			PopupBuilder.GetInstance().CreateValidationPopup().Init(
				Localization.instance.Get("Update"),
				Localization.instance.Get("LatestVersion"),
				OpenStore, null, null, null);
			return;
		}

		bundlesToLoad = datas.GetActivatedBundles();
		LoadNextBundle();
	}

	private void OnGetDisconnectedDatasError(string _error)
	{
		ShowMessage(Localization.instance.Get("ConnectionFailed"), _error, RetryConnect);
	}

	private void RetryConnect(object _param)
	{
		Connect();
	}

	private void OpenStore(object _param)
	{
		Application.OpenURL(GlobalStaticParameters.GameStoreURL);
		Application.Quit();
	}

	/// <summary>
	/// Bundles load one after the other, the downloader tracking a single download; the login
	/// follows the last one. A failed bundle is logged and skipped (Resources stay available).
	/// </summary>
	private void LoadNextBundle()
	{
		if (bundlesToLoad.Count == 0)
		{
			Login();
			return;
		}

		BundleData _bundle = bundlesToLoad[0];
		bundlesToLoad.RemoveAt(0);

		AssetBundleDownloader _downloader = AssetBundleDownloader.GetInstance();
		_downloader.successEvent -= OnBundleLoaded;
		_downloader.successEvent += OnBundleLoaded;
		_downloader.failEvent -= OnBundleFailed;
		_downloader.failEvent += OnBundleFailed;
		_downloader.LoadBundle(_bundle.name, datas.gameInfos.bundlesParentURL + _bundle.name, _bundle.version);
	}

	private void OnBundleLoaded(string _name, int _version)
	{
		DB_Debug.AddLog("GameData - bundle loaded: " + _name + " v" + _version);
		LoadNextBundle();
	}

	private void OnBundleFailed(string _error)
	{
		DB_Debug.AddLogError("GameData - " + _error);
		LoadNextBundle();
	}

	/// <summary>
	/// A saved account logs in again without any popup.
	/// </summary>
	private void Login()
	{
		if (PlayerPrefs.GetString("email") != string.Empty
			&& (PlayerPrefs.GetString("password") != string.Empty || PlayerPrefs.GetString("facebookKey") != string.Empty))
		{
			DB_Debug.AddLog("GameData - saved account: " + PlayerPrefs.GetString("email"));
			isGuest = false;
			GetDataCom().GetConnectionInfos();
		}
		else
		{
			ShowConnectionChoice(null);
		}
	}

	private void ShowConnectionChoice(object _param)
	{
		PopupBuilder.GetInstance().CreateChoicePopup().Init(
			Localization.instance.Get("Connection"),
			Localization.instance.Get("ConnectionChoice"),
			ShowLoginPopup, null,
			ShowAccountPopup, null,
			ConnectFacebook, null,
			ConnectGuest, null,
			null, null);
	}

	private void ShowLoginPopup(object _param)
	{
		PopupBuilder.GetInstance().CreateLoginPopup().Init(
			Localization.instance.Get("Login"), string.Empty,
			OnLoginPopupValid, null, ShowConnectionChoice, null, null, null);
	}

	/// <summary>
	/// The password stays plain here: GetConnectionInfos hashes it when no account is saved.
	/// </summary>
	private void OnLoginPopupValid(object _infos)
	{
		Hashtable _ht = (Hashtable)_infos;
		ClearSavedAccount();
		mailUtilisateur = _ht["Email"].ToString();
		passwordUtilisateur = _ht["Mdp"].ToString();
		facebookId = string.Empty;
		isGuest = false;
		GetDataCom().GetConnectionInfos();
	}

	private void ShowAccountPopup(object _param)
	{
		accountPopup = PopupBuilder.GetInstance().CreateAccountPopup();
		accountPopup.Init(
			Localization.instance.Get("CreateAccount"), string.Empty,
			OnAccountPopupValid, null, ShowConnectionChoice, null, null, null);
	}

	/// <summary>
	/// AccountPopup stays open until the account exists, so a refused mail can be corrected.
	/// </summary>
	private void OnAccountPopupValid(object _infos)
	{
		ClearSavedAccount();
		facebookId = string.Empty;
		isGuest = false;
		GetDataCom().CreateAccount((Hashtable)_infos);
	}

	/// <summary>
	/// CreateAccount left passwordUtilisateur already hashed (or empty for Facebook), so it is
	/// saved as is and the login goes through the saved-account branch.
	/// </summary>
	private void OnCreateAccount()
	{
		DB_Debug.AddLog("GameData - account created: " + mailUtilisateur);
		if (accountPopup != null)
		{
			accountPopup.DestroyPopup();
			accountPopup = null;
		}
		PlayerPrefs.SetString("email", mailUtilisateur);
		PlayerPrefs.SetString("password", passwordUtilisateur);
		PlayerPrefs.SetString("facebookKey", facebookId);
		PlayerPrefs.Save();
		GetDataCom().GetConnectionInfos();
	}

	private void OnCreateAccountError(string _error)
	{
		ShowMessage(Localization.instance.Get("AccountError"), _error, accountPopup == null ? new Popup.ObjectDelegate(ShowConnectionChoice) : null);
	}

	private void ConnectGuest(object _param)
	{
		ClearSavedAccount();
		// Every request carries the saved mail: the guest's is its device's, with no password, so no login at the next start
		PlayerPrefs.SetString("email", "guest_" + deviceIdentifier);
		isGuest = true;
		GetDataCom().GetDatas(true);
	}

	private void ConnectFacebook(object _param)
	{
		WeldeRenFacebook _facebook = WeldeRenFacebook.GetInstance();
		_facebook.OnDataReadyEvent -= OnFacebookDataReady;
		_facebook.OnDataReadyEvent += OnFacebookDataReady;
		_facebook.OnStatusEvent -= OnFacebookStatus;
		_facebook.OnStatusEvent += OnFacebookStatus;
		_facebook.init();
	}

	private void OnFacebookStatus(string _code, int _devID)
	{
		if (_code == "LOGINFAILED" || _code == "READDENY" || _code == "DISCONNECTED" || _code == "GRAPHFAILED")
		{
			WeldeRenFacebook.GetInstance().OnStatusEvent -= OnFacebookStatus;
			WeldeRenFacebook.GetInstance().OnDataReadyEvent -= OnFacebookDataReady;
			ShowMessage(Localization.instance.Get("LoginError"), Localization.instance.Get("FacebookError"), ShowConnectionChoice);
		}
	}

	private void OnFacebookDataReady()
	{
		WeldeRenFacebook.GetInstance().OnStatusEvent -= OnFacebookStatus;
		WeldeRenFacebook.GetInstance().OnDataReadyEvent -= OnFacebookDataReady;
		facebookId = WeldeRenFacebook.GetInstance().GetUserInfos()["id"].ToString();
		GetDataCom().DoesFacebookKeyExist(facebookId);
	}

	/// <summary>
	/// A known Facebook key logs in by that key; an unknown one creates the account first.
	/// </summary>
	private void OnDoesFacebookKeyExist(bool _exist)
	{
		Dictionary<string, object> _infos = WeldeRenFacebook.GetInstance().GetUserInfos();
		isGuest = false;
		if (_exist)
		{
			mailUtilisateur = _infos.ContainsKey("email") ? _infos["email"].ToString() : "no@facebook.mail";
			passwordUtilisateur = string.Empty;
			OnCreateAccount();
		}
		else
		{
			GetDataCom().CreateAccountFacebook(_infos);
		}
	}

	/// <summary>
	/// Codes: 1 account found and password right, 0 no such account, 2 wrong password.
	/// </summary>
	private void OnGetConnectionInfos(string _code)
	{
		DB_Debug.AddLog("GameData - connection infos: " + _code);
		if (_code == "1")
		{
			if (PlayerPrefs.GetString("email") == string.Empty)
			{
				PlayerPrefs.SetString("email", mailUtilisateur);
				PlayerPrefs.SetString("password", Md5(passwordUtilisateur));
				PlayerPrefs.DeleteKey("facebookKey");
				PlayerPrefs.Save();
			}
			GetDataCom().GetDatas(false);
		}
		else
		{
			ClearSavedAccount();
			ShowMessage(Localization.instance.Get("LoginError"),
				Localization.instance.Get(_code == "2" ? "WrongPassword" : "UnknownAccount"),
				ShowConnectionChoice);
		}
	}

	private void OnLoginError(string _error)
	{
		ShowMessage(Localization.instance.Get("LoginError"), _error, ShowConnectionChoice);
	}

	private void OnGetDatas(SaveDataContainer _data)
	{
		datas = _data;
		datas.UpdateHighestValues();
		if (!isGuest)
		{
			PlayerPrefs.SetString("pseudo", datas.player.pseudo);
			PlayerPrefs.Save();
		}

		DB_Debug.AddLog("GameData - end of loading: " + datas.player.pseudo + (isGuest ? " (guest)" : string.Empty));
		InAppFunctions.GetInstance().RequestProductData();
		if (OnEndLoadDatas != null)
			OnEndLoadDatas();
	}

	/// <summary>
	/// Guests may only play; this invites them into the account flow.
	/// </summary>
	public void ShowNoMoreGuestPopup()
	{
		PopupBuilder.GetInstance().CreateYesNoPopup().Init(
			Localization.instance.Get("NoMoreGuestTitle"),
			Localization.instance.Get("NoMoreGuest"),
			ShowConnectionChoice, null, null, null, null, null);
	}

	private void ClearSavedAccount()
	{
		PlayerPrefs.DeleteKey("email");
		PlayerPrefs.DeleteKey("password");
		PlayerPrefs.DeleteKey("facebookKey");
		PlayerPrefs.DeleteKey("pseudo");
		PlayerPrefs.Save();
	}

	private static string Md5(string _value)
	{
		using (MD5 _md5 = MD5.Create())
		{
			return UnityTools.ByteToString(_md5.ComputeHash(Encoding.ASCII.GetBytes(_value)));
		}
	}
	#endregion

	#region Coroutines du menu
	public void StartMenuCoroutines()
	{
		StopMenuCoroutines();
		StartCoroutine("UpdateAirCoroutine");
		StartCoroutine("UpdateDeliveryCoroutine");
	}

	public void StopMenuCoroutines()
	{
		StopCoroutine("UpdateAirCoroutine");
		StopCoroutine("UpdateDeliveryCoroutine");
	}

	/// <summary>
	/// One air point every airUpdateDelayMin minutes, counted from player.lastPlayerAirUpdate.
	/// delayBeforeAirUpdate is kept in step, since the menus count it from lastDataUpdateDeviceTime.
	/// </summary>
	private IEnumerator UpdateAirCoroutine()
	{
		while (true)
		{
			float _delay = datas.gameInfos.airUpdateDelayMin * 60f;
			if (_delay > 0f)
			{
				PlayerData _player = datas.player;
				while (System.DateTime.Now.Subtract(_player.lastPlayerAirUpdate).TotalSeconds >= _delay)
				{
					datas.UpdateAir();
					_player.lastPlayerAirUpdate = _player.lastPlayerAirUpdate.AddSeconds(_delay);
				}
				_player.delayBeforeAirUpdate = (float)_player.lastPlayerAirUpdate.AddSeconds(_delay).Subtract(datas.lastDataUpdateDeviceTime).TotalSeconds;
			}
			yield return new WaitForSeconds(1f);
		}
	}

	private IEnumerator UpdateDeliveryCoroutine()
	{
		while (true)
		{
			datas.UpdateObjectsDelivery();
			yield return new WaitForSeconds(1f);
		}
	}
	#endregion

	#region Réseau
	public void SendCouldJoinGame()
	{
		GetDataCom().CouldJoinGame(CurrentBundleVersion.version);
	}

	private void OnCouldJoinGame()
	{
		if (OnCouldJoinGameSuccess != null)
			OnCouldJoinGameSuccess();
	}

	private void OnCouldJoinGameError(string _error)
	{
		if (OnCouldJoinGameFail != null)
			OnCouldJoinGameFail(_error);
	}

	public void SendJoinGame()
	{
		GetDataCom().JoinGame();
	}

	public void SendLeaveQueueWhenGameFound()
	{
		GetDataCom().LeaveQueueWhenGameFound();
	}

	private void OnRemainingAir(int _remainingAir)
	{
		datas.player.AirActual = _remainingAir;
	}

	private void OnGetAwaitingTime(string _averageAwaitingTime)
	{
		if (onGetAwaitingTimeSuccess != null)
			onGetAwaitingTimeSuccess(_averageAwaitingTime);
	}

	public void SendEndGameDeathmatch(int _xfpd, int _xp, int _hitCount, int _outCount)
	{
		GetDataCom().SendEndGameDeathmatch(_xfpd, _xp, _hitCount, _outCount);
	}

	private void OnSendEndGameDeathmatch(int _xfpd, int _xp)
	{
		datas.player.XFPD = _xfpd;
		datas.player.XP = _xp;
	}

	/// <summary>
	/// The cost was already taken locally; the server total replaces it.
	/// </summary>
	public void SendUsedInstantRespawn(int _totalCost)
	{
		GetDataCom().SendUsedInstantRespawn(_totalCost);
	}

	private void OnSendUsedInstantRespawn(int _xfpd)
	{
		datas.player.XFPD = _xfpd;
	}

	/// <summary>
	/// The end of a competition: won or lost, the players, their hits, outs and decisive actions.
	/// </summary>
	public void SendEndGame(bool _winner, Dictionary<int, PlayerParams> _players, Hashtable _gameInfos)
	{
		endGameWinner = _winner;
		GetDataCom().EndGame(_winner, _players, _gameInfos, datas.GetEquippedBalls().id, 0);
	}

	private bool endGameWinner;

	private void OnEndGame()
	{
		if (endGameWinner)
			datas.player.victoryNbr++;
		else
			datas.player.defeatNbr++;
	}

	/// <summary>
	/// Equipment id 0 sends the new level alone.
	/// </summary>
	public void SendChangeLevelReward(int _equipmentId, int _level)
	{
		GetDataCom().ChangeLevelReward(_equipmentId, _level);
	}

	private void OnChangeLevelReward(Dictionary<string, object> _answer)
	{
		datas.player.level = System.Convert.ToInt32(_answer["level"]);
		EquipmentData _equipment = datas.GetEquipmentById(System.Convert.ToInt32(_answer["idEquipment"]));
		if (_equipment != null)
			SetOwned(_equipment);
	}

	public void SendUsedPromo(int _promoId)
	{
		GetDataCom().SendUsedPromo(_promoId);
	}

	public void SendSoloProgression(int _idWorld, int _idMap, int _stars)
	{
		GetDataCom().SetSoloProgression(_idWorld, _idMap, _stars);
	}

	/// <summary>
	/// The level keeps its best stars; a land finished for the first time gives its reward items.
	/// </summary>
	private void OnSetSoloProgression(Dictionary<string, object> _answer)
	{
		SoloLandsData _land = datas.GetSoloLandByID(System.Convert.ToInt32(_answer["idWorld"]));
		_land.GetLevelWithID(System.Convert.ToInt32(_answer["idMap"])).Load((string)_answer["stars"]);
		_land.UpdateTotalStars();
		bool _rewardObtained = bool.Parse((string)_answer["rewardObtained"]);
		if (_rewardObtained && !_land.rewardObtained)
		{
			foreach (EquipmentData _item in _land.rewardItems)
				SetOwned(_item);
		}
		_land.rewardObtained = _rewardObtained;
		datas.player.XFPD = System.Convert.ToInt32(_answer["xfpd"]);
		datas.player.XP = System.Convert.ToInt32(_answer["xp"]);
	}

	private void OnRequestError(string _error)
	{
		DB_Debug.AddLogError("GameData - " + _error);
	}
	#endregion

	#region Achats
	public void SendBuyFillInAir()
	{
		GetDataCom().BuyFillInAir();
	}

	private void OnBuyFillInAir(int _airActual, int _gold)
	{
		datas.player.AirActual = _airActual;
		datas.player.Gold = _gold;
	}

	/// <summary>
	/// The server records the order first; its answer starts the store purchase.
	/// </summary>
	public void SendAchatDataCom(string _productId, string _productName)
	{
		pendingProduct = _productId;
		GetDataCom().SendAchat(_productId, _productName);
	}

	private void OnSendAchat(IDictionary _answer)
	{
		string _product = _answer != null && _answer.Contains("productName") ? _answer["productName"].ToString() : pendingProduct;
		string _payload = _answer != null && _answer.Contains("payload") ? _answer["payload"].ToString() : string.Empty;
		InAppFunctions.GetInstance().purchaseAProduct(_product, _payload);
	}

	/// <summary>
	/// The server's record of how a store purchase ended; it credits what was paid itself.
	/// </summary>
	private void OnUpdateAchatState(IDictionary _answer)
	{
		DB_Debug.AddLog("GameData - purchase " + _answer["productName"] + ": " + _answer["state"]);
	}

	public void BuyBalls(int _ballId)
	{
		GetDataCom().BuyBalls(_ballId);
	}

	/// <summary>
	/// The bought balls become the current ones, as on the server.
	/// </summary>
	private void OnBuyBalls(IDictionary _answer)
	{
		UpdateMoney(_answer);
		datas.EquipBall(System.Convert.ToInt32(_answer["ballId"]));
		DestroyWaitingMessage();
		if (OnBuyBallsSuccess != null)
			OnBuyBallsSuccess();
	}

	public void EquipBalls(int _ballId)
	{
		GetDataCom().EquipBalls(_ballId);
	}

	private void OnEquipBalls(int _ballId)
	{
		datas.EquipBall(_ballId);
		DestroyWaitingMessage();
		if (OnEquipBallsSuccess != null)
			OnEquipBallsSuccess();
	}

	public void BuyQuickReloadBalls(int _ballId)
	{
		GetDataCom().BuyQuickReloadBalls(_ballId);
	}

	private void OnBuyQuickReloadBalls(IDictionary _answer)
	{
		UpdateMoney(_answer);
		if (OnQuickReloadSuccess != null)
			OnQuickReloadSuccess();
	}

	private void OnBuyQuickReloadBallsError(string _error)
	{
		DB_Debug.AddLogError("GameData - " + _error);
		if (OnQuickReloadFail != null)
			OnQuickReloadFail(_error);
	}

	/// <summary>
	/// A delivery delay leaves the item unowned; UpdateObjectsDelivery hands it over when the delay,
	/// counted from lastDataUpdateDeviceTime, has run out.
	/// </summary>
	public void BuyEquipment(int _equipmentId)
	{
		GetDataCom().BuyEquipment(_equipmentId);
	}

	private void OnBuyEquipment(IDictionary _answer)
	{
		UpdateMoney(_answer);
		int _equipmentId = System.Convert.ToInt32(_answer["equipmentId"]);
		EquipmentData _equipment = datas.GetEquipmentById(_equipmentId);
		float _delay = _answer.Contains("deliveryDelay") ? float.Parse(_answer["deliveryDelay"].ToString(), CultureInfo.InvariantCulture) : 0f;
		if (_delay > 0f)
		{
			AddOwnedColor(_equipment, _equipment.baseColor, true);
			_equipment.remainingDeliveryTime = _delay + (float)System.DateTime.Now.Subtract(datas.lastDataUpdateDeviceTime).TotalSeconds;
		}
		else
		{
			SetOwned(_equipment);
		}
		DestroyWaitingMessage();
		if (OnBuyEquipmentSuccess != null)
			OnBuyEquipmentSuccess(_equipmentId);
	}

	public void CallBuyQuickDelivery(int _equipmentId)
	{
		GetDataCom().BuyQuickDelivery(_equipmentId);
	}

	/// <summary>
	/// The item is handed over at once, so the shop is told as for a bought item.
	/// </summary>
	private void OnBuyQuickDelivery(IDictionary _answer)
	{
		UpdateMoney(_answer);
		int _equipmentId = System.Convert.ToInt32(_answer["equipmentId"]);
		SetOwned(datas.GetEquipmentById(_equipmentId));
		DestroyWaitingMessage();
		if (OnBuyEquipmentSuccess != null)
			OnBuyEquipmentSuccess(_equipmentId);
	}

	public void BuyColor(int _equipmentId, int _colorId)
	{
		GetDataCom().BuyColor(_equipmentId, _colorId);
	}

	private void OnBuyColor(IDictionary _answer)
	{
		UpdateMoney(_answer);
		int _equipmentId = System.Convert.ToInt32(_answer["equipmentId"]);
		int _colorId = System.Convert.ToInt32(_answer["colorId"]);
		AddOwnedColor(datas.GetEquipmentById(_equipmentId), datas.GetColorById(_colorId), false);
		UnlockShopColor(_equipmentId, _colorId);
		DestroyWaitingMessage();
		if (OnBuyColorSuccess != null)
			OnBuyColorSuccess(_equipmentId, _colorId);
	}

	public void EquipItem(int _equipmentId, int _oldEquipmentId, int _colorId)
	{
		GetDataCom().EquipItem(_equipmentId, _oldEquipmentId, _colorId);
	}

	/// <summary>
	/// EquipEquipment unequips the item worn in the same slot and switches the colour.
	/// </summary>
	private void OnEquipItem(IDictionary _answer)
	{
		int _equipmentId = System.Convert.ToInt32(_answer["equipmentId"]);
		int _colorId = System.Convert.ToInt32(_answer["colorId"]);
		datas.EquipEquipment(_equipmentId, _colorId);
		DestroyWaitingMessage();
		if (OnEquipItemSuccess != null)
			OnEquipItemSuccess(_equipmentId, _colorId);
	}

	/// <summary>
	/// datas is left as it was; the player is told why.
	/// </summary>
	private void OnBuyError(string _error)
	{
		DestroyWaitingMessage();
		ShowMessage(Localization.instance.Get("Purchase"), _error, null);
	}

	private void UpdateMoney(IDictionary _answer)
	{
		if (_answer.Contains("xfpd"))
			datas.player.XFPD = System.Convert.ToInt32(_answer["xfpd"]);
		if (_answer.Contains("gold"))
			datas.player.Gold = System.Convert.ToInt32(_answer["gold"]);
	}

	private void SetOwned(EquipmentData _equipment)
	{
		_equipment.owned = true;
		_equipment.remainingDeliveryTime = 0f;
		AddOwnedColor(_equipment, _equipment.baseColor, true);
		UnlockShopColor(_equipment.id, _equipment.baseColor.id);
	}

	/// <summary>
	/// Unlocks a colour's cell in the shop when its item is the one shown, as UpdateObjectsDelivery does.
	/// </summary>
	private void UnlockShopColor(int _equipmentId, int _colorId)
	{
		if (HC_ShopProductMenu.Instance != null)
			HC_ShopProductMenu.Instance.UpdateEquippedColor(_equipmentId, _colorId, 0);
	}

	/// <summary>
	/// A colour new to the item is added owned; the first one also becomes the item's current one.
	/// </summary>
	private void AddOwnedColor(EquipmentData _equipment, ColorData _color, bool _equipIfFirst)
	{
		if (_color == null)
			return;
		EquipedEquipmentColorData _owned = _equipment.GetActualColorWithID(_color.id);
		if (_owned == null)
		{
			_owned = new EquipedEquipmentColorData();
			_owned.equipmentColor = _color;
			_owned.equiped = _equipIfFirst && _equipment.GetActualCurrentColor() == null;
			_equipment.listActualColors.Add(_owned);
		}
		_owned.owned = true;
	}

	private void DestroyWaitingMessage()
	{
		if (PopupBuilder.GetInstance() != null)
			PopupBuilder.GetInstance().DestroyWaitingMessage();
	}

	private void ShowMessage(string _title, string _text, Popup.ObjectDelegate _onClose)
	{
		PopupBuilder.GetInstance().CreateValidationPopup().Init(_title, _text, null, null, _onClose, null);
	}
	#endregion
}
