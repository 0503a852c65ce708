/*
 * Fills one equipment row with its name and brand logo, and sends clicks to the product menu. When
 * its checkbox changes, it restyles the label.
 */
using UnityEngine;

public class HC_ShopEquipment : MonoBehaviour {
	
	[SerializeField]
	private UITexture	textureBrand	=	null;
	
	[SerializeField]
	private UILabel		lblName			=	null;
	
	[SerializeField]
	private UICheckbox	checkbox		=	null;
	
	private EquipmentData	linkedEquipment;
	
	public void InitParameters(EquipmentData equipment)
	{
		linkedEquipment	=	equipment;
		
		lblName.text	=	equipment.name;
		// Loads the brand's texture name with "_s" appended, not the name the brand tile uses.
		textureBrand.mainTexture	=	AssetBundleDownloader.LoadResource(equipment.brand.texture+"_s" , typeof(Texture2D)) as Texture2D;
		
		// With the parent as radio root, sibling rows form one group, so only one stays checked.
		GetComponent<UICheckbox>().radioButtonRoot	=	transform.parent;
	}
	
	private void OnClick(){
		HC_ShopProductMenu.Instance.OnEquipmentSelected(linkedEquipment);
	}
	
	private void OnCheckboxChanged()
	{
		// A checked row gets scale 25 and orange; an unchecked one returns to 20 and white.
		float size		=	(checkbox.isChecked) ? 25f : 20f;
		lblName.transform.localScale	=	new Vector3(size, size, 1f);
		
		Color selectedColor				=	new Color(0.956f, 0.59f, 0.02f, 1f);
		lblName.color					=	(checkbox.isChecked) ? selectedColor : Color.white;
	}
}
