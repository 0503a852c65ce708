using UnityEngine;

// A spawn point of a multiplayer field; the animation a player starts with depends on its type.
public class SpawnScript : MonoBehaviour
{
	public enum StartPositionType { Left, Right, SprintLeft, SprintRight }
}
