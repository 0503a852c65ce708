/*
 * Fills the audio buffer with white noise from a linear congruential generator. The low 31 bits
 * are mapped into [-1, 1).
 */
using UnityEngine;

public class AG_Noise : MonoBehaviour {
	
	public void OnAudioFilterRead (float[] data, int channels) {
		int temp_seed = ag_seed;
		for( int index = 0; index < data.Length; ++index ) {
			data[index] = ( (temp_seed & 0x7FFFFFFF) - 0x40000000) * (1.0f / 0x40000000);
			temp_seed = temp_seed * 435898247 + 382842987;
		}
		ag_seed = temp_seed;
	}
	
	static int init = 0x133;
	/// <summary>
	/// Each instance multiplies the shared static seed by 1319, so every instance starts from a
	/// different seed.
	/// </summary>
	int ag_seed = init = init * 1319;
}
