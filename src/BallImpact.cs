/*
 * Moves a projectile with its own ballistics. Each processing step carries it along its forward
 * direction, with speed loss and growing gravity, and raycasts that step to find a hit. Impact
 * sorts the hit by layer into player, target or ground, raises the static hit delegates, and on
 * the master client applies damage. DestroyBall hides the mesh and lets the trail finish,
 * EraseGameObject then deactivates the object, and OnEnable resets its state when it is enabled
 * again.
 */
using UnityEngine;


public class BallImpact : MonoBehaviour
{
	public delegate void SimpleDelegate(GameObject _hitObject);
	
	public GameObject[]					fxsImpact;	

	public float						maxLifeTime=2;
	private BallMotor					_motor;
	public GameObject					owner;
	public Color						_color;
	public string						paramsTrail="------- Trail -------";
	private TrailRenderer				_trail;
	public Material						BleuTeamTrailMat = null;
	public Material						RedTeamTrailMat = null;
	public float						skinWidth = 0.1f; //probably doesn't need changing
	public float						startSpeed=50;		
	public float						frottements=1;
	public float						gravityAcceleration=8;	
	public LayerMask 					layerMask;

	//ballistique 2.0
	private float						minimumExtent;
	private float						partialExtent;
	private float						sqrMinimumExtent;
	private Vector3 					previousPosition;
	private Rigidbody 					myRigidbody;
	private Transform 					myTransform;
	private float						speedReductionFactor=1;

	public static SimpleDelegate 		HitGround = null;
	public static SimpleDelegate 		HitBody = null;
	public static SimpleDelegate 		HitHead = null;

	private bool  						hitSomething=false;
	private float						destSpeed;
	private float						gravitySpeed;
	private float						currentSpeed;

	//------------------------------------MONO BEHAVIOR METHOD---------------------------------//
	
	void Awake()
	{
		_trail = GetComponent<TrailRenderer>();
		_motor = GetComponent<BallMotor>();
		
		myTransform = transform;
		previousPosition = myTransform.position;
		minimumExtent = Mathf.Min(Mathf.Min(renderer.bounds.extents.x, 
		                                    renderer.bounds.extents.y),
		                          renderer.bounds.extents.z);
		partialExtent = minimumExtent * (1.0f - skinWidth);
		sqrMinimumExtent = minimumExtent * minimumExtent;
	}
	
	void OnEnable()
	{
		ResetVariables();
		// Caps the lifetime: a ball that hits nothing is hidden after maxLifeTime seconds, and
		// DestroyBall and EraseGameObject call CancelInvoke so no pending call stays queued.
		Invoke("DestroyBall",maxLifeTime);
	}

	void ResetVariables()
	{
            currentSpeed = startSpeed;
            lastProcessingTime = 0;
			
            hitSomething=false;
            gravitySpeed = 0;
            // gravityAcceleration is set back to 8 on every enable, replacing any Inspector value.
            gravityAcceleration = 8;
            speedReductionFactor=1;
			_trail.time = 0.4f;
	}
	
	private float lastProcessingTime;
	public float delay = 0.01f;

	void Update()
	{
		float deltaTime = Time.deltaTime;
		lastProcessingTime -= deltaTime;


		// Processing runs at most once per delay seconds, but each step moves by only this frame's
		// deltaTime; at 60 fps (deltaTime about 0.017) with delay 0.01, every frame runs.
		if(lastProcessingTime <= 0)
		{
			lastProcessingTime = delay;

			if(myTransform != null && hitSomething == false)
			{
				gravitySpeed += deltaTime * gravityAcceleration;
				currentSpeed -= deltaTime*speedReductionFactor;

				// e.g. speed 50 and gravitySpeed 8 over 0.02 s move the ball 1 unit forward and
				// 0.16 down.
				Vector3 newPosition = myTransform.position + ( ( myTransform.forward * currentSpeed + Vector3.down * gravitySpeed) * deltaTime );

				float distance = Vector3.Distance(myTransform.position, newPosition);
				RaycastHit hit;

				// Raycasting the whole step catches colliders the ball would pass over between
				// positions, and a hit on the shooter's own hierarchy is ignored so the ball moves
				// the full step.
				if(Physics.Raycast(myTransform.position, newPosition - myTransform.position, out hit, distance, layerMask.value ) && owner != hit.transform.root.gameObject){
					myTransform.position = hit.point;
					Impact(hit.transform.gameObject, myTransform.position, hit.normal);
				}
				else{
					myTransform.position = newPosition;
				}
			}
		}
	}


