/*
 * Store purchases in real money, through the Prime31 store plug-in. One persistent instance, found
 * or created like the other managers. purchaseAProduct buys a product by its store id and tells
 * the web service how the purchase ended (UpdateAchatState). RequestProductData asks the store for
 * the promotions' products once the data are loaded: productList holds the price text of each product
 * the store listed, by product id, and each promotion gets its product.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Prime31;

public class InAppFunctions : MonoBehaviour
{
	private static InAppFunctions Instance;

	public static Dictionary<string, string> productList = new Dictionary<string, string>();

	public static InAppFunctions GetInstance()
	{
		if (Instance == null)
		{
			GameObject _go = GameObject.Find("InAppFunctions");
			if (_go == null)
			{
				Object _prefab = Resources.Load("InAppFunctions");
				if (_prefab != null)
				{
					_go = Instantiate(_prefab) as GameObject;
					_go.name = "InAppFunctions";
				}
				else
				{
					_go = new GameObject("InAppFunctions");
				}
			}

			Instance = _go.GetComponent<InAppFunctions>();
			if (Instance == null)
				Instance = _go.AddComponent<InAppFunctions>();
		}

		return Instance;
	}

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	public void RequestProductData()
	{
		SaveDataContainer _datas = GameData.GetInstance().datas;
		string[] _skus = _datas.listPromos.Select(p => p.sku).ToArray();
		IAP.requestProductData(_skus, _skus, delegate(List<IAPProduct> _products)
		{
			foreach (IAPProduct _product in _products)
			{
				productList[_product.productId] = _product.price;
				PromoData _promo = _datas.GetPromoBySku(_product.productId);
				if (_promo != null)
					_promo.SetStoreProduct(_product);
			}
		});
	}

	public void purchaseAProduct(string _sku, string _payload)
	{
		DB_Debug.AddLog("InAppFunctions - purchase: " + _sku);
		IAP.purchaseConsumableProduct(_sku, delegate(bool _success, string _error)
		{
			OnPurchaseCompleted(_sku, _payload, _success, _error);
		});
	}

	private void OnPurchaseCompleted(string _sku, string _payload, bool _success, string _error)
	{
		if (_success)
		{
			DB_Debug.AddLog("InAppFunctions - purchased: " + _sku);
		}
		else
		{
			DB_Debug.AddLogError("InAppFunctions - " + _error);
			PopupBuilder.GetInstance().CreateValidationPopup().Init(Localization.instance.Get("Purchase"), _error);
		}
		DataCom.GetOnlineDataComInstance().UpdateAchatState(_sku, _payload, _success ? "Purchased" : "Failed", string.Empty);
	}
}
