using System.Collections.Generic;
using UnityEngine;

// The spawn points of a field: the children of its object. A safe spawn point has no character within
// safeDistance; one of them is drawn at random, else the point farthest from every character.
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
		Transform farthest = null;
		float farthestDistance = -1f;
		foreach (Transform point in transform)
		{
			float distance = float.MaxValue;
			foreach (PlayerParams character in FindObjectsOfType<PlayerParams>())
				distance = Mathf.Min(distance, Vector3.Distance(point.position, character.transform.position));
			if (distance >= safeDistance)
				safePoints.Add(point);
			if (distance > farthestDistance)
			{
				farthestDistance = distance;
				farthest = point;
			}
		}
		return safePoints.Count > 0 ? safePoints[Random.Range(0, safePoints.Count)] : farthest;
	}
}
