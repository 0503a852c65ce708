/*
 * Coordinates a fixed set of targets. On Awake it shows or hides them all, and it activates and
 * deactivates them together. While they are active it counts hits by subscribing to each target's
 * OnHitTarget and OnReinitTarget events, and after every change to the count it raises
 * OnHitTargetsNbrChange so listeners can read GetHitTargetsNumber.
 */
using UnityEngine;

public class TargetManager : MonoBehaviour 
{
	public BaseTarget[] targets;
	public bool startVisible = false;
    public bool decreaseHitsWhenReinitTarget = false;

    private int hitTargetsNumber;				

    public delegate void VoidDelegate();
    public VoidDelegate OnHitTargetsNbrChange;

	void Awake ()
	{
		if (startVisible)
			ShowTargets ();
		else
			HideTargets ();
	}

    #region Target Manager Events
    public void ShowTargets ()
	{
        for (int i = 0; i < targets.Length; ++i)
        {
            targets[i].Show();
        }
	}

	public void HideTargets ()
	{
		for (int i = 0; i < targets.Length; ++i)
		{
			targets[i].Hide();
		}
	}

    public void Activate ()
    {
        // The hit count restarts at zero on every activation.
        hitTargetsNumber = 0;

		for (int i = 0; i < targets.Length; ++i)
        {
            targets[i].Activate();
            // Activate and Deactivate must alternate: a second Activate without Deactivate adds
            // the handlers again, and each hit would then count twice.
            targets[i].OnHitTarget += OnTargetHit;
            targets[i].OnReinitTarget += OnTargetReinit;
        }
    }

    public void Deactivate()
    {
        for (int i = 0; i < targets.Length; ++i)
        {
            targets[i].Deactivate();
			targets[i].OnHitTarget -= OnTargetHit;
			targets[i].OnReinitTarget -= OnTargetReinit;
        }
    }

	public void BackToStart ()
	{
		for (int i = 0; i < targets.Length; ++i)
		{
			targets[i].BackToStartPosition();
		}
	}

	public void Reinit ()
	{
		// Deactivate runs first so the targets are stopped and unsubscribed before they are moved
		// back.
		Deactivate();
        BackToStart();
	}
	#endregion

	#region Target methods
	void OnTargetHit ()
	{
		IncreaseHitTargetsNumber ();
	}

	void OnTargetReinit ()
	{
		// A target's reinit undoes one hit only when this option is set; the count is not clamped,
		// so it goes below zero if reinits outnumber hits.
		if (decreaseHitsWhenReinitTarget)
			DecreaseHitTargetNumber ();
	}

	void IncreaseHitTargetsNumber ()
	{
		hitTargetsNumber++;

		if (OnHitTargetsNbrChange != null)
			OnHitTargetsNbrChange ();
	}

	void DecreaseHitTargetNumber ()
	{
		hitTargetsNumber--;

		if (OnHitTargetsNbrChange != null)
			OnHitTargetsNbrChange ();
	}
	#endregion

	#region Utilities methods
	public int GetHitTargetsNumber()
	{
		return hitTargetsNumber;
	}

	public int GetTotalTargetsNumber()
	{
		return targets.Length;
	}
    #endregion
}
