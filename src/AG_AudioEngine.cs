/*
 * Central sound component that links audio clips to named events and turns play and stop requests
 * into playing sources held in a pool. A request looks up its event by name. If the event's first
 * clip is not linked yet, the playing source waits in waitPool, and Update moves it into the
 * playing pool once linking fills that clip. Each level load links clips from the prefab named
 * after the scene prefix and clears the clips of events that belong to other scenes. Bus volumes
 * and pause muting are passed on to the mixer.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AG_AudioEngine : MonoBehaviour {

	private void Awake() {
		init ();
	}

	public void OnEnable() {
	}

	private void Start() {
	}

	/// <summary>
	/// The event pool must be initialised before linking, because linking walks its events. The
	/// all-scenes prefab is linked first, then SendMessage runs OnLevelWasLoaded on this GameObject
	/// to link the current scene's prefab.
	/// </summary>
	private void init() {
		audioevent_pool.init ();

		linkLoadedClipsWithEvents(AllScenesAudioClipsPrefab);

		SendMessage("OnLevelWasLoaded");
	}
	public void loadNextLevelTriggered() {
	}

	private void Update() {
		int i = 0;
		// Waiting sources are retried every frame; a source becomes playable once its event's
		// first clip is linked.
		foreach(AGp_PlayingSource p_source in waitPool)
		{
			if(audioevent_pool.GetEvent(p_source.audioevent.name).audio_clips[0] != null)
			{
				p_source.restart(audioevent_pool.GetEvent(p_source.audioevent.name));
				playing_source_pool.AddPlayingSource(p_source);
				// Indices are collected in ascending order while the list is walked, because
				// removing inside the foreach would break the enumeration.
				toDeleteWaitPoll.Add(i);
			}
			i++;
		}
		int waitPoolCount = toDeleteWaitPoll.Count;
		// Removal runs from the last collected index backwards so earlier removals don't shift
		// pending ones: indices [1,3] remove 3 first, then 1.
		while (waitPoolCount-- > 0) {
			waitPool.RemoveAt(toDeleteWaitPoll[waitPoolCount]);
			toDeleteWaitPoll.RemoveAt(waitPoolCount);
		}
		playing_source_pool.Update ();
	}

	public AG_Mixer getMixer() {
		return mixer;
	}

	public void play_source(AG_Source ag_source) {
		play_source (ag_source, 0, false);
	}

	public void play_source(AG_Source ag_source, bool followOriginalSource) {
		play_source (ag_source, 0, followOriginalSource);
	}

	public void play_source(AG_Source ag_source, float delay, bool followOriginalSource) {
		if (ag_source == null) {
			logTraceEvent(LogLevel.Error, "AG Source null for default event");
			return;
		}
		logTraceEvent(LogLevel.Verbose, "Default Event Trigged <"+ag_source.default_event+"> from source <"+ag_source.name+">");
		
		play_event_source(ag_source.default_event, ag_source, delay, followOriginalSource);
	}

	public void play_event_source(string event_name, AG_Source ag_source) {
		play_event_source(event_name, ag_source, 0f);
	}

	/// <summary>
	/// Sets the volume on the shared defaultAGSource itself, so the value stays on it for later
	/// plays that fall back to the default source.
	/// </summary>
	public void play_event_source(string event_name, float volume) {
		AG_Source ag_source = defaultAGSource;
		ag_source.volume = volume;
		play_event_source(event_name, ag_source, 0f);
	}

	/// <summary>
	/// A null source passes followOriginalSource as false; the full overload then substitutes
	/// defaultAGSource.
	/// </summary>
	public void play_event_source(string event_name, AG_Source ag_source, float delay) {
		if(ag_source == null) {
			play_event_source(event_name, ag_source, delay, false);	
		} else {
			play_event_source(event_name, ag_source, delay, ag_source.followOriginalSource);	
		}
	}

	public void play_event_source(string event_name, AG_Source ag_source, float delay, bool followOriginalSource) {
		// A null source is logged as an error but still plays through defaultAGSource; the request
		// is dropped only when no default is set.
		if (ag_source == null) {
			logTraceEvent(LogLevel.Error, "AG Source null for: "+event_name);
			if (defaultAGSource == null) {
				return;
			}
			ag_source = defaultAGSource;
		}

		logTraceEvent(LogLevel.Verbose, "Event Trigged <"+event_name+"> from source <"+ag_source.name+">");
		
		AGp_AudioEvent audio_event = audioevent_pool.GetEvent (event_name);
		
		if (audio_event == null) {
			logTraceEvent(LogLevel.Error, "Missing Event: " + event_name);
			return;
		}
		
		AGp_PlayingSource playingSource = new AGp_PlayingSource(ag_source, audio_event, delay, followOriginalSource);
		
		// Only the first clip is checked; it marks whether the event has been linked at all.
		if (audio_event.audio_clips[0] == null)
			waitPool.Add(playingSource);
		else {
			playing_source_pool.AddPlayingSource (playingSource);
		}
	}

	public float getGeneralPitchFactor() {
		return generalPitchFactor;
	}
	/// <summary>
	/// Stored here and also pushed to the playing pool.
	/// </summary>
	public void setGeneralPitchFactor(float pitchValue) {
		generalPitchFactor = pitchValue;
		playing_source_pool.setGlobalPitch (generalPitchFactor);
	}

	/// <summary>
	/// ag_source is used only for the null check and logging; StopEvents stops by event, not by
	/// source.
	/// </summary>
	public void stop_event_source(string event_name, AG_Source ag_source) {
		if(ag_source == null) {
			logTraceEvent(LogLevel.Error, "AG Source null for: "+event_name);
			return;
		}
		
		logTraceEvent(LogLevel.Verbose, "Event Stop <"+event_name+"> from source <"+ag_source.name+">");
		
		AGp_AudioEvent audio_event = audioevent_pool.GetEvent(event_name);

		if(audio_event == null)
		{
			logTraceEvent(LogLevel.Error, "Missing Event: "+event_name);
			return;
		}

		playing_source_pool.StopEvents (audio_event);
	}

	public void setEventPitch(string event_name, float pitch) {
		logTraceEvent(LogLevel.VeryVerbose, "Set Event pitch <"+event_name+"> with value: "+pitch+".");
		
		AGp_AudioEvent audio_event = audioevent_pool.GetEvent(event_name);

		if(audio_event == null)
		{
			logTraceEvent(LogLevel.Error, "Missing Event: "+event_name);
			return;
		}

		playing_source_pool.setPitch (audio_event, pitch);
	}

	public void StopSource(AG_Source ag_source) {
		logTraceEvent(LogLevel.Verbose, "Event stop Triggered: "+ag_source.default_event);

		playing_source_pool.StopSource(ag_source);
	}

	private void AddSourcesToBusFromTag(string tag_name) {
		GameObject[] sources_list = GameObject.FindGameObjectsWithTag(tag_name);
		
		foreach(GameObject an_object in sources_list) {
			AudioSource audiosource = an_object.GetComponent<AudioSource>();
			if (audiosource != null) {
				logTraceEvent(LogLevel.Verbose, "Found source <"+audiosource.name+"> in "+an_object.name+">");
			}
		}
	}

	public AG_Source getPlayingAGSourceFromEventName(string _name) {
		return playing_source_pool.getPlayingAGSourceFromEventName (_name);
	}

	public void setBusVolume(string busName, AGp_Bus.GainType gainType, float _smoothTime, float volFactor) {
		mixer.setBusVolume (busName, gainType, _smoothTime, volFactor);
	}

	public void OnDisable() {
		if(!_applicationQuitting)
			logTraceEvent(LogLevel.Error, "AUDIOENGINE IS DISABLED.");
	}
	
	public void OnDestroy() {
		if(!_applicationQuitting)
			logTraceEvent(LogLevel.Error, "AUDIOENGINE IS DESTROYED");
	}

	/// <summary>
	/// The flag is set before destroying so that OnDisable and OnDestroy skip their error logs
	/// during shutdown.
	/// </summary>
	private void OnApplicationQuit() {
		_applicationQuitting = true;
		DestroyImmediate (this.gameObject);
	}

	private void onPause() {
	}
	
	private void onUnpause() {
	}

	private void OnGamePaused() {
	}

	private void OnGameUnPaused() {
	}

	public void OnApplicationPause (bool pause) {
		if (pause) {
			// The muted state is recorded on pause so that resuming does not turn on sound the
			// user had already cut.
			cutBeforePause = !mixer.isSoundOn ();
		}
		mixer.cutAllSound (pause || cutBeforePause);
	}

	//linking clip part
	public void OnLevelWasLoaded() {
		// Keeps the scene name up to its second underscore: "Forest_01_night" gives
		// "Forest_01_scene_audioprefab", "Forest_01" keeps the whole name, and a name without an
		// underscore skips the lookup and reuses the earlier prefab.
		string level = Application.loadedLevelName;
		int find0_ = level.IndexOf("_", 0);
		int find1_ = -1;
		if(find0_ >= 0) {
			find1_ = level.IndexOf("_", find0_+1);
		}
		if(find0_ >= 0) {
			currentSceneAudioClipsPrefab = GameObject.Find((find1_ >= 0 ? level.Substring(0, find1_) : level)+"_scene_audioprefab");
		}

		if (currentSceneAudioClipsPrefab == null) {
			Debug.Log("SND: No scene audio clip prefab found! Please add one.");
			return;
		}

		Debug.Log("SND: Found : "+currentSceneAudioClipsPrefab.name+" with "+ currentSceneAudioClipsPrefab.GetComponent<AG_AudioClipPool>().allClips.Count+" clips");

		linkLoadedClipsWithEvents(currentSceneAudioClipsPrefab);
	}

	/// <summary>
	/// Assigns clips from the prefab's AG_AudioClipPool to the events of the matching scene, then
	/// clears clips of events from other scenes.
	/// </summary>
	private void linkLoadedClipsWithEvents(GameObject clipPrefab) {
		if (clipPrefab == null) {
			Debug.Log("SND: No scene audioclip prefab found. Please add one (linkLoadedCLips method).");
			return;
		}

		int no_clip_set = 0;

		Debug.Log("SND: Linking events for prefab: "+clipPrefab.name);

		clipPrefab.GetComponent<AG_AudioClipPool>().init();

		Dictionary<string, AGp_AudioEvent>  events = audioevent_pool.getAllAudioEvents();
		foreach (KeyValuePair<string, AGp_AudioEvent> kvp in events)
		{
			AGp_AudioEvent audio_event = kvp.Value;

			// The all-scenes prefab matches every event; otherwise the event's scene name plus the
			// suffix must contain the prefab's name.
			if (clipPrefab.name.IndexOf("All_scene_audioprefab") != -1 || (audio_event.scene_name+"_scene_audioprefab").IndexOf(clipPrefab.name) != -1) {

				// Events whose first clip is already set are left as they are.
				if (audio_event.audio_clips[0] != null) {
					Debug.Log("Not relinking event "+audio_event.name);
					continue;
				}
				for (int i = 0; i < audio_event.audio_clips_count; i++) {

					// Clip names are compared case-insensitively; a name with no match leaves that
					// slot unchanged.
					AudioClip clipFound = clipPrefab.GetComponent<AG_AudioClipPool>().allClips.Find( 
						(clipToFind) => {
							return audio_event.audio_clips_names[i].Equals(clipToFind.name, StringComparison.OrdinalIgnoreCase);
						});
					
					if (clipFound != null) {
						audio_event.audio_clips[i] = clipFound;
						// Counts clips assigned, not events.
						no_clip_set++;
					}
				}
			}
		}

		Debug.Log("SND: Linked "+no_clip_set+" event(s)");

		cleanUpOldClips ();
	}

	private void cleanUpOldClips() {
		Dictionary<string, AGp_AudioEvent>  events = audioevent_pool.getAllAudioEvents();
		String level = Application.loadedLevelName;
		// Cuts the name at its second underscore: "Forest_01_night" gives "Forest_01". With one
		// underscore or none, the second search returns -1 and the whole name is kept.
		int prefixEnd = level.IndexOf("_", level.IndexOf("_", 0) + 1);
		String levelPrefix = prefixEnd == -1 ? level : level.Substring(0, prefixEnd);
		foreach (KeyValuePair<string, AGp_AudioEvent> kvp in events)
		{
			AGp_AudioEvent audio_event = kvp.Value;

			// Events whose scene name contains "All" always keep their clips.
			if (audio_event.scene_name.IndexOf("All") != -1) {
				continue;
			}

			if (level.IndexOf("_") == -1) {
				// In levels without an underscore, only events whose scene name contains "Valley"
				// are cleared, unless the level is exactly "Valley".
				if (audio_event.scene_name.IndexOf("Valley") != -1 && Application.loadedLevelName != "Valley" && audio_event.audio_clips[0] != null) {
					for (int i = 0; i < audio_event.audio_clips_count; i++) {
						audio_event.audio_clips[i] = null;
					}
				}
			} else {
				// Clearing clips makes the next play of that event wait in waitPool until a later
				// link fills it.
				if (audio_event.scene_name.IndexOf(levelPrefix) == -1 && audio_event.audio_clips[0] != null) {
					for (int i = 0; i < audio_event.audio_clips_count; i++) {
						audio_event.audio_clips[i] = null;
					}
				}
			}
		}
	}

	public enum LogLevel
	{
		NoLog = 0,
		Error = 2,
		Verbose = 3,
		VeryVerbose = 4
	}

	private void logTraceEvent(LogLevel log_level, string log_text) {
		// A message is shown when the configured level is at least its own. NoLog suppresses all
		// messages, and errors go to LogError.
		if (loglevel >= log_level) {
			if (log_level == LogLevel.Error) {
				Debug.LogError (log_text);		
			} else {
				Debug.Log (log_text);
			}
		}
	}


	//Lists
	private List<AGp_PlayingSource> waitPool = new List<AGp_PlayingSource>();
	/// <summary>
	/// Indices into waitPool to remove after each Update pass.
	/// </summary>
	private List<int> toDeleteWaitPoll = new List<int>();


	public AG_Mixer mixer;
	public AGp_PlayingSourcePool playing_source_pool = new AGp_PlayingSourcePool ();
	public AG_AudioEventPool audioevent_pool;
	public AG_Source defaultAGSource;
	public GameObject currentSceneAudioClipsPrefab;
	public GameObject AllScenesAudioClipsPrefab;

	private bool _applicationQuitting = false;
	private bool cutBeforePause = false;
	
	public LogLevel loglevel;

	public float generalPitchFactor = 1.0f;

}
