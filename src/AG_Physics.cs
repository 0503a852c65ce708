/*
 * Plays sounds from physics contacts: entering a collision fires the impact source's triggered
 * event and, if one is assigned, starts the touch-loop source too; leaving the collision stops
 * that loop. source_impact is used without a null check, so it must be set.
 */
using UnityEngine;

/// <summary>
/// A_g physics.
/// </summary>
public class AG_Physics : MonoBehaviour {
	public enum LogLevel {NoLog,Error = 2,Verbose,VeryVerbose}
	public LogLevel log_level;

	public AG_Source source_impact;
	public AG_Source source_touch_loop;

	/// <summary>
	/// Raises the collision enter event.
	/// </summary>
	public void OnCollisionEnter(Collision collision){
		logEvent(LogLevel.Verbose,"AG_PHYSICS play event: "+source_impact.default_event);
		source_impact.play_triggered_event ();
		// Sound when object is touched for a certain moment
		if(source_touch_loop){
			logEvent(LogLevel.Verbose,"AG_PHYSICS play event: "+source_touch_loop.default_event);
			source_touch_loop.play_triggered_event();
		}
	}


	public void OnCollisionExit(Collision collisionInfo){
		if(!source_touch_loop){
			return;
		}
		logEvent(LogLevel.Verbose,"AG_PHYSICS stop event: "+source_touch_loop.default_event);
		source_touch_loop.StopSource();

	}

	
	public void OnTriggerStay(Collider other){}


	void logEvent(LogLevel loglevel, string log_text){
		// A message prints when its level is at or below log_level, so Verbose (3) messages show
		// at Verbose or VeryVerbose.
		if (loglevel <= log_level) {
			Debug.Log ("AG_SOURCE " + log_text);		
		}
	}
}
