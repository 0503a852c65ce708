/*
 * Returns the one engine on the object tagged SND_AlwaysLoaded and caches it. If no such object
 * exists, the engine is created from the Resources prefab. If several exist, it logs an error and
 * returns null, so the search runs again on the next call.
 */
using UnityEngine;

public class AG_AudioEngineSingleton : MonoBehaviour {

	private static AG_AudioEngine Instance;

	void Start () {
	}

	public static AG_AudioEngine GetInstance() {
		if (Instance == null) {
			GameObject[] engines = GameObject.FindGameObjectsWithTag("SND_AlwaysLoaded");
			
			if(engines.Length == 0) {
				Debug.Log ("SND: No audio engine found. Creating one");
				GameObject engine_go = Instantiate (Resources.Load("Audio/PrefabAudio/SND_AlwaysLoaded")) as GameObject;
				engine_go.name = "SND_AlwaysLoaded";
				Instance = engine_go.GetComponentInChildren<AG_AudioEngine>();
			} else if (engines.Length == 1) {
				Instance = engines[0].GetComponentInChildren<AG_AudioEngine>();
			} else if (engines.Length > 1) {
				Debug.LogError("### SND: Found several SND always loaded (in GetInstance method). Should not happen");
			}
		}
		
		return Instance;
	}
}
