/*
 * A target that never moves. It forwards Activate, Deactivate and Reinit to BaseTarget, and its
 * BackToStartPosition is empty, so the base reset never runs for it.
 */
using UnityEngine;

public class StaticTarget : BaseTarget
{
    #region	space Common functions

    #region	Activate
    /// <summary>
	///	Always called on start
	/// </summary>
	public override void Activate()
	{
        base.Activate();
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
	}
	#endregion

    #region	Reinit
    protected override void Reinit()
	{
        base.Reinit();
	}
	#endregion

    #endregion
}
