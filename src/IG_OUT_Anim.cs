/*
 * Restarts every assigned anchor tween each time this object is enabled.
 */
using UnityEngine;

public class IG_OUT_Anim : MonoBehaviour {

	public TweenAnchorPosition[] animatedObjects;

	void OnEnable () {
		PlayAnim();
	}

	public void PlayAnim () {
		for (int i=0; i<animatedObjects.Length; i++) {
			animatedObjects[i].startAnimation();
		}
	}
}
