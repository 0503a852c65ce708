/*
 * Shows the player's level and XP progress in a small profile panel, and handles the news and like
 * buttons. updateXp derives the level from the stored XP total and writes it back into the shared
 * GameData player record. It then fills the progress sprite with the share of the current level's
 * band already earned. Awake stores the component in a static instance so other code can reach the
 * panel.
 */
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

	/// <summary>
	/// XP needed for each level, one entry per band of five levels. updateXp moves to the next
	/// entry every fifth step and keeps using the last entry once it runs past the table.
	/// </summary>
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
		int newLevel = 1;
		int xpForNextLevel = 0;
		int palierIndex = 0;
		int levelStep = 1;
		// Below 100 XP the loop is skipped and the level stays 1. Example with 250 XP: the
		// thresholds grow to 100, 200 and then 300. The loop stops once 300 exceeds 250, after
		// three passes, and the final decrement leaves level 3 with xpForNextLevel at 300.
		if (xP >= 100)
		{
			while (xP >= xpForNextLevel)
			{
				if (levelStep % 5 == 0)
				{
					palierIndex++;
				}
				if (palierIndex >= arrayPalier.Length)
				{
					xpForNextLevel += arrayPalier[5];
				}
				else
				{
					xpForNextLevel += arrayPalier[palierIndex];
				}
				newLevel++;
				levelStep++;
			}
			newLevel--;
		}
		GameData.GetInstance().datas.player.level = newLevel;
		LevelLabel.text = "LEVEL [ffa102]" + newLevel;
		int palierXp = 0;
		if (newLevel >= 1 && newLevel <= 4)
		{
			palierXp = palier1;
		}
		else if (newLevel >= 5 && newLevel <= 9)
		{
			palierXp = palier2;
		}
		else if (newLevel >= 10 && newLevel <= 14)
		{
			palierXp = palier3;
		}
		else if (newLevel >= 15 && newLevel <= 19)
		{
			palierXp = palier4;
		}
		else if (newLevel >= 20 && newLevel <= 24)
		{
			palierXp = palier5;
		}
		else
		{
			palierXp = palier6;
		}
		if (xP > 0)
		{
			int xpInLevel = 0;
			if (xpForNextLevel > 0)
			{
				// Continuing the example: 300 - 250 = 50 XP is still missing, and 100 - 50 = 50
				// has been earned in the band, so the fill is 0.5. Below 100 XP, xpForNextLevel
				// stays 0 and the raw XP out of 100 is used instead.
				xpInLevel = xpForNextLevel - xP;
				xpInLevel = palierXp - xpInLevel;
			}
			else
			{
				xpInLevel = xP;
			}
			LevelStats.fillAmount = (float)xpInLevel / palierXp;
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
