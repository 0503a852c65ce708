/*
 * The menus' top bar: the back button and the player's air, gold, XFPD and paintball displays.
 * One instance, on the scene's "Topbar" object; TopbarManagerUsage on the same object pushes the
 * player's values to it. isBackVisible tells whether the back button is shown. The air gauge
 * fills as a share of the current tank (full with an unlimited tank), and the air warning shows
 * from 2 air down, as in SwitchTopbar.
 */
using UnityEngine;

public class TopbarManager : MonoBehaviour
{
	public GameObject back_btn;

	public bool isBackVisible = false;

	[SerializeField]
	private UILabel airLabel;

	[SerializeField]
	private UISprite airGauge;

	[SerializeField]
	private GameObject airWarning;

	[SerializeField]
	private UILabel goldLabel;

	[SerializeField]
	private UILabel xfpsLabel;

	[SerializeField]
	private UILabel ballsLabel;

	private static TopbarManager m_Instance;

	public static TopbarManager GetInstance()
	{
		return m_Instance;
	}

	private void Awake()
	{
		m_Instance = this;
	}

	public void BackShow()
	{
		isBackVisible = true;
		back_btn.SetActive(true);
	}

	public void BackHide()
	{
		isBackVisible = false;
		back_btn.SetActive(false);
	}

	public void setAir(int value)
	{
		if (airLabel != null)
			airLabel.text = value.ToString();

		if (airWarning != null)
			airWarning.SetActive(value <= 2);

		if (airGauge != null)
		{
			TankData tank = GameData.GetInstance().datas.player.currentTank;
			if (tank == null || tank.unlimited || tank.maxAir <= 0)
				airGauge.fillAmount = 1f;
			else
				airGauge.fillAmount = Mathf.Clamp01((float)value / tank.maxAir);
		}
	}

	public void setXfps(int amount)
	{
		if (xfpsLabel != null)
			xfpsLabel.text = amount.ToString();
	}

	public void setGold(int amount)
	{
		if (goldLabel != null)
			goldLabel.text = amount.ToString();
	}

	public void setBalls(int rank)
	{
		if (ballsLabel != null)
			ballsLabel.text = rank.ToString();
	}
}
