/*
 * Drives a shootable target through visibility, animation and hit states. Show, Hide, Activate and
 * Deactivate all go through SetTargetMode. Its SetVisibility step swaps the first material and
 * toggles the visual parent and the focus tween. GetHit acts only while the hit state is Active
 * and the target has not been hit since its last Activate; it then shows the hit material, raises
 * OnHitTarget and applies the configured GetHitAction. Subclasses extend Init, the transitions and
 * GetHitSecialAction, while the animation state is only recorded here, for IsAnimationActive to
 * report.
 */
using UnityEngine;
using System.Collections;

public abstract class BaseTarget : MonoBehaviour {
	
	public delegate void VoidDelegate();
	
	public enum VisibilityMode{Invisible, Inactive, Active, Hit, Focus};
	public enum AnimationMode{Inactive, Active, BackToStart};
	public enum HitMode{Inactive, Active};
	public enum GetHitAction{None, StopAnim, BackToStartPosition, Reinit, Destroy}; 

	public VoidDelegate OnActiveTarget;
	public VoidDelegate OnHitTarget;
	public VoidDelegate OnReinitTarget;
	public VoidDelegate OnDestroyTarget;

	/// <summary>
	/// Header strings such as this one are serialized but never read by the code in this class.
	/// </summary>
	[SerializeField]
	protected string visualLinks = "------ Visual links ------";
	[SerializeField]
	protected GameObject _visualParent;
	[SerializeField]
	protected Renderer _targetRenderer;
	[SerializeField]
	protected Renderer _focusRenderer;
	[SerializeField]
	protected Collider _targetCollider;
	[SerializeField]
	protected string usedMaterials = "------ Used materials ------";
	[SerializeField]
	protected Material inactiveMaterial;
	[SerializeField]
	protected Material activeMaterial;
	[SerializeField]
	protected Material focusedMaterial;
	[SerializeField]
	protected Material hitMaterial;
	[SerializeField]
	protected string fonctionnalities = "------ Functionalities ------";
	[SerializeField]
	protected bool startVisible;
	[SerializeField]
	protected GetHitAction currentGetHitAction;
	/// <summary>
	/// The three current modes start at each enum's first value until Start calls Show or Hide.
	/// </summary>
	protected VisibilityMode currentVisibilityMode;
	protected AnimationMode currentAnimationMode;
	protected HitMode currentHitMode;
	[SerializeField]
	protected float reinitTime;
	/// <summary>
	/// Set by GetHit and cleared only by Activate, so a target counts at most one hit per
	/// activation.
	/// </summary>
	protected bool alreadyHit;
	[SerializeField]
	protected GameObject[] showFxs;
	[SerializeField]
	protected GameObject[] hideFxs;
	[SerializeField]
	protected GameObject[] destructionFxs;
	public bool useFeedbak = true;
	public bool hitVIP = true;

	public Collider TargetCollider 
	{ 
		get {return _targetCollider;}
	}

	private void Awake()
	{
		Init();
	}
	
	/// <summary>
	/// Called from Awake, before Start runs Show or Hide; an override that skips base leaves the
	/// focus renderer's object active if it starts active in the scene.
	/// </summary>
	protected virtual void Init()
	{
		_focusRenderer.gameObject.SetActive(false);
	}
	
	private void Start()
	{
		// The initial display skips show and hide effects, and both paths leave the target
		// unhittable until Activate.
		if(this.startVisible)
			this.Show(false);
		else
			this.Hide(false);
	}
	
	public virtual void Show(bool _playFx = true)
	{
		if(_playFx)
		{
			for (int i = 0; i < this.showFxs.Length; i++) {
				if(showFxs[i] != null)
					Object.Instantiate(this.showFxs[i], this.transform.position, Quaternion.identity);
			}
		}
		
		// Showing makes the target visible but inactive; it cannot be hit until Activate.
		SetTargetMode (VisibilityMode.Inactive, AnimationMode.Inactive, HitMode.Inactive);
	}
	
	public virtual void Hide(bool _playFx = true)
	{
		if(_playFx)
		{
			for (int i = 0; i < this.hideFxs.Length; i++) {
				if(hideFxs[i] != null)
					Object.Instantiate(this.hideFxs[i], this.transform.position, Quaternion.identity);
			}
		}
		
		SetTargetMode (VisibilityMode.Invisible, AnimationMode.Inactive, HitMode.Inactive);
	}
	
	public virtual void Activate()
	{
		// Clearing the flag here is what lets GetHit accept this target again after a Reinit.
		this.alreadyHit = false;
		SetTargetMode (VisibilityMode.Active, AnimationMode.Inactive, HitMode.Active);
		
		if(this.OnActiveTarget != null)
		{
			this.OnActiveTarget();
		}
	}
	
	public virtual void Deactivate()
	{
		SetTargetMode (VisibilityMode.Inactive, AnimationMode.Inactive, HitMode.Inactive);
	}

	public void SetTargetMode(VisibilityMode _visibilityMode, AnimationMode _animationMode, HitMode _hitMode)
	{
		SetVisibility (_visibilityMode);
		SetAnimationMode (_animationMode);
		SetHitMode (_hitMode);
	}

