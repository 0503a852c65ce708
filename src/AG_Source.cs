using UnityEngine;

/// <summary>
/// A generic component for an Audio Source GameObject
/// </summary>
public class AG_Source : MonoBehaviour {
	// Different level of logging supported
	public enum LogLevel {NoLog,Error = 2,Verbose,VeryVerbose}
	// Curent log level for this component
	public LogLevel log_level;
	/// <summary>
	/// Determine if this component play a sound automatically on start
	/// </summary>
	public bool play_on_start;
	/// <summary>
	/// Determine if this component play a sound automatically on enable
	/// </summary>
	public bool PlayOnEnable;
	/// <summary>
	/// Determine if this component play a sound automatically on disable
	/// </summary>
	public bool PlayOnDisable;
	/// <summary>
	/// Determine if this component play a sound automatically on destroy
	/// </summary>
	public bool PlayOnDestroy;
	/// <summary>
	/// if true the sound source wont be destroy when the parent object is destroyed
	/// </summary>
	public bool continue_when_destroyed;

	public string __GeneralOptions_ = "===========================";
	/// <summary>
	/// Gain of the sound into the Audio Bus
	/// </summary>
	public float volume = 1;
	/// <summary>
	/// Delay between the sound trigger and the effective play
	/// </summary>
	public float delay;
	/// <summary>
	/// Default event played by this AG Source
	/// </summary>
	public string default_event;
	/// <summary>
	/// Template sound source  that is instanciated for this source
	/// </summary>
	public GameObject template_audiosource;

	public string __ColliderOptions_ = "===========================";
	/// <summary>
	/// Determine if the source can be triggered only once
	/// </summary>
	public bool triggerOnlyOnce;

	/// <summary>
	/// Determine if the source is a trigger. It need a Two colliders with a trigger
	/// </summary>
	public bool useAsTrigger;
	/// <summary>
	/// Determine if the source versus the parents trigger (need to observe and override the OnTriggerEnter 
	/// </summary>
	public bool disallowRetriggerWhenPlaying;
	/// <summary>
	/// Trigger time between each play in a trigger
	/// </summary>
	public float retriggerTime;
	/// <summary>
	/// Determine if the sound is stopped when the collider is exit
	/// </summary>
	public bool stopOnColliderExit;
	public string __AutoPlayOptions_ = "===========================";
	/// <summary>
	/// Define the colider trigger tag. Only collider has this tag will be able to trigger the event
	/// </summary>
	public string colider_trigger_tag;
	/// <summary>
	/// Determine if the source is play automatically at a given interval
	/// </summary>
	public bool autoPlay;
	/// <summary>
	/// The minimal approximate interval value between two automatic triggering
	/// </summary>
	public float autoPlayIntervalMin = 10;
	/// <summary>
	/// The maximal approximate interval value between two automatic triggering
	/// </summary>
	public float autoPlayIntervalMax = 20;
	/// <summary>
	/// Determine if the created source should follow the original source (in term of location) or not
	/// </summary>
	public bool followOriginalSource;
	
	/// <summary>
	/// Reference to the sound manager
	/// </summary>
	protected AG_AudioEngine sound_manager;
	/// <summary>
	/// LAst time the source has been triggered in trigger source
	/// </summary>
	float lastTriggerTime;
	/// <summary>
	/// Determine if the triggered source is in release mode. Not possible to trigger until render mode is not inactive
	/// </summary>
	protected bool isInReleaseMode;
	/// <summary>
	/// Last time the auto play event has been triggered
	/// </summary>
	float lastAutoPlayTime;
	/// <summary>
	/// Internal value use to determine if value has been randomized
	/// </summary>
	float autoPlayInterval;

	/// <summary>
	/// Determine if the trigger source has already been triggered. Only once useful if triggerOnlyOne is checked
	/// </summary>
	protected bool onlyOnceHasBeenTriggered;

	/// <summary>
	/// Used when the stopOnColliderExit has been checked,used to not stop the sound if it has not been trigger by a triggered source event
	/// </summary>
	bool isPlayingTriggeredEvent;

	#region MONO_BEHAVIOR
	// Use this for initialization
	public virtual void Awake () {	}
	
	public virtual void Start () {
		init ();
	}

