/*
 * One paintball cell of the shop's product grid: it shows its ball's name and sends clicks to the
 * product menu, like HC_ShopEquipment does for equipment.
 */
using UnityEngine;

public class HC_ShopPaintball : MonoBehaviour {

	[SerializeField]
	private UILabel		lblName			=	null;

	private BallData linkedBall;

	public void InitParameters(BallData ball)
	{
		linkedBall	=	ball;
		lblName.text	=	ball.name;
	}

	private void OnClick(){
		HC_ShopProductMenu.Instance.OnPaintballSelected(linkedBall);
	}
}
