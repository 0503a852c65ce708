/*
 * Keeps its GameObject alive across scene loads.
 */
using UnityEngine;

public class AG_DontDestroyOnLoad : MonoBehaviour {
	
	void Awake() {
		DontDestroyOnLoad(this.gameObject);
	}
}
