/*
 * Keeps a name-keyed lookup of the AudioClips assigned in the inspector list. init and refresh
 * fill the dictionary once, and later calls do nothing because the refreshed_ flag stays set. The
 * logging helper filters messages by comparing their level with the configured one.
 */
using UnityEngine;
using System.Collections.Generic;

public class AG_AudioClipPool : MonoBehaviour {
	/// <summary>
	/// The numeric values are NoLog 0, Error 2, Verbose 3 and VeryVerbose 4, and logClipParser
	/// compares these numbers.
	/// </summary>
	public enum LogLevel { NoLog, Error = 2, Verbose, VeryVerbose };

	//---------------------- members -------------------------
	private Dictionary<string, AudioClip> audioclips_dictionary_ = new Dictionary<string, AudioClip>();

	public List<AudioClip> allClips;
	public LogLevel loglevel;
	
	/// <summary>
	/// This is set once the first refresh has run. Later refresh calls skip the rebuild, so clips
	/// added to allClips after that are not picked up.
	/// </summary>
	private bool refreshed_ = false;
	
	void Awake(){
	}
  
	void Start () {
	}

	public void	init() {
		this.refresh();
	}

	public void refresh() {
		if (refreshed_ == false) {
			audioclips_dictionary_.Clear();
			
			// Null slots in the list are skipped. Two clips with the same name make Dictionary.Add
			// throw an ArgumentException, which stops the rebuild before refreshed_ is set.
			foreach (AudioClip clip in allClips) {
				if (clip != null) {
					audioclips_dictionary_.Add(clip.name, clip);
					logClipParser(LogLevel.Verbose, "found clip: " + clip.name);
				}
			}
			refreshed_ = true;
		}
	}

	void OnDestroy() {
	}

	//--------------------methods:

	// debug : priority system
	private void logClipParser(LogLevel log_level, string log_text) {
		// A message prints only when the configured level is at or above its own. For example,
		// loglevel Error (2) hides the Verbose (3) "found clip" lines, and NoLog (0) hides
		// everything.
		if (loglevel >= log_level) {
			if (log_level == LogLevel.Error) {
				Debug.LogError(log_text);
			}
			else {
				Debug.Log(log_text);
			}
		}
	}
}
