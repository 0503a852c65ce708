using UnityEngine;

// Base of the round-based team match managers (Competition). PhotonPlayersManager registers the players and hands
// them over with StartInitPlayers; GUI_Manager keeps the pause closed once GameEnded.
public abstract class GameMode : GM_Base
{
	public static new GameMode Instance;

	public bool GameEnded;

	protected override void Awake()
	{
		base.Awake();
		Instance = this;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (Instance == this)
			Instance = null;
	}

	public abstract void StartInitPlayers();

	public abstract GameObject GetPlayerGameObject(int playerID);

	// Returns true when the leave ends the match.
	public abstract bool PlayerLeaveGame(int playerID);

	public abstract void SendBuzzerActivation(GameObject player, Buzzer buzzer);
}
