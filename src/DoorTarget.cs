/*
 * Drives a door tied to a target. On Activate the door is shown and closed: both colliders block,
 * the tint is closeColor, and the padlock is shown playing its idle animation. When the target is
 * hit, GetHitSecialAction opens the door: it disables both colliders, switches the tint to
 * openColor, plays the padlock's open animation and hides the padlock two seconds later. Show,
 * Hide and Destroy toggle linkDoorParent alongside the base behaviour. Init must run before Open
 * or Close, because it caches the material they tint.
 */
using UnityEngine;

public class DoorTarget : BaseTarget
{
    public GameObject linkDoorParent;
	public GameObject linkDoorVisual;
	public Collider linkDoorVIPCollider;
    public Collider linkPlayerVIPCollider;
    Material linkDoorMaterial;
    public Color closeColor;
    public Color openColor;

    public GameObject padlock;
    public Animator padlockAnimator;

    #region Common functions
    protected override void Init() 
    {
        base.Init();

        // Reading renderer.material gives this renderer its own material instance, so tinting it
        // in Open and Close leaves other objects that share the material unchanged.
        linkDoorMaterial = linkDoorVisual.renderer.material;
    }

    #region Show
    public override void Show(bool _playFx = true) 
    {
        base.Show(_playFx);

        linkDoorParent.SetActive(true);
    }
    #endregion

    #region Hide
    public override void Hide(bool _playFx = true) 
    {
        base.Hide(_playFx);

        linkDoorParent.SetActive(false);
    }
    #endregion

    /// <summary>
	///	Always called on start
	/// </summary>
    public override void Activate() 
    {
        base.Activate();

        linkDoorParent.SetActive(true);
        // Every activation resets the door to closed, even if an earlier run left it open.
        Close();
        ShowLockpad();
    }

    public override void Deactivate() 
    {
        base.Deactivate();
    }

    protected override void GetHitSecialAction() 
    {
        base.GetHitSecialAction();
        Debug.LogError("Get hit");
        Open();
    }

    public override void BackToStartPosition() 
    {
    }

    protected override void Reinit() 
    {
        base.Reinit();
    }

    #endregion

    public override void Destroy() 
    {
        base.Destroy();
        linkDoorParent.SetActive(false);
	}

    void Open()
	{
        linkDoorVIPCollider.enabled = false;
        linkPlayerVIPCollider.enabled = false;
        linkDoorMaterial.SetColor("_TintColor", openColor);
        padlockAnimator.Play("LockPad_Open");
        // The padlock is hidden after 2 seconds so its open animation can play first; the method
        // is invoked by name, so renaming HideLockpad would break this call.
        Invoke("HideLockpad", 2f);
	}

    void ShowLockpad()
    {
        padlock.SetActive(true);
    }

    void HideLockpad()
    {
        padlock.SetActive(false);
    }

    void Close()
    {
        linkDoorVIPCollider.enabled = true;
        linkPlayerVIPCollider.enabled = true;
        linkDoorMaterial.SetColor("_TintColor", closeColor);
        padlockAnimator.Play("LockPad_Idle");
    }
}
