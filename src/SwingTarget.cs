/*
 * Swings _movingPart between two local rotations. After startWaitingTime, StartAnim sets the
 * animation mode to Active and aims at maxLeftRotationAngle. Update then eases the part toward
 * destRotation; on arrival Rotate starts a pause of waitingTimeLeft or waitingTimeRight through
 * Invoke, and EndWaiting then aims at the other side. BackToStartPosition cancels pending invokes
 * and aims back at the rotation saved in Init; if the part arrives while the mode is BackToStart,
 * the mode becomes Inactive. Update and the invoked callbacks share the swing state, destRotation
 * and animationWaiting.
 */
using UnityEngine;

public class SwingTarget : BaseTarget
{
    Quaternion startRotation;

    #region	space Exposed variables
    public string swingParameters = "------ Swing params ------";
    public Transform _movingPart;
    public float rotateLeftSpeed = 10;
    public float rotateRightSpeed = 10;
    public float waitingTimeLeft = 2;
    public float waitingTimeRight = 4;
    public float startWaitingTime = 0;
    /// <summary>
    /// Euler angles in degrees, turned into quaternions when each swing starts and applied as a
    /// local rotation.
    /// </summary>
    public Vector3 maxLeftRotationAngle = new Vector3(315, 90, 180);
    public Vector3 maxRightRotationAngle = new Vector3(225, 90, 180);
    #endregion

    Quaternion destRotation;
	bool animationWaiting = false;
    SwingTargetState currentSwingState = SwingTargetState.RotateLeft;
    enum SwingTargetState
	{
        RotateLeft,
        RotateRight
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

        // Both pending invokes are cancelled so that a queued start or pause end cannot restart
        // the swing after the reset.
        CancelInvoke("EndWaiting");
		CancelInvoke("StartAnim");

        destRotation = startRotation;
        animationWaiting = false;
        currentSwingState = SwingTargetState.RotateLeft;
    }
	#endregion

    #region	Reinit
    protected override void Reinit()
	{
        base.Reinit();
	}
	#endregion

    void Update()
	{
        if (IsAnimationActive() && !animationWaiting)
		{
            Rotate();
		}
	}

    void Rotate()
	{
        float rotateSpeed = currentSwingState == SwingTargetState.RotateLeft ? rotateLeftSpeed : rotateRightSpeed;
        // Each frame closes a share of the remaining angle; with speed 10 at 60 fps that is about
        // a sixth of the gap per frame.
        _movingPart.localRotation = Quaternion.Lerp(_movingPart.localRotation, destRotation, Time.deltaTime * rotateSpeed);
        
        // Unity's Quaternion equality treats nearly equal rotations as equal, which lets the eased
        // rotation count as arrived.
        if (_movingPart.localRotation == destRotation)
		{
            // Arriving back at the start in BackToStart mode ends the animation instead of
            // starting a pause.
            if (currentAnimationMode == AnimationMode.BackToStart)
            {
                SetAnimationMode(AnimationMode.Inactive);
            }
            else
            {
                switch (currentSwingState)
                {
                    case SwingTargetState.RotateLeft:
                        StartWaiting(waitingTimeLeft);
                        break;

                    case SwingTargetState.RotateRight:
                        StartWaiting(waitingTimeRight);
                        break;

                    default:
                        break;
                }
            }
		}
	}

    void StartAnim()
	{
        SetAnimationMode(AnimationMode.Active);

        StartRotateLeft();
	}

    void StartWaiting(float _time)
	{
        animationWaiting = true;
        // While animationWaiting is true, Update skips Rotate, so the part holds at the extreme
        // until EndWaiting runs.
        Invoke("EndWaiting", _time);
	}

    void EndWaiting()
	{
        animationWaiting = false;

        // A pause after the left swing leads to a right swing, and a pause after the right swing
        // leads to a left swing.
        switch (currentSwingState)
        {
            case SwingTargetState.RotateLeft:
                StartRotateRight();
                break;

            case SwingTargetState.RotateRight:
                StartRotateLeft();
                break;

            default:
                break;
        }
	}

    void StartRotateLeft()
	{
        destRotation = Quaternion.Euler(maxLeftRotationAngle);
        currentSwingState = SwingTargetState.RotateLeft;
	}

    void StartRotateRight()
	{
        destRotation = Quaternion.Euler(maxRightRotationAngle);
        currentSwingState = SwingTargetState.RotateRight;
    }
    #endregion
}