	/// <summary>
	/// Raises the enable event.
	/// </summary>
	public virtual void OnEnable(){
		logEvent (LogLevel.Verbose,"Ag_source enabled with event "+default_event);
		if (PlayOnEnable) {
			if (sound_manager == null) {
				sound_manager = AG_AudioEngineSingleton.GetInstance();
			}
			play_source_event();
		}
	}
	
	/// <summary>
	/// Init this instance.
	/// </summary>
	void init () {
		lastAutoPlayTime = Time.time;
		autoPlayInterval = autoPlayIntervalMin;
		sound_manager = AG_AudioEngineSingleton.GetInstance ();	
		if (play_on_start) {
			play_source_event();		
		}	
	}

	/// <summary>
	/// Plays the source event.
	/// </summary>
	public void play_source_event(){
		if(!enabled){return;}

		logEvent (LogLevel.Verbose,"play Source Event "+default_event);
		if (sound_manager != null) {
			// get a source from object pool
			sound_manager.play_source (this,delay,followOriginalSource);
		}
	}

	#endregion

	/// <summary>
	/// Plays an event with the current source properties.
	/// e.g the spatialisation properties are from the current source
	/// </summary>
	/// <param name="_event_name">_event_name.</param>
	public void play_audio_event (string _event_name){
		play_audio_event (_event_name, 0);
	}


	public void play_audio_event (string _event_name, float _delay){
		if(!enabled){return;}

		logEvent (LogLevel.Verbose,"play Audio Event "+_event_name);
		if (sound_manager == null) {
			sound_manager = AG_AudioEngineSingleton.GetInstance();
		}
		sound_manager.play_event_source (_event_name, this, _delay);
	}

	/// <summary>
	/// Stops an event
	/// </summary>
	/// <param name="_event_name">_event_name.</param>
	public void stop_audio_event (string _event_name){
		logEvent (LogLevel.Verbose, "Stop Audio Event "+_event_name);
		sound_manager.stop_event_source (_event_name, this);
	}
		
	public void setEventPitch(string _event_name, float _pitch){
		sound_manager.setEventPitch(_event_name, _pitch);
	}

	/// <summary>
	/// Stops the source event. Could be used to stop a source from another script
	/// </summary>
	public void StopSource(){
		if(!enabled){return;}

		logEvent (LogLevel.Verbose, "Stop Source "+this.name);
		this.sound_manager.StopSource(this);
		isPlayingTriggeredEvent = false;
	}

	/// <summary>
	/// Called from a trigger zone when going out (need the user created a trigger zone gameobject to test that)
	/// </summary>
	public void StopTriggeredSource(){
		if (stopOnColliderExit) {	
			logEvent (LogLevel.VeryVerbose, "Stop Source on colider exit "+this.name);
			StopSource();
			isPlayingTriggeredEvent = false;
		}
	}

