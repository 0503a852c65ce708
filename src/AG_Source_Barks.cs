/*
 * Plays breathing loops that follow the myst value, and hit sounds for the local player or another
 * player. Handlers are attached to FPS_Hit and to the static FPS_MystManager event on enable and
 * removed on disable, so the pair stays balanced across re-enables. currentBreathState records
 * which loop is running, so a new value only starts or stops sounds when it crosses into another
 * band. Update keeps the running loop's volume at mystValue/200.
 */
using UnityEngine;

public class AG_Source_Barks : AG_Source {
	public string BarkOptions = "======================";
	
	public string playerHitEvent;
	public string playerHitOtherEvent;

	public string breathEventBase;
	public string breathEventSlow;
	public string breathEventFast;

	private enum BreathState{
		NoBreath,
		BreathSlow,
		BreathFast
	}
	
	float mystValue;
	
	BreathState currentBreathState;

	#region MonoBehavior
	// Use this for initialization
	void Start () {
		base.Start ();
	}

	public override void OnEnable(){
		base.OnEnable ();
		// FPS_Hit must be on the same GameObject, because the GetComponent result is used
		// directly.
		GetComponent<FPS_Hit>().sndPlayerHit += onPlayerHit;	
		FPS_MystManager.OnMystValueChange += onMystValueChange;

	}

	public override void OnDestroy(){
		base.OnDestroy();
	}

	public override void OnDisable(){
		base.OnDisable();
		GetComponent<FPS_Hit>().sndPlayerHit -= onPlayerHit;
		FPS_MystManager.OnMystValueChange -= onMystValueChange;
	}
	/// <summary>
	/// Raises the myst value change event.
	/// </summary>
	/// <param name="_mystValue">_myst value.</param>
	void onMystValueChange (float _mystValue)
	{
		mystValue = _mystValue;
		// Above 10 and below 50 is slow, above 50 is fast, and below 10 is silent; exactly 10 or
		// 50 leaves the state unchanged. For example, 30 starts the slow loop with 0.15 and stops
		// the fast one.
		if (mystValue > 10 && mystValue < 50 && currentBreathState != BreathState.BreathSlow) {
			sound_manager.play_event_source(breathEventSlow, mystValue/200);
			stop_audio_event(breathEventFast);
			currentBreathState = BreathState.BreathSlow;
		} else if (mystValue > 50 && currentBreathState != BreathState.BreathFast) {
			stop_audio_event(breathEventSlow);
			sound_manager.play_event_source(breathEventFast, mystValue/200);
			currentBreathState = BreathState.BreathFast;
		} else if (mystValue < 10 && currentBreathState != BreathState.NoBreath) {
			stop_audio_event(breathEventFast);
			stop_audio_event (breathEventSlow);
			currentBreathState = BreathState.NoBreath;
		}
	}

	/// <summary>
	/// Raises the player hit event.
	/// </summary>
	/// <param name="isMe">If set to <c>true</c> is me.</param>
	void onPlayerHit (bool isMe)
	{
		if (isMe) {
			if(!string.IsNullOrEmpty(playerHitEvent)){
				play_audio_event(playerHitEvent);
			}			
		} else {
			if(!string.IsNullOrEmpty(playerHitOtherEvent)){
				play_audio_event(playerHitOtherEvent);
			}
		}
	}
	
	// Update is called once per frame
	public override void Update () {
		base.Update ();
		if (currentBreathState == BreathState.NoBreath) {
			return;		
		}

		if (currentBreathState == BreathState.BreathSlow) {
			if (string.IsNullOrEmpty (breathEventSlow)) {
				return;		
			}
			// Runs every frame while breathing, so a myst value of 80 sets the fast loop's volume
			// to 0.4.
			sound_manager.getPlayingAGSourceFromEventName(breathEventSlow).volume = mystValue/200;
		} else if (currentBreathState == BreathState.BreathFast) {
			if (string.IsNullOrEmpty (breathEventFast)) {
				return;		
			}
			sound_manager.getPlayingAGSourceFromEventName(breathEventFast).volume = mystValue/200;		
		}
	}
	#endregion
}
