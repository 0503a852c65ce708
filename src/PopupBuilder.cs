/*
 * Keeps a stack of open popups under one object, placing each new popup one unit lower in z than
 * the last and moving a shared background to sit just past the newest one. Each Create method
 * loads a prefab by name from Resources, adds it as a child, places it with SetDepth, then hands
 * its component to AddPopup. AddPopup lists the popup, shows the background and registers
 * PopupDestroyCallback, so the popup's destruction removes it from the list again. The list order
 * is the stacking order, because depths are read from its last entry. One waiting or logo message
 * popup is tracked separately, so callers reaching the builder through the static instance set in
 * Awake can replace or destroy it.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupBuilder : MonoBehaviour {
	
	/// <summary>
	/// Set by the most recent Awake. GetInstance returns it, or logs an error and returns null if
	/// no Awake has run.
	/// </summary>
	private static PopupBuilder Instance;
	public GameObject popupBackground;
	/// <summary>
	/// Z of the first popup. Each later popup goes one lower (-5, -6, -7 ...), and the background
	/// sits at the newest popup's z plus one.
	/// </summary>
	public int startDepth = -5;

	/// <summary>
	/// Open popups in creation order. The last entry is the top one, and its z drives both SetDepth
	/// and UpdateBackgroundDepth.
	/// </summary>
	private List<Popup> listPopups = new List<Popup>();

	/// <summary>
	/// The popup shown by ShowWaitingMessage or ShowLogoMessage, or null when none is tracked.
	/// </summary>
	private Popup currentWaitingMessage;

	public static PopupBuilder GetInstance() {
		
		if (Instance == null) {
			DB_Debug.AddLogError("Il n'y a pas de PopupBuilder présent dans la scène !");
		}

		return Instance;
	}

	/// <summary>
	/// The background is placed and hidden here, so it stays invisible until AddPopup shows it.
	/// </summary>
	private void Awake() {
		Instance = this;
		InitBackground();
	}

	//---------------------------------------------------------------
	// FONCTIONS
	//--------------------------------------------------------------- 

	private void InitBackground() {
		// Without a background assigned, this only logs and leaves it unset.
		if (popupBackground == null) {
			DB_Debug.AddLogError("Il n'y a pas de fond pour les popups au menu "+this.transform.name);
			return;
		}

		Vector3 pos = popupBackground.transform.localPosition;
		pos.z = startDepth+1;
		popupBackground.transform.localPosition = pos;
		popupBackground.SetActive(false);
	}

	/// <summary>
	/// Puts the background at the newest popup's z plus one, or at startDepth+1 when the list is
	/// empty. With popups at -5 and -6, it moves to -5.
	/// </summary>
	private void UpdateBackgroundDepth() {
		float depth = startDepth;
		if (listPopups.Count > 0)
			depth = listPopups[listPopups.Count-1].transform.localPosition.z;
		Vector3 pos = popupBackground.transform.localPosition;
		pos.z = depth+1;
		popupBackground.transform.localPosition = pos;
	}

	public Popup CreateDiscretePopup() {
		GameObject newPopup = NGUITools.AddChild(gameObject, Resources.Load("SimplePopup") as GameObject);
		newPopup.transform.parent = transform;
		
		// SetDepth must run before AddPopup because it reads the last listed popup; adding first
		// would make the new popup compute its z from itself.
		SetDepth(newPopup);
		
		Popup popupInstance = newPopup.GetComponent<Popup>();
		AddPopup(popupInstance);
		return popupInstance;
	}

	public LogoPopup CreateLogoPopup() {
		GameObject newPopup = NGUITools.AddChild(gameObject, Resources.Load("LogoPopup") as GameObject);
		newPopup.transform.parent = transform;

		SetDepth(newPopup);

		LogoPopup popupInstance = newPopup.GetComponent<LogoPopup>();
		AddPopup(popupInstance);
		return popupInstance;
	}

	public Popup CreatePopup() {
		GameObject newPopup = NGUITools.AddChild(gameObject, Resources.Load("SimplePopup") as GameObject);
		newPopup.transform.parent = transform;
		
		SetDepth(newPopup);				

		Popup popupInstance = newPopup.GetComponent<Popup>();
		AddPopup(popupInstance);
		return popupInstance;	
	}

	public ValidationPopup CreateValidationPopup() {
		GameObject newPopup = NGUITools.AddChild(gameObject, Resources.Load("ValidationPopup") as GameObject);
		newPopup.transform.parent = transform;
		
		SetDepth(newPopup);				

		ValidationPopup popupInstance = newPopup.GetComponent<ValidationPopup>();
		AddPopup(popupInstance);
		return popupInstance;
	}

	public AirWarningPopup CreateAirWarningPopup() {
		GameObject newPopup = NGUITools.AddChild(gameObject, Resources.Load("AirWarningPopup") as GameObject);
		newPopup.transform.parent = transform;
		
		SetDepth(newPopup);				

		AirWarningPopup popupInstance = newPopup.GetComponent<AirWarningPopup>();
		AddPopup(popupInstance);
		return popupInstance;
	}

	public TryPromoPopup CreateTryPromoPopup() {
		GameObject newPopup = NGUITools.AddChild(gameObject, Resources.Load("TryPromoPopup") as GameObject);
		newPopup.transform.parent = transform;
		
		SetDepth(newPopup);				
		
		TryPromoPopup popupInstance = newPopup.GetComponent<TryPromoPopup>();
		AddPopup(popupInstance);
		return popupInstance;
	}
	
	public BuyPromoPopup CreateBuyPromoPopup() {
		GameObject newPopup = NGUITools.AddChild(gameObject, Resources.Load("BuyPromoPopup") as GameObject);
		newPopup.transform.parent = transform;
		
		SetDepth(newPopup);				
		
		BuyPromoPopup popupInstance = newPopup.GetComponent<BuyPromoPopup>();
		AddPopup(popupInstance);
		return popupInstance;
	}

	public YesNoPopup CreateYesNoPopup() {
		GameObject newPopup = NGUITools.AddChild(gameObject, Resources.Load("YesNoPopup") as GameObject);
		newPopup.transform.parent = transform;
		
		SetDepth(newPopup);				

		YesNoPopup popupInstance = newPopup.GetComponent<YesNoPopup>();
		AddPopup(popupInstance);
		return popupInstance;
	}

	public Popup CreateSocialPopup() {
		GameObject newPopup = NGUITools.AddChild(gameObject, Resources.Load("SocialPopup") as GameObject);
		newPopup.transform.parent = transform;
		
		SetDepth(newPopup);				

		// Looked up as SocialPopup but returned through the Popup return type.
		SocialPopup popupInstance = newPopup.GetComponent<SocialPopup>();
		AddPopup(popupInstance);
		return popupInstance;
	}
	
	public ShareItemPopup CreateShareItemPopup() {
		GameObject newPopup = NGUITools.AddChild(gameObject, Resources.Load("ShareItemPopup") as GameObject);
		newPopup.transform.parent = transform;
		
		SetDepth(newPopup);				

		ShareItemPopup popupInstance = newPopup.GetComponent<ShareItemPopup>();
		AddPopup(popupInstance);
		return popupInstance;
	}

	public ChoicePopup CreateChoicePopup() {
		GameObject newPopup = NGUITools.AddChild(gameObject, Resources.Load("ChoicePopup") as GameObject);
		newPopup.transform.parent = transform;

		SetDepth(newPopup);

		ChoicePopup popupInstance = newPopup.GetComponent<ChoicePopup>();
		AddPopup(popupInstance);
		return popupInstance;
	}

	public InputPopup CreateInputPopup() {
		GameObject newPopup = NGUITools.AddChild(gameObject, Resources.Load("InputPopup") as GameObject);
		newPopup.transform.parent = transform;
		
		SetDepth(newPopup);				
		
		InputPopup popupInstance = newPopup.GetComponent<InputPopup>();
		AddPopup(popupInstance);
		return popupInstance;
	}

	public LoginPopup CreateLoginPopup() {
		GameObject newPopup = NGUITools.AddChild(gameObject, Resources.Load("LoginPopup") as GameObject);
		newPopup.transform.parent = transform;
		
		SetDepth(newPopup);				
		
		LoginPopup popupInstance = newPopup.GetComponent<LoginPopup>();
		AddPopup(popupInstance);
		return popupInstance;
	}
	
	public AccountPopup CreateAccountPopup() {
		GameObject newPopup = NGUITools.AddChild(gameObject, Resources.Load("AccountPopup") as GameObject);
		newPopup.transform.parent = transform;
		
		SetDepth(newPopup);				
		
		AccountPopup popupInstance = newPopup.GetComponent<AccountPopup>();
		AddPopup(popupInstance);
		return popupInstance;
	}

	public OptionsPopup CreateOptionsPopup() {
		GameObject newPopup = NGUITools.AddChild(gameObject, Resources.Load("OptionsPopup") as GameObject);
		newPopup.transform.parent = transform;
		
		SetDepth(newPopup);				
		
		OptionsPopup popupInstance = newPopup.GetComponent<OptionsPopup>();
		AddPopup(popupInstance);
		return popupInstance;	
	}

	public ObjectifsPopup CreateObjectifsSoloPopup() {
		GameObject newPopup = NGUITools.AddChild(gameObject, Resources.Load("ObjectifsSoloPopup") as GameObject);
		newPopup.transform.parent = transform;
		
		SetDepth(newPopup);				
		
		ObjectifsPopup popupInstance = newPopup.GetComponent<ObjectifsPopup>();
		AddPopup(popupInstance);
		return popupInstance;
	}
	
	public UnlockLandPopup CreateUnlockLandPopup() {
		GameObject newPopup = NGUITools.AddChild(gameObject, Resources.Load("UnlockLandPopup") as GameObject);
		newPopup.transform.parent = transform;

		SetDepth(newPopup);

		UnlockLandPopup popupInstance = newPopup.GetComponent<UnlockLandPopup>();
		AddPopup(popupInstance);
		return popupInstance;
	}

	public GameModePopup CreateGameModePopup() {
		GameObject newPopup = NGUITools.AddChild(gameObject, Resources.Load("GameModePopup") as GameObject);
		newPopup.transform.parent = transform;
		
		SetDepth(newPopup);				
		
		GameModePopup popupInstance = newPopup.GetComponent<GameModePopup>();
		AddPopup(popupInstance);
		return popupInstance;
	}

	/// <summary>
	/// Takes the last listed popup's z minus one, else startDepth. After the top popup is
	/// destroyed, the next one reuses its z; destroying a lower popup leaves the top's z unchanged.
	/// </summary>
	public void SetDepth(GameObject _newMenu) {
		float depth = startDepth;
		if (listPopups.Count > 0)
			depth = listPopups[listPopups.Count-1].transform.localPosition.z -1;
		Vector3 pos = _newMenu.transform.localPosition;
		pos.z = depth;
		_newMenu.transform.localPosition = pos;
	}

	/// <summary>
	/// Shows the background and appends the popup as the new top. It passes PopupDestroyCallback
	/// through RegisterManager so the popup can report its own destruction.
	/// </summary>
	private void AddPopup(Popup _popup) {
		popupBackground.SetActive(true);
		listPopups.Add(_popup);

		_popup.RegisterManager(PopupDestroyCallback);

		UpdateBackgroundDepth();
	}

	/// <summary>
	/// Removes the first matching entry, with no change if the popup is absent. Hides the
	/// background once nothing is open, then moves it to the new top popup.
	/// </summary>
	private void PopupDestroyCallback(Popup _popup) {
		listPopups.Remove(_popup);

		if (listPopups.Count == 0) {
			popupBackground.SetActive(false);
		}

		UpdateBackgroundDepth();
	}
	
	/// <summary>
	/// Reuses the tracked popup if there is one, re-initialising it with the new text and the
	/// localized Waiting title, so repeated calls keep a single popup open.
	/// </summary>
	public void ShowWaitingMessage(string _message) {
		if (currentWaitingMessage == null) {
			currentWaitingMessage = CreatePopup();
		}
		
		currentWaitingMessage.Init(Localization.instance.Get("Waiting"), _message);
	}

	/// <summary>
	/// Unlike ShowWaitingMessage, this replaces any tracked popup with a fresh logo popup. It
	/// returns the new popup so the caller can keep a reference.
	/// </summary>
	public Popup ShowLogoMessage(string _message) {
		DestroyWaitingMessage();

		currentWaitingMessage = CreateLogoPopup();
		currentWaitingMessage.Init(Localization.instance.Get("Waiting"), _message);

		return currentWaitingMessage;
	}
	
	/// <summary>
	/// Clears the reference after destroying the popup, so the next ShowWaitingMessage creates a
	/// new one. Does nothing when no popup is tracked.
	/// </summary>
	public void DestroyWaitingMessage() {
		if (currentWaitingMessage != null) {
			currentWaitingMessage.DestroyPopup();
			currentWaitingMessage = null;
		}
	}
}
