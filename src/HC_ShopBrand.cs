/*
 * Shows one brand's logo tile. A click lights its focus sprite, passes the brand to the shop menu
 * a quarter second later, then clears the highlight one second after that.
 */
using UnityEngine;

public class HC_ShopBrand : MonoBehaviour {
	
	[SerializeField]
	private UITexture	brandLogo = null;
	
	[SerializeField]
	private GameObject	focusSprite = null;
	
	public bool			allItems = false;
	private BrandData	linkedBrand = null;
	
	public void InitBrand(BrandData brand){
		this.linkedBrand	= brand;
		
		brandLogo.mainTexture	= (AssetBundleDownloader.LoadResource(brand.texture, typeof(Texture2D))) as Texture2D; 
		
	}
	
	private void OnClick(){
		focusSprite.SetActive(true);
		// InitBrand must have run first, because the delayed call passes linkedBrand on.
		Invoke("OnBrandSelected", 0.25f);
	}
	
	private void OnBrandSelected(){
		HC_ShopMenu.Instance.OnBrandSelection(linkedBrand);
		Invoke("DeselectFocusSprite", 1f);
	}
	
	private void DeselectFocusSprite(){
		focusSprite.SetActive(false);
	}
}
