/*
 * Keeps the topbar's air, gold, XFPD and ball displays in step with the player data held by
 * GameData. Enabling waits for GameData.OnEndLoadDatas, then subscribes one handler per player
 * value and pushes the current values once; disabling removes those handlers. Awake caches
 * GameData and the sibling TopbarManager that every handler writes to.
 */
using UnityEngine;

public class TopbarManagerUsage : MonoBehaviour
{
	private TopbarManager topbar;
	private GameData _Data;
	
	private void Awake ()
	{
		_Data = GameData.GetInstance ();
		topbar 	= GetComponent<TopbarManager>();
	}
	
	private void OnEnable ()
	{
		GameData.OnEndLoadDatas += SubscribeCallbacks;
	}

	private void OnDisable ()
	{
		GameData.OnEndLoadDatas -= SubscribeCallbacks;
		UnsubscribeCallbacks();
	}
	
	private void SubscribeCallbacks ()
	{
		// Each load brings a new player (a guest who then logs in, say), whose values are followed.
        _Data.datas.player.OnAirActualModified += OnAirActualModified;		
		_Data.datas.player.OnGoldModified += OnGoldModified;
		_Data.datas.player.OnXFPDModified += OnXFPDModified;
		_Data.datas.player.OnCurrentBallModified += OnCurrentBallModified;

        // Subscribing alone shows nothing until a value changes, so current values are pushed now.
        ForceRefeshValues();
	}
	
	private void UnsubscribeCallbacks ()
	{
		_Data.datas.player.OnAirActualModified -= OnAirActualModified;	
		_Data.datas.player.OnGoldModified -= OnGoldModified;
		_Data.datas.player.OnXFPDModified -= OnXFPDModified;
		_Data.datas.player.OnCurrentBallModified -= OnCurrentBallModified;
	}

	private void OnAirActualModified (int newAirValue)
	{
        DB_Debug.AddLog("Air modified: " + newAirValue);
		topbar.setAir(newAirValue);
	}
	
	private void OnXFPDModified (int newXFPDValue)
	{
		topbar.setXfps(newXFPDValue);
	}
	
	private void OnGoldModified (int newGoldValue)
	{
		topbar.setGold(newGoldValue);
	}
	
	private void OnCurrentBallModified (int _newRank)
	{
		topbar.setBalls(_newRank);
	}
	
	private void ForceRefeshValues ()
	{
        // Each property is assigned its own value so the assignment passes through its setter;
        // this method calls no topbar method itself.
        _Data.datas.player.AirActual = _Data.datas.player.AirActual;
		_Data.datas.player.XFPD = _Data.datas.player.XFPD;
		_Data.datas.player.Gold = _Data.datas.player.Gold;
		_Data.datas.player.CurrentBall = _Data.datas.player.CurrentBall;
	}
			
	private void ValidFillInAir(object _param)
	{
		_Data.SendBuyFillInAir();
	}
}
