using UnityEngine;

public class MyProfileMini : MonoBehaviour
{
	[SerializeField]
	private UILabel LevelLabel;

	[SerializeField]
	private UISprite LevelStats;

	[SerializeField]
	private GameObject MainMenu;

	[SerializeField]
	private GameObject NewsPopup;

	[SerializeField]
	private GameObject labelNews;

	[SerializeField]
	private GameObject backgroundNotif;

	public static MyProfileMini instance;

	private int palier1 = 100;

	private int palier2 = 170;

	private int palier3 = 220;

	private int palier4 = 300;

	private int palier5 = 370;

	private int palier6 = 400;

	private int[] arrayPalier = new int[6]
	{
		100,
		170,
		220,
		300,
		370,
		400
	};

	private void Awake()
	{
		instance = this;
	}

	public void OpenNews()
	{
		MainMenu.SetActive(false);
		NewsPopup.SetActive(true);
		labelNews.SetActive(false);
		backgroundNotif.SetActive(false);
	}

	public void updateXp()
	{
		int xP = GameData.GetInstance().datas.player.XP;
		int level = GameData.GetInstance().datas.player.level;
		int num = 1;
		int num2 = 0;
		int num3 = 0;
		int num4 = 1;
		if (xP >= 100)
		{
			while (xP >= num2)
			{
				if (num4 % 5 == 0)
				{
					num3++;
				}
				if (num3 >= arrayPalier.Length)
				{
					num2 += arrayPalier[5];
				}
				else
				{
					num2 += arrayPalier[num3];
				}
				num++;
				num4++;
			}
			num--;
		}
		GameData.GetInstance().datas.player.level = num;
		LevelLabel.text = "LEVEL [ffa102]" + num;
		int num5 = 0;
		if (num >= 1 && num <= 4)
		{
			num5 = palier1;
		}
		else if (num >= 5 && num <= 9)
		{
			num5 = palier2;
		}
		else if (num >= 10 && num <= 14)
		{
			num5 = palier3;
		}
		else if (num >= 15 && num <= 19)
		{
			num5 = palier4;
		}
		else if (num >= 20 && num <= 24)
		{
			num5 = palier5;
		}
		else
		{
			num5 = palier6;
		}
		if (xP > 0)
		{
			int num6 = 0;
			if (num2 > 0)
			{
				num6 = num2 - xP;
				num6 = num5 - num6;
			}
			else
			{
				num6 = xP;
			}
			float num7 = 0f;
			num7 = (float)num6 * 1f / (float)num5 * 1f;
			LevelStats.fillAmount = num7;
		}
		else
		{
			LevelStats.fillAmount = 0f;
		}
	}

	public float GetFillAmount()
	{
		return LevelStats.fillAmount;
	}

	public void CallLike()
	{
		GameData instance = GameData.GetInstance();
		if (instance.IsGuest)
		{
			instance.ShowNoMoreGuestPopup();
		}
		else
		{
			PopupBuilder.GetInstance().CreateSocialPopup();
		}
	}
}
