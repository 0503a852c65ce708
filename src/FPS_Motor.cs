/*
 * Moves a rigidbody capsule with its own forces rather than built-in physics. Awake turns off the
 * rigidbody's gravity and rotation. Each physics step, UpdateMove pushes velocity toward a target
 * built from MoveDirection and the current move state, and LerpSpeed smooths a forward speed value
 * for the animator. Move states are picked by name from moveParameters. Running, Jumping and
 * ActivePlongeon are set from outside and take effect on the next step. On the ground, walking,
 * jumps and dives act fully; in the air only a weakened push applies. Lock halts all of it,
 * gravity included.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Linq;

public class FPS_Motor : MonoBehaviour {

	Input_Manager _inputs;
	
	CapsuleCollider _collider;
	
	Rigidbody _rigidBody;
	
	Transform _transform;
	
	float maxSpeed = 0;
	
	bool locked = false;
	
	public bool grounded = false;
	
	public List<MoveStateParameters> moveParameters = new List<MoveStateParameters>();
	public MoveStateParameters currentMoveState;
	
	public float speedRatio = 1; //Ratio multiplicateur de vitesse généralisée

	Vector2 moveDirection;
	bool plongeon = false;
	bool running = false;
	bool jumping = false;

	RaycastHit hit = new RaycastHit();
	public string paramVertical = "-------- Vertical forces -------";
	public float gravity = 9.81f;
	public float inAirControlAttenuation = 0.1f;
	
	public bool jumpActive = true;
	public float jumpInterval = 1f;
	public float jumpHeight = 2;

	float jumpLastTime = -1f;

	Vector3 middlePosition;
	float rayDistance;

	public bool activeSlideMural = false;
	public float slidingAngle = 30f;

	public Vector2 MoveDirection
	{

		get
		{

			return moveDirection;

		}
		set
		{
			
			moveDirection = value;
		}

	}
	
	public bool Plongeon
	{
		get
		{
			return plongeon;
		}
	}
	
	public bool Running
	{
		get
		{
			return running;
		}
		set
		{
			running = value;
		}
	
	}
	public bool Jumping
	{
		get
		{
			return jumping;
		}
		set
		{
			jumping = value;
		}
	}

	void Awake () {
		
		_collider = GetComponent<CapsuleCollider>();

		_rigidBody = GetComponent<Rigidbody>();

		_rigidBody.freezeRotation = true;

		_rigidBody.useGravity = false;

		_transform = transform;

		middlePosition = new Vector3(0, _collider.height * 0.5f, 0);
		rayDistance = 0.2f;
		
		InitMaxSpeed();
	}
	
	/// <summary>
	/// Keeps one less than the largest speedMax, which LerpSpeed divides by; speedMax 5 then 8
	/// gives 4, then 7.
	/// </summary>
	void InitMaxSpeed()
	{
		maxSpeed = 0f;
		for(int i = 0; i < moveParameters.Count; i++)
		{
			if(moveParameters[i].speedMax - 1f > maxSpeed)
			{
				maxSpeed = moveParameters[i].speedMax -1f;
			}
		}
	}
	
	void Start() {
		SetMoveState("Walk");
		
		grounded = true;
	}
	
	void FixedUpdate ()
	{
		if(!locked)
		{
			UpdateMove();
			LerpSpeed();
		}
	}

	void UpdateMove()
	{	


		if(grounded)//Est-ce qu'on touche le sol ?
		{
			// A dive is a single upward-forward impulse, consumed at once so it fires only on one
			// step.
			if (plongeon)
			{
                rigidbody.AddForce((transform.forward + transform.up * 0.5f).normalized * 45f, ForceMode.Impulse);
                plongeon = false;
            }
			else
			{
				if(currentMoveState.forceForward)
				{
					moveDirection = new Vector2(0,1);
				}
				// Input longer than 1 is scaled back to length 1, so diagonals are no faster:
				// (1,1) has length 1.414 and gets a factor of 0.707.
				float moveDirectionLength = Mathf.Sqrt(Mathf.Pow(moveDirection.x, 2) + Mathf.Pow(moveDirection.y, 2));
				
				float factorStraight = moveDirectionLength > 1 ? 1/moveDirectionLength : 1;
				
				Vector3 tmpMoveDirection = new Vector3(moveDirection.x * factorStraight, 0, moveDirection.y * factorStraight);
				
				tmpMoveDirection = _transform.TransformDirection(tmpMoveDirection);
				
				float factorBackward = 1;
				// Mostly backward input uses the state's backwardSpeedRatio; nearly pure sideways
				// input (|x| of 0.95 or more) is exempt.
				if(moveDirection.y < 0 && Mathf.Abs(moveDirection.x) < 0.95f)
				{
					factorBackward = currentMoveState.backwardSpeedRatio;
				}

				float horizontalRatio = 0f;

				// Sideways share of the input: 0 for straight forward, 0.5 for (1,1), 1 for a pure
				// strafe; with no input it stays 0, which avoids dividing by zero.
				if(moveDirection.magnitude > 0f)
					horizontalRatio = Mathf.Abs(moveDirection.x) / (Mathf.Abs(moveDirection.y) + Mathf.Abs(moveDirection.x));

				float factorLeftRight = Mathf.Lerp(factorBackward, Mathf.Min(factorBackward, currentMoveState.leftRightSpeedRatio), horizontalRatio);

				float tmpMaxSpeed = currentMoveState.speedMax * factorLeftRight;

				tmpMoveDirection *= tmpMaxSpeed * speedRatio;
				
				Vector3 velocity = _rigidBody.velocity;
				Vector3 deltaVelocity = tmpMoveDirection - velocity;

				// Each horizontal axis is pushed by at most acceleration per second, so velocity
				// eases toward the target instead of snapping; vertical velocity is left to
				// gravity and jumps.
				deltaVelocity.x = Mathf.Clamp(deltaVelocity.x, -currentMoveState.acceleration, currentMoveState.acceleration);
				deltaVelocity.z = Mathf.Clamp(deltaVelocity.z, -currentMoveState.acceleration, currentMoveState.acceleration);

				deltaVelocity.y = 0;
				
				rigidbody.AddForce(deltaVelocity, ForceMode.Acceleration);

				//Saut
				if(jumpActive && jumpLastTime + jumpInterval <= Time.fixedTime && jumping)
				{
		            _rigidBody.velocity = new Vector3(velocity.x, CalculateJumpVerticalSpeed(), velocity.z);
					jumpLastTime = Time.fixedTime;
					
		}
			}
		}
		else //On est en l'air
		{	
			Vector3 tmpMoveDirection = new Vector3(moveDirection.x, 0, moveDirection.y);

			tmpMoveDirection = _transform.TransformDirection(tmpMoveDirection) * inAirControlAttenuation;
			
			rigidbody.AddForce(tmpMoveDirection, ForceMode.Acceleration);

		}
	                                   
		rigidbody.AddForce(new Vector3 (0, -gravity * rigidbody.mass, 0));
	}
	
	public bool IsTouchingGround()
	{
			// The ray starts 0.1 above the pivot and is 0.2 long, so it finds ground up to 0.1
			// below the pivot.
			if( Physics.Raycast(_transform.position + Vector3.up * 0.1f, - Vector3.up, out hit, rayDistance))
			{
				return true;
			}	
		return false;
	}
	
	float CalculateJumpVerticalSpeed()
	{
		return Mathf.Sqrt( 2 * jumpHeight * gravity);
	}

	public void SetMoveState(string _name)
	{
		// Takes the first state with that name; if none matches, an error is logged and the
		// previous state stays.
		List<MoveStateParameters> t_DestMovedState = moveParameters.Where(t => t.name == _name).ToList();
		if(t_DestMovedState.Count > 0)
		{
			currentMoveState = t_DestMovedState.First();	
		}
		else
		{
			DB_Debug.AddLogError("Pas de move state se nommant : " + _name);
		}
		
	}
	public MoveStateParameters GetCurrentMoveState()
	{
		return currentMoveState;
	}

	public float GetCurrentSpeed()
	{
		Vector3 speedVector = _rigidBody.velocity;
		
		speedVector.y = 0;

		return speedVector.magnitude;
	}
	
	float destSpeed = 0;
	float speed = 0;
	void LerpSpeed()
	{
		// Local forward velocity divided by maxSpeed and doubled, then eased by 5 × fixedDeltaTime
		// each step (0.1 with a 0.02 s step).
		destSpeed = transform.InverseTransformDirection(_rigidBody.velocity).z / maxSpeed * 2f;
		speed = Mathf.Lerp(speed, destSpeed, Time.fixedDeltaTime * 5);
	}

	public float GetAnimatorSpeedRatio()
	{
		// Values within ±0.1 read as zero, so the animator rests when the player is nearly still.
		return speed < 0.1f && speed > -0.1f ? 0 : speed;
	}

	public void ActivePlongeon()
	{
		plongeon = true;
	}

	public void Lock()
	{
		locked = true;
	}
	public void Unlock()
	{
		locked = false;
	}
}
