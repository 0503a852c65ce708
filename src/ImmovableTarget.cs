/*
 * Moves a stationary target through inactive, active, focused and hit states by swapping the first
 * material of its renderer. Hit only acts while the target is active or focused and not yet hit.
 * It then fires OnHitTarget, runs the HitAction hook, and either returns to start, hides the
 * object, or schedules Reinit after reinitTime seconds. Focusing shows a pulsing overlay driven by
 * an iTween value tween.
 */
using UnityEngine;
using System.Collections;

public class ImmovableTarget : MonoBehaviour {


	public enum TargetMode  {Inactive, Active, Focused, Hitten};
	public enum HitMode		{None, BackToStartPosition, Destroy, Reinit};
	public delegate void	HitTargetDelegate();
	
	public Renderer				_targetRenderer;
	public Collider				_targetCollider;
	public Renderer				_focusObject;
	public HitTargetDelegate	OnHitTarget;	// Called when the player hits the target
	public HitTargetDelegate	OnReinitTarget;	// Called when the target disabled becomes enabled

	protected bool			alreadyHit = false;
	protected TargetMode	currentMode;

	public Material			inactiveTarget;
	public Material			activeTarget;
	public Material			focusedTarget;
	public Material			hittenTarget;
	public GameObject		disappearFx;
	public HitMode			currentHitMode;
	public float			reinitTime = 5.0f;

	// Use this for initialization
	protected virtual void Start () {
		Deactivate();
	}

	public virtual void Activate() {
		SetTargetMode(TargetMode.Active);
		alreadyHit = false;
	}
	
	public virtual void Deactivate() {
		SetTargetMode(TargetMode.Inactive);
		alreadyHit = false;
	}
	
	public void SetTargetMode(TargetMode _mode) {
		Material[] materials;

		// The object is reactivated first, so a target hidden by Destroy becomes visible again
		// whenever a mode is set.
		gameObject.SetActive(true);

		currentMode = _mode;

		// Every mode change first hides the overlay and stops the tween; only Focused restarts it
		// below.
		StopFocusing();

		// Renderer.materials returns a copy of the array, so the slot is edited locally and must
		// be reassigned below to take effect.
		materials = _targetRenderer.materials;
		switch (_mode) {
			case TargetMode.Inactive:
				materials[0] = inactiveTarget;
				break;
			case TargetMode.Active:
				materials[0] = activeTarget;
				break;
			case TargetMode.Focused:
				materials[0] = focusedTarget;
				StartFocusing();
				break;
			case TargetMode.Hitten:
				materials[0] = hittenTarget;
				break;
		}
		_targetRenderer.materials = materials;
	}

	public bool IsAlreadyHitten() { return alreadyHit; }
	public bool IsActive() {
		if (currentMode == TargetMode.Active || currentMode == TargetMode.Focused)
			return true;

		return false;
	}

	public void Hit() {
		if (IsActive() && !alreadyHit) {

			// The flag is set before the callbacks run, so a Hit called again from a listener is
			// ignored.
			alreadyHit = true;
			SetTargetMode(TargetMode.Hitten);
			if (OnHitTarget != null) OnHitTarget();

			HitAction();
			switch (currentHitMode) {
				case HitMode.BackToStartPosition:
						BackToStartPosition();
						break;
				case HitMode.Destroy:
						Destroy();
						break;
				case HitMode.Reinit:
						// Invoke finds the method by its name, so renaming Reinit would stop
						// reinitialisation without an error.
						Invoke("Reinit", reinitTime);
						break;
			}
		}
	}

	protected virtual void HitAction() {
	}

	protected virtual void BackToStartPosition() {
	}

	protected void Destroy() {
		if (disappearFx != null)
			Instantiate(disappearFx, transform.position, Quaternion.identity);
		gameObject.SetActive(false);
	}

	protected virtual void Reinit() {
		if (OnReinitTarget != null) OnReinitTarget();
		Activate();
	}

	public void StartFocusing() {
		Hashtable hashParams = new Hashtable();

		_focusObject.gameObject.SetActive(true);
		hashParams.Add("from", 0);
		hashParams.Add("to", 1);
		hashParams.Add("time", 1.0f);
		hashParams.Add("onupdate", "UpdateFocus");
		hashParams.Add("oncomplete", "unFocus");
		hashParams.Add("oncompletetarget", gameObject);
		hashParams.Add("looptype", iTween.LoopType.pingPong);
		iTween.ValueTo(gameObject, hashParams);
	}

	void UpdateFocus(float value) {
		Color color = _focusObject.material.color;
		// The tween ping-pongs the value between 0 and 1, so alpha runs from about 0.0003 to 0.334
		// and scale from 0 to 2; for example, value 0.5 gives alpha 0.167 and scale 1.
		color.a = (value + 0.001f) / 3.0f;
		_focusObject.material.color = color;
		_focusObject.transform.localScale = new Vector3(2*value, 2*value, 2*value);
	}

	public void StopFocusing() {
		_focusObject.gameObject.SetActive(false);
		iTween.Stop(gameObject);
	}
}
