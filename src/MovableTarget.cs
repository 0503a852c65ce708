/*
 * Moves a target with an iTweenEvent. Activate plays the tween, while Deactivate and a hit in
 * StopAnim mode stop it. BackToStartPosition stops the tween and restores the visual parent's pose
 * recorded in Init.
 */
using UnityEngine;

public class MovableTarget : BaseTarget
{
    Vector3 startPosition;
    Quaternion startRotation;

    #region	space Exposed variables
    public string movableParameters = "------ Movable params ------";
    public iTweenEvent itweenEvent;
    #endregion

    #region	space Common functions

    #region Init
    protected override void Init()
	{
		base.Init();

        startPosition = _visualParent.transform.position;
        startRotation = _visualParent.transform.rotation;

        // Init only logs the missing event and carries on.
        if (itweenEvent == null)
        {
            Debug.LogError("Not any iTween event");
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

        itweenEvent.Play();
	}
    #endregion

    #region	Deactivate
    public override void Deactivate()
	{
        base.Deactivate();

        itweenEvent.Stop();
	}
    #endregion

    #region	BackToStartPosition
    public override void BackToStartPosition()
	{
        // The tween is stopped before the pose is restored, so a running tween does not overwrite
        // the pose set below.
        itweenEvent.Stop();

        base.BackToStartPosition();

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
        if (currentGetHitAction == GetHitAction.StopAnim)
        {
            itweenEvent.Stop();
        }
    }

    #endregion
}
