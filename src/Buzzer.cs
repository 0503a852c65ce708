using UnityEngine;

// A buzzer of the competition field, on one team's side: a player of the other team who stands within reach of it
// and presses the "Buzzer" button wins the round (XFP_Player.Buzz, GameMode.SendBuzzerActivation).
public class Buzzer : MonoBehaviour
{
	public PlayerParams.Team team;
	public float reach = 2f;
}
