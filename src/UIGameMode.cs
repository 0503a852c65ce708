/*
 * Represents one selectable game mode button, which can be shown locked and, when clicked, either
 * opens a popup or reports its mode to UI_Multiplayer.
 */
using UnityEngine;

public class UIGameMode : MonoBehaviour 
{
    public GameMode gameMode = GameMode.None;

    [SerializeField]
    private GameObject lockedGroup;

    public enum GameMode
    {
        None,
        Competition,
        Deathmatch,
		TeamDeathmatch,
		KingOfTheHill,
		CaptureTheFlag,
		DeathmatchReal,
    }

    [HideInInspector]
    public bool isLocked = false;

    /// <summary>
    /// Passing false sets isLocked and shows the lock overlay; passing true clears both.
    /// </summary>
    public void SetState(bool enabled)
    {
        isLocked = !enabled;
        lockedGroup.SetActive(!enabled);
    }

    private void OnClick()
    {
        // Deathmatch opens a game mode popup instead of being selected directly.
        if(gameMode == GameMode.Deathmatch){
            PopupBuilder.GetInstance().CreateGameModePopup();
        }
        else{
            UI_Multiplayer.instance.OnGameModeSelected(this);
        }
    }
}
