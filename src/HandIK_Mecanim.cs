/*
 * Blends one IK limb toward a target transform, fading the IK weight in or out over time. Enable
 * and Disable set the target state and the fade speed. Update moves the weight toward 1 or 0, and
 * OnAnimatorIK applies the target's position and rotation with that weight.
 */
using UnityEngine;

public class HandIK_Mecanim : MonoBehaviour
{
	Animator _animator;
	
	[SerializeField] private bool IKActive = true;

	[SerializeField] private AvatarIKGoal member;
	public Transform IKItem;
	
	[SerializeField] private float weight = 1.0f;
	[SerializeField] private float transitionSpeed = 3.0f;
	
	private float actualTransitionSpeed;
	
	void Awake ()
	{
		_animator = GetComponent<Animator>();
		actualTransitionSpeed = transitionSpeed;
	}
	
	/// <summary>
	/// A speed of 0 means the default transitionSpeed set in the inspector.
	/// </summary>
	public void Enable(float _speed = 0)
	{
		SetSpeed(_speed);
		IKActive = true;
	}
	
	public void Disable(float _speed = 0)
	{
		SetSpeed(_speed);
		IKActive = false;
	}
	
	private void SetSpeed(float _speed)
	{
		if(_speed==0)
		{
			actualTransitionSpeed = transitionSpeed;
		}
		else
		{
			actualTransitionSpeed = _speed;
		}
	}
		
	void Update ()
	{
		if((IKActive && weight < 1.0f)||(!IKActive && weight > 0.0f))
		{
			float targetWeight = 1;
			if(!IKActive)
				targetWeight = 0;

			// Each frame covers a fraction of the remaining gap, so the weight approaches its
			// target smoothly: with speed 3 and deltaTime 0.02, 6% of the gap is closed, and 0
			// becomes 0.06, then 0.1164.
			weight = Mathf.Lerp(weight, targetWeight, Time.deltaTime * actualTransitionSpeed);
		}
	}
	
	void OnAnimatorIK()
	{
		_animator.SetIKPosition(member, IKItem.transform.position);			
		_animator.SetIKRotation(member, IKItem.rotation);
		_animator.SetIKPositionWeight(member, weight);
		_animator.SetIKRotationWeight(member, weight);
	}
}