	public void Init(PlayerParams.Team _team, Material _ballMaterial)
	{
		Material _trailMaterial = RedTeamTrailMat;
		// Blue and None both get the blue trail, and any other team gets the red one.
		if(_team == PlayerParams.Team.Blue || _team == PlayerParams.Team.None)
			_trailMaterial = BleuTeamTrailMat;
		
		_trail.material = _trailMaterial;
		renderer.material = _ballMaterial;
		_color = Color.yellow;
	}	

	//------------------------------------BALLISTIQUE--------------------------------------//

	private void Impact(GameObject _hitObject, Vector3 _impactPosition, Vector3 _Normal)
	{
		hitSomething = true;

		GameObject hitGameObject = _hitObject;
		if(hitGameObject.layer == LayerMask.NameToLayer("Corpse") || hitGameObject.layer == LayerMask.NameToLayer("MyCorpse") || hitGameObject.layer == LayerMask.NameToLayer("Player"))
        {		
			// Only the master client calls GetHit on the target's root; other clients just raise
			// the delegates, and only when the root's tag differs from the owner's.
			if(PhotonNetwork.isMasterClient){
				GameObject _target = hitGameObject.transform.root.gameObject;
    			DB_Debug.AddLogError(owner.name + " vient de toucher " + _target.name);

				if(hitGameObject.gameObject.tag == "Head"){
    				DB_Debug.AddLogError("Head shot (master client)");
					
					_target.GetComponent<FPS_Hit>().GetHit(owner, true);
					if(HitHead != null)
            			HitHead (hitGameObject);
				}
				else{
    				DB_Debug.AddLogError("Not head shot (master client)");
					_target.GetComponent<FPS_Hit>().GetHit(owner, false);
					if(HitBody != null)
            			HitBody (hitGameObject);
				}
			}
			else{
				GameObject _target = hitGameObject.transform.root.gameObject;
				string _targetTag = _target.tag;
				string _ownerTag = owner.tag;
				if(_targetTag !=  _ownerTag){
					if(hitGameObject.gameObject.tag == "Head"){
   				 		DB_Debug.AddLogError("Head shot (simple client)");
						if(HitHead != null)
                    		HitHead (hitGameObject);
					}
					else{
   				 		DB_Debug.AddLogError("Not head shot (simple client)");
						if(HitBody != null)
                    		HitBody (hitGameObject);
					}
				}
			}
			
			// Player and target hits are deactivated at once, skipping the trail fade, and
			// DestroyBall still runs afterwards.
			EraseGameObject();
        }
        else if(hitGameObject.layer == LayerMask.NameToLayer("Target"))
        {
			hitGameObject.transform.SendMessage("Hit");
			EraseGameObject();
        }
        else{
			// Anything else on the layer mask counts as ground, so an impact mark is added at the
			// hit point and normal.
			ImpactManager.GetInstance().AddImpact(_impactPosition, _Normal);

			if(HitGround != null)
				HitGround(hitGameObject);
        }
		
		DestroyBall();
	}
	
	private void DestroyBall()
	{
		GetComponent<MeshRenderer>().enabled = false;
		if(_motor!=null)
			_motor.DestroyMotor();
		CancelInvoke();
		// Deactivation waits _trail.time seconds so the trail can finish; EraseGameObject then
		// zeroes it, and ResetVariables restores 0.4 on the next enable.
		Invoke("EraseGameObject",_trail.time);

	}

	private void EraseGameObject()
	{	
		CancelInvoke();
		_trail.time = 0;
        gameObject.SetActive(false);	
	}
	
}
