/*
 * Moves the ball each frame along its facing direction. Forward speed drops linearly while a
 * downward speed grows, until DestroyMotor stops it and removes this component.
 */
using UnityEngine;

public class BallMotor : MonoBehaviour
{

	private Transform _transform;

	public float startSpeed = 40;
	private float destSpeed;
	private float gravitySpeed;
	private float currentSpeed;
	public float frottements = 1;
	public float gravityAcceleration = 8;
	private bool moving = true;
	private float speedReductionFactor = 20;

	void Awake() {
		_transform = transform;
	}

	void Start () {
		moving = true;
		currentSpeed = startSpeed;
	}
	
	void Update () 
	{
		if (moving) {
			gravitySpeed += Time.deltaTime * gravityAcceleration;
			// With startSpeed 40 and a drop of 20 per second, forward speed reaches zero after 2
			// seconds.
			currentSpeed = Mathf.Max(0f, currentSpeed - Time.deltaTime * speedReductionFactor);
			_transform.position += (_transform.forward * currentSpeed + (Vector3.down * gravitySpeed)) * Time.deltaTime;
		}
	}
	
	public void DestroyMotor() 
	{
		moving = false;
		Destroy(this);
	}
}
