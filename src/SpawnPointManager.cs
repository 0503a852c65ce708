using System.Collections.Generic;
using UnityEngine;

// The spawn points of a field: the children of its object. A safe spawn point has no other character within
// safeDistance. The local character keeps the point it stands on while that is safe (its first spawn picks twice, where
// it is made and where it is revived, and the others place it at the first); else a safe point is drawn at random, else
// the point farthest from every other character is taken.
public class SpawnPointManager : MonoBehaviour
{
	public static SpawnPointManager instance;

	public float safeDistance = 10f;

	private void Awake()
	{
		instance = this;
	}

	public Transform GetRandomSafeSpawnPoint()
	{
		List<Transform> safePoints = new List<Transform>();
		Transform farthest = null, here = null;
		float farthestDistance = -1f;
		foreach (Transform point in transform)
		{
			float distance = float.MaxValue;
			foreach (PlayerParams character in FindObjectsOfType<PlayerParams>())
				if (!character.GetComponent<PhotonView>().isMine)
					distance = Mathf.Min(distance, Vector3.Distance(point.position, character.transform.position));
				else if (Vector3.Distance(point.position, character.transform.position) < 0.1f)
					here = point;
			if (distance >= safeDistance)
				safePoints.Add(point);
			if (distance > farthestDistance)
			{
				farthestDistance = distance;
				farthest = point;
			}
		}
		if (safePoints.Contains(here))
			return here;
		return safePoints.Count > 0 ? safePoints[Random.Range(0, safePoints.Count)] : farthest;
	}
}
