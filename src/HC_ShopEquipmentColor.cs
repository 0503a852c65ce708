/*
 * One cell of the shop's colour strip, on the "MajorColor" child of the colour prefab: it shows
 * the colour's major tint on its sprite and sends clicks to the product menu.
 */
using UnityEngine;

public class HC_ShopEquipmentColor : MonoBehaviour {

	public EquipmentColorData color;

	private EquipmentData linkedEquipment;

	public void InitParameters(EquipmentColorData _color, EquipmentData _equipment)
	{
		color			=	_color;
		linkedEquipment	=	_equipment;

		UISprite sprite	=	GetComponent<UISprite>();
		if (sprite != null)
			sprite.color	=	color.color.majorRgb;
	}

	private void OnClick(){
		HC_ShopProductMenu.Instance.OnColorSelected(color);
	}
}
