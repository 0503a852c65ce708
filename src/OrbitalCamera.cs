using UnityEngine;

// The spectator's camera: it turns around its target (a character's head) at distance, or around its own place
// when it has none. When the target goes away (its character is out or gone), OnTargetLost asks for another.
public class OrbitalCamera : MonoBehaviour
{
	public delegate void TargetLostDelegate();
	public TargetLostDelegate OnTargetLost;

	public float distance = 5f;
	public float height = 2f;
	public float degreesPerSecond = 20f;

	private Transform target;
	private float angle;

	public void Enable(Transform _target)
	{
		target = _target;
		enabled = true;
		GetComponent<Camera>().enabled = true;
	}

	public void Disable()
	{
		target = null;
		enabled = false;
		GetComponent<Camera>().enabled = false;
	}

	private void Update()
	{
		angle += degreesPerSecond * Time.deltaTime;
		if (target == null)
		{
			transform.rotation = Quaternion.Euler(20f, angle, 0f);
			return;
		}
		if (!target.gameObject.activeInHierarchy)
		{
			target = null;
			if (OnTargetLost != null)
				OnTargetLost();
			return;
		}
		transform.position = target.position + Quaternion.Euler(0f, angle, 0f) * new Vector3(0f, height, -distance);
		transform.LookAt(target);
	}
}
