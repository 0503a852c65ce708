/*
 * Buy button for either a store product or an air refill. With a Product_ID it sends the purchase
 * through GameData. Otherwise it offers to fill the tank when air is below the tank maximum, or
 * reports that the tank is full. The label shows the product entry once the product list has
 * loaded.
 */
using UnityEngine;

public class BuyButton : MonoBehaviour {	
	GameData _Data;
	Localization _Loc;
	
	public UILabel label;
	
	//Pour l'achat des produits en Euros
	public string Product_ID = string.Empty;
	public float Product_Price = 99.99f;
	public string Product_Name = string.Empty;
	public string Currency = string.Empty;
	
	void Awake()
	{
		_Data = GameData.GetInstance();
		_Loc = Localization.instance;
		Init();
	}
	
	void Init()
	{
		_OnGUI();
	}

	public void DoBuy()
    {
		// An empty Product_ID selects the air refill path.
		if(Product_ID != string.Empty)
		{
			GameData.GetInstance().SendAchatDataCom(Product_ID, Product_Name);
		}
		else if(_Data.datas.player.AirActual < _Data.datas.player.currentTank.maxAir)
		{
			PopupBuilder.GetInstance().CreateYesNoPopup()
				.Init (
					_Loc.Get("FillInAir"),
					string.Format(_Loc.Get("FillAirValidation"), "2"),
					ValidFillInAir,
					null);
		}
		else
		{
			PopupBuilder
				.GetInstance()
				.CreateValidationPopup()
				.Init(_Loc.Get("FillInAir"), _Loc.Get("MaxAir"));
		}
	}
	
	void ValidFillInAir (object _param)
	{
		_Data.SendBuyFillInAir();
	}
	
	void _OnGUI()
	{
		if(label != null && InAppFunctions.productList.Count != 0)
		{
			// Looks up by Product_ID, so a button with a label needs an ID present in productList.
			label.text = InAppFunctions.productList[Product_ID].ToString();
		}
	}
}
