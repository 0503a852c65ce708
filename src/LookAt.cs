/*
 * Each frame turns toward lookedElement, then adds angleOffset as a rotation in degrees about the
 * local axes.
 */
using UnityEngine;

public class LookAt : MonoBehaviour
{
	//=====
	private Transform _transform;
	
	public		Transform	lookedElement;
	
	public		Vector3		angleOffset;
	
	//=====
	void Awake()
	{
		_transform = transform;
	}
	
	void Update()
	{
		_transform.LookAt(lookedElement);
		_transform.Rotate(angleOffset);
	}
}
