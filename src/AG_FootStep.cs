/*
 * Plays footstep events named from a prefix and the current ground type. Every frame, a 3-unit
 * downward raycast against the GroundType layer finds the ground. The first entry in
 * ground_type_list contained in the hit object's tag becomes the current ground. With no hit or no
 * match, the first list entry is used.
 */
using UnityEngine;

public class AG_FootStep : MonoBehaviour {
	
	public void PlaySoundStepWalk() {
		// Prefix "player" on ground "grass" plays "player_grass_walk".
		source.play_audio_event(prefix_string+"_"+actual_ground_type+"_walk");
		logEvent (LogLevel.Verbose, "Trig Walk");
	}
	
	public void PlaySoundStepRun() {
		source.play_audio_event(prefix_string+"_"+actual_ground_type+"_run");
		logEvent (LogLevel.Verbose, "Trig Run");
	}

	public void PlaySoundStepBackWalk() {
		source.play_audio_event(prefix_string+"_"+actual_ground_type+"_backwalk");
		logEvent (LogLevel.Verbose, "Trig BackWalk");
	}
	
	void Awake() {
	}
	void Update() {
		UpdateTypeSol ();
	}
	
	private void UpdateTypeSol() {
		// The layer index is turned into a bit mask so that only GroundType colliders are hit.
		int layer_mask = 1 << LayerMask.NameToLayer("GroundType");
		RaycastHit hit;
		if (Physics.Raycast ( new Ray(gameObject.transform.position, new Vector3(0,-1,0)), out hit, 3f, layer_mask)) {
			actual_ground_type = GetTypeSolFromTag(hit.transform.tag);
		} else {
			actual_ground_type = ground_type_list[0];
		}
		logEvent (LogLevel.VeryVerbose, "ground: "+actual_ground_type);
	}
	
	private string GetTypeSolFromTag(string _tag) {
		foreach( string t_sol in ground_type_list ) {
			if (_tag.Contains(t_sol)) {
				return t_sol;
			}
		}
		return ground_type_list[0];

	}

	//------------------------
	public enum LogLevel
	{
		NoLog = 0,
		Error = 2,
		Verbose = 3,
		VeryVerbose = 4
		
	}

	private void logEvent(LogLevel loglevel, string log_text)
	{
		// A message is shown when its level is at most the configured one, so NoLog hides Verbose
		// and VeryVerbose.
		if(loglevel <= log_level)
			Debug.Log ("AG_FOOTSTEP " + log_text);

	}

	public LogLevel log_level = LogLevel.NoLog;

	public AG_Source source;
	public string prefix_string;
	public string[] ground_type_list;
	public string actual_ground_type;

}
