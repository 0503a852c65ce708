/*
 * Offers an air refill and two subscription purchases when air runs short. Each button method
 * closes the popup, fires its registered callback, and then acts through GameData. Refill asks for
 * confirmation only if the tank is not full, while the subscriptions send a purchase request
 * directly. Callbacks are multicast delegates added through the Register methods.
 */
using UnityEngine;

public class AirWarningPopup : Popup
{
	protected ObjectDelegate onRefill;
	protected ObjectDelegate onSuscribe5000psi;
	protected ObjectDelegate onSuscribeUnlimited6;
	protected ObjectDelegate onCancel;
	protected object cancelParameter;	
	protected object RefillParameter;
	protected object Suscribe5000psiParameter;
	protected object SuscribeUnlimited6Parameter;

	private GameData _Data;
	private Localization _Loc;


	void Awake()
	{
		// These are cached here so Refill and ValidFillInAir can still use them after DestroyPopup
		// has been called.
		_Data = GameData.GetInstance();
		_Loc = Localization.instance;
	}
	
	public void Init(string _title, string _text, ObjectDelegate _onValid, object _validParameter,
		             ObjectDelegate _onDestroy, object _destroyParameter)
	{

	}

	public void RegisterOnRefill(ObjectDelegate _onRefill)
	{
		onRefill += _onRefill;
	}

	public void RegisterOnSuscribe5000psi(ObjectDelegate _onSuscribe5000psi)
	{
		onSuscribe5000psi += _onSuscribe5000psi;
	}


	public void RegisterOnSuscribeUnlimited6(ObjectDelegate _onSuscribeUnlimited6)
	{
		onSuscribeUnlimited6 += _onSuscribeUnlimited6;
	}

	public void RegisterOnCancel(ObjectDelegate _onCancel)
	{
		onCancel += _onCancel;
	}

	public virtual void Refill()
	{
		DestroyPopup();
		if (onRefill != null)
		{
			onRefill(RefillParameter);
		}
		// Compares current air with the equipped tank's maximum. When it is equal or above, for
		// example 3000 of 3000, only an informational popup is shown and nothing is bought.
		if (_Data.datas.player.AirActual < _Data.datas.player.currentTank.maxAir)
		{
			PopupBuilder.GetInstance().CreateYesNoPopup().Init(
				_Loc.Get("FillInAir"),
				string.Format(_Loc.Get("FillAirValidation"), "2"),
				ValidFillInAir, null, null, null
			);
		}
		else
		{
			PopupBuilder.GetInstance().CreateValidationPopup().Init(
				_Loc.Get("FillInAir"),
				_Loc.Get("MaxAir")
			);
		}
	}

	public virtual void Suscribe5000psi()
	{
		DestroyPopup();
		if (onSuscribe5000psi != null)
		{
			onSuscribe5000psi(Suscribe5000psiParameter);
		}
		GameData.GetInstance().SendAchatDataCom("produit.air.10","Capacity x2");
	}

	public virtual void SuscribeUnlimited6()
	{
		DestroyPopup();
		if (onSuscribeUnlimited6 != null)
		{
			onSuscribeUnlimited6(SuscribeUnlimited6Parameter);
		}
		GameData.GetInstance().SendAchatDataCom("produit.air.infini","Unlimited 6");
	}

	public void Cancel()
	{
		DestroyPopup();
		if (onCancel != null)
		{
			onCancel(cancelParameter);
		}
	}

	/// <summary>
	/// This runs only when the user confirms the yes/no popup opened by Refill.
	/// </summary>
	private void ValidFillInAir(object _param)
	{
		_Data.SendBuyFillInAir();
	}
}
