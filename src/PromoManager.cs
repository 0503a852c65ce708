/*
 * Runs a two-step promotion for non-guest players. First, CheckPromotion offers a try popup, whose
 * accept callback sets promoAccepted. The next CheckPromotion call then marks the promo used,
 * restores the equipment saved by SetOldEquipment and offers a purchase popup.
 */
using UnityEngine;

public class PromoManager : MonoBehaviour {
	private static EquipmentData oldEquipment = null;
	private static ColorData oldEquipmentColor;
	public static bool promoAccepted = false;
	private static Localization _Loc;

	private void Awake() {
		_Loc = Localization.instance;
	}
	
	public static void CheckPromotion() {
		GameData _Data = GameData.GetInstance();
		if(!_Data.IsGuest){
			
			PromoData promo = _Data.datas.GetCurrentPromo();
			
			if(promo != null) {
				EquipmentData item = _Data.datas.GetEquipmentById(promo.equipmentID);
				
				// The flag is cleared first, so the purchase offer appears once per acceptance.
				// ResetEquipment needs SetOldEquipment to have been called beforehand.
				if(promoAccepted) {
					promoAccepted = false;
					_Data.datas.AddUsedPromoID(promo.id);
					ResetEquipment();
					BuyPromoPopup _buyPromo = PopupBuilder.GetInstance().CreateBuyPromoPopup();
					_buyPromo.SetButtonsLabel("No, thanks", "Buy it! ("+promo.GetStoreProduct().price+")");
					// promo is passed as the parameter that OnPurchaseAccepted casts back to start
					// the store purchase by its sku.
					_buyPromo.Init("Promotion", "So, how was it?\nDon't miss our one-time offer:\n"+item.name, OnPurchaseAccepted, promo, OnPurchaseRefused, null);
					_Data.SendUsedPromo(promo.id);
				}
				else if(promo.enabled && !PromoUsed(promo) && !item.owned && item.remainingDeliveryTime <= 0f) {
					PopupBuilder.GetInstance().CreateTryPromoPopup().Init(string.Empty, string.Empty, OnAcceptedPromo, null);
				}
			}
		}
	}

	private static void OnAcceptedPromo(object o) {
		promoAccepted = true;
	}
	
	private static void OnPurchaseAccepted(object o) {
		PromoData promo = (PromoData)o;
		InAppFunctions.GetInstance().purchaseAProduct(promo.sku, string.Empty);
	}

	private static void OnPurchaseRefused(object o) {}

	public static void SetOldEquipment(EquipmentData equipment, ColorData colorID) {
		oldEquipment = equipment;
		oldEquipmentColor = colorID;
	}
	
	private static void ResetEquipment() {
		GameData.GetInstance().datas.EquipEquipment(oldEquipment.id, oldEquipmentColor.id);
	}

	private static bool PromoUsed(PromoData promo) {
		return GameData.GetInstance().datas.player.usedPromos.Contains(promo.id);
	}
}
