/*
 * Reveals up to a requested number of star objects one by one at a fixed interval, using a
 * repeating invoke that cancels itself. Awake hides all stars first. StartAnim does not hide stars
 * that an earlier run showed.
 */
using UnityEngine;

public class ShowStars : MonoBehaviour
{
	public		GameObject[]		stars;
	public		float				interval = 0.5f;
	/// <summary>
	/// -1 means no star has been revealed yet.
	/// </summary>
	private		int					currentIndex = -1;
	private		int					maxStarIndex = -1;

	private	void	Awake()
	{
		InitStars();
	}

	public	void	InitStars()
	{
		for (int i = 0; i < stars.Length; ++i)
		{
			stars[i].SetActive(false);
		}
	}

	public	void	StartAnim(int _starsQuantity)
	{
		currentIndex = -1;
		// For a quantity of 3, maxStarIndex is 2, and ticks at 0.5, 1.0 and 1.5 seconds reveal
		// indices 0, 1 and 2. The third tick then cancels the invoke. A quantity of 0 reveals
		// nothing and cancels on the first tick.
		maxStarIndex = _starsQuantity - 1;

		InvokeRepeating("ShowNextStar", interval, interval);
	}

	private	void	ShowNextStar()
	{
		currentIndex += 1;
		if (currentIndex <= maxStarIndex)
		{
			ShowStar(currentIndex);
		}
		// The test uses >= so the last reveal and the cancellation happen in the same tick.
		if (currentIndex >= maxStarIndex)
		{
			CancelInvoke("ShowNextStar");
		}
	}

	private	void	ShowStar(int _index)
	{
		stars[_index].SetActive(true);
	}
}
