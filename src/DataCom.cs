/*
 * Defines the common contract for the game's data back ends and hands out one shared instance of
 * each kind. Callers assign the public success and error delegate fields for an operation, then
 * call the matching abstract method. Subclasses decide how and when those delegates are invoked.
 * The two static getters lazily resolve a scene object, creating it from a Resources prefab when
 * it is missing, and cache its component in a static field so later calls skip the search. Awake
 * keeps that object alive across scene loads, so the cached reference stays usable for the whole
 * session.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Abstract MonoBehaviour, so concrete instances exist only as components on GameObjects, here
/// reached through the two static getters rather than built with new.
/// </summary>
public abstract class DataCom : MonoBehaviour {
	protected DataCom(){}

	/// <summary>
	/// Each delegate type describes the shape of a result rather than one operation, so several
	/// operations below reuse the same type.
	/// </summary>
	public delegate void AchievmentsCallback(List<AchievementData> _achievments);
	public delegate void BallsCallback(List<BallData> _balls);
	public delegate void BoolCallback(bool _value);
	public delegate void BundlesCallback(List<BundleData> _bundles);
	public delegate void DataCallback(SaveDataContainer _value);
	public delegate void DictionaryActuCallback(Dictionary<string, object> _answer);
	public delegate void DictionaryBuyCallback(IDictionary _value);
	public delegate void DictionarySetSoloProgressionCallback(Dictionary<string, object> _answer);
	public delegate void DiscountsCallback(List<DiscountData> _discounts);
	public delegate void DualIntCallback(int _value1,int _value2);
	public delegate void EquipementUpgradesCallback(List<EquipmentUpgradeData> _equipmentUpgrades);
	public delegate void EquipmentsCallback(List<EquipmentData> _equipments);
	public delegate void FieldsCallback(List<FieldData> _fields);
	public delegate void GameInfosCallback(GameInfos _gameInfos);
	public delegate void GameTypesCallback(List<GameTypeData> _gameTypes);
	public delegate void IntCallback(int _value);
	public delegate void ListAddFriendCallback(List<object> _friends);
	public delegate void MecanoUpgradesCallback(List<MecanoUpgradeData> _mecanoUpgrades);
	public delegate void PlayerCallback(PlayerData _player);
	public delegate void RanksCallback(List<RankData> _fields);
	public delegate void ShopsCallback(List<ShopData> _shops);
	public delegate void StringCallback(string _value);
	public delegate void TanksCallback(List<TankData> _tanks);
	public delegate void VoidCallback();

	/// <summary>
	/// Fields come in pairs: a success delegate named after an abstract method and a matching
	/// StringCallback whose name ends in Error. Because they are public fields, assigning with =
	/// replaces any earlier handler, while += chains handlers so every one runs on invoke.
	/// </summary>
	public StringCallback GetConnectionInfosCallback;
	public StringCallback GetConnectionInfosCallbackError;
	public BoolCallback DoesFacebookKeyExistCallback;
	public StringCallback DoesFacebookKeyExistCallbackError;
	public VoidCallback CreateAccountCallback;
	public StringCallback CreateAccountCallbackError;
	public VoidCallback SaveEloCallBack;
	public StringCallback SaveEloCallBackError;
	public VoidCallback LinkToFacebookCallback;
	public StringCallback LinkToFacebookCallbackError;
	public VoidCallback AddDeviceToAccountCallback;
	public StringCallback AddDeviceToAccountCallbackError;
	public DataCallback GetDatasCallback;
	public StringCallback GetDatasCallbackError;
	/// <summary>
	/// Unlike GetDatas, which has a typed DataCallback, this result arrives as a raw IDictionary.
	/// </summary>
	public DictionaryBuyCallback GetDisconnectedDatasCallback;
	public StringCallback GetDisconnectedDatasCallbackError;
	public StringCallback StartGameCallback;
	public StringCallback StartGameCallbackError;
	public VoidCallback CouldJoinGameCallback;
	public StringCallback CouldJoinGameCallbackError;
	public IntCallback JoinGameCallback;
	public StringCallback JoinGameCallbackError;
	public IntCallback LeaveQueueWhenGameFoundCallback;
	public StringCallback LeaveQueueWhenGameFoundCallbackError;
	public VoidCallback EndGameCallback;
	public StringCallback EndGameCallbackError;
	public DualIntCallback BuyFillInAirCallback;
	public StringCallback BuyFillInAirCallbackError;
	public IntCallback BuyTankUpgradeCallback;
	public StringCallback BuyTankUpgradeCallbackError;
	public DictionaryBuyCallback BuyBallsCallback;
	public StringCallback BuyBallsCallbackError;
	public DictionaryBuyCallback BuyQuickReloadBallsCallback;
	public StringCallback BuyQuickReloadBallsCallbackError;
	public DictionaryBuyCallback BuyEquipmentCallback;
	public StringCallback BuyEquipmentCallbackError;
	public DictionaryBuyCallback BuyPackageCallback;
	public StringCallback BuyPackageCallbackError;
	public DictionaryBuyCallback BuyQuickDeliveryCallback;
	public StringCallback BuyQuickDeliveryCallbackError;
	public DictionaryBuyCallback BuyColorCallback;
	public StringCallback BuyColorCallbackError;
	public DictionaryBuyCallback BuyEquipmentUpgradeCallback;
	public StringCallback BuyEquipmentUpgradeCallbackError;
	public DualIntCallback BuyMecanoUpgradeCallback;
	public StringCallback BuyMecanoUpgradeCallbackError;
	public DictionaryBuyCallback EquipItemCallback;
	public StringCallback EquipItemCallbackError;
	public IntCallback EquipBallCallback;
	public StringCallback EquipBallCallbackError;
	public VoidCallback SavePurchaseCallback;
	public StringCallback SavePurchaseCallbackError;
	public VoidCallback ValidPurchaseCallback;
	public StringCallback ValidPurchaseCallbackError;	
	public IntCallback DoAchievmentCallback;
	public StringCallback DoAchievmentCallbackError;
	public StringCallback GetAwaitingTimeCallback;
	public StringCallback GetAwaitingTimeCallbackError;
	public DictionaryBuyCallback SendAchatCallback;
	public StringCallback SendAchatCallbackError;
	public DictionaryBuyCallback UpdateAchatStateCallback;
	public StringCallback UpdateAchatStateCallbackError;
	public DictionaryBuyCallback GetSkuCallback;
	public StringCallback GetSkuCallbackError;
	/// <summary>
	/// The news result reuses the friend-list delegate type, since both deliver a
	/// List&lt;object&gt;.
	/// </summary>
	public ListAddFriendCallback GetActuCallback;
	public StringCallback GetActuCallbackError;
	/// <summary>
	/// The pending-purchase result reuses the news dictionary delegate type.
	/// </summary>
	public DictionaryActuCallback GetPendingPurchaseCallback;
	public StringCallback GetPendingPurchaseCallbackError;
	public DictionarySetSoloProgressionCallback SetSoloProgressionCallback;
	public StringCallback SetSoloProgressionCallbackError;
	public StringCallback SendIosRegistrationIdCallback;
	public StringCallback SendIosRegistrationIdCallbackError;
	public IntCallback SendUsedInstantRespawnCallback;
	public StringCallback SendUsedInstantRespawnCallbackError;
	public DualIntCallback SendEndGameDeathmatchCallback;
	public StringCallback SendEndGameDeathmatchCallbackError;
	public ListAddFriendCallback AddFriendCallback;
	public StringCallback AddFriendCallbackError;
	public ListAddFriendCallback DeleteFriendCallback;
	public StringCallback DeleteFriendCallbackError;
	public DictionaryActuCallback ChangeLevelRewardCallback;
	public StringCallback ChangeLevelRewardCallbackError;

	/// <summary>
	/// Every operation returns void except GetLastDataUpdateDeviceTime. Results reach callers only
	/// through the delegate fields above, and only an implementation determines whether that
	/// happens during the call or later.
	/// </summary>
	public abstract void GetConnectionInfos();
	public abstract void DoesFacebookKeyExist(string _facebookKey);
	public abstract void CreateAccount(Hashtable _infos);
	/// <summary>
	/// CreateAccountFacebook has no callback pair of its own declared here. The same holds for
	/// SaveStat, the two localisation methods and SendUsedPromo.
	/// </summary>
	public abstract void CreateAccountFacebook (Dictionary<string, object> _infosUser);
	public abstract void LinkToFacebook(string _facebookKey);
	public abstract void AddDeviceToAccount(string _facebookKey);
	public abstract void SaveElo(int _elo);
	public abstract void GetDatas (bool _guest);
	public abstract void GetDisconnectedDatas();
	public abstract void CouldJoinGame (string _version);
	public abstract void LeaveQueueWhenGameFound ();
	public abstract void JoinGame ();
	public abstract void StartGame (int _masterClientID, float _averageWaitingTime, string _mapName, Dictionary<int,PlayerParams> _playersInfos);
	public abstract void EndGame (bool _winner, Dictionary<int,PlayerParams> _players, Hashtable _gameInfos, int _billeId, int _nbrBilles);
	public abstract void SetSoloProgression (int _idWorld, int _idMap, int _stars);
	public abstract void BuyFillInAir();
	public abstract void BuyTankUpgrade(int _tankId);
	public abstract void BuyBalls(int _ballsId);
	public abstract void BuyQuickReloadBalls(int _ballsId);
	public abstract void BuyEquipment(int _equipmentId);
	public abstract void BuyPackage(int _packageId);
	public abstract void BuyQuickDelivery(int _equipmentId);
	public abstract void BuyColor(int _equipmentId,int _colorId);
	public abstract void BuyEquipmentUpgrade(int _equipmentId, int _equipmentUpgradeId);
	public abstract void BuyMecanoUpgrade(int _equipmentId, int _mecanoUpgradeId);
	public abstract void EquipItem(int _equipmentId,int _oldId,int _colorId);	
	public abstract void EquipBalls (int _ballId);
	public abstract void SendAchat (string _product, string _type);
	public abstract void UpdateAchatState (string _product, string _payload, string _state, string _orderId);
	public abstract void GetSku();
	public abstract void SavePurchase (bool _gold,int _amount, int _purchaseKey);
	public abstract void ValidPurchase (int _purchaseKey);
	public abstract void DoAchievment(int _idAchievment);
	public abstract void GetAwaitingTime();
	public abstract void SaveStat ();
	/// <summary>
	/// The only synchronous query in the contract: the caller gets the time directly, not through a
	/// callback.
	/// </summary>
	public abstract System.DateTime GetLastDataUpdateDeviceTime();
	public abstract void UpdateLocalisationPlayer(float _latitude, float _longitude);
	public abstract void SendEndLocalisationPlayer();
	public abstract void GetActu();
	public abstract void GetPendingPurchase();
	public abstract void SendIosRegistrationId (string registrationId);
	public abstract void SendUsedInstantRespawn (int usedInstantRespawnTotalCost);
	public abstract void SendEndGameDeathmatch (int xfpValue, int expValue, int hitCount, int outCount);
	public abstract void AddFriend (string _friendName);
	public abstract void DeleteFriend (string _friendName);
	public abstract void ChangeLevelReward(int _equipmentId, int _level);
	public abstract void SendUsedPromo(int _promoID);

	/// <summary>
	/// Static caches shared by every caller, one per back end. They are typed as DataCom, but each
	/// holds the concrete OnlineDataCom or LocalDataCom component found by the getters.
	/// </summary>
	private static DataCom OnlineDataComInstance;
	private static DataCom LocalDataComInstance;
	
	/// <summary>
	/// Keeping the GameObject across scene loads means the static cache and the name lookup keep
	/// pointing at the same object. If the object is destroyed anyway, Unity's overloaded == makes
	/// the cached reference compare equal to null, and the getter resolves it again.
	/// </summary>
	private void Awake(){
		DontDestroyOnLoad(gameObject);
	}
	
	/// <summary>
	/// Resolution order: the cached component, then a scene object named exactly OnlineDataCom,
	/// then a new copy of the Resources prefab of that name. The object is found by name, so any
	/// object called OnlineDataCom already in the scene wins over the prefab.
	/// </summary>
	public static DataCom GetOnlineDataComInstance(){
		if(OnlineDataComInstance == null){
			GameObject _onlineDataComClone = GameObject.Find("OnlineDataCom");
			if(_onlineDataComClone == null){
				_onlineDataComClone = Instantiate(Resources.Load("OnlineDataCom")) as GameObject;
				// Instantiate names the copy OnlineDataCom(Clone). Renaming it back lets a later
				// GameObject.Find by the plain name locate it after the static cache has been
				// cleared.
				_onlineDataComClone.name = "OnlineDataCom";
			}
			// If the object carries no OnlineDataCom component, GetComponent yields null and the
			// cache stays empty. The next call then repeats the search.
			OnlineDataComInstance = _onlineDataComClone.GetComponent<OnlineDataCom>();
		}
		return OnlineDataComInstance;
	}

	/// <summary>
	/// Same lazy find-or-create pattern with its own name, prefab and cache. Online and local
	/// instances are independent, so both can exist at once.
	/// </summary>
	public static DataCom GetLocalDataComInstance(){
		if(LocalDataComInstance == null){
			GameObject _localDataComClone = GameObject.Find("LocalDataCom");
			if(_localDataComClone == null){
				// Instantiate returns an Object. The as cast gives null rather than throwing if
				// the loaded asset is not a GameObject.
				_localDataComClone = Instantiate(Resources.Load("LocalDataCom")) as GameObject;
				_localDataComClone.name = "LocalDataCom";
			}
			LocalDataComInstance = _localDataComClone.GetComponent<LocalDataCom>();
		}
		return LocalDataComInstance;
	}
}
