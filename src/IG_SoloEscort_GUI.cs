/*
 * Escort-mode HUD that writes the elapsed time as mm:ss, along with the hit-target count and the
 * VIP lives value.
 */
using UnityEngine;

public class IG_SoloEscort_GUI : IG_Base
{
	public UILabel		elapsedTime;
	public UILabel		hitTargets;
	public UILabel		lifesLost;
	
	public override	void	Show()
	{
		base.Show();
	}

	public override	void	Hide(bool _keepVisible = false)
	{
		base.Hide(_keepVisible);
	}

	public	void	SetElapsedTime(float _value)
	{
		// For example, 125.7 seconds gives min 2 and sec 5.7, which the int cast truncates, so the
		// text reads "02:05".
		int min = (int)(_value / 60f);
		float sec = _value - (min * 60f);

		elapsedTime.text = min.ToString("00") + ":" + ((int)sec).ToString("00");
	}
	
	public	void	SetHitTargets(int _value)
	{
		hitTargets.text = _value.ToString();
	}
		
	public	void	SetVIPLifes(int _value)
	{
		lifesLost.text = _value.ToString();
	}
}
