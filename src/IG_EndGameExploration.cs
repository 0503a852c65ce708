/*
 * End-of-level results screen for exploration play: it fills its title and counters, and reveals
 * per-parameter star rows and a main star rating. Show hides every star row, so a caller must make
 * its ShowStarsParam calls after Show or those rows stay hidden. The Continue, NextLevel, Retry
 * and Quit handlers pass control to the current Mode_Base instance.
 */
using UnityEngine;
using System;

[Serializable]
public class StarsParameter
{
	public GameObject	param1Parent;
	public UILabel		param1Name;
	public ShowStars	param1Stars;
}

public class IG_EndGameExploration : IG_Base
{
	public UILabel						title;

	public NGUI_Label_Compteur			paintballsUsedCompteur;
	public NGUI_Label_Compteur			targetsHitCompteur;
	public UILabel						targetsSeparator;
	public UILabel						targetsTotal;
	public NGUI_Label_Compteur			elapsedTimeCompteur;
	public NGUI_Label_Compteur			precisionCompteur;

	public GameObject					nextGrpButtons;
	public GameObject					continueGrpButton;

	public GameObject					nextBtn;

	public ShowStars					mainStars;
	public StarsParameter[]				starsParameters;

	public override void Show()
	{
		base.Show();

		// Rows start hidden; only the rows later passed to ShowStarsParam become visible again.
		HideStarsParameters();
	}

	public override void Hide(bool _keepVisible = false)
	{
		base.Hide(_keepVisible);
	}

	private void HideStarsParameters()
	{
		for (int i = 0; i < starsParameters.Length; ++i)
		{
			starsParameters[i].param1Parent.SetActive(false);
		}
	}

	public void SetTitle(string _title)
	{
		title.text = _title;
	}

	public void SetPaintballsUsed(int _paintballsUsed)
	{
		paintballsUsedCompteur.ActiveCompteur(0, _paintballsUsed, 0.0f);
	}

	public void SetTargetsHit(int _targetsHit)
	{
		targetsHitCompteur.ActiveCompteur(0, _targetsHit, 0.0f);
	}

	/// <summary>
	/// The total and its separator are toggled as a pair, so the hit count can be shown either
	/// alone or as "hit / total".
	/// </summary>
	public void HideTargetTotal()
	{
		targetsTotal.gameObject.SetActive(false);
		targetsSeparator.gameObject.SetActive(false);
	}

	/// <summary>
	/// Re-enables both objects that HideTargetTotal disables, so the two calls can alternate
	/// between levels.
	/// </summary>
	public void SetTargetsTotal(int _total)
	{
		targetsTotal.gameObject.SetActive(true);
		targetsSeparator.gameObject.SetActive(true);
		targetsTotal.text = _total.ToString();
	}

	public void SetElapsedTime(int _elapsedTime)
	{
		elapsedTimeCompteur.ActiveCompteur(0, _elapsedTime, 0.0f);
	}

	public void SetPrecision(int _precision)
	{
		precisionCompteur.ActiveCompteur(0, _precision, 0.0f);
	}

	public void ShowStarsParam(int _index, string _name, int _qty)
	{
		// Only the upper bound is checked: with 3 configured rows, index 3 logs an error and
		// changes nothing.
		if (starsParameters.Length > _index)
		{
			starsParameters[_index].param1Name.text = _name;
			starsParameters[_index].param1Parent.SetActive(true);
			// The row is activated before its stars animate, so their scheduled reveals run on an
			// active object.
			starsParameters[_index].param1Stars.StartAnim(_qty);
		}
		else
		{
			Debug.LogError("Not enough parameters");
		}
	}

	public void ShowMainStars(int _qty)
	{
		mainStars.StartAnim(_qty);
	}

	public void Continue()
	{
		// Unlike the other handlers, this one checks for a missing mode and logs an error instead
		// of throwing.
		Mode_Base mode = Mode_Base.Instance;
		if (mode != null)
		{
			mode.ShowRewardGUI();
		}
		else
		{
			Debug.LogError("Pas de mode");
		}
	}

	public void NextLevel()
	{
		Mode_Base.Instance.NextLevel();
	}

	public void Retry()
	{
		// The screen is hidden first, so it is no longer visible when the restarted level begins.
		Hide();
		Mode_Base.Instance.RestartLevel();
	}

	public void Quit()
	{
		Mode_Base.Instance.Quit();
	}
}
