/*
 * Pause menu for exploration play: it sets its title, resumes or opens options through
 * GUI_Manager, and hands restart and quit requests to the current game mode.
 */
using UnityEngine;

public class IG_PauseMenu_Exploration : IG_Base
{
	public	UILabel		titleLabel;

	public override	void	Show()
	{
		base.Show();

	}
	
	public override	void	Hide(bool _keepVisible = false)
	{
		base.Hide(_keepVisible);
	}

	public void SetTitle(string _title)
	{
		titleLabel.text = _title;
	}
	
	public void Resume()
	{
		GUI_Manager.GetInstance().ResumeGame();
	}

	public void Options()
	{
		GUI_Manager.GetInstance().ShowOptions();
	}
	
	public void Restart()
	{
		// The game is resumed before the restart, so the new level does not begin in a paused
		// state.
		Resume();

		Mode_Base mode = Mode_Base.Instance;
		// With no mode instance, the error is logged and nothing is restarted.
		if (mode != null) mode.RestartLevel();
		else Debug.LogError("No game mode");
	}
	
	public void Quit()
	{
		Mode_Base mode = Mode_Base.Instance;
		if (mode != null) mode.QuitDuringGame();
		else Debug.LogError("No game mode");
	}
}
