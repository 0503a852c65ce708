/*
 * Serializable settings for one posture: aim modifiers, look sensitivity, collider shape, vertical
 * view limits and field of view. The string fields only hold section titles.
 */
using UnityEngine;

[System.Serializable]
public class PostureModifiers
{
	public enum Direction
	{
		Xaxis,
		Yaxis,
		Zaxis
	}
	public string paramsPrecision = "------- Precision -------";
	public XFP_Player.Postures posture;
	public float staticModifier;
	public float movingModifier;
	
	public Vector2 sensitivityModifier = new Vector2(1,1);

	//Collider
	public string paramsCollider = "------- Collider -------";
	public Direction direction;
	public float radius;
	public float colliderHeight;
	public Vector3 colliderOffset;

	
	public string paramsRotationView = "------- Rotation view -------";
	//Rotation view
	public float minRotationY;
	public float maxRotationY;
	
	public string paramsFieldOfView = "------- Field of view -------";
	public float fieldOfView;
}
