/*
 * Snaps to destinationElement's position each frame, and to its rotation when matchRotation is
 * set; with no destination the object stays where it is.
 */
using UnityEngine;

public class MatchPosition : MonoBehaviour
{
	//=====
	private Transform _transform;
	
	public		Transform	destinationElement;
	public		bool		matchRotation;
	
	//=====
	void Awake()
	{
		_transform = transform;
	}
	
	void Update()
	{
		if (destinationElement != null)
		{
			_transform.position = destinationElement.position;
			if (matchRotation) {	_transform.rotation = destinationElement.rotation; }
		}
	}
}
