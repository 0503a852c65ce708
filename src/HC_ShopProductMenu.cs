/*
 * Drives the shop screen: it fills a product grid for the chosen category and brand, shows a
 * preview model, animates stat gauges and the price, and picks which buy, equip or delivery button
 * to show. Control starts in OnEnable, which picks a default category through InitMenu and dresses
 * the avatar in the currently equipped gear. Choosing a category rebuilds the product grid in a
 * coroutine, which selects the first product; selecting a product rebuilds the colour grid, which
 * selects the first colour. selectedEquipment, selectedColor, selectedBall and selectedType are
 * shared by all handlers and must be set before the buy, equip and colour handlers run. GameData
 * success events feed back into the button refresh methods while the screen is enabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using Prime31;

public class HC_ShopProductMenu : MonoBehaviour {

	public enum ProductTypes {
		Jerseys,
		Pants,
		Balls,
		Pods,
		Masks,
		Markers,
	}

	[SerializeField]
	private UIGrid productsGrid;
	[SerializeField]
	private GameObject productsPanel;

	[SerializeField]
	private UIGrid colorsGrid;

	[SerializeField]
	private GameObject avatarShop;

	[SerializeField]
	private UILabel deliveryTimeLabel;
	[SerializeField]
	private UILabel productLabel;
	[SerializeField]
	public UILabel brandLabel;
	[SerializeField]
	private GameObject renderingCamera;

	[SerializeField]
	private Transform modelPosition;

	[SerializeField]
	private Transform modelPosition_reflective;

	[SerializeField]
	private Transform ballPosition;
	
	[SerializeField]
	private UITexture brandTexture;
	
	[SerializeField]
	private Transform colorPrice;

	[SerializeField]
	private Transform deleveryTimeText;

	[SerializeField]
	private GameObject markersCategory;

	[SerializeField]
	private GameObject paintballsCategory;

	[SerializeField]
	private GameObject jerseysCategory;

	[SerializeField]
	private GameObject pantsCategory;

	[SerializeField]
	private GameObject podsCategory;

	[SerializeField]
	private GameObject masksCategory;

	[SerializeField]
	private GameObject equipButton;

	[SerializeField]
	private GameObject equippedButton;

	[SerializeField]
	private GameObject deliveryTimeButton;

	[SerializeField]
	private GameObject buyButton;

	[SerializeField]
	private GameObject buyColorButton;

	[SerializeField]
	private GameObject onlySoloButton;

	[SerializeField]
	private UILabel priceLabel;
    
    [SerializeField]
    private GameObject buttonBallsQuantity500;
    
    [SerializeField]
    private GameObject buttonBallsQuantity2000;
    
    [SerializeField]
    private GameObject buttonBallsQuantity10000;
    
    [SerializeField]
    private GameObject buyBallsButtonParentOnlyBuy;
    
    [SerializeField]
    private GameObject buyBallsButtonParentEquipBuy;
    
    [SerializeField]
    private GameObject buyBallsButtonParentEquippedBuy;
    
    [SerializeField]
    private UILabel labelPrixOnlyBuy;
    
    [SerializeField]
    private UILabel labelPrixEquipBuy;

    [SerializeField]
    private UILabel labelPrixEquippedBuy;
    
    [SerializeField]
    private UILabel labelQuantityOnlyBuy;

    [SerializeField]
    private UILabel labelQuantityEquipBuy;

    [SerializeField]
    private UILabel labelQuantityEquippedBuy;

    /// <summary>
    /// The current selection. Set by OnEquipmentSelected and OnColorSelected, and read by the buy,
    /// equip and recolour handlers, which dereference it without null checks.
    /// </summary>
    private EquipmentData selectedEquipment;
    private EquipmentColorData selectedColor;
    /// <summary>
    /// Set by OnPaintballSelected. InstanciatePaintballModel and ValidBuyBalls read it.
    /// </summary>
    private BallData selectedBall;

    [SerializeField]
	private Transform accuracyGauge;
	[SerializeField]
	private Transform weightGauge;
	[SerializeField]
	private Transform firerateGauge;
	[SerializeField]
	private Transform reloadShootGauge;
	[SerializeField]
	private Transform reloadSpeedGauge;
	[SerializeField]
	private Transform rangeGauge;
	[SerializeField]
	private Transform capacityGauge;
	[SerializeField]
	private Transform ventilationGauge;
    [SerializeField]
    private Transform styleGauge;

    [SerializeField]
    private UILabel accuracyValue;
    [SerializeField]
    private UILabel styleValue;
    [SerializeField]
    private UILabel weightValue;
    [SerializeField]
    private Transform styleValueBackground;
    [SerializeField]
    private Transform accuracyValueBackground;
    [SerializeField]
    private Transform quickDeliveryLabel;
    [SerializeField]
    private Transform accuracyBonus;
    [SerializeField]
    private Transform rangeBonus;
	[SerializeField]
	private EquipmentBuilder avatar3D;
    // Current camera
    private Camera currentCamera;
    
    // Menu camera loc manager
    [SerializeField]
    private Menu_CameraManager equipmentCamManager;
    
    // Markers camera
    [SerializeField]
    private Camera markersCamera;

	// Rotation script
	[SerializeField]
	private HC_RotateObject rotationScript;

	// Models rotation script
	[SerializeField]
    private HC_RotateObject modelsRotationScript;

	[SerializeField]
	private UILabel itemStat;

	/// <summary>
	/// Not read anywhere in this class.
	/// </summary>
	public Material materialGun;

	/// <summary>
	/// The category last passed to OnProductTypeSelected. It decides which stat rows, labels and
	/// button logic OnEquipmentSelected and the buy or equip handlers use.
	/// </summary>
	private ProductTypes selectedType;
	/// <summary>
	/// Assigned in Awake, so any object that reads it after this component's Awake gets the last
	/// instance that woke.
	/// </summary>
	public static HC_ShopProductMenu Instance;

	GameData _Data;
	
	private GameObject currentWeapon;
	private GameObject currentWeapon_reflective;
	private Localization _Loc;

	/// <summary>
	/// Gold cost of quick delivery, recomputed every frame by Update from the remaining delivery
	/// time and read by QuickDelivery.
	/// </summary>
	double goldQuickDelivery;

	/// <summary>
	/// Quantity that BuyBallsButton passes on, set by the SelectBallsQuantity buttons (500 at first).
	/// </summary>
	private int currentBallsQuantity = 500;

	/// <summary>
	/// Start value of the price tween: the last price shown, by OnEquipmentSelected or OnColorSelected.
	/// </summary>
	float OldPrice;
	float DestinationPrice;
	public Transform ModelShadow;

	/// <summary>
	/// Maps colour id to its colour cell in colorsGrid, so UpdateEquippedColor can toggle the
	/// cell's "locked" and "valid" markers without searching. GenerateColorMenu writes one entry
	/// per listed colour, and a repeated id overwrites the earlier cell.
	/// </summary>
	private Dictionary<int, GameObject> colorTable = new Dictionary<int, GameObject>();

	/// <summary>
	/// Unity runs Awake before the first OnEnable, so _Data and _Loc are set before InitMenu and
	/// the event subscriptions use them.
	/// </summary>
	void Awake() {
		Instance = this;
		_Data = GameData.GetInstance();
		_Loc = Localization.instance;
	}

	void OnEnable() {
		// The menu is rebuilt each time the screen is shown, so category availability reflects the
		// currently selected brand.
		InitMenu();
		renderingCamera.SetActive(true);

		// Every += here is matched by a -= in OnDisable. Without that pairing, showing the screen
		// again would attach the same handlers twice and refresh the buttons twice per event.
		_Data.OnBuyBallsSuccess += OnBuyBallsCompleted;
		_Data.OnEquipBallsSuccess += OnEquipBallsCompleted;
		_Data.OnBuyEquipmentSuccess += BuyEquipementSuccess;
        _Data.OnBuyColorSuccess += BuyColorSuccess;
        _Data.OnEquipItemSuccess += EquipItemSuccess;
	}

	void OnDisable() {
		// Unity's overloaded null check also catches a camera object that was already destroyed
		// during teardown.
		if(renderingCamera != null) {
			renderingCamera.SetActive(false);
		}

		_Data.OnBuyBallsSuccess -= OnBuyBallsCompleted;
		_Data.OnEquipBallsSuccess -= OnEquipBallsCompleted;
		_Data.OnBuyEquipmentSuccess -= BuyEquipementSuccess;
        _Data.OnBuyColorSuccess -= BuyColorSuccess;
        _Data.OnEquipItemSuccess -= EquipItemSuccess;
    }

	/// <summary>
	/// Takes the default category from DisableCategories, shows its products, and sends OnClick to
	/// that category's checkbox when it is not already checked, so the tab highlight matches the
	/// shown list. Both marker kinds map to the Markers tab. The avatar is always redressed in
	/// equipped gear at the end, which undoes previews left from an earlier visit.
	/// </summary>
	void InitMenu() {
		switch(DisableCategories()) {
			case EquipmentData.EquipmentType.MarkerElectronic :
				OnProductTypeSelected(ProductTypes.Markers);
				if(!markersCategory.GetComponent<UICheckbox>().isChecked) {
					markersCategory.SendMessage("OnClick");
				}
				break;
			case EquipmentData.EquipmentType.MarkerMecanic :
				OnProductTypeSelected(ProductTypes.Markers);
				if(!markersCategory.GetComponent<UICheckbox>().isChecked) {
					markersCategory.SendMessage("OnClick");
				}
				break;
			case EquipmentData.EquipmentType.Goggle :
				OnProductTypeSelected(ProductTypes.Masks);
				if(!masksCategory.GetComponent<UICheckbox>().isChecked) {
					masksCategory.SendMessage("OnClick");
				}
				break;
			case EquipmentData.EquipmentType.Jersey :
				OnProductTypeSelected(ProductTypes.Jerseys);
				if(!jerseysCategory.GetComponent<UICheckbox>().isChecked) {
					jerseysCategory.SendMessage("OnClick");
				}
				break;
			case EquipmentData.EquipmentType.Pant :
				OnProductTypeSelected(ProductTypes.Pants);
				if(!pantsCategory.GetComponent<UICheckbox>().isChecked) {
					pantsCategory.SendMessage("OnClick");
				}
				break;
			case EquipmentData.EquipmentType.Harness :
				OnProductTypeSelected(ProductTypes.Pods);
				if(!podsCategory.GetComponent<UICheckbox>().isChecked) {
					podsCategory.SendMessage("OnClick");
				}
				break;
		}
		SetEquippedEquipment();
	}

	/// <summary>
	/// Enables or disables each category tab depending on whether any equipment of that type
	/// exists, filtered by brand unless the brand id is 0, and returns the category to open first.
	/// Because each available type overwrites defaultType in turn, the priority is markers, then
	/// goggles, then jerseys, then pants, with harness as the fallback even when it has no items.
	/// Example: a brand with only pants and goggles returns Goggle.
	/// </summary>
	EquipmentData.EquipmentType DisableCategories() {
		BrandData selectedBrand = HC_ShopMenu.Instance.selectedBrand;
		EquipmentData.EquipmentType defaultType = EquipmentData.EquipmentType.Harness;

		// An id above 0 limits the counts to the selected brand. Any other id counts items of
		// every brand.
		if(selectedBrand.id > 0) {
			//check and Render Pants
			bool state = _Data.datas.GetEquipmentByType(EquipmentData.EquipmentType.Pant).Where(e=>e.brand == selectedBrand).ToList().Count > 0;
			pantsCategory.SendMessage("SetState", state);
			if(state){ defaultType = EquipmentData.EquipmentType.Pant; }
			//check and Render Jerseys
			state = _Data.datas.GetEquipmentByType(EquipmentData.EquipmentType.Jersey).Where(e=>e.brand == selectedBrand).ToList().Count > 0;
			jerseysCategory.SendMessage("SetState", state);
			if(state){ defaultType = EquipmentData.EquipmentType.Jersey; }
			//check and Render Goggle
			state = _Data.datas.GetEquipmentByType(EquipmentData.EquipmentType.Goggle).Where(e=>e.brand == selectedBrand).ToList().Count > 0;
			masksCategory.SendMessage("SetState", state);
			if(state){ defaultType = EquipmentData.EquipmentType.Goggle; }
			//check and Render Harness
			state = _Data.datas.GetEquipmentByType(EquipmentData.EquipmentType.Harness).Where(e=>e.brand == selectedBrand).ToList().Count > 0;
			podsCategory.SendMessage("SetState", state);
			//check and Render Markers
			state = _Data.datas.listEquipments.Where(e=>e.brand == selectedBrand && (e.type == EquipmentData.EquipmentType.MarkerElectronic || e.type == EquipmentData.EquipmentType.MarkerMecanic)).ToList().Count > 0;
			markersCategory.SendMessage("SetState", state);
			// Either marker kind reports MarkerElectronic. InitMenu treats both marker kinds the
			// same way.
			if(state){ defaultType = EquipmentData.EquipmentType.MarkerElectronic; }

		} else {
			bool state = _Data.datas.GetEquipmentByType(EquipmentData.EquipmentType.Pant).ToList().Count > 0;
			pantsCategory.SendMessage("SetState", state);
			if(state){ defaultType = EquipmentData.EquipmentType.Pant; }
			
			state = _Data.datas.GetEquipmentByType(EquipmentData.EquipmentType.Jersey).ToList().Count > 0;
			jerseysCategory.SendMessage("SetState", state);
			if(state){ defaultType = EquipmentData.EquipmentType.Jersey; }
			
			state = _Data.datas.GetEquipmentByType(EquipmentData.EquipmentType.Goggle).ToList().Count > 0;
			masksCategory.SendMessage("SetState", state);
			if(state){ defaultType = EquipmentData.EquipmentType.Goggle; }
			
			state = _Data.datas.GetEquipmentByType(EquipmentData.EquipmentType.Harness).ToList().Count > 0;
			podsCategory.SendMessage("SetState", state);

			state = _Data.datas.listEquipments.Where(e=> e.type == EquipmentData.EquipmentType.MarkerElectronic || e.type == EquipmentData.EquipmentType.MarkerMecanic).ToList().Count > 0;
			markersCategory.SendMessage("SetState", state);
			if(state){ defaultType = EquipmentData.EquipmentType.MarkerElectronic; }
		}

		return defaultType;
	}

	/// <summary>
	/// Puts each equipped jersey, pant, goggle and harness, in its current colour, on the preview
	/// avatar. First throws InvalidOperationException if no item of one of these types is equipped,
	/// so the player data must always hold one of each.
	/// </summary>
	void SetEquippedEquipment() {
		EquipmentData celui1_Jersey = _Data.datas.GetEquipedItems().Where(e=>e.type == EquipmentData.EquipmentType.Jersey).First();
		avatar3D.SetPlayerJersey(celui1_Jersey.id, celui1_Jersey.GetCurrentColor().id, true, PlayerParams.Team.None);

		EquipmentData celui1_Pant = _Data.datas.GetEquipedItems().Where(e=>e.type == EquipmentData.EquipmentType.Pant).First();
		avatar3D.SetPlayerPant(celui1_Pant.id, celui1_Pant.GetCurrentColor().id, false, PlayerParams.Team.None);

		EquipmentData celui1_Mask = _Data.datas.GetEquipedItems().Where(e=>e.type == EquipmentData.EquipmentType.Goggle).First();
		avatar3D.SetPlayerMask(celui1_Mask.id, celui1_Mask.GetCurrentColor().id, false, PlayerParams.Team.None);

		EquipmentData celui1_Pod = _Data.datas.GetEquipedItems().Where(e=>e.type == EquipmentData.EquipmentType.Harness).First();
		// The integer division truncates: a harness capacity of 300 passes 2, and 250 passes 1.
		avatar3D.SetPlayerPods(celui1_Pod.id, celui1_Pod.GetCurrentColor().id, (int)(celui1_Pod.totalCapacityBasic / 150), false, PlayerParams.Team.None);
	}

    /// <summary>
    /// Switches the shop to a category. It logs analytics, scrolls the product list back to its
    /// origin, swaps the active preview camera, shows the button set that fits balls or equipment,
    /// and starts a coroutine that fills the product grid.
    /// </summary>
    public void OnProductTypeSelected(ProductTypes type) {
		GA.API.Design.NewEvent("Menu:Shop:Category:" + UnityTools.CleanString(type.ToString()));

		SpringPanel.Begin(productsPanel.gameObject, Vector3.zero, 10f);

		// Only one preview camera stays enabled: the previous one is turned off before the new one
		// is chosen and enabled below.
		if(currentCamera != null) {
			currentCamera.enabled = false;
		}

		if(type == ProductTypes.Balls) {
			buyButton.SetActive(false);
			equipButton.SetActive(false);
			deliveryTimeButton.SetActive(false);
			equippedButton.SetActive(false);
            buyBallsButtonParentEquippedBuy.SetActive(false);
            buyBallsButtonParentEquipBuy.SetActive(false);
            buyBallsButtonParentOnlyBuy.SetActive(false);
            // Balls quantity
            buttonBallsQuantity500.transform.parent.gameObject.SetActive(true);
            buttonBallsQuantity2000.transform.parent.gameObject.SetActive(true);
            buttonBallsQuantity10000.transform.parent.gameObject.SetActive(true);
			colorsGrid.gameObject.SetActive(false);
        } else {
			buyButton.SetActive(true);
			equipButton.SetActive(true);
			deliveryTimeButton.SetActive(true);
			equippedButton.SetActive(true);
            buyBallsButtonParentEquippedBuy.SetActive(false);
            buyBallsButtonParentEquipBuy.SetActive(false);
            buyBallsButtonParentOnlyBuy.SetActive(false);
            // Balls quantity
            buttonBallsQuantity500.transform.parent.gameObject.SetActive(false);
            buttonBallsQuantity2000.transform.parent.gameObject.SetActive(false);
            buttonBallsQuantity10000.transform.parent.gameObject.SetActive(false);
			colorsGrid.gameObject.SetActive(true);
		}

		// Balls and markers use the dedicated model camera. Avatar categories use the equipment
		// camera, which moves to a framing for the category, and the avatar is turned so the item
		// faces the camera: pods face back, while the others reset and then turn by -10.
		if(type == ProductTypes.Balls || type == ProductTypes.Markers) {
			currentCamera = markersCamera;
		} else {
            // Get camera
            currentCamera = equipmentCamManager.currentCamera;
            
            // Move camera to destination
            equipmentCamManager.MoveCameraToDestination(type);

			switch(type) 
			{
			case ProductTypes.Pods:
				rotationScript.ResetBack();
				break;
			case ProductTypes.Pants:
				rotationScript.Reset();
				rotationScript.Play(-10);
				break;
			case ProductTypes.Jerseys:
				rotationScript.Reset();
				rotationScript.Play(-10);
				break;
			case ProductTypes.Masks:
				rotationScript.Reset();
				rotationScript.Play(-10);
				break;
			}
		}

		currentCamera.enabled = true;

        selectedType = type;

        // Stops any grid or colour coroutine still waiting from an earlier selection, so its late
        // SelectFirst call cannot override the new category.
        StopAllCoroutines();

        if(type == ProductTypes.Balls)
        {
            StartCoroutine(GeneratePaintballs());
        }
        else
        {
            List<EquipmentData> tempEquipments = new List<EquipmentData>();
            switch(type)
            {
                case ProductTypes.Pants : tempEquipments = _Data.datas.GetEquipmentByType(EquipmentData.EquipmentType.Pant); break;
                case ProductTypes.Jerseys : tempEquipments = _Data.datas.GetEquipmentByType(EquipmentData.EquipmentType.Jersey); break;
                case ProductTypes.Pods : tempEquipments = _Data.datas.GetEquipmentByType(EquipmentData.EquipmentType.Harness); break;
                case ProductTypes.Masks : tempEquipments = _Data.datas.GetEquipmentByType(EquipmentData.EquipmentType.Goggle); break;
                case ProductTypes.Markers : tempEquipments = _Data.datas.GetMarqueurs(); break;
            }
            
            // Brand id 0 shows every brand, matching the rule in DisableCategories.
            if(HC_ShopMenu.Instance.selectedBrand.id == 0) {
                tempEquipments = tempEquipments.ToList();
            }else{
                tempEquipments = tempEquipments.Where(e=>e.brand == HC_ShopMenu.Instance.selectedBrand).ToList();
            }
            
            // LINQ OrderBy is stable, so the second sort keeps the cost order inside each group.
            // Owned items (false sorts first) come before unowned ones. Example: owned 300,
            // unowned 100, owned 50 sorts to owned 50, owned 300, unowned 100.
            tempEquipments = tempEquipments.OrderBy(e=>e.xfpdCost).ToList();
            tempEquipments = tempEquipments.OrderBy(e=>!e.owned).ToList();

            StartCoroutine(GenerateEquipments(tempEquipments));
        }
    }

	/// <summary>
	/// Destroy is deferred to the end of the frame, so the children still count until then. Callers
	/// wait a frame before reading childCount or repositioning.
	/// </summary>
	void ClearProductsGrid() {
		foreach(Transform child in productsGrid.transform) {
			Destroy(child.gameObject);
		}
	}

	void ClearColorGrid() {
		foreach(Transform child in colorsGrid.transform) {
			Destroy(child.gameObject);
		}
	}

	/// <summary>
	/// Lays out both grids and re-centres the colour strip on its nearest cell.
	/// </summary>
	void RepositionGrid() {
		productsGrid.Reposition();
		colorsGrid.repositionNow = true;
		colorsGrid.GetComponent<UICenterOnChild>().Recenter();
	}

	void DisableUIAnchor() {

	}


	/// <summary>
	/// Maps a stat onto an x scale from 18 up to 115 at the maximum. Example: max 10, value 5 gives
	/// 5/10*97+18 = 66.5. A 0/0 ratio is NaN and falls back to 18; y and z are copied from
	/// accuracyGauge for every gauge.
	/// </summary>
	Vector3 ValueToGauge(float maxValue, float equipmentValue) {
		Vector3 value = new Vector3(equipmentValue / maxValue * 97f + 18f, accuracyGauge.localScale.y, accuracyGauge.localScale.z);
		value.x = float.IsNaN(value.x) ? 18f : value.x;
		return value;
	}

	/// <summary>
	/// Walks the whole hierarchy recursively so every child mesh of the model lands on the "Ball"
	/// layer, which the model camera renders.
	/// </summary>
	void SetTransformAndChildrenLayer(GameObject go, string layer) {
		go.layer = LayerMask.NameToLayer("Ball");
		foreach(Transform child in go.transform) {
			SetTransformAndChildrenLayer(child.gameObject, "Ball");
		}
	}

	/// <summary>
	/// DestroyImmediate removes the models at once, so the new model instantiated right after is
	/// the only child at index 0. The reflected copy is removed only when a main model exists,
	/// since the two are created together.
	/// </summary>
	void DestroyCurrentModel() {
		//destroy le model en cours si il y en a un
		if(modelPosition.childCount >  0) {
			DestroyImmediate(modelPosition.GetChild(0).gameObject);
			if(modelPosition_reflective.childCount > 0) {
				DestroyImmediate(modelPosition_reflective.GetChild(0).gameObject);
			}
		}

		//detroy le model des balles
		if(ballPosition.childCount > 0) {
			DestroyImmediate(ballPosition.GetChild(0).gameObject);
		}

		// Frees the textures and meshes of the destroyed model before the next one loads.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	/// <summary>
	/// Routes the shared equip button to the ball or the equipment flow according to the open
	/// category.
	/// </summary>
	void EquipButton() {
        if(selectedType == ProductTypes.Balls) {
            EquipBallButton();
        }else{
            EquipEquipmentButton();
        }
	}
	
	/// <summary>
	/// Guests get a popup instead of a purchase. Otherwise the player's XFPD is compared with the
	/// equipment cost, and the confirmation popup shows equipment cost plus colour cost and calls
	/// ValidBuyEquipment on yes. Balls are bought through BuyBallsButton, so reaching the else
	/// branch only logs.
	/// </summary>
	void BuyButton() {

		if(_Data.IsGuest)
		{
			_Data.ShowNoMoreGuestPopup();
		}
		else
        {
            if(selectedType != ProductTypes.Balls)
            {
    			if(GameData.GetInstance().datas.player.XFPD < selectedEquipment.xfpdCost)
                {
        			// Affichage contextuel
        			PopupBuilder.GetInstance().CreateValidationPopup().Init(_Loc.Get("Purchase"), _Loc.Get("NotEnoughtXFPD"));
				}else{
					PopupBuilder.GetInstance().CreateYesNoPopup().Init(_Loc.Get("Purchase"), string.Format(_Loc.Get("PurchaseEquipmentValidation"), selectedEquipment.name, selectedColor.color.name, (selectedEquipment.xfpdCost + selectedColor.xfpdCost)), ValidBuyEquipment);
				}
            }
            else
            {
                DB_Debug.AddLogError("Erreur de menu");
            }
        }
	}
	

	/// <summary>
	/// Sends only the equipment id. Success comes back through OnBuyEquipmentSuccess to
	/// BuyEquipementSuccess.
	/// </summary>
	void ValidBuyEquipment(object _param){
		_Data.BuyEquipment(selectedEquipment.id);
	}
	
	/// <summary>
	/// Logs the error when there is one, and the result object otherwise.
	/// </summary>
	void completionHandler(string error, object result) {
		if(error != null) {
			DB_Debug.AddLogError(error);
		} else {
			Utils.logObject(result);
		}
	}
	
	/// <summary>
	/// The purchased id is not compared with the selection. The buttons are rebuilt for whatever is
	/// selected now.
	/// </summary>
	void BuyEquipementSuccess(int equipmentId)
	{
		UpdateColorButton();
	}
	
	/// <summary>
	/// Each Show method turns on exactly one of the six action buttons and turns off the other
	/// five, so only one action is offered at a time.
	/// </summary>
	void ShowBuyButton() {
		buyButton.SetActive(true);
		equipButton.SetActive(false);
		equippedButton.SetActive(false);
		buyColorButton.SetActive(false);
		deliveryTimeButton.SetActive(false);
		onlySoloButton.SetActive(false);
	}

	void ShowBuyColorButton() {
		buyColorButton.SetActive(true);
		buyButton.SetActive(false);
		equipButton.SetActive(false);
		equippedButton.SetActive(false);
		deliveryTimeButton.SetActive(false);
		onlySoloButton.SetActive(false);
	}

	void ShowEquipButton() {
		buyButton.SetActive(false);
		equipButton.SetActive(true);
		equippedButton.SetActive(false);
		buyColorButton.SetActive(false);
		deliveryTimeButton.SetActive(false);
		buyColorButton.SetActive(false);
		onlySoloButton.SetActive(false);
	}

	void ShowEquippedButton() {
		buyButton.SetActive(false);
		equipButton.SetActive(false);
		equippedButton.SetActive(true);
		buyColorButton.SetActive(false);
		deliveryTimeButton.SetActive(false);
		buyColorButton.SetActive(false);
		onlySoloButton.SetActive(false);
	}

	void ShowDeliveryTimeButton() {
		buyButton.SetActive(false);
		equipButton.SetActive(false);
		equippedButton.SetActive(false);
		deliveryTimeButton.SetActive(true);
		buyColorButton.SetActive(false);
		onlySoloButton.SetActive(false);

	}

	void ShowOnlySoloButton() {
		buyButton.SetActive(false);
		equipButton.SetActive(false);
		equippedButton.SetActive(false);
		deliveryTimeButton.SetActive(false);
		buyColorButton.SetActive(false);
		onlySoloButton.SetActive(true);
	}

	/// <summary>
	/// goldQuickDelivery is kept current by Update. The unrounded cost is compared with the
	/// player's gold, while the popup shows it rounded; on yes, CallDataBuyQuickDelivery sends the
	/// request.
	/// </summary>
	void QuickDelivery() {
		if(goldQuickDelivery > _Data.datas.player.Gold) {
			// Affichage contextuel
			PopupBuilder.GetInstance().CreateValidationPopup().Init(_Loc.Get("Purchase"), _Loc.Get("NotEnoughtGold"));
		}else{
			PopupBuilder.GetInstance().CreateYesNoPopup().Init(_Loc.Get("Purchase"), string.Format(_Loc.Get("ConfirmQuickDelivery"), selectedEquipment.name, Math.Round(goldQuickDelivery, 0).ToString()), CallDataBuyQuickDelivery);
		}
	}

	void CallDataBuyQuickDelivery(object _parameter){
		_Data.CallBuyQuickDelivery(selectedEquipment.id);
	}

    /// <summary>
    /// Counts down the selected item's delivery every frame. lastDataUpdateDeviceTime minus now is
    /// minus the seconds since the last data update, so adding remainingDeliveryTime gives the
    /// seconds still left. Example: 3600 s remaining at a sync 600 s ago leaves 3000 s, shown as
    /// "00h 50m 00s".
    /// </summary>
    void Update()
    {
        if(selectedEquipment != null  && selectedEquipment.remainingDeliveryTime > 0 ) {
			TimeSpan spendTime = _Data.datas.lastDataUpdateDeviceTime.Subtract(System.DateTime.Now);
            double CDRemainingTIme = spendTime.TotalSeconds + selectedEquipment.remainingDeliveryTime;
            if(selectedEquipment != null && CDRemainingTIme >= 0) {
                TimeSpan t = TimeSpan.FromSeconds(CDRemainingTIme);

                // Hours come from FloorToInt of TotalHours rather than Hours, so days fold into
                // the hour count: 26 hours shows as "26h".
                string answer = string.Format("{0:D2}h {1:D2}m {2:D2}s", 
                                                Mathf.FloorToInt((float)t.TotalHours), 
                                                t.Minutes, 
                                                t.Seconds);			
				//réduction 5min = 1gold, au min, calculer en gold le temps restant
				deleveryTimeText.gameObject.GetComponent<UILabel>().text = _Loc.Get("WaitFor") + " \n" + answer;
				// One gold per five minutes left, with at least 1. Example: 50 minutes costs 10
				// gold, 4 minutes costs 1, and 12 minutes costs 2.4, which the label rounds to 2.
				if(t.TotalMinutes > 5) {
					goldQuickDelivery = t.TotalMinutes / 5;
				}else{
					goldQuickDelivery = 1;
				}
				quickDeliveryLabel.gameObject.GetComponent<UILabel>().text = string.Format(_Loc.Get("Ordered_Uppercase"), Math.Round(goldQuickDelivery, 0).ToString());
            }else{
				deleveryTimeText.gameObject.GetComponent<UILabel>().text = _Loc.Get("delivered");
			}
        }
    }

	/// <summary>
	/// On an unowned item, a colour other than the base colour only previews: selectedColor is
	/// swapped in just for the recolour and then restored, so price and buttons stay on the
	/// previous colour. Otherwise the colour becomes the selection, its analytics event is sent,
	/// the price tweens to equipment cost plus colour cost, and the buttons are rebuilt.
	/// </summary>
	public void OnColorSelected(EquipmentColorData _color) {

		if(_color.color.id != selectedEquipment.baseColor.id && !selectedEquipment.owned){
			EquipmentColorData tempSelectedColor = selectedColor;
				selectedColor = _color;
				ChangeEquipmentMaterialColor();			
			selectedColor = tempSelectedColor;
		}else{
			selectedColor = _color;
			// Send analytics
			GA.API.Design.NewEvent("Menu:Shop:Item:" + UnityTools.CleanString(selectedEquipment.name) + ":" + UnityTools.CleanString(selectedColor.color.name));

			DestinationPrice = selectedEquipment.xfpdCost + selectedColor.xfpdCost;

			Hashtable oHashPop = new Hashtable();
			oHashPop.Add("from", OldPrice);
			oHashPop.Add("to", DestinationPrice);
			oHashPop.Add("time", .7f);
			oHashPop.Add("easetype", "easeOutCubic");
			// iTween calls PriceUpdate by name with each tweened value, so renaming that method
			// breaks the price animation without a compile error.
			oHashPop.Add("onupdate", "PriceUpdate");
			oHashPop.Add("oncompletetarget", gameObject);
			iTween.ValueTo(gameObject, oHashPop);
			OldPrice = DestinationPrice;
			
			UpdateColorButton();
		}
	}

	/// <summary>
	/// Buys the selected colour straight away, with no guest or balance check and no confirmation
	/// popup. The base colour is skipped.
	/// </summary>
	public void CallBuyColor(){
		if(selectedColor.color.id != selectedEquipment.baseColor.id){
			OnValidBuyColor(null);
		}
	}
	/// <summary>
	/// Same guest and balance checks as BuyButton, but against the colour price only. On yes, the
	/// popup calls OnValidBuyColor.
	/// </summary>
	void BuyColorButton() {

		if(_Data.IsGuest)
		{
			_Data.ShowNoMoreGuestPopup();
		}
		else
        {
			if(GameData.GetInstance().datas.player.XFPD < selectedColor.xfpdCost) {
				// Affichage contextuel
				PopupBuilder.GetInstance().CreateValidationPopup().Init(_Loc.Get("Purchase"), _Loc.Get("NotEnoughtXFPD"));
			}else{
				PopupBuilder.GetInstance().CreateYesNoPopup().Init(_Loc.Get("Purchase"), string.Format(_Loc.Get("PurchaseColorValidation"), selectedEquipment.name, selectedColor.color.name, selectedColor.xfpdCost), OnValidBuyColor);
			}
		}
	}
	
	/// <summary>
	/// Logs the purchase with its XFPD cost to analytics, then asks GameData to buy the colour.
	/// Success comes back through OnBuyColorSuccess.
	/// </summary>
	public void OnValidBuyColor(object _param) {
			// Send analytics
			GA.API.Design.NewEvent("Menu:Shop:Item:" + UnityTools.CleanString(selectedEquipment.name) + ":" + UnityTools.CleanString(selectedColor.color.name) + ":Buy", selectedColor.xfpdCost);
			_Data.BuyColor(selectedEquipment.id, selectedColor.color.id);
	}
	
	/// <summary>
	/// Buttons are rebuilt only for an owned item, since an unowned item shows the equipment buy
	/// button instead of colour buttons.
	/// </summary>
	void BuyColorSuccess(int _equipmentID, int _colorID) {
        if(selectedEquipment.owned)
        {
    		UpdateColorButton();
        }
	}
	
	/// <summary>
	/// Recolours the preview, then picks the action button. An unowned item that is not solo-only
	/// shows Buy when it has no delivery delay and no delivery running, and shows the delivery
	/// timer while a delivery runs. For an owned item, a colour owned on this item shows Equip, or
	/// Equipped when that colour is the equipped one on an equipped item, and an unowned colour
	/// shows its price with Buy Color.
	/// </summary>
	public void UpdateColorButton() {

		ChangeEquipmentMaterialColor();

		if(!selectedEquipment.onlyInSolo && !selectedEquipment.owned && selectedEquipment.deliveryDelay == 0 && selectedEquipment.remainingDeliveryTime == 0) {
			ShowBuyButton();
		}else if(!selectedEquipment.onlyInSolo && !selectedEquipment.owned && selectedEquipment.remainingDeliveryTime != 0) {
			ShowDeliveryTimeButton();
		}else{
			if(selectedEquipment.owned) {
	
				// Looks up this colour in the item's owned-colour records. No match leaves
				// tempColor null, which counts as not owned.
				List<EquipedEquipmentColorData> tempColors = selectedEquipment.listActualColors.Where(c=>c.equipmentColor.id == selectedColor.color.id).ToList();
				EquipedEquipmentColorData tempColor = null;
				if(tempColors.Count>0){
					tempColor = tempColors.First();
				}
	
				if(selectedEquipment.equiped)
				{
					if(tempColor != null && tempColor.owned)
					{
						if(tempColor.equiped)
						{
							ShowEquippedButton();
						}else{
							ShowEquipButton();
						}
					}else{
						colorPrice.gameObject.GetComponent<UILabel>().text = selectedColor.xfpdCost + "<icone class=\"xfps\">";
						ShowBuyColorButton();
					}
				}else{
					if(tempColor == null || !tempColor.owned)
					{
						colorPrice.gameObject.GetComponent<UILabel>().text = selectedColor.xfpdCost + "<icone class=\"xfps\">";
						ShowBuyColorButton();
					}else{
						ShowEquipButton();
					}
				}
			}else{
				if(selectedEquipment.onlyInSolo) {
					ShowOnlySoloButton();
				}
			}
		}
	}

	/// <summary>
	/// Loads the material named prefab + "_MAT_" + colour name and puts it on the preview. When a
	/// material is missing, the preview keeps its current look.
	/// </summary>
	private void ChangeEquipmentMaterialColor(){
		// For markers, the material goes on both the main and the mirrored model, so currentWeapon
		// and currentWeapon_reflective must already exist. The barrel material name is built from
		// the barrel object's own name.
		if(selectedEquipment.type == EquipmentData.EquipmentType.MarkerElectronic || selectedEquipment.type == EquipmentData.EquipmentType.MarkerMecanic) {
			Material tempMaterial = (Material) AssetBundleDownloader.LoadResource(selectedEquipment.prefab + "_MAT_" + selectedColor.color.name, typeof(Material));
			if(tempMaterial != null) {
				WeaponElements weaponElements = currentWeapon.GetComponent<WeaponElements>();
				weaponElements.marker.renderer.material = tempMaterial;

				WeaponElements weaponElements_reflective = currentWeapon_reflective.GetComponent<WeaponElements>();
				weaponElements_reflective.marker.renderer.material = tempMaterial;

				Material tempMaterialCanon = (Material) AssetBundleDownloader.LoadResource(weaponElements.canon.name + "_MAT_" + selectedColor.color.name, typeof(Material));
				if(tempMaterialCanon != null) {
					weaponElements.canon.renderer.material = tempMaterialCanon;
					weaponElements_reflective.canon.renderer.material = tempMaterialCanon;
				}
			}
		}else if(selectedEquipment.type == EquipmentData.EquipmentType.Pant || selectedEquipment.type == EquipmentData.EquipmentType.Jersey) {
			Material tempMaterial = (Material) AssetBundleDownloader.LoadResource(selectedEquipment.prefab + "_MAT_" + selectedColor.color.name, typeof(Material));
			if(tempMaterial != null && selectedEquipment.type == EquipmentData.EquipmentType.Pant) {
				avatarShop.transform.GetChild(0).FindChild("CHR_Character_Legs").renderer.material = tempMaterial;
			}else if(tempMaterial != null && selectedEquipment.type == EquipmentData.EquipmentType.Jersey) {
				avatarShop.transform.GetChild(0).FindChild("CHR_Character_Chest").renderer.materials = new Material[1] {tempMaterial};
			}
		}else{
			Material tempMaterial = (Material) AssetBundleDownloader.LoadResource(selectedEquipment.prefab + "_MAT_" + selectedColor.color.name, typeof(Material));
			// Every pod the avatar carries gets the material, so the pod count from SetPlayerPods
			// does not matter here.
			if(tempMaterial != null && selectedEquipment.type == EquipmentData.EquipmentType.Harness) {
				foreach(GameObject pod in avatar3D.actualPods) {
					pod.renderer.materials = new Material[1] {tempMaterial};
				}
			}else if(tempMaterial != null && selectedEquipment.type == EquipmentData.EquipmentType.Goggle) {
				avatar3D.maskTransform.GetChild(0).renderer.material = tempMaterial;

				// A mask with more than one child also gets a glass material for the chosen
				// colour, applied to the first grandchild.
				if(avatar3D.maskTransform.childCount > 1) {
					Material maskGlassMaterial = (Material) AssetBundleDownloader.LoadResource("Goggle_Glass_MAT_" + selectedColor.color.name, typeof(Material));
					avatar3D.maskTransform.GetChild(0).GetChild(0).renderer.material = maskGlassMaterial;
				}
			}
		}

		// Unloads materials swapped out by the recolour so repeated colour clicks do not pile up
		// in memory.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	/// <summary>
	/// Rebuilds the colour strip for an item, cheapest colour first, and stores each cell in
	/// colorTable. For an equipped item, the equipped colour shows "valid", other owned colours are
	/// plain, and the rest are locked. For an unequipped item, owned colours are plain and the rest
	/// are locked, and every colour is locked when the item itself is not owned.
	/// </summary>
	public IEnumerator GenerateColorMenu(EquipmentData _equipement) {
		ClearColorGrid();

		GameObject colorPrefab = Resources.Load("Menus/Shop/ColorPrefab") as GameObject; // pour les objets

		List<EquipmentColorData> tempUsableColors = _equipement.listUsableColors.OrderBy(c=>c.xfpdCost).ToList();

		foreach(EquipmentColorData color in tempUsableColors) {
			GameObject tempColor = NGUITools.AddChild(colorsGrid.gameObject, colorPrefab);
			HC_ShopEquipmentColor currentColor = tempColor.gameObject.transform.FindChild("MajorColor").GetComponent<HC_ShopEquipmentColor>();
			currentColor.InitParameters(color, _equipement);
            int idtex = currentColor.color.color.id;
			colorTable[idtex] = tempColor.gameObject;

			if(_equipement.equiped) {
				if(_equipement.listActualColors.Exists(element => (element.equipmentColor.id == idtex && element.equiped == true))) {
					colorTable[idtex].transform.FindChild("valid").gameObject.SetActive(true);
					colorTable[idtex].transform.FindChild("locked").gameObject.SetActive(false);
				}else if(_equipement.listActualColors.Exists(element => (element.equipmentColor.id == idtex && element.owned == true))) {
					colorTable[idtex].transform.FindChild("locked").gameObject.SetActive(false);
					colorTable[idtex].transform.FindChild("valid").gameObject.SetActive(false);
				}else{
					colorTable[idtex].transform.FindChild("locked").gameObject.SetActive(true);
					colorTable[idtex].transform.FindChild("valid").gameObject.SetActive(false);
				}
			}else{
				if(!_equipement.owned) {
					colorTable[idtex].transform.FindChild("locked").gameObject.SetActive(true);
					colorTable[idtex].transform.FindChild("valid").gameObject.SetActive(false);
				}else if(_equipement.listActualColors.Exists(element => (element.equipmentColor.id == idtex && element.owned == true))) {
					colorTable[idtex].transform.FindChild("locked").gameObject.SetActive(false);
					colorTable[idtex].transform.FindChild("valid").gameObject.SetActive(false);
				}else{
					colorTable[idtex].transform.FindChild("locked").gameObject.SetActive(true);
					colorTable[idtex].transform.FindChild("valid").gameObject.SetActive(false);
				}
			}
		} 
		
		// Waiting a frame lets the cells destroyed by ClearColorGrid leave the hierarchy, so child
		// 0 is a new cell, the cheapest colour, before it is clicked and the grid is laid out.
		yield return new WaitForEndOfFrame();
		SelectFirstColor();
		RepositionGrid();
	}

	/// <summary>
	/// Updates two colour cells after an equip or purchase. An old colour of 0 just unlocks the new
	/// colour, -1 unlocks it and marks it valid, and any other value clears the old colour's marks
	/// and marks the new one valid. Both ids must be keys in colorTable or the lookup throws, so
	/// this only applies to the equipment whose colours are listed.
	/// </summary>
	public void UpdateEquippedColor(int _idEquipment, int _idColor, int _oldColor) {
		if(selectedEquipment.id == _idEquipment) {
			if(_oldColor == 0) {
				colorTable[_idColor].transform.FindChild("locked").gameObject.SetActive(false);
				colorTable[_idColor].transform.FindChild("valid").gameObject.SetActive(false);
			}else if(_oldColor == -1) {
				colorTable[_idColor].transform.FindChild("locked").gameObject.SetActive(false);
				colorTable[_idColor].transform.FindChild("valid").gameObject.SetActive(true);
			}else{
				colorTable[_oldColor].transform.FindChild("locked").gameObject.SetActive(false);
				colorTable[_oldColor].transform.FindChild("valid").gameObject.SetActive(false);
				colorTable[_idColor].transform.FindChild("locked").gameObject.SetActive(false);
				colorTable[_idColor].transform.FindChild("valid").gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Sends OnClick to the first colour cell's HC_ShopEquipmentColor, then re-centres the strip on
	/// it.
	/// </summary>
	private void SelectFirstColor() {

        if(colorsGrid.transform.childCount > 0) {
			colorsGrid.transform.GetChild(0).FindChild("MajorColor").GetComponent<HC_ShopEquipmentColor>().SendMessage("OnClick");
		}

		colorsGrid.GetComponent<UICenterOnChild>().Recenter();
	}

	/// <summary>
	/// Makes an item the selection and refreshes the whole detail panel: action button, colour
	/// strip, brand logo and name, stat rows and text, price tween, gauges and preview model. The
	/// colour strip is filled one frame later by its coroutine, and its first-colour click then
	/// settles the buttons.
	/// </summary>
	public void OnEquipmentSelected(EquipmentData equipment) {
		selectedEquipment = equipment;
		GA.API.Design.NewEvent("Menu:Shop:Item:" + UnityTools.CleanString(selectedEquipment.name));

		// This first button pass sees only the delivery time, so it shows Buy or the timer until
		// the colour selection rebuilds it through UpdateColorButton.
		UpdateEquipmentButton();
        
		StartCoroutine(GenerateColorMenu(equipment));


		// The brand logo is loaded from the brand's texture name with "_s" added.
		brandTexture.mainTexture = (Texture2D) AssetBundleDownloader.LoadResource(selectedEquipment.brand.texture + "_s", typeof(Texture2D));
		
		brandLabel.text = selectedEquipment.brand.name;

		// All gauges are shown first. Pants and jerseys then hide the accuracy row, since they
		// have no matching stat.
		styleGauge.gameObject.SetActive(true);
		styleValueBackground.gameObject.SetActive(true);
		styleValue.gameObject.SetActive(true);
		accuracyGauge.gameObject.SetActive(true);
		accuracyValueBackground.gameObject.SetActive(true);
		accuracyValue.gameObject.SetActive(true);

        switch(selectedType)
        {
            case ProductTypes.Pods : 
            	rotationScript.ResetBack();
            break;
            
            case ProductTypes.Pants : 
				rotationScript.Reset();
				accuracyGauge.gameObject.SetActive(false);
				accuracyValueBackground.gameObject.SetActive(false);
				accuracyValue.gameObject.SetActive(false);
				rotationScript.Play(-10);
            break;
            
            case ProductTypes.Jerseys :
				rotationScript.Reset();
				accuracyGauge.gameObject.SetActive(false);
				accuracyValueBackground.gameObject.SetActive(false);
				accuracyValue.gameObject.SetActive(false);
				rotationScript.Play(-10);
            break;
            
            case ProductTypes.Masks : 
				rotationScript.Reset();
            break;
            case ProductTypes.Markers : {
            	modelsRotationScript.Play(25);
            } break;
        }

		if(selectedType == ProductTypes.Markers) {
            itemStat.text = "<icone class=\"validate\"> " + _Loc.Get("Accuracy") + " \n<icone class=\"validate\"> " + _Loc.Get("Weight") + " \n<icone class=\"validate\"> " + _Loc.Get("Look");
        }else if(selectedType == ProductTypes.Pants) {
            itemStat.text = "\n<icone class=\"validate\"> " + _Loc.Get("Weight") + " \n<icone class=\"validate\"> " + _Loc.Get("Look");
        }else if(selectedType == ProductTypes.Jerseys) {
            itemStat.text = "\n<icone class=\"validate\"> " + _Loc.Get("Weight") + " \n<icone class=\"validate\"> " + _Loc.Get("Look");
        }else if(selectedType == ProductTypes.Masks) {
            itemStat.text = "<icone class=\"validate\"> " + _Loc.Get("Ventilation") + " \n<icone class=\"validate\"> " + _Loc.Get("Weight") + " \n<icone class=\"validate\"> " + _Loc.Get("Look");
        }else if(selectedType == ProductTypes.Pods) {
            itemStat.text = "<icone class=\"validate\"> " + _Loc.Get("Capacity") + " \n<icone class=\"validate\"> " + _Loc.Get("Weight") + " \n<icone class=\"validate\"> " + _Loc.Get("Look");
        }
		productLabel.text = ("[959595]" + selectedType.ToString() + "[-] " + equipment.name).ToUpper();

		// Only the equipment cost is tweened here. The colour cost is added when the first colour
		// is selected and OnColorSelected tweens again.
		DestinationPrice = equipment.xfpdCost;

		Hashtable oHashPop = new Hashtable();
		oHashPop.Add("from", OldPrice);
		oHashPop.Add("to", DestinationPrice);
		oHashPop.Add("time", .7f);
		oHashPop.Add("easetype", "easeOutCubic");
		oHashPop.Add("onupdate", "PriceUpdate");
		oHashPop.Add("oncompletetarget", gameObject);
		iTween.ValueTo(gameObject, oHashPop);
		OldPrice = equipment.xfpdCost;

		// Each gauge tween starts from the width it shows now, inverting relativeSize.x = 0.02 +
		// 0.196 * v, so a new selection animates from the old reading rather than from empty.
		float value;
		if(selectedType != ProductTypes.Markers) {
			if(selectedType == ProductTypes.Masks) {
				value = equipment.ventilationBasic / EquipmentData.highestVentilation;

				Hashtable oHashPop2 = new Hashtable();
				oHashPop2.Add("from", (accuracyGauge.GetComponent<UIStretch>().relativeSize.x - 0.02f) / 0.196f);
				oHashPop2.Add("to", value);
				oHashPop2.Add("time", 1f);
				oHashPop2.Add("easetype", "easeOutCubic");
				oHashPop2.Add("onupdate", "accuracyGaugeUpdate");
				oHashPop2.Add("oncompletetarget", gameObject);
				iTween.ValueTo(gameObject, oHashPop2);
				accuracyValue.text = equipment.ventilationBasic.ToString();
			} else if(selectedType == ProductTypes.Pods)
			{
				value = equipment.totalCapacityBasic / EquipmentData.highestTotalCapacity;
				
				Hashtable oHashPop2 = new Hashtable();
				oHashPop2.Add("from", (accuracyGauge.GetComponent<UIStretch>().relativeSize.x - 0.02f) / 0.196f);
				oHashPop2.Add("to", value);
				oHashPop2.Add("time", 1f);
				oHashPop2.Add("easetype", "easeOutCubic");
				oHashPop2.Add("onupdate", "accuracyGaugeUpdate");
				oHashPop2.Add("oncompletetarget", gameObject);
				iTween.ValueTo(gameObject, oHashPop2);
				accuracyValue.text = equipment.totalCapacityBasic.ToString();
			}
		}else{
			// Markers use mean accuracy over the best possible mean. Example: move 60 and static
			// 80 give 70; with best values 100 and 100 the ratio is 0.7, and the bar width becomes
			// 0.02 + 0.196 * 0.7 = 0.1572.
			value = (equipment.GetTotalAccuracyMove() + equipment.GetTotalAccuracyStatic()) / 2 / ((EquipmentData.highestAccuracyMove + EquipmentData.highestAccuracyStatic) / 2);

			Hashtable oHashPop2 = new Hashtable();
			oHashPop2.Add("from", (accuracyGauge.GetComponent<UIStretch>().relativeSize.x - 0.02f) / 0.196f);
			oHashPop2.Add("to", value);
			oHashPop2.Add("time", 1f);
			oHashPop2.Add("easetype", "easeOutCubic");
			oHashPop2.Add("onupdate", "accuracyGaugeUpdate");
			oHashPop2.Add("oncompletetarget", gameObject);
			iTween.ValueTo(gameObject, oHashPop2);
			accuracyValue.text = ((equipment.GetTotalAccuracyMove() + equipment.GetTotalAccuracyStatic()) / 2).ToString();
		}
		// Weight and style are shown for every equipment type. The ratios are not clamped, so a
		// stat above the recorded highest draws a bar past its full width.
		value = equipment.GetTotalWeight() / EquipmentData.highestWeight;
		
		Hashtable oHashPop3 = new Hashtable();
		oHashPop3.Add("from", (weightGauge.GetComponent<UIStretch>().relativeSize.x - 0.02f) / 0.196f);
		oHashPop3.Add("to", value);
		oHashPop3.Add("time", 1f);
		oHashPop3.Add("easetype", "easeOutCubic");
		oHashPop3.Add("onupdate", "weightGaugeUpdate");
		oHashPop3.Add("oncompletetarget", gameObject);
		iTween.ValueTo(gameObject, oHashPop3);
		weightValue.text = equipment.GetTotalWeight().ToString();

	    value = equipment.GetTotalStyle() / (EquipmentData.highestStyle);
		
		Hashtable oHashPop4 = new Hashtable();
		oHashPop4.Add("from", (styleGauge.GetComponent<UIStretch>().relativeSize.x - 0.02f) / 0.196f);
		oHashPop4.Add("to", value);
		oHashPop4.Add("time", 1f);
		oHashPop4.Add("easetype", "easeOutCubic");
		oHashPop4.Add("onupdate", "styleGaugeUpdate");
		oHashPop4.Add("oncompletetarget", gameObject);
		iTween.ValueTo(gameObject, oHashPop4);
		styleValue.text = equipment.GetTotalStyle().ToString();

		InstanciateEquipmentModel(equipment);
	}
	
	void PriceComplete(float value) {
		
	}
	
	/// <summary>
	/// iTween onupdate target for the price animation: shows the tweened value rounded to a whole
	/// number with the currency icon.
	/// </summary>
	void PriceUpdate(float value) {
		priceLabel.text =  Mathf.RoundToInt(value).ToString() + " <icone class=\"xfps\">";
	}

	/// <summary>
	/// These three receivers set the bar width for a ratio v as 0.02 + 0.196 * v at a fixed height
	/// of 0.037. Example: v = 1 gives 0.216, and v = 0 leaves the 0.02 stub.
	/// </summary>
	void accuracyGaugeUpdate(float value) {
		accuracyGauge.GetComponent<UIStretch>().relativeSize = new Vector2(0.02f + 0.196f * value, 0.037f);
	}

	void weightGaugeUpdate(float value) {
		weightGauge.GetComponent<UIStretch>().relativeSize = new Vector2(0.02f + 0.196f * value, 0.037f);
	}

	void styleGaugeUpdate(float value) {
		styleGauge.GetComponent<UIStretch>().relativeSize = new Vector2(0.02f + 0.196f * value, 0.037f);
	}

    /// <summary>
    /// Provisional button choice that looks only at the delivery time. UpdateColorButton refines it
    /// once a colour is selected.
    /// </summary>
    private void UpdateEquipmentButton() {
        if(selectedEquipment.remainingDeliveryTime != 0) {
            ShowDeliveryTimeButton();
        }else{
    		ShowBuyButton();
        }
    }

    /// <summary>
    /// Equips the selected item in the selected colour. The id of the item currently equipped in
    /// the same slot is sent too, so GameData can swap them.
    /// </summary>
    private void EquipEquipmentButton() {

		int oldEquipedEquipmentId = _Data.datas.GetEquipedItemWithType(selectedEquipment.type).id;

		// Send analytics
		GA.API.Design.NewEvent("Menu:Shop:Item:" + UnityTools.CleanString(selectedEquipment.name) + ":" + UnityTools.CleanString(selectedColor.color.name) + ":Equip");

		_Data.EquipItem(selectedEquipment.id, oldEquipedEquipmentId, selectedColor.color.id);

    }

    /// <summary>
    /// Rebuilds the buttons after an equip. The second call overrides the first with the
    /// colour-aware choice.
    /// </summary>
    void EquipItemSuccess(int _equipId, int _colorID){

		UpdateEquipmentButton();
		UpdateColorButton();
    }

    /// <summary>
    /// Avatar gear is previewed by swapping the piece on avatar3D in its default colour. Anything
    /// else (markers) is instantiated as a standalone model plus a mirrored copy under
    /// modelPosition_reflective.
    /// </summary>
    void InstanciateEquipmentModel(EquipmentData equipment) {
		if(equipment.type == EquipmentData.EquipmentType.Goggle) {
			avatar3D.SetPlayerMask(equipment.id, equipment.GetDefaultColor().id, false, PlayerParams.Team.None);
		}else if(equipment.type == EquipmentData.EquipmentType.Harness) {
			// The capacity is truncated by the integer cast, as in SetEquippedEquipment: 450
			// passes 3.
			avatar3D.SetPlayerPods(equipment.id, equipment.GetDefaultColor().id, (int)(equipment.totalCapacityBasic / 150), false, PlayerParams.Team.None);
		}else if(equipment.type == EquipmentData.EquipmentType.Jersey) {
			avatar3D.SetPlayerJersey(equipment.id, equipment.GetDefaultColor().id, false, PlayerParams.Team.None);
		}else if(equipment.type == EquipmentData.EquipmentType.Pant) {
			avatar3D.SetPlayerPant(equipment.id, equipment.GetDefaultColor().id, false, PlayerParams.Team.None);
		}else{
			DestroyCurrentModel();
			
			UnityEngine.Object weaponModel = new UnityEngine.Object();
			
			if(equipment.type == EquipmentData.EquipmentType.Goggle || equipment.type == EquipmentData.EquipmentType.Harness) {
				weaponModel = Resources.Load(equipment.prefab);
			}else{
				weaponModel = AssetBundleDownloader.LoadResource(equipment.prefab, typeof(GameObject));
			}

			// A prefab that fails to load leaves the previous model destroyed and the area empty,
			// and the colour code that relies on currentWeapon then works on the destroyed
			// reference.
			if(weaponModel != null) {
				currentWeapon = (GameObject) Instantiate(weaponModel, modelPosition.position, Quaternion.identity);
				currentWeapon.transform.parent = modelPosition;
				SetTransformAndChildrenLayer(currentWeapon, "Ball");

				Transform newParent = currentWeapon.transform.FindChild("Parent");
				if(newParent != null) {
					newParent.rotation = new Quaternion();
				}

				// The reflective parent's scale is reset to 1 before parenting so the copy keeps
				// its own scale. Flipping y to -1 afterwards mirrors it vertically.
				modelPosition_reflective.transform.localScale = new Vector3(1,1,1);
				currentWeapon_reflective = (GameObject) Instantiate(weaponModel, modelPosition.position, Quaternion.identity);
				currentWeapon_reflective.transform.parent = modelPosition_reflective;
				modelPosition_reflective.transform.localScale = new Vector3(1,-1,1);

				SetTransformAndChildrenLayer(currentWeapon_reflective, "Ball");
			}
		}
	}
	
	/// <summary>
	/// Fills the product grid with one cell per item in the given order, then one frame later
	/// clicks the first cell, the first owned and cheapest item, and lays the grid out.
	/// </summary>
	IEnumerator GenerateEquipments(List<EquipmentData> equipmentList) {
		ClearProductsGrid();

		GameObject equipmentPrefab = Resources.Load("Menus/Shop/EquipmentPrefab") as GameObject;

		foreach(EquipmentData equipment in equipmentList) {
			GameObject currentEquipment = NGUITools.AddChild(productsGrid.gameObject, equipmentPrefab);
			currentEquipment.GetComponentInChildren<HC_ShopEquipment>().InitParameters(equipment);
		} 
		
		yield return new WaitForEndOfFrame();
		SelectFirstEquipment();
		RepositionGrid();
	}
    
	void SelectFirstEquipment() {
		if(productsGrid.transform.childCount > 0) {
			productsGrid.transform.GetChild(0).GetComponentInChildren<HC_ShopEquipment>().SendMessage("OnClick");
		}
	}

	/// <summary>
	/// Always clears the current model first, so a null selectedBall leaves the preview empty.
	/// </summary>
	void InstanciatePaintballModel() {
		DestroyCurrentModel();

		if(selectedBall != null) {

			UnityEngine.Object ballPrefab = AssetBundleDownloader.LoadResource(selectedBall.prefab, typeof(GameObject));
			
			GameObject ballModel = Instantiate(ballPrefab, ballPosition.position, ballPosition.rotation) as GameObject;
			ballModel.transform.parent = ballPosition;
			SetTransformAndChildrenLayer(ballModel, "Ball");
		}
	}


	/// <summary>
	/// Shows a ball's stats with only two gauges. The style row is hidden, accuracy bonus uses the
	/// accuracy gauge, and range bonus reuses the weight gauge and weight label. Example: a bonus
	/// of 3 with a highest bonus of 4 tweens the bar to 0.02 + 0.196 * 0.75 = 0.167.
	/// </summary>
	public void OnPaintballSelected(BallData ball) {
		GA.API.Design.NewEvent("Menu:Shop:Item:" + UnityTools.CleanString(ball.name));

		modelsRotationScript.Pause();
		selectedBall = ball;

		styleGauge.gameObject.SetActive(false);
		styleValueBackground.gameObject.SetActive(false);
		styleValue.gameObject.SetActive(false);
		accuracyGauge.gameObject.SetActive(true);
		accuracyValueBackground.gameObject.SetActive(true);
		accuracyValue.gameObject.SetActive(true);

		itemStat.text = "<icone class=\"validate\"> " + _Loc.Get("Accuracy") + " \n<icone class=\"validate\"> " + _Loc.Get("Range");
		productLabel.text = ("[959595]" + selectedType.ToString() + "[-] " + ball.name).ToUpper();

		float value = ball.accuracyBonus / BallData.highestAccuracyBonus;
		Hashtable oHashPop2 = new Hashtable();
		oHashPop2.Add("from", (accuracyGauge.GetComponent<UIStretch>().relativeSize.x - 0.02f) / 0.196f);
		oHashPop2.Add("to", value);
		oHashPop2.Add("time", 1f);
		oHashPop2.Add("easetype", "easeOutCubic");
		oHashPop2.Add("onupdate", "accuracyGaugeUpdate");
		oHashPop2.Add("oncompletetarget", gameObject);
		iTween.ValueTo(gameObject, oHashPop2);
		accuracyValue.text = ball.accuracyBonus.ToString();

		value = ball.rangeBonus / BallData.highestRangeBonus;
		Hashtable oHashPop3 = new Hashtable();
		oHashPop3.Add("from", (weightGauge.GetComponent<UIStretch>().relativeSize.x - 0.02f) / 0.196f);
		oHashPop3.Add("to", value);
		oHashPop3.Add("time", 1f);
		oHashPop3.Add("easetype", "easeOutCubic");
		oHashPop3.Add("onupdate", "weightGaugeUpdate");
		oHashPop3.Add("oncompletetarget", gameObject);
		iTween.ValueTo(gameObject, oHashPop3);
		weightValue.text = ball.rangeBonus.ToString();

		InstanciatePaintballModel();

		UpdatePaintballButton(ball);
	}
    
    /// <summary>
    /// Hides all three ball-purchase button groups, then applies the default 500-ball quantity.
    /// </summary>
    private void UpdatePaintballButton(BallData ball) {
        buyBallsButtonParentEquipBuy.SetActive(false);
        buyBallsButtonParentOnlyBuy.SetActive(false);
        buyBallsButtonParentEquippedBuy.SetActive(false);

        SelectBallsQuantity500();
    }

    /// <summary>
    /// Sends only the ball id. Success comes back through OnEquipBallsSuccess to
    /// OnEquipBallsCompleted.
    /// </summary>
    private void EquipBallButton() {
        _Data.EquipBalls(selectedBall.id);
    }

	/// <summary>
	/// Fills the product grid with one cell per ball. The one-frame wait lets the cleared cells leave
	/// before the first ball is clicked. The model is instantiated again afterwards from the
	/// resulting selectedBall.
	/// </summary>
	IEnumerator GeneratePaintballs() {
		ClearProductsGrid();

		GameObject paintballPrefab = Resources.Load("Menus/Shop/PaintballPrefab") as GameObject;

		foreach(BallData ball in _Data.datas.listBalls) {
			NGUITools.AddChild(productsGrid.gameObject, paintballPrefab).GetComponent<HC_ShopPaintball>().InitParameters(ball);
		}

		yield return new WaitForEndOfFrame();
		SelectFirstBall();
		InstanciatePaintballModel();
		RepositionGrid();
	}
	
	/// <summary>
	/// Expects the first grid child to carry HC_ShopPaintball, and sends it OnClick.
	/// </summary>
	void SelectFirstBall() {
		if(productsGrid.transform.childCount > 0) {
			productsGrid.transform.GetChild(0).GetComponent<HC_ShopPaintball>().SendMessage("OnClick");
		}
	}

	/// <summary>
	/// Quantity selectors pair a fixed count with its button for SelectBallsQuantity.
	/// </summary>
	void SelectBallsQuantity500()
    {
        SelectBallsQuantity(500, buttonBallsQuantity500);
    }
	
	void SelectBallsQuantity2000()
    {
        SelectBallsQuantity(2000, buttonBallsQuantity2000);
    }
	
	void SelectBallsQuantity10000()
    {
        SelectBallsQuantity(10000, buttonBallsQuantity10000);
    }

	/// <summary>
	/// Keeps the quantity and shows the one button group that fits the selected ball: equipped (buy
	/// more), lower than the equipped one (equip or buy) or higher (buy only), with its price in the
	/// currency the ball is sold in.
	/// </summary>
	void SelectBallsQuantity(int _quantity, GameObject _button)
    {
        currentBallsQuantity = _quantity;
        if (selectedBall == null)
            return; // balls bought outside the balls tab (the menu's upgrade): no ball shown here
        BallData currentBall = _Data.datas.player.CurrentBall;
        bool equipped = selectedBall.id == currentBall.id;
        bool lower = !equipped && selectedBall.level < currentBall.level;
        buyBallsButtonParentEquippedBuy.SetActive(equipped);
        buyBallsButtonParentEquipBuy.SetActive(lower);
        buyBallsButtonParentOnlyBuy.SetActive(!equipped && !lower);

        string price = selectedBall.goldCost > 0 ? selectedBall.goldCost + " <gold>" : selectedBall.xfpdCost + " <xfps>";
        (equipped ? labelPrixEquippedBuy : lower ? labelPrixEquipBuy : labelPrixOnlyBuy).text = price;
        (equipped ? labelQuantityEquippedBuy : lower ? labelQuantityEquipBuy : labelQuantityOnlyBuy).text = _quantity.ToString();
    }
	
	/// <summary>
	/// Only valid while the Balls category is open. Otherwise it just logs an error.
	/// </summary>
	void BuyBallsButton() {
        if(selectedType == ProductTypes.Balls)
        {
            BuyBalls(currentBallsQuantity);
        }
        else
        {
            DB_Debug.AddLogError("Erreur de menu");
        }
	}
	
	/// <summary>
	/// Same guest and balance checks as BuyButton, in the ball's own currency (gold when it has a
	/// gold price, XFPD otherwise). On yes, the popup calls ValidBuyBalls.
	/// </summary>
	private void BuyBalls(int _quantity) {
		if(_Data.IsGuest)
		{
			_Data.ShowNoMoreGuestPopup();
			return;
		}

		PlayerData player = _Data.datas.player;
		bool gold = selectedBall.goldCost > 0;
		if((gold ? player.Gold : player.XFPD) < (gold ? selectedBall.goldCost : selectedBall.xfpdCost)) {
			PopupBuilder.GetInstance().CreateValidationPopup().Init(_Loc.Get("Purchase"), _Loc.Get(gold ? "NotEnoughtGold" : "NotEnoughtXFPD"));
		}else{
			PopupBuilder.GetInstance().CreateYesNoPopup().Init(_Loc.Get("Purchase"), string.Format(_Loc.Get("DoWantUpgradePaintballs"),
				player.CurrentBall.rank, player.CurrentBall.brand.name, player.CurrentBall.name,
				_quantity, selectedBall.brand.name, selectedBall.name,
				gold ? selectedBall.goldCost : selectedBall.xfpdCost, gold ? "<gold>" : "<xfp$>"), ValidBuyBalls);
		}
	}

	/// <summary>
	/// Sends only the ball id to GameData. Success comes back through OnBuyBallsSuccess.
	/// </summary>
	void ValidBuyBalls(object _param) {
		_Data.BuyBalls(selectedBall.id);
	}

	/// <summary>
	/// After a ball purchase or equip, the ball buttons and quantity are reset for the current
	/// ball.
	/// </summary>
	void OnBuyBallsCompleted() {
		UpdatePaintballButton(selectedBall);
	}
	
	void OnEquipBallsCompleted() {
		UpdatePaintballButton(selectedBall);
	}
}
