using UnityEngine;

public class GameModePopup : Popup
{
	#region public functions

    /// <summary>
    /// Fonction au click sur le boutton Cancel
    /// </summary>
	private void Cancel()
	{
		DestroyPopup();
	}

    /// <summary>
    /// Fonction au click sur le boutton Arcade
    /// </summary>
	private void Arcade()
	{
		UIGameMode gm = new UIGameMode();
		gm.isLocked = false;
		gm.gameMode = UIGameMode.GameMode.Deathmatch;
		UI_Multiplayer.instance.OnGameModeSelected(gm);
		Cancel();
	}

    /// <summary>
    /// Fonction au click sur le boutton Realistic
    /// </summary>
	private void Realistic()
	{
		UIGameMode gm = new UIGameMode();
		gm.isLocked = false;
		gm.gameMode = UIGameMode.GameMode.DeathmatchReal;
		UI_Multiplayer.instance.OnGameModeSelected(gm);
		Cancel();
	}

	#endregion
}
