/*
 * Tracks AGp_PlayingSource objects in two parallel lists, one of sources and one of their event
 * names, and routes stop, pitch and lookup requests to them by AG_Source or event name. Update
 * first removes and destroys entries whose AudioSource is gone or no longer playing, then updates
 * the rest. Lookups return the first match in insertion order, or null when nothing matches.
 */
using System.Collections.Generic;

using UnityEngine;

public class AGp_PlayingSourcePool
{
	public enum LogLevel
	{
		NoLog		= 0,
		Error		= 2,
		Verbose		= 3,
		VeryVerbose	= 4
	};
	   
  	public LogLevel loglevel = LogLevel.NoLog;
  	
	public enum error {ok, source_null, no_source, no_bus, bus_already_added};
	
	private List<AGp_PlayingSource> playing_sources_list = new List<AGp_PlayingSource>();
	/// <summary>
	/// Stays in step with playing_sources_list: AddPlayingSource appends to both lists, and each
	/// removal drops one equal name. Names can repeat, so List.Remove takes the first equal name
	/// rather than the one at the same index.
	/// </summary>
	private List<string> playing_sources_name_list = new List<string>();
	
	public AGp_PlayingSourcePool()
	{
	}
	
	public void AddPlayingSource(AGp_PlayingSource playing_source)
	{
		playing_sources_list.Add(playing_source);
		playing_sources_name_list.Add(playing_source.audioevent.name);
	}

	public error StopSource(AG_Source _ag_source)
	{
		foreach (AGp_PlayingSource s in playing_sources_list) {
			if (s.ag_source == _ag_source) {
				s.Stop();
			}
		}
		
		return error.ok;
	}
	
	public void Update()
	{
		remove_source_not_playing();
		
		foreach (AGp_PlayingSource s in playing_sources_list) {
			s.Update();
		}
	}
	
	public error remove_source_not_playing()
	{
		// Entries are gathered first and removed afterwards, because removing from a List while
		// foreach walks it throws InvalidOperationException.
		List<AGp_PlayingSource> _source_list = new List<AGp_PlayingSource>();
		
		foreach (AGp_PlayingSource _ag in playing_sources_list) {
			
			if (_ag.audiosource == null || !_ag.audiosource.isPlaying) {
				_source_list.Add(_ag);
			}
		}
		
		foreach (AGp_PlayingSource _ag in _source_list) {
			// Entries that stopped playing are also handed to Destroy, unlike the ones StopEvents
			// drops.
			playing_sources_name_list.Remove(_ag.audioevent.name);
			playing_sources_list.Remove(_ag);
			
			_ag.Destroy("Called from ps pool");
		}		
		
		return error.ok;
	}
	
	public AG_Source getPlayingAGSourceFromEventName(string eventName)
	{
		foreach (AGp_PlayingSource _ag in playing_sources_list) {
        	if (_ag.audioevent.name == eventName)
        	{
        		return _ag.ag_source;
        	}
		}
		return null;
	}
	
	public AudioSource getPlayingAudioSourceFromEventName(string eventName)
	{
		foreach (AGp_PlayingSource _ag in playing_sources_list) {
        	if (_ag.audioevent.name == eventName)
        	{
                return _ag.audiosource;
        	}
		}
		return null;
	}

	public error StopEvents(AGp_AudioEvent audioevent) 
	{
		List<AGp_PlayingSource> _source_list = new List<AGp_PlayingSource>();
		
		foreach (AGp_PlayingSource _ag in playing_sources_list) {
			// A source whose AudioSource is already null cannot be stopped, so it is logged and
			// dropped from both lists; any other match gets Stop and stays until Update's cleanup
			// sees it is not playing.
			if (_ag.audioevent.name == audioevent.name && _ag.audiosource == null)  {
				Debug.LogError("### SND: You are trying to stop a source which audiosource is already null with event: " + playing_sources_name_list[playing_sources_list.IndexOf(_ag)] + "/" + _ag.audioevent.name + ". audiosource has been destroyed before stopping the sound.");
            	_source_list.Add(_ag);
			} else if (_ag.audioevent.name == audioevent.name) {
		      	_ag.Stop();
			}
		}
		
		if (_source_list.Count == 0) {
			logTraceEvent(LogLevel.VeryVerbose, "No playing source to remove");
		}
		
		foreach (AGp_PlayingSource _ag in _source_list) {
			logTraceEvent(LogLevel.VeryVerbose, "Remove Playing_source <" + _ag.audioevent.name + ">");
			
			playing_sources_list.Remove(_ag);
			playing_sources_name_list.Remove(_ag.audioevent.name);
		}
		
		return error.ok;
	}
	
	public error setPitch(AGp_AudioEvent audioevent, float pitch) 
	{
		
		foreach (AGp_PlayingSource _ag in playing_sources_list) {
			// Matches on the AudioSource object's name and skips entries that have no AudioSource.
			if (_ag.audiosource != null && _ag.audiosource.name == audioevent.name) {
                _ag.setPitch(pitch);
			}
		}

		
		return error.ok;
	}
	
	public void setAllPitches(float pitchValue)
	{
		foreach (AGp_PlayingSource _ag in playing_sources_list) {
			if (_ag.audiosource != null)
				_ag.audiosource.pitch = pitchValue;
		}
	}
	
	public void setGlobalPitch(float pitchValue)
	{
		foreach (AGp_PlayingSource _ag in playing_sources_list) {
			if (_ag.audiosource != null)
				_ag.audiosource.pitch = pitchValue;
		}
	}
	
	private void logTraceEvent(LogLevel log_level, string log_text)
	{
		// Lower enum values are more severe, and a message shows when its level is at or below
		// loglevel, e.g. with Verbose (3), Error and Verbose messages print but VeryVerbose does
		// not.
		if (log_level <= loglevel) {
			if (log_level == LogLevel.Error) {
				Debug.LogError(log_text);
			} else {
				Debug.Log(log_text);
			}
		}
	}
	
	
}
