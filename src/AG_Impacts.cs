/*
 * Plays source_impact's triggered event on each new collision.
 */
using UnityEngine;

public class AG_Impacts : MonoBehaviour {

	public void OnCollisionEnter(Collision collision) {	
		logEvent (LogLevel.Verbose, "AG_PHYSICS play event: "+source_impact.default_event);
		source_impact.play_triggered_event ();
	}
	public void OnCollisionExit(Collision collisionInfo) {

	}
	public void OnTriggerStay(Collider other) {
		
	}

	//------------------------
	public enum LogLevel
	{
		NoLog = 0,
		Error = 2,
		Verbose = 3,
		VeryVerbose = 4
		
	}

	/// <summary>
	/// A message is shown when its level is at most log_level.
	/// </summary>
	private void logEvent(LogLevel loglevel, string log_text)
	{
		if(loglevel <= log_level)
			Debug.Log ("AG_SOURCE " + log_text);
		
	}

	public LogLevel log_level = LogLevel.NoLog;
	
	public AG_Source source_impact;
}
