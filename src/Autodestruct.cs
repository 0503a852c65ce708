/*
 * Destroys its own GameObject lifeTime seconds after Start.
 */
using UnityEngine;


public class Autodestruct : MonoBehaviour 
{


	public float lifeTime = 1;
	
	void Start () 
	{
		Invoke("Destruction", lifeTime);
	}

	void Destruction()
	{
		Destroy(gameObject);
	}
}
