using UnityEngine;

// The name over another player's character: its pseudo in its team's colour, its life gauge, and the "OUT" mark.
public class PlayerLabel : UIFollowTarget
{
	public UILabel pseudo;
	public UISprite lifeGauge;
	public GameObject outSprite;
	public UITweener outAnim;
	public Color redColor = Color.red;
	public Color blueColor = Color.blue;

	public void SetLifeGauge(float _fillAmount)
	{
		lifeGauge.fillAmount = _fillAmount;
	}

	public void Enable()
	{
		gameObject.SetActive(true);
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}

	public void EnableOutSprite()
	{
		outSprite.SetActive(true);
	}

	public void DisableOutSprite()
	{
		outSprite.SetActive(false);
	}

	public void PlayOutAnim()
	{
		outAnim.Play(true);
	}

	public void SetColor(PlayerParams.Team _team)
	{
		pseudo.color = _team == PlayerParams.Team.Blue ? blueColor : redColor;
	}
}
