/*
 * Animation-event handlers that play footstep, reload and posture-change sounds.
 * PlayGenericFootstep reads the animator's Speed and Direction, sorts the movement into states 1
 * to 4, and plays the generic footstep only when that state equals the layer code the animation
 * event passed in. Update is overridden empty, so the base class's volume clamp, trigger release
 * and auto-play never run here. Start needs a parent transform for the XFP_Player lookup.
 */
using UnityEngine;

public class AG_Source_Footsteps : AG_Source {
	public string __FootstepOptions_ = "==============";
	public Animator animator;

	public string genericFootstepEvent;
	public string crawlingFootstepEvent;
	public string crounchingFootstepEvent;
	public string reloadEvent;
	public string crawlingEvent;
	public string crounchingEvent;
	public string crawltoCrounchEvent;
	public string standingEvent;

	int footstepAnimationState;
	float footstepAnimationComparator;
	
	float previousFootstepValue;
	float previousReloadValue;
	
	float triggerFootstepValue ;
	float triggerReloadValue;
	float previousPlayerPos;  
	float newPlayerPos;
	float animatorSpeed;
	float animatorDirection;

	bool isReloading;
	
	XFP_Player xfp_player;

	public override void Start () {
		base.Start ();
		previousPlayerPos =  this.transform.position.x * this.transform.position.x + this.transform.position.z *this.transform.position.z;
		xfp_player = this.transform.parent.GetComponent<XFP_Player>();
	}

	public void PlayGenericFootstep(int layer){
						//Derived generic
		if(animator.GetLayerWeight(0)>0.5f && layer > 0  && layer<10 || (animator.GetLayerWeight(1)>0.5f && layer>=10) ){
			
			animatorSpeed = Mathf.Abs( animator.GetFloat("Speed"));
			animatorDirection = animator.GetFloat("Direction");
			if (animator.GetLayerWeight(1) > 0.5f && animator.GetFloat ("Speed") < 0f) {
				animatorDirection = -animatorDirection;		
			}

			// Layer-1 codes are tens, so 30 becomes 3 and is compared against the same states.
			if(layer>=10) layer/=10;



			if (animatorSpeed>=0){
				if(animatorDirection!=0)
				{
					footstepAnimationComparator = animatorSpeed/animatorDirection;
				}
				else {
					footstepAnimationComparator = animatorSpeed+1;			
				}
				// Speed 1.0 with direction 0.5 gives a ratio of 2, which is state 1. Speed 2.0
				// gives state 2. Speed 0.3 with direction -0.6 gives -0.5, which is state 3. A
				// direction of 0 uses speed+1, which falls into state 1 below 1.8. If no branch
				// matches, the previous state is kept.
				if((footstepAnimationComparator>=1 || footstepAnimationComparator<=-1)&&animatorSpeed<1.8f){
					footstepAnimationState = 1;
				}else if(animatorSpeed>=1.8f){
					footstepAnimationState = 2;
				}else if((footstepAnimationComparator<0 && footstepAnimationComparator > -1) || (footstepAnimationComparator==0 && animatorDirection<0)){
					footstepAnimationState = 3;
				}else if((footstepAnimationComparator>0 && footstepAnimationComparator <1) || (footstepAnimationComparator==0 && animatorDirection>0)){
					footstepAnimationState = 4;
				}
				
				if(footstepAnimationState==layer){
					play_audio_event (genericFootstepEvent);
				}	
			}
		}
	}
	
	public void PlayCrawlFootstep(){
		if(animator.GetLayerWeight(2)>0.5f){
			play_audio_event (crawlingFootstepEvent);
		}
	}
	
	public void PlayCrouchFootstep(){
		play_audio_event (crounchingFootstepEvent);
	}
	
	
	public void playReloadSound(){
		play_audio_event (reloadEvent);
	}
	public void PlayUptoCrounch(){
		play_audio_event (crounchingEvent);
	}
	
	public void PlayCrounchtoUp(){
		play_audio_event (standingEvent);
	}
	
	public void PlayCrounchtoCrawl(){
		play_audio_event (crawlingEvent);
	}
	
	public void PlayCrawltoCrounch(){
		play_audio_event (crawltoCrounchEvent);
	}

	public override void Update () {
	}

}
