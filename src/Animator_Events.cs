/*
 * Relays animation event calls to the FPS_Animator on the parent object. Each start or stop
 * callback runs only when something is subscribed, and the plongeon and slide stop methods then
 * clear the matching flag.
 */
using UnityEngine;

public class Animator_Events : MonoBehaviour {

	FPS_Animator _Animator;

	void Awake(){
		// Fails if the object has no parent, and later calls fail if the parent lacks the
		// component.
		_Animator = transform.parent.GetComponent<FPS_Animator> ();
	}

	public void StartReload(){
		if (_Animator.OnStartReload != null) {
			_Animator.OnStartReload();
		}
	}

	public void StopReload(){
		if (_Animator.OnEndReload != null) {
			_Animator.OnEndReload();
		}
	}

	public void StartPlongeon(){
		if (_Animator.OnStartPlongeon != null) {
			_Animator.OnStartPlongeon();
		}
	}

	public void StopPlongeon(){	
		if (_Animator.OnEndPlongeon != null) {
			_Animator.OnEndPlongeon();	
		}
		_Animator.plongeon = false;
	}

	public void StartSlide(){
		if (_Animator.OnStartSlide != null) {
			_Animator.OnStartSlide();
		}
	}

	public void StopSlide(){
		if (_Animator.OnEndSlide != null) {
			_Animator.OnEndSlide();
		}
		_Animator.slide = false;
	}
}
