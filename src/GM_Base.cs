using UnityEngine;

// Base of the network match managers (GM_Deathmatch and its forms, GameMode). The manager of the loaded field is
// GM_Base.Instance: the characters' FPS_Hit ask it whether a hit counts and tell it each hit.
public abstract class GM_Base : MonoBehaviour
{
	public static GM_Base Instance;

	protected virtual void Awake()
	{
		Instance = this;
	}

	protected virtual void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}

	// Every client runs it for each hit: the ID of the player hit and of its shooter.
	public abstract void OnPlayerHit(int playerHitID, int shooterID);

	public abstract bool CanPlayerBeHit(GameObject playerHit, GameObject shooter);
}
