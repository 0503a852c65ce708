/*
 * Makes a target chase another object with a NavMeshAgent. Activate sets a moving flag, and while
 * it is set Update retargets the agent at followedObject every frame. Deactivate,
 * BackToStartPosition and a hit in StopAnim mode clear the flag and stop the agent. Init records
 * the visual parent's pose so BackToStartPosition can restore it.
 */
using UnityEngine;

public class FollowTarget : BaseTarget
{
    private Vector3 startPosition;
    private Quaternion startRotation;

    #region	space Exposed variables
    public string followParameters = "------ Follow params ------";
    public NavMeshAgent navAgent;
    public Transform followedObject;
    #endregion

    #region	space Common functions
    
    #region Init
    protected override void Init()
	{
		base.Init();

        // Captured once in Init, so a reset returns here rather than to wherever the chase
        // stopped.
        startPosition = _visualParent.transform.position;
        startRotation = _visualParent.transform.rotation;

        if (navAgent == null)
        {
            Debug.LogError("Not any nav agent");
        }
	}
	#endregion

    #region	Activate
    /// <summary>
	///	Always called on start
	/// </summary>
	public override void Activate()
	{
        base.Activate();

        StartFollow();
	}
    #endregion

    #region	Deactivate
    public override void Deactivate()
	{
        base.Deactivate();

        StopFollow();
	}
    #endregion

    #region	BackToStartPosition
    public override void BackToStartPosition()
	{
        base.BackToStartPosition();

        StopFollow();

        _visualParent.transform.position = startPosition;
        _visualParent.transform.rotation = startRotation;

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
        // Only the StopAnim hit action halts the chase; any other action leaves it running, and
        // the base GetHitSecialAction is not called.
        if (currentGetHitAction == GetHitAction.StopAnim)
        {
            StopFollow();
        }
    }

    #endregion

    #region	space Specific functions
    void StartFollow()
	{
        moving = true;
	}

    void StopFollow()
	{
        moving = false;
        navAgent.Stop();
	}

    bool moving = false;

    void Update()
	{
        if (moving)
		{
            // The destination is set again every frame so the path keeps up as followedObject
            // moves.
            navAgent.SetDestination(followedObject.position);
		}
	}

    public void SetSpeed(float _speed)
    {
        navAgent.speed = _speed;
    }
    #endregion
}
