using UnityEngine;

// A buzzer of the competition field, on one team's side. The local player within reach of it has it as
// XFP_Player.currentBuzzer and sees the "Buzzer" button; pressing it in reach of the other team's buzzer wins the
// round (XFP_Player.Buzz, GameMode.SendBuzzerActivation).
public class Buzzer : MonoBehaviour
{
	public PlayerParams.Team team;
	public float reach = 2f;

	private void Update()
	{
		GameObject character = GameMode.Instance != null ? GameMode.Instance.GetPlayerGameObject(PhotonNetwork.player.ID) : null;
		if (character == null)
			return;
		XFP_Player player = character.GetComponent<XFP_Player>();
		bool inReach = Vector3.Distance(character.transform.position, transform.position) <= reach;
		if (inReach && player.currentBuzzer != this)
		{
			player.currentBuzzer = this;
			GUI_Manager.GetInstance().onlyInGame.ShowBuzzer();
		}
		else if (!inReach && player.currentBuzzer == this)
		{
			player.currentBuzzer = null;
			GUI_Manager.GetInstance().onlyInGame.HideBuzzer();
		}
	}
}
