/*
 * Local back end named by DataCom.GetLocalDataComInstance (Resources prefab "LocalDataCom"). Nothing
 * in the game calls it: every operation is an empty override, so no callback ever fires. Only the
 * time of the last data update has a value, the one kept in GameData's datas.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Each override takes its arguments and drops them: none is read, stored or changed, so a caller
/// given this class gets neither a server round trip nor a change to GameData from these calls.
/// </summary>
public class LocalDataCom : DataCom
{
	public override void GetConnectionInfos() {}
	public override void DoesFacebookKeyExist(string _facebookKey) {}
	public override void CreateAccount(Hashtable _infos) {}
	public override void CreateAccountFacebook(Dictionary<string, object> _infosUser) {}
	public override void LinkToFacebook(string _facebookKey) {}
	public override void AddDeviceToAccount(string _facebookKey) {}
	public override void SaveElo(int _elo) {}
	/// <summary>
	/// GetDatas and GetDisconnectedDatas load nothing here, so GameData's datas stay as they were
	/// before the call, whether _guest is true or false.
	/// </summary>
	public override void GetDatas(bool _guest) {}
	public override void GetDisconnectedDatas() {}
	public override void CouldJoinGame(string _version) {}
	public override void LeaveQueueWhenGameFound() {}
	public override void JoinGame() {}
	/// <summary>
	/// The match start and end take the players' PlayerParams dictionaries; these bodies leave
	/// those dictionaries and _gameInfos exactly as the caller passed them.
	/// </summary>
	public override void StartGame(int _masterClientID, float _averageWaitingTime, string _mapName, Dictionary<int,PlayerParams> _playersInfos) {}
	public override void EndGame(bool _winner, Dictionary<int,PlayerParams> _players, Hashtable _gameInfos, int _billeId, int _nbrBilles) {}
	public override void SetSoloProgression(int _idWorld, int _idMap, int _stars) {}
	public override void BuyFillInAir() {}
	public override void BuyTankUpgrade(int _tankId) {}
	/// <summary>
	/// Buy calls spend and grant nothing here: the ids passed, such as _ballsId or _equipmentId,
	/// are not checked against any list.
	/// </summary>
	public override void BuyBalls(int _ballsId) {}
	public override void BuyQuickReloadBalls(int _ballsId) {}
	public override void BuyEquipment(int _equipmentId) {}
	public override void BuyPackage(int _packageId) {}
	public override void BuyQuickDelivery(int _equipmentId) {}
	public override void BuyColor(int _equipmentId, int _colorId) {}
	public override void BuyEquipmentUpgrade(int _equipmentId, int _equipmentUpgradeId) {}
	public override void BuyMecanoUpgrade(int _equipmentId, int _mecanoUpgradeId) {}
	public override void EquipItem(int _equipmentId, int _oldId, int _colorId) {}
	public override void EquipBalls(int _ballId) {}
	public override void SendAchat(string _product, string _type) {}
	/// <summary>
	/// A purchase reported by InAppFunctions.OnPurchaseCompleted, whether "Purchased" or "Failed",
	/// is kept nowhere by this back end.
	/// </summary>
	public override void UpdateAchatState(string _product, string _payload, string _state, string _orderId) {}
	public override void GetSku() {}
	public override void SavePurchase(bool _gold, int _amount, int _purchaseKey) {}
	public override void ValidPurchase(int _purchaseKey) {}
	public override void DoAchievment(int _idAchievment) {}
	public override void GetAwaitingTime() {}
	public override void SaveStat() {}

	/// <summary>
	/// Reads GameData's container anew on each call, so a later change to lastDataUpdateDeviceTime
	/// shows in the next result; nothing in this class sets it.
	/// </summary>
	public override System.DateTime GetLastDataUpdateDeviceTime()
	{
		return GameData.GetInstance().datas.lastDataUpdateDeviceTime;
	}

	public override void UpdateLocalisationPlayer(float _latitude, float _longitude) {}
	public override void SendEndLocalisationPlayer() {}
	public override void GetActu() {}
	public override void GetPendingPurchase() {}
	public override void SendIosRegistrationId(string registrationId) {}
	public override void SendUsedInstantRespawn(int usedInstantRespawnTotalCost) {}
	/// <summary>
	/// The deathmatch results (xfpValue, expValue, hitCount, outCount) go nowhere, so no earnings
	/// reach the player from here.
	/// </summary>
	public override void SendEndGameDeathmatch(int xfpValue, int expValue, int hitCount, int outCount) {}
	public override void AddFriend(string _friendName) {}
	public override void DeleteFriend(string _friendName) {}
	public override void ChangeLevelReward(int _equipmentId, int _level) {}
	public override void SendUsedPromo(int _promoID) {}
}
