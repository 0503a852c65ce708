/*
 * One paintball cell of the shop's product grid: it holds its ball and sends clicks to the product
 * menu, like HC_ShopEquipment does for equipment.
 */
using UnityEngine;

public class HC_ShopPaintball : MonoBehaviour {

	private BallData linkedBall;

	public void InitParameters(BallData ball)
	{
		linkedBall	=	ball;
	}

	private void OnClick(){
		HC_ShopProductMenu.Instance.OnPaintballSelected(linkedBall);
	}
}
