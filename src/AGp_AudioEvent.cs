/*
 * Plain data for one audio event: its playback settings, target bus and fade times, with clips and
 * clip names in parallel fixed arrays of twelve entries, plus a count field and an index field.
 */
using UnityEngine;

public class AGp_AudioEvent
{
	const int max_audioclip = 12;

	public enum EventQuality
	{
		Fast = 0,
		Medium = 1,
		Good = 2
	}

	public string name;
	public EventQuality quality;
	public string scene_name;

	public AudioSource source;
	public AGp_Bus bus;
	public float pitch;
	public float random_pitch;
	public float gain;
	public bool loop;
	public bool one_shot;
	
	public AudioClip[] audio_clips = new AudioClip[max_audioclip];
	public string[] audio_clips_names = new string[max_audioclip];
	public int audio_clips_count;
	public int last_audio_clip;
	
	public float fade_in;
	public float fade_out;
	
	
}