	protected void SetVisibility(VisibilityMode _visibilityMode)
	{
		// Leaving Focus, or setting Focus again, hides the halo and stops the tweens on this
		// object before the new mode is applied.
		if(this.currentVisibilityMode == VisibilityMode.Focus)
			this.StopFocus();
		
		currentVisibilityMode = _visibilityMode;
		
		// Renderer.materials returns a copy of the array, so only slot 0 is changed and the array
		// is assigned back at the end; other slots keep their materials.
		Material[] _targetMat = _targetRenderer.materials;
		switch (currentVisibilityMode) 
		{
		case VisibilityMode.Invisible:
			_targetMat[0] = inactiveMaterial;
			// Invisible deactivates the visual parent object, and every other mode reactivates it.
			_visualParent.SetActive(false);
			break;
		case VisibilityMode.Inactive:
			_targetMat[0] = inactiveMaterial;
			_visualParent.SetActive(true);
			break;
		case VisibilityMode.Active:
			_targetMat[0] = activeMaterial;
			_visualParent.SetActive(true);
			break;
		case VisibilityMode.Hit:
			_targetMat[0] = hitMaterial;
			_visualParent.SetActive(true);
			break;
		case VisibilityMode.Focus:
			_targetMat[0] = focusedMaterial;
			_visualParent.SetActive(true);
				
			this.StartFocus();
			break;
		}
		
		_targetRenderer.materials = _targetMat;
	}
	
	protected void SetAnimationMode(AnimationMode _animationMode)
	{
		currentAnimationMode = _animationMode;
	}
	
	protected void SetHitMode(HitMode _hitMode)
	{
		currentHitMode = _hitMode;
	}
	
	public bool IsAlreadyHit()
	{
		return this.alreadyHit;
	}
	
	public bool IsAnimationActive()
	{
		return this.currentAnimationMode != AnimationMode.Inactive;
	}
	
	public bool CanBeHit ()
	{
		return this.currentHitMode == HitMode.Active;
	}
	
	public void GetHit ()
	{
		// Both guards are needed: the hit mode goes inactive on Show, Hide, Deactivate and
		// BackToStartPosition, while alreadyHit blocks a second hit during the same activation.
		if(!this.CanBeHit())
			return;
		
		if(this.alreadyHit)
			return;
		
		this.alreadyHit = true;
		
		// Only visibility changes here; the hit mode stays Active unless the chosen action below
		// resets it.
		this.SetVisibility(VisibilityMode.Hit);
		
		if(this.OnHitTarget != null)
		{
			this.OnHitTarget();
		}
		
		switch(this.currentGetHitAction)
		{
		case GetHitAction.None:
			break;
			
		case GetHitAction.StopAnim:
			this.SetAnimationMode(AnimationMode.Inactive);
			break;
			
		case GetHitAction.BackToStartPosition:
			this.BackToStartPosition();
			break;
			
		// BackToStartPosition cancels any pending Reinit first, so the new Invoke is the only one
		// queued; after reinitTime seconds Reinit raises OnReinitTarget and reactivates the
		// target.
		case GetHitAction.Reinit:
			this.BackToStartPosition();
			this.Invoke("Reinit", this.reinitTime);
			break;
			
		case GetHitAction.Destroy:
			this.Destroy();
			break;
			
		default:
			break;
		}
		
		// Runs after the action for every accepted hit, including Destroy.
		this.GetHitSecialAction();
		
	}
		
	protected virtual void GetHitSecialAction()
	{
		
	}
	
	public virtual void BackToStartPosition()
	{
		// Cancelling here stops a Reinit scheduled by an earlier hit from reactivating a target
		// that was reset or destroyed.
		this.CancelInvoke("Reinit");
		SetHitMode(HitMode.Inactive);
		SetAnimationMode(AnimationMode.BackToStart);
	}
	
	protected virtual void Reinit()
	{
		if(this.OnReinitTarget != null)
		{
			this.OnReinitTarget();
		}
		
		this.Activate();
	}
	
	/// <summary>
	/// Effects spawn at the visual parent's position, which can differ from this object's own
	/// transform.
	/// </summary>
	public virtual void Destroy()
	{
		for (int i = 0; i < this.destructionFxs.Length; i++) 
		{
			if(destructionFxs[i] != null)
				Object.Instantiate(this.destructionFxs[i], this._visualParent.transform.position, Quaternion.identity);
		}
		
		this.SetVisibility(VisibilityMode.Invisible);
		this.BackToStartPosition();
		if(this.OnDestroyTarget != null)
		{
			this.OnDestroyTarget();
		}
	}
	
	
	private void StartFocus()
	{
		this._focusRenderer.gameObject.SetActive(true);

		// Tweens a value from 0 to 1 over one second, ping-ponging with no end, and passes each
		// value to UpdateFocus; it runs until StopFocus.
		Hashtable _args = new Hashtable();
		_args.Add("from", 0f);
		_args.Add("to", 1f);
		_args.Add("time", 1f);
		_args.Add("onupdate", "UpdateFocus");
		_args.Add("oncomplete", "unFocus");
		_args.Add("oncompletetarget", this.gameObject);
		_args.Add("looptype", iTween.LoopType.pingPong);
		iTween.ValueTo(this.gameObject, _args);
		
	}
	
	private void UpdateFocus(float _value)
	{
		Color _col = this._focusRenderer.material.color;
		// Alpha is a third of the value, so a value of 1 gives about 0.334 and a value of 0 gives
		// about 0.0003, while the scale runs from 0 to 2 on each axis.
		_col.a = (_value + 0.001f) / 3f;
		this._focusRenderer.material.color = _col;
		this._focusRenderer.transform.localScale = new Vector3(2 * _value, 2 * _value, 2 * _value);
		
	}
	
	private void StopFocus()
	{
		this._focusRenderer.gameObject.SetActive(false);
		// iTween.Stop given only the game object stops every tween on it, not only the focus one.
		iTween.Stop(this.gameObject);
	}
	
}
