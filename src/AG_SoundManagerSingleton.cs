using UnityEngine;

/// <summary>
/// Singleton for the Audio Engine
/// </summary>
public class AG_SoundManagerSingleton : MonoBehaviour {

	/// <summary>
	/// Reference to the Audio Engine
	/// </summary>
	public AG_AudioEngine sound_manager;
	/// <summary>
	/// Reference to the Audio Source instaciate at startup
	/// </summary>
	public AG_Source ag_source;

	/// <summary>
	/// The AG_Source
	/// </summary>
	private static AG_Source ag_source_;

	/// <summary>
	/// A_g audio engine singleton
	/// </summary>
	private static AG_AudioEngine Instance;


	void Start(){
		GameObject[] gameObjectChecker = GameObject.FindGameObjectsWithTag("SND_AlwaysLoaded");
		if (gameObjectChecker.Length > 1) {
			Debug.LogError ("### SND: Found several SND always loaded. Should not happen");		
		}
	}


	/// <summary>
	/// Gets the instance of the Audio Engine Singleton
	/// </summary>
	/// <returns>The AG_AudioEngine instance.</returns>
	public static AG_AudioEngine GetInstance() {
		if (Instance == null) {
			GameObject newSoundMaanger = Instantiate(Resources.Load("Audio/PrefabAudio/SND_AlwaysLoaded")) as GameObject;
			newSoundMaanger.name =  "SND_AlwaysLoaded";
			Instance = newSoundMaanger.GetComponentInChildren<AG_AudioEngine>();
		}
		return Instance;
	}

	/// <summary>
	/// Gets the sound manager.
	/// </summary>
	/// <returns>The sound manager.</returns>
	public static AG_AudioEngine GetSoundManager(){
		return GetInstance ();
	}

	/// <summary>
	/// Plays an event with the given name.
	/// </summary>
	/// <param name="event_name">Event name</param>
	public static void PlayEvent(string event_name){
		GetSoundManager().play_event_source(event_name, null);
	}

}
