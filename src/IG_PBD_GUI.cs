/*
 * Drives the match overlay: other code pushes the clock, team gauge fills, scores and labels, the
 * remaining lives and action progress into NGUI widgets through small setters. Show additionally
 * picks the game-mode icon from the current deathmatch game manager.
 */
using UnityEngine;
using GALMEZA.Util;

public class IG_PBD_GUI : IG_Base
{
	#region Global
	public UILabel					remainingTime;

	public UISprite					blueGauge;
	public UISprite					redGauge;

	public GameObject				gauges;
	public UILabel					blueGaugeLabel;
	public UILabel					redGaugeLabel;
	public UILabel					blueGaugeValue;
	public UILabel					redGaugeValue;

	public UISprite					gameModeIcon;


	// Actions Progress
	public GameObject				actionProgressGroup;
	public UISprite					actionProgressIndicator;


	// Lives
	public GameObject[]				lives;
	#endregion
	
	#region Monobehaviour
	public override void Show ()
	{
		base.Show ();
        SetIcon();
	}

	public override void Hide (bool _keepVisible = false)
	{
		base.Hide (_keepVisible);
	}
	#endregion

	#region Local Methods
    void SetIcon()
    {
        // Assumes the game manager instance is a GM_Deathmatch; a game mode that is not listed
        // leaves the current sprite in place.
        GM_Deathmatch _gm = (GM_Deathmatch)GM_Deathmatch.Instance;
        switch (_gm.GetCurrentGameMode())
        {
            case UIGameMode.GameMode.Deathmatch:
                gameModeIcon.spriteName = "ui_multi_icon_death_128";
                break;

            case UIGameMode.GameMode.TeamDeathmatch:
                gameModeIcon.spriteName = "ui_multi_icon_versus_128";
                break;
            case UIGameMode.GameMode.KingOfTheHill:
                gameModeIcon.spriteName = "ui_multi_icon_king_128";
                break;
            case UIGameMode.GameMode.CaptureTheFlag:
                gameModeIcon.spriteName = "ui_multi_icon_flag_128";
                break;
        }
    }

	public void SetRemainingTime(float _value)
	{
		// The cast happens before the division, so this holds whole minutes; for example, 125.4 →
		// 125 / 60 = 2.
		int secondes = (int)_value / 60;
		//Remaining seconds:
		float seconds = Mathf.Floor(_value - (secondes * 60));  // whole seconds, so 119.6 s gives "01:59"
		
		remainingTime.text = secondes.ToString("00")+":"+ seconds.ToString("00");
	}

	public void PauseGame()
	{
		GUI_Manager.GetInstance().PauseGame();
	}
	
	
	
	// GAUGES
	public void ShowGauges()
	{
		gauges.SetActive(true);
	}
	
	public void HideGauges()
	{
		gauges.SetActive(false);
	}
	
	public void SetBlueGauge(float amount)
	{
		// Takes the fraction of the bar that is filled, not a score.
		blueGauge.fillAmount = amount;
	}

    public void SetBlueGaugeValue(int val)
    {
        blueGaugeValue.text = val.ToString();
    }

    public void SetRedGaugeValue(int val)
    {
        redGaugeValue.text = val.ToString();
    }
	
	public void SetRedGauge(float amount)
	{
		redGauge.fillAmount = amount;
	}

	public void SetRedGaugeLabel(string label)
	{
		redGaugeLabel.text = label;
	}

	public void SetBlueGaugeLabel(string label)
	{
		blueGaugeLabel.text = label;
	}


	// LIVES
	public void SetRemainingLives(int remainingLives)
	{
		// Each slot is active only once the countdown reaches zero; with 3 lives and 5 slots,
		// slots 0 to 2 are deactivated and slots 3 and 4 are activated.
		for(int i = 0; i < lives.Length; ++i)
		{
			lives[i].SetActive(remainingLives <= 0);
			--remainingLives;
		}
	}


	// Actions Menu
	public void ShowActionProgress()
	{
		actionProgressGroup.SetActive(true);
	}

	public void HideActionProgress()
	{
		actionProgressGroup.SetActive(false);
	}

	public void SetActionProgress(float amount)
	{
		// Takes a fraction of completion for the progress fill.
		actionProgressIndicator.fillAmount = amount;
	}
	#endregion
}
