/*
 * Animation-event handlers: a dive plays the dive and slide events together, and a slide plays
 * only the slide event.
 */
using UnityEngine;

public class AG_Source_SlideAndDive : AG_Source {
	public string slideEvent;
	public string diveEvent;
	

	public Animator animator;
	
	
	
	public void playDivingEvent(){
		play_audio_event (diveEvent);
		play_audio_event (slideEvent);
	}
	
	public void playSlidingEvent(){
		play_audio_event (slideEvent);
	}
}
