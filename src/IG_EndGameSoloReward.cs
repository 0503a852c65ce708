/*
 * Reward screen that shows the XP and XFP earned as counters and sends next-level, retry and quit
 * requests to the current Mode_Base instance.
 */
using UnityEngine;

public class IG_EndGameSoloReward : IG_Base
{
	public UILabel						title;

	public NGUI_Label_Compteur			xpEarnedCompteur;
	public NGUI_Label_Compteur			xfpEarnedCompteur;

	public GameObject					nextBtn;

	public override void Show()
	{
		base.Show();
	}

	public override void Hide(bool _keepVisible = false)
	{
		base.Hide(_keepVisible);

		// Cancels any Invoke calls still pending on this component under these method names, so
		// none of them fires after the screen is hidden.
		CancelInvoke("SetXFPD");
		CancelInvoke("SetGold");
	}
	
	public void SetTitle(string _title)
	{
		title.text = _title;
	}
	
	public void SetXPEarned(int _paintballsUsed)
	{
		xpEarnedCompteur.ActiveCompteur(0, _paintballsUsed, 0.0f);
	}
	
	public void SetXFPEarned(int _targetsHit)
	{
		xfpEarnedCompteur.ActiveCompteur(0, _targetsHit, 0.0f);
	}

	public void NextLevel()
	{
		Mode_Base.Instance.NextLevel();
	}
	
	public void Retry()
	{
		// Hides the screen before the level restarts.
		Hide();
		Mode_Base.Instance.RestartLevel();
	}
	
	public void Quit()
	{
		Mode_Base.Instance.Quit();
	}

}
