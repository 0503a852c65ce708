/*
 * Animation-event handlers that play friction sounds, using the same speed-to-direction
 * classification as the footsteps. Layer 0 is checked first, so when both layer weights exceed 0.5
 * the standing rules win.
 */
using UnityEngine;

public class AG_Source_Frictions : AG_Source {
	public Animator animator;

	public string walkFrictionEvent;
	public string runFrictionEvent;
	public string crouchFrictionEvent;
	
	
	
	int footstepAnimationState;
	float footstepAnimationComparator;
	
	float animatorSpeed;
	float animatorDirection;


	public override void OnEnable(){
		base.OnEnable ();
	}

	public override void OnDestroy(){
		base.OnDestroy();
	}
	
	/// <summary>
	/// Only code 9 plays, only while layer 2 weighs over 0.5, and it reuses crouchFrictionEvent.
	/// </summary>
	public void PlayFrictionCrawling(int layer){
		//Derived generic
		if(animator.GetLayerWeight(2)>0.5 && layer == 9)
			play_audio_event (crouchFrictionEvent);
	}
	
	public void PlayFrictionEvent(int layer){


		if(animator.GetLayerWeight(0)>0.5f){

				animatorSpeed = Mathf.Abs( animator.GetFloat("Speed"));
				animatorDirection = animator.GetFloat("Direction");
				if(animatorDirection!=0)
				{
					footstepAnimationComparator = animatorSpeed/animatorDirection;
				}
				else {
					footstepAnimationComparator = animatorSpeed+1;			
				}
				if((footstepAnimationComparator>=1 || footstepAnimationComparator<=-1)&&animatorSpeed<1.8f){
					footstepAnimationState = 1;
				}else if(animatorSpeed>=1.8f){
					footstepAnimationState = 2;
				}else if((footstepAnimationComparator<0 && footstepAnimationComparator > -1) || (footstepAnimationComparator==0 && animatorDirection<0)){
					footstepAnimationState = 3;
				}else if((footstepAnimationComparator>0 && footstepAnimationComparator <1) || (footstepAnimationComparator==0 && animatorDirection>0)){
					footstepAnimationState = 4;
				}
				
				// State 2 needs a speed of at least 1.8, and the other states are reached only
				// below that speed. So code 2 plays the run event, and codes 1, 3 and 4 play the
				// walk event.
				if(footstepAnimationState==layer && animatorSpeed<1.8f){
					play_audio_event (walkFrictionEvent);
				}else if(footstepAnimationState==layer && animatorSpeed>=1.8f) {
					play_audio_event (runFrictionEvent);
				}	
			
		}else if(animator.GetLayerWeight(1)>0.5f){
			
			animatorDirection = animator.GetFloat("Direction");
			animatorSpeed = Mathf.Abs( animator.GetFloat("Speed"));
			// A negative Speed flips Direction, so moving backward mirrors the sign of the ratio.
			if(animator.GetFloat("Speed")<0) animatorDirection = -animatorDirection;
			
			if(animatorDirection!=0)
				footstepAnimationComparator = animatorSpeed/animatorDirection;
			else footstepAnimationComparator = animatorSpeed+1;
			// Crouch states are tens: speed 0.4 with direction 0.8 gives a ratio of 0.5, which is
			// state 40. No state 20 exists. Speed 1.8 or more with a ratio of magnitude 1 or more
			// matches nothing and keeps the previous state.
			if((footstepAnimationComparator>=1 || footstepAnimationComparator<=-1)&&animatorSpeed<1.8f)
				footstepAnimationState = 10;
			else if((footstepAnimationComparator<0 && footstepAnimationComparator > -1) || (footstepAnimationComparator==0 && animatorDirection<0))
				footstepAnimationState = 30;
			else if((footstepAnimationComparator>0 && footstepAnimationComparator <1) || (footstepAnimationComparator==0 && animatorDirection>0))
				footstepAnimationState = 40;
			
			if(footstepAnimationState==layer){
				play_audio_event (crouchFrictionEvent);
			}
		}
			
	}


}
