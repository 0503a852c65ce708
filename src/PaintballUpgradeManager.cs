/*
 * Builds the paintball upgrade list and runs its purchase flow. InitCoroutine must be started as a
 * coroutine; it creates one element per ball in GameData and subscribes to the purchase success
 * event. An element's click calls BuyPaintball, and the yes/no popup calls ValidateBuyPaintball so
 * GameData performs the purchase. OnBuyBallsSuccess then redraws every row against the newly
 * equipped ball.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PaintballUpgradeManager : MonoBehaviour
{
	Localization _Loc;
	GameData _Data;
	
	public UITable paintballTable;
	public GameObject paintballElementPrefab;
	
	List<PaintballUpgradeElement> paintballsElements = new List<PaintballUpgradeElement>();
	
	void OnDestroy()
	{
		// Removes the handler added in InitCoroutine. The null check covers a manager destroyed
		// before InitCoroutine ran.
		if(_Data != null)
			_Data.OnBuyBallsSuccess -= OnBuyBallsSuccess;
	}
	
	public IEnumerator InitCoroutine()
	{
		_Loc = Localization.instance;
		_Data = GameData.GetInstance();
		// Each load (a guest who then logs in, say) draws the list anew for its balls.
		_Data.OnBuyBallsSuccess -= OnBuyBallsSuccess;
		_Data.OnBuyBallsSuccess += OnBuyBallsSuccess;
		foreach(PaintballUpgradeElement old in paintballsElements)
			Destroy(old.gameObject);
		paintballsElements.Clear();
		
		foreach(BallData paintball in _Data.datas.listBalls)
		{
			GameObject newPaintballElement = NGUITools.AddChild(paintballTable.gameObject,paintballElementPrefab);
			// Names use two digits, so id 7 becomes "07".
			newPaintballElement.name = paintball.id.ToString("00");
			PaintballUpgradeElement newUpgrade = newPaintballElement.GetComponent<PaintballUpgradeElement>();
			
			newUpgrade.Init(this,paintball,GameData.GetInstance().datas.player.CurrentBall);
			paintballsElements.Add(newUpgrade);
		}
		
		// Waits until the end of the frame so the new children are in place before the table lays
		// them out.
		yield return new WaitForEndOfFrame();
		
		paintballTable.Reposition();
	}
	
	void ReinitTable()
	{
		foreach(PaintballUpgradeElement peue in paintballsElements)
		{
			peue.Init(this,peue.paintball,GameData.GetInstance().datas.player.CurrentBall);
		}
	}
	
	public void BuyPaintball(BallData _paintball)
	{
		int cost = _paintball.goldCost;
		string currencyUsed = "<gold>";
		
		// A gold price wins. Only when goldCost is 0 or below is the XFPD price used, so a ball
		// costing 0 gold and 500 XFPD shows 500 with "<xfp$>".
		if(cost <= 0)
		{
			cost = _paintball.xfpdCost;
			currencyUsed = "<xfp$>";
		}
		
		if(_Data.datas.player.Gold >= _paintball.goldCost
			&& _Data.datas.player.XFPD >= _paintball.xfpdCost)
		{
			// The ball id travels as the popup's parameter and comes back to ValidateBuyPaintball,
			// which casts it to int.
			PopupBuilder.GetInstance().CreateYesNoPopup().Init
			(
				_Loc.Get("PaintballsUpgrade"),
				string.Format(
					_Loc.Get("DoWantUpgradePaintballs"),
					_Data.datas.player.CurrentBall.rank,
					_Data.datas.player.CurrentBall.brand.name,
					_Data.datas.player.CurrentBall.name,
					
					_paintball.rank,
					_paintball.brand.name,
					_paintball.name,
					
					cost,
					currencyUsed
				),
				ValidateBuyPaintball,
				_paintball.id
			);
		}
		else
		{
			PopupBuilder.GetInstance().CreateValidationPopup().Init
			(
				_Loc.Get("PaintballsUpgrade"),
				_Loc.Get("NotEnoughCredits")
			);
		}
	}
	
	void ValidateBuyPaintball(object _id)
	{
		_Data.BuyBalls((int)_id);
	}
	
	void OnBuyBallsSuccess()
	{
		ReinitTable();
		
		PopupBuilder.GetInstance().CreateValidationPopup().Init
			(
				_Loc.Get("PaintballsUpgrade"),
				_Loc.Get("PaintballsUpgradeSuccess")
			);
	}
}
