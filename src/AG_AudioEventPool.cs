/*
 * Builds a name-keyed table of sound events by parsing tab-separated lines, from either a text
 * setting or a text asset under Resources/Audio. init picks the source, and both parse paths split
 * the text on newlines and feed each line to parse_config_line. That method validates the line,
 * fills an AGp_AudioEvent and adds it to the shared dictionary. GetEvent and getEventFromClipName
 * then look events up by name or by clip, and reset empties the table.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Globalization;

public class AG_AudioEventPool : MonoBehaviour {
	
	/// <summary>
	/// Column indexes within a line. Any tokens from index line_min_size (11) onward are clip
	/// names, so a valid line needs at least eleven columns.
	/// </summary>
	enum parse_position {
			event_name =0,
			quality =1,
			scene_name =2,
			source =99,
			bus =3,
			event_type =4,
			pitch =5,
			random_pitch =6,
			gain =7,
			loop =8,
			fade_in=9,
			fade_out=10,
			line_min_size=11
	};
	
	/// <summary>
	/// The numeric order matters because filtering uses &gt;=. NoLog is 0, Error 2, Verbose 3 and
	/// VeryVerbose 4.
	/// </summary>
	public enum LogLevel
	{
		NoLog,				//Do not log at all
		Error = 2,			//Log Errors only (such as missing sound event or audio clip) 
		Verbose,			//Log Errors and Verbose messages (important information from the event parser)
		VeryVerbose,		//Log Error, Verbose and very Verbose (e.g. parsing info for each event... it might get slow)
	};
	
	private const string path = "assets/" ;
	public AG_Mixer mixer;
	/// <summary>
	/// Keyed by event name. Dictionary.Add throws on a duplicate key, so each name may appear once
	/// per load.
	/// </summary>
	private Dictionary<string, AGp_AudioEvent> audio_events_dictionary_ = new Dictionary<string, AGp_AudioEvent>();
	public string event_list_string = string.Empty;
	public string event_list_file_name = string.Empty;
	
	public LogLevel loglevel = LogLevel.NoLog;
	static char line_separator = '\n';
	/// <summary>
	/// Carriage returns are trimmed so that text with CRLF line endings parses the same as text
	/// with LF endings.
	/// </summary>
	static char[] trim_chars ={' ','\r'};
	
	static char column_separator = '\t';
	static char comment = '#';
	
	// Use this for initialization
	public void  Start () {	
	
	}
	
	public void Awake(){
		
	}
	
	/// <summary>
	/// The string setting wins over the file name when both are set. Entries are never cleared
	/// here, so reloading needs reset first, or Add will meet duplicate names.
	/// </summary>
	public void init()
	{
		if (event_list_string.Length >0)
		{
			logEventParser(LogLevel.Verbose, "Use config string");
			parse_config_string(event_list_string);				
		}
		else if (event_list_file_name.Length >0)
		{
			logEventParser(LogLevel.Verbose, "Use config filename");
			parse_config_file(event_list_file_name);		
		}
		else
		{
			logEventParser(LogLevel.Error, "No Event config found (no config string, no filename");
			
		}
	}
	
	public void reset()
	{
		audio_events_dictionary_.Clear();
	}
	
	/// <summary>
	/// For an unknown name this returns null and logs at Error level.
	/// </summary>
	public AGp_AudioEvent GetEvent(string name)
	{
		if(audio_events_dictionary_.ContainsKey(name))
		{
			return ( audio_events_dictionary_[name] );
		}
		else
		{
			logEventParser(LogLevel.Error, "No Event found with name <" +name+ ">");
		  	return(null);
		}
	} 
	
	/// <summary>
	/// Linear scan of every event's clips with an exact, case-sensitive match. The first hit in
	/// dictionary enumeration order is returned. The null-name message is printed whatever loglevel
	/// is.
	/// </summary>
	public AGp_AudioEvent getEventFromClipName(string clipName)
	{
		if( audio_events_dictionary_.Count <=0 )
		{
			return( null );//empty list!
		}
		foreach( KeyValuePair<string, AGp_AudioEvent> kvp in audio_events_dictionary_ )
		{	
			AGp_AudioEvent currentEvent = kvp.Value;
			
			for( int i=0; i<currentEvent.audio_clips_count; i++ )
			{
				if( currentEvent.audio_clips_names[i] == null )
				{
					Debug.Log( "SND: Event "+ currentEvent.name +" has a null clip name associated to it. Weird. Check your audio event and asset lists" );
				}
				else
				{
					if( currentEvent.audio_clips_names[i].Equals(clipName, StringComparison.Ordinal) )
					{
						return( currentEvent );//returns the audio event that has the queried clip
					}
				}
			}
		}
		
		return( null );//not found
	}

	/// <summary>
	/// Hands out the live dictionary itself, so changes made by callers alter the pool.
	/// </summary>
	public Dictionary<string, AGp_AudioEvent> getAllAudioEvents()
	{
		return( audio_events_dictionary_ );
	}
		
	private void parse_config_string(string config_string)
	{
		logEventParser(LogLevel.Verbose, "Parse string: "+ config_string);
		string[] lines = config_string.Split(line_separator);
		foreach (string l in lines)
		{
			parse_config_line (l);
		}
	}
	
	private void parse_config_file(string config_file_name)
	{
		if(loglevel >= LogLevel.Verbose)
		{
			Debug.Log ("Parse file: Resources/Audio/"+config_file_name);
		}
		TextAsset cfg_file_ = Resources.Load ("Audio/"+config_file_name,typeof(TextAsset)) as TextAsset;
	
		// Split the text into lines.
		string[] lines = cfg_file_.text.Split('\n');
		
		foreach (string l in lines)
		{
			parse_config_line (l);
		}
	}
	
	private void logEventParser(LogLevel log_level , string log_text)
	{
		// Example: with loglevel Verbose (3), Error (2) and Verbose (3) messages print, while
		// VeryVerbose (4) messages are dropped. Error messages go through Debug.LogError.
		if(loglevel >= log_level)
		{
			if(log_level == LogLevel.Error)
			{
				Debug.LogError(log_text);
			}
			else
			{
				Debug.Log (log_text);
			}
		}
	}
	
	private void parse_config_line(string line)
	{
		bool error_ = false;
		// Checks run in a fixed order: trim, then skip empty lines, lines starting with '#' and
		// lines starting with a tab.
		line = line.Trim(trim_chars);
		logEventParser(LogLevel.VeryVerbose, "parse line:"+line);
		if(line.Length == 0 )
		{
			logEventParser(LogLevel.VeryVerbose, "null line found:");
			return;
		}
		
		if(line[0]==comment)
		{
			logEventParser(LogLevel.VeryVerbose, "comment found:"+line);
			return;
		}
		
		if(line[0]==column_separator)
		{
			logEventParser(LogLevel.VeryVerbose, "empty line found:"+line);
			return;
		}
		
		string[] tokens = line.Split(column_separator);
		for(int p=0; p<tokens.Length;p++)
		{
			
			tokens[p] = tokens[p].Trim(trim_chars);
		}
		// Example: a line with 13 tokens passes this check, and tokens 11 and 12 become clip
		// names.
		if(tokens.Length < (int)parse_position.line_min_size )
		{
			logEventParser(LogLevel.Error, "line with too few arguments:"+line);
			return;
		}
		
		AGp_AudioEvent current_event = new AGp_AudioEvent();
		
		// get the event name
		current_event.name = tokens[(int)parse_position.event_name];
		
		// get event quality (use it ?) 
		string q = tokens[(int)parse_position.quality];
		// Any unrecognised quality text falls back to Good.
		switch(q)
		{
		case "Fast": current_event.quality = AGp_AudioEvent.EventQuality.Fast;break;
		case "Medium": current_event.quality = AGp_AudioEvent.EventQuality.Medium;break;
		case "Good": current_event.quality = AGp_AudioEvent.EventQuality.Good;break;
		default: current_event.quality = AGp_AudioEvent.EventQuality.Good;break;
		}
		
		// get scene name (use it ?) 
		current_event.scene_name = tokens[(int)parse_position.scene_name];
		
		// Always set to true here, whatever the line contains.
		current_event.one_shot = true;
		
		//get event pitch
		current_event.pitch = float.Parse(tokens[(int)parse_position.pitch], CultureInfo.InvariantCulture);
		
		//get event random_pitch
		current_event.random_pitch = (float.Parse(tokens[(int)parse_position.random_pitch], CultureInfo.InvariantCulture) );
		
		//get event gain	
		current_event.gain = float.Parse(tokens[(int)parse_position.gain], CultureInfo.InvariantCulture);
		
		// get fade in
		current_event.fade_in = float.Parse(tokens[(int)parse_position.fade_in], CultureInfo.InvariantCulture);
		// get fade out
		current_event.fade_out = float.Parse(tokens[(int)parse_position.fade_out], CultureInfo.InvariantCulture);
		//get the bus
		if(tokens[(int)parse_position.bus] =="*")
		{
			current_event.bus = null;
		}
		else
		{	
			// A '*' in the bus column means no bus. Any other name must resolve through the mixer,
			// or the event is rejected.
			current_event.bus = mixer.GetBus(tokens[(int)parse_position.bus]);
			if(current_event.bus == null)
			{
				error_ = true;
				logEventParser(LogLevel.Error, "wrong bus name<"+tokens[(int)parse_position.bus] +"> line: "+line);
			}
		}
		
		// check loop
		if(String.Compare(tokens[(int)parse_position.loop],"TRUE",true)==0)
		{
			// The comparison ignores case, so "true" and "True" also turn looping on. Any other
			// text gives false.
			current_event.loop = true;
		}
		else
		{
			current_event.loop = false;
		}
		
		// The slot index follows the count, so empty cells are skipped: tokens "a", "", "b" fill
		// slots 0 and 1 and give a count of 2.
		for(int i=(int)parse_position.line_min_size; i<tokens.Length;i++)
		{
			if(tokens[i]!=null && tokens[i]!=string.Empty)
			{
				current_event.audio_clips_names[current_event.audio_clips_count] = tokens[i];
				current_event.audio_clips_count ++;
				logEventParser(LogLevel.VeryVerbose, "add audio clip: " + tokens[i]);
			}
		}
				
		// Only this line is dropped. The lines after it are still parsed.
		if(error_)
		{
			logEventParser(LogLevel.Error, "not added event:"+line);
		}
		else
		{	
			audio_events_dictionary_.Add(current_event.name, current_event);
			logEventParser(LogLevel.Verbose, "added event:" + current_event.name);
		}
		
	}
	
}
