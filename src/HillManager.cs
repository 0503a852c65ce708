using UnityEngine;

// The hills of King of the Hill: the children of this object, one shown at a time. The master client draws the
// next hill (ActivateRandomHill) and GM_KingOfTheHill hands it to the others (OnHillChanged, then ChangeHill and
// ActivateHillByID). A local player who stays alive within radius of the hill for captureTime seconds takes it,
// and scores (GM_KingOfTheHill.IncreasePlayerScore); leaving the hill or going out starts the count again. Once the match
// is over (its manager disabled) no one scores.
public class HillManager : MonoBehaviour
{
	public static HillManager instance;

	public float radius = 4f;
	public float captureTime = 5f;

	private int currentHill = -1;
	private float playerTimer;

	private void Awake()
	{
		instance = this;
		foreach (Transform hill in transform)
			hill.gameObject.SetActive(false);
	}

	public void ActivateRandomHill()
	{
		// Another hill than the current one, when there is one
		int hillID = Random.Range(0, currentHill < 0 ? transform.childCount : transform.childCount - 1);
		if (currentHill >= 0 && hillID >= currentHill && transform.childCount > 1)
			hillID++;
		ActivateHillByID(hillID, PhotonNetwork.time);
		((GM_KingOfTheHill)GM_Base.Instance).OnHillChanged(hillID);
	}

	public void ActivateHillByID(int hillID, double timestamp)
	{
		for (int i = 0; i < transform.childCount; i++)
			transform.GetChild(i).gameObject.SetActive(i == hillID);
		currentHill = hillID;
		CancelPlayerTimer();
	}

	public void CancelPlayerTimer()
	{
		playerTimer = 0f;
	}

	private void Update()
	{
		GM_KingOfTheHill gm = GM_Base.Instance as GM_KingOfTheHill;
		if (gm == null || !gm.enabled || currentHill < 0)
			return;
		GameObject character = gm.GetPlayersCharacter(PhotonNetwork.player);
		if (character == null || !character.activeInHierarchy || PhotonPropertiesManager.GetPlayerProperty<int>("lives", PhotonNetwork.player) <= 0
			|| Vector3.Distance(character.transform.position, transform.GetChild(currentHill).position) > radius)
		{
			CancelPlayerTimer();
			return;
		}
		playerTimer += Time.deltaTime;
		if (playerTimer >= captureTime)
		{
			CancelPlayerTimer();
			gm.IncreasePlayerScore();
		}
	}
}
