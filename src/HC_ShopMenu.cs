/*
 * Rebuilds the brand grid each time the menu is enabled, and sends a chosen brand to analytics and
 * the brand shop screen. Awake publishes the instance that the brand tiles call.
 */
using UnityEngine;
using System.Collections;

public class HC_ShopMenu : MonoBehaviour {
	
	[SerializeField]
	private GameObject		brandGrid				=	null;
	
	[SerializeField]
	private UIScrollBar		brandScrollbar			= null;
	
	[SerializeField]
	private UIDraggablePanel	draggablePanel		=	null;
	
	private GameData 		_Data;

	public static 			HC_ShopMenu Instance;
	

	public BrandData			selectedBrand;

	public GameObject GO_AnimController;
	public GameObject backgroundAttachment;
	
	private void Awake()
	{
		Instance	= this;
		_Data = GameData.GetInstance();
	}
	
	private void OnEnable()
	{
		InitMenu();
	}
	
	private void InitMenu()
	{
		ClearBrandGrid();
		StartCoroutine(GenerateBrands());
	}
	
	private void ClearBrandGrid()
	{
		Transform mTransForm	=	brandGrid.transform;
		foreach(Transform trans in mTransForm)
		{
			Destroy(trans.gameObject);	
		}
	}
	
	private IEnumerator GenerateBrands()
	{
		GameObject shopBrandPrefab	=	Resources.Load("Menus/Shop/ShopBrandPrefab") as GameObject;
		int i	=	0;
		foreach(BrandData brand in _Data.datas.listBrands)
		{
			GameObject shopBrandGameObject	=	NGUITools.AddChild(brandGrid, shopBrandPrefab);
			// The HC_ShopBrand is looked up at a fixed path in the prefab (third child of the
			// first child), so a prefab layout change breaks this line.
			HC_ShopBrand shopBrand			=	shopBrandGameObject.transform.GetChild(0).transform.GetChild(2).GetComponent<HC_ShopBrand>();
			shopBrandGameObject.name		=	brand.order.ToString();
			shopBrand.InitBrand(brand);
			int nb_items					= 3;
			// With 3 items: (100 - 4 * 5) / 3 / 100 ≈ 0.267.
			float largeur_item				=	((100 - (nb_items + 1) * 5f) / nb_items) / 100;
			DB_Debug.AddLog("largeur_item "+largeur_item);
			i++;
		}
		// Destroy is deferred, so this wait lets the cleared tiles leave before UITable lays out
		// the new ones.
		yield return new WaitForEndOfFrame();
		brandGrid.GetComponent<UITable>().Reposition();
		
	}
	
	public void OnBrandSelection(BrandData brand)
	{
		selectedBrand	=	brand;
		for (int i = 0; i <= 20; i++) {
			DB_Debug.AddLog("##########################################");
		}
		DB_Debug.AddLog("  selectedBrand  "+selectedBrand.name);
		// The event name is the brand name after "Menu:Shop:Brand:", so brands with the same name
		// are counted together.
		GA.API.Design.NewEvent("Menu:Shop:Brand:"+selectedBrand.name);
		GO_AnimController.GetComponent<MainController>().ScreenBrandShopFromShopIndex();
	}
	
	public void OnEquipmentSelected(EquipmentData equipment)
	{
	}
	
	public void OnPaintballSelected(BallData ball)
	{
	}
}
