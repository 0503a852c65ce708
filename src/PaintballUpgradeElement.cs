/*
 * One row of the paintball upgrade list. Init fills the labels and background from a BallData and
 * compares its level with the equipped ball to choose which of four buttons to show. A click
 * forwards the stored ball to the manager, which handles confirmation and purchase.
 */
using UnityEngine;

public class PaintballUpgradeElement : MonoBehaviour
{
	PaintballUpgradeManager manager;
	
	public UITexture backgroundTexture;
	public UILabel title;
	public UILabel subtitle;
	public UILabel precision;
	public UILabel range;
	public UILabel price;
	
	public BoxCollider buttonCollider;
	public BallData paintball;
	
	public GameObject button_GOLD;
	public GameObject button_XFPS;
	public GameObject button_CURR;
	public GameObject button_LOWE;
	
	public UILabel button_GOLD_LBL;
	public UILabel button_XFPS_LBL;
	public UILabel button_CURR_LBL;
	public UILabel button_LOWE_LBL;

	public void Init(PaintballUpgradeManager _manager, BallData _paintball, BallData _currentBall)
	{
		Localization _Loc = Localization.instance;
		
		title.text = _paintball.name;
		subtitle.text = _paintball.brand.name;
		precision.text = _paintball.accuracyBonus.ToString();
		range.text = _paintball.rangeBonus.ToString();
		paintball = _paintball;
		manager = _manager;
		
		// The texture comes from Resources first and then from downloaded bundles, keyed by the
		// ball's prefab name.
		backgroundTexture.mainTexture = AssetBundleDownloader.LoadResource(_paintball.prefab,typeof(Texture)) as Texture;
		
		// Lower and equal levels disable the collider so the row cannot be bought. Init runs again
		// after every purchase, so each branch sets all four buttons and exactly one stays active.
		if(_paintball.level < _currentBall.level)
		{
			buttonCollider.enabled = false;
			
			button_LOWE_LBL.text = _Loc.Get("LowerQuality");
			
			button_LOWE.SetActive(true);
			button_XFPS.SetActive(false);
			button_CURR.SetActive(false);
			button_GOLD.SetActive(false);
		}
		else if(_paintball.level == _currentBall.level)
		{
			buttonCollider.enabled = false;
			
			button_CURR_LBL.text = _Loc.Get("CurrentlyEquiped");
			
			button_LOWE.SetActive(false);
			button_XFPS.SetActive(false);
			button_CURR.SetActive(true);
			button_GOLD.SetActive(false);
		}
		else
		{
			buttonCollider.enabled = true;
			
			// Gold takes priority. A ball with goldCost 0 and xfpdCost 500 shows "500 <xfps>", and
			// a ball with goldCost 3 shows "3 <gold>".
			if(_paintball.goldCost > 0)
			{
				button_GOLD_LBL.text = _paintball.goldCost + " <gold>";
				button_LOWE.SetActive(false);
				button_XFPS.SetActive(false);
				button_CURR.SetActive(false);
				button_GOLD.SetActive(true);
			}
			else
			{
				button_XFPS_LBL.text = _paintball.xfpdCost + " <xfps>";
				button_LOWE.SetActive(false);
				button_XFPS.SetActive(true);
				button_CURR.SetActive(false);
				button_GOLD.SetActive(false);
			}
		}
	}
	
	public void BuyPaintball()
	{
		manager.BuyPaintball(paintball);
	}
}
