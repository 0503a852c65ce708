/*
 * Shooting-mode HUD that shows the remaining time as mm:ss and the number of targets hit.
 */
using UnityEngine;

public class IG_SoloShoot_GUI : IG_Base
{
	public UILabel		remainingTime;
	public UILabel		hitTargets;

	public override	void	Show()
	{
		base.Show();
	}

	public override	void	Hide(bool _keepVisible = false)
	{
		base.Hide(_keepVisible);
	}
	
	public	void	SetRemainingTime(float _value)
	{
		// For example, 61.0 gives min 1 and sec 1.0, so the text reads "01:01".
		int min = (int)(_value / 60f);
		float sec = _value - (min * 60f);
		
		remainingTime.text = min.ToString("00") + ":" + ((int)sec).ToString("00");
	}
	
	public	void	SetHitTargets(int _value)
	{
		hitTargets.text = _value.ToString();
	}
}
