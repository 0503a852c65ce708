/*
 * Raises and lowers a target by rotating _movingPart between downRotation and upRotation, and
 * controls when it can be hit. Activate makes the target unhittable, and after startWaitingTime
 * StartAnim makes it hittable and starts it rising. Each arrival starts a pause by setting the
 * animation mode to Inactive: waitingTimeUp at the top, waitingTimeDown at the bottom. EndWaiting
 * then makes the target hittable and sends it the other way. Reaching the bottom makes the target
 * unhittable. A hit cancels the pending start and pause-end invokes.
 */
using UnityEngine;

public class WakeUpTarget : BaseTarget
{
    #region	space Exposed variables
    public string wakeUpParameters = "------ Wake up params ------";
    public Transform _movingPart;
    public float rotateUpSpeed = 10;
    public float rotateDownSpeed = 10;
    public float waitingTimeUp = 2;
    public float waitingTimeDown = 4;
    public float startWaitingTime = 0;
    public Vector3 downRotation;
    public Vector3 upRotation;
    #endregion
    Quaternion startRotation;
    Quaternion destRotation;
    
    WakeUpTargetStates currentSwingState = WakeUpTargetStates.RotateDown;
    public enum WakeUpTargetStates
	{
        RotateUp,
        RotateDown
	}

    #region	space Common functions

    #region Init
    protected override void Init()
	{
		base.Init();

        startRotation = _movingPart.localRotation;
	}
	#endregion

    #region	Activate
    /// <summary>
	///	Always called on start
	/// </summary>
	public override void Activate()
	{
        base.Activate();

        // The target cannot be hit during the startWaitingTime delay; StartAnim enables hits.
        SetHitMode(HitMode.Inactive);
        Invoke("StartAnim", startWaitingTime);
	}
    #endregion

    #region	Deactivate
    public override void Deactivate()
	{
        base.Deactivate();
	}
    #endregion

    #region	BackToStartPosition
    public override void BackToStartPosition()
    {
        base.BackToStartPosition();

        // Only the destination and the state are reset here; the pending invokes are cancelled
        // afterwards so a queued EndWaiting cannot restart the cycle.
        destRotation = startRotation;
        currentSwingState = WakeUpTargetStates.RotateDown;
        
		CancelInvoke("StartAnim");
		CancelInvoke("EndWaiting");
	}
	#endregion

    #region	Reinit
    protected override void Reinit()
	{
        base.Reinit();
	}
	#endregion

	protected override void GetHitSecialAction() 
	{
		CancelInvoke("StartAnim");
		CancelInvoke("EndWaiting");
	}

    void Update()
	{
        if (IsAnimationActive())
		{
            Rotate();
		}
	}

    void Rotate()
	{	
        float rotateSpeed = currentSwingState == WakeUpTargetStates.RotateUp ? rotateUpSpeed : rotateDownSpeed;
        // Each frame closes a share of the remaining angle; with speed 10 at 60 fps that is about
        // a sixth of the gap per frame.
        _movingPart.localRotation = Quaternion.Lerp(_movingPart.localRotation, destRotation, Time.deltaTime * rotateSpeed);
        
        if (_movingPart.localRotation == destRotation)
		{
			// In BackToStart mode, arriving ends the animation with no pause and no change of
			// direction.
			if (currentAnimationMode == AnimationMode.BackToStart)
			{
			    SetAnimationMode(AnimationMode.Inactive);
			}
			else
			{
				switch (currentSwingState)
				{
					case WakeUpTargetStates.RotateUp:
						StartWaiting(waitingTimeUp);
						break;

					case WakeUpTargetStates.RotateDown:
						// Once fully down the target stops taking hits until EndWaiting starts the
						// next rise.
						SetHitMode(HitMode.Inactive);
						StartWaiting(waitingTimeDown);
						break;

					default:
						break;
				}
			}
		}
	}

    void StartAnim()
	{
        SetHitMode(HitMode.Active);
        StartRotateUp();
	}

    void StartWaiting(float _time)
	{
        // The pause works by turning the animation mode off, which also stops Update from calling
        // Rotate until a StartRotate method turns the mode back on.
        SetAnimationMode(AnimationMode.Inactive);
        Invoke("EndWaiting", _time);
	}

    void EndWaiting()
	{
        // Hits are enabled at the start of both moves, so the target can also be hit while it is
        // coming down.
        SetHitMode(HitMode.Active);

        switch (currentSwingState)
        {
            case WakeUpTargetStates.RotateUp:
                StartRotateDown();
                break;

            case WakeUpTargetStates.RotateDown:
                StartRotateUp();
                break;

            default:
                break;
        }
	}

    /// <summary>
    /// Each call turns the animation mode back on, so this can start a rise even from a pause.
    /// </summary>
    public void StartRotateUp()
	{
        SetAnimationMode(AnimationMode.Active);
        destRotation = Quaternion.Euler(upRotation);
        currentSwingState = WakeUpTargetStates.RotateUp;
	}

    public void StartRotateDown()
	{
        SetAnimationMode(AnimationMode.Active);
        destRotation = Quaternion.Euler(downRotation);
        currentSwingState = WakeUpTargetStates.RotateDown;
	}
    #endregion
}
