/*
 * Turntable for the shop's 3D preview. Play turns the object around its vertical axis at the
 * given speed (degrees per second, negative turns the other way) until Pause. Reset puts it back
 * to the rotation it had at start, facing the camera; ResetBack to the same rotation turned half
 * way, showing its back (where the pods hang). Both stop the turning.
 */
using UnityEngine;

public class HC_RotateObject : MonoBehaviour
{
	private Quaternion startRotation;

	private float speed = 0f;

	private bool playing = false;

	private void Awake()
	{
		startRotation = transform.localRotation;
	}

	private void Update()
	{
		if (playing)
			transform.Rotate(0f, speed * Time.deltaTime, 0f);
	}

	public void Reset()
	{
		playing = false;
		transform.localRotation = startRotation;
	}

	public void ResetBack()
	{
		playing = false;
		transform.localRotation = startRotation * Quaternion.Euler(0f, 180f, 0f);
	}

	public void Play(float _speed)
	{
		speed = _speed;
		playing = true;
	}

	public void Pause()
	{
		playing = false;
	}
}