	#region MOB BEHAVIOR
	/// <summary>
	/// Raises the disable event.
	/// </summary>
	public virtual void OnDisable(){
		if (continue_when_destroyed == false) {
			logEvent (LogLevel.VeryVerbose, "Stop Source on disable "+this.name);
			if(this.sound_manager!=null){
				this.sound_manager.StopSource(this);	
			}
		}
		if(this.sound_manager!=null && PlayOnDisable){
			play_source_event();
		}
	}
	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	public virtual void OnDestroy(){
		if(this.sound_manager!=null && PlayOnDestroy){
			play_source_event();
		}
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	public virtual void Update () {
		// Assure the volume is between 0 and 1
		volume = Mathf.Clamp (volume, 0, 1);
		// Exit if not used as trigger
		if (!useAsTrigger && !autoPlay) {
			return;		
		}
		if (isInReleaseMode && Time.time - lastTriggerTime > retriggerTime) {
			isInReleaseMode = false;	
			logEvent(LogLevel.Verbose,"Exit sleeping mode for source"+this.name);
		}

		// Auto play sound logic
		if (autoPlay && Time.time - lastAutoPlayTime > autoPlayInterval) {
			lastAutoPlayTime = Time.time;	
			play_source_event();
			autoPlayInterval = Random.Range(autoPlayIntervalMin, autoPlayIntervalMax);
		}
	}

	/// <summary>
	/// Play the source if the component is set to triggered source
	/// </summary>
	public void play_triggered_event(){
		if(!enabled){return;}

		if (disallowRetriggerWhenPlaying && isPlayingTriggeredEvent) {
			logEvent(LogLevel.Verbose,"Cancelled retrigger on event "+default_event+" because disallow has been checked");
			return ;		
		}
		if (!isInReleaseMode && !onlyOnceHasBeenTriggered) {
			sound_manager.play_source (this);
			isPlayingTriggeredEvent =true;
			if(triggerOnlyOnce){
				onlyOnceHasBeenTriggered = true;
			}
			logEvent (LogLevel.Verbose,"play Source Event "+default_event);
			isInReleaseMode = true;
			lastTriggerTime = Time.time;
			logEvent(LogLevel.Verbose,"Entered sleep mode for source "+this.name);
		}
		else{
			logEvent(LogLevel.Verbose,"No retrigger on event "+default_event+". Disallow value("+disallowRetriggerWhenPlaying+") isInrelease value("+isInReleaseMode+") Time check:"+(Time.time - lastTriggerTime > retriggerTime));
		}
	}

	/// <summary>
	/// Plays the triggered event.
	/// </summary>
	/// <param name="event_name">Event name.</param>
	public void play_triggered_event(string event_name){
		if(!enabled){return;}

		if (disallowRetriggerWhenPlaying && isPlayingTriggeredEvent) {
			logEvent(LogLevel.Verbose,"Cancelled retrigger on event "+event_name+" because disallow has been checked");
			return ;		
		}
		if (!isInReleaseMode && !onlyOnceHasBeenTriggered) {
			sound_manager.play_event_source (event_name,this);
			isPlayingTriggeredEvent =true;
			if(triggerOnlyOnce){
				onlyOnceHasBeenTriggered = true;
			}
			logEvent (LogLevel.Verbose,"play Source Event "+event_name);
			isInReleaseMode = true;
			lastTriggerTime = Time.time;
			logEvent(LogLevel.Verbose,"Entered sleep mode for source "+this.name);
		}
	}

	/// <summary>
	/// Raises the respawned event. Used in context of pooled object. Return the component intial state 
	/// </summary>
	void OnRespawned(){
	}

	/// <summary>
	/// Reset component state to original value
	/// </summary>
	void reset() {
		onlyOnceHasBeenTriggered = false;
		lastTriggerTime = 0;
	}

	/// <summary>
	/// Raises the trigger enter event. Play the source when a collider enter the triggered zone
	/// </summary>
	/// <param name="colider">Colider.</param>
	void OnTriggerEnter(Collider colider){
		if (useAsTrigger) {
			if(!string.IsNullOrEmpty(colider_trigger_tag) && colider.tag == colider_trigger_tag){
				play_triggered_event();
			}
		}
	}

	/// <summary>
	/// OnTRiggerEnter event use to stop the source when there is no other component into the triggered zone
	/// </summary>
	/// <param name="colider">Colider.</param>
	void OnTriggerExit(Collider colider){
		if (!string.IsNullOrEmpty(colider_trigger_tag) && colider.tag == colider_trigger_tag) {
			StopTriggeredSource();
		}
	}
	#endregion


	/// <summary>
	/// OnDrawGizmos. Draw a blue circle of the attenuation distance for each source
	/// </summary>
	void OnDrawGizmos(){
		Gizmos.DrawIcon(transform.position,"ag_source.png");
		
		Gizmos.color = Color.blue;
		if (template_audiosource != null) {
			Gizmos.DrawWireSphere(this.transform.position,template_audiosource.audio.minDistance);	
		}
	}
	/// <summary>
	/// Raises the draw gizmos selected event. Drawn a green circle when this gameobject is selected
	/// </summary>
	void OnDrawGizmosSelected(){
		Gizmos.color = Color.green;
		if (template_audiosource != null) {
			Gizmos.DrawWireSphere(this.transform.position,template_audiosource.audio.maxDistance);	
		}
	}
	
	/// <summary>
	/// Logs this event
	/// </summary>
	/// <param name="loglevel">Loglevel.</param>
	/// <param name="log_text">Log_text.</param>
	protected void logEvent(LogLevel loglevel,string log_text){
		if (loglevel <= log_level) {
			Debug.Log ("AG_SOURCE " + log_text);		
		}

	}
}
