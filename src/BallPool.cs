/*
 * Reuses inactive ball objects made from a prefab, creating a batch at Start and adding one more
 * whenever GetPooledBall finds none free. Each ball gets a layer and hit mask chosen by whether
 * the PhotonView is local, plus speed, owner, team and colour material read from sibling
 * components.
 */
using UnityEngine;
using System.Collections.Generic;

public class BallPool : MonoBehaviour
{
	[SerializeField]
	private GameObject ballPrefab;
	[SerializeField]
	private GameObject pool;
	List<GameObject> pooledBalls = new List<GameObject>();
	bool isLocalPool;
	void Start()
	{
		// This is set before any ball is created because PoolNewBall reads it to pick layers.
		isLocalPool = GetComponent<PhotonView>().isMine;
		// For example, fireRate 10, maxLifeTime 2 and trail time 0.5 give 20.5, rounded up to 21
		// balls.
		int childNumber = Mathf.CeilToInt(this.GetComponent<FPS_Shooter>().fireRate * ballPrefab.GetComponent<BallImpact>().maxLifeTime + ballPrefab.GetComponent<TrailRenderer>().time);
		for (int i = 0; i < childNumber; i++)
			PoolNewBall();
	}

	public GameObject GetPooledBall()
	{
		for (int i = 0; i < pooledBalls.Count; i++)
		{
			if (pooledBalls[i].activeSelf == false)
			{
				return pooledBalls[i];
			}
		}
		return PoolNewBall();
	}

	GameObject PoolNewBall()
	{
		GameObject b = (GameObject)Instantiate(ballPrefab);
		// Inactive balls count as free in GetPooledBall.
		b.SetActive(false);
		BallImpact bi = b.GetComponent<BallImpact>();
		if (isLocalPool)
		{
			b.layer = LayerMask.NameToLayer("MyBall");
			bi.layerMask = (1 << LayerMask.NameToLayer("Corpse") | 1 << LayerMask.NameToLayer("Target") | 1 << LayerMask.NameToLayer("BallImpact"));
		}
		else
		{
			b.layer = LayerMask.NameToLayer("Ball");
			bi.layerMask = (1 << LayerMask.NameToLayer("MyCorpse") | 1 << LayerMask.NameToLayer("Corpse") | 1 << LayerMask.NameToLayer("Target") | 1 << LayerMask.NameToLayer("BallImpact"));
		}
		// A Range of 0.2 makes balls 1.2 times faster.
		bi.startSpeed *= (1 + GetComponent<EquipmentManager>().Range);
		bi.owner = this.gameObject;
		bi.Init(GetComponent<PlayerParams>().actualTeam, BallsMaterialsManager.GetBallMaterial(GetComponent<EquipmentManager>().GetCurrentBalls().color));
		pooledBalls.Add(b);
		return b;
	}
}
