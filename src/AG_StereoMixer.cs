/*
 * Audio filter that mixes each stereo frame's left and right samples by their layer gains and
 * gain_global, and writes the sum to both channels.
 */
using UnityEngine;

public class AG_StereoMixer : MonoBehaviour
{
	
	
	public float gain_layer_2 ;
	public float gain_global = 1;
	public float gain_layer_1 = 1;
	
	public float cross_fade_value;
	
	void OnAudioFilterRead(float[] data, int channels)
	{
		if (channels !=2)
		{
			Debug.LogError("Stereo mixer must be used by the StereoMixer.");
		}
		
		for (int i = 0; i < data.Length; i += 2)
		{
			data[i] = gain_global*(data[i]* gain_layer_1 + data[i+1] * gain_layer_2);
			data[i+1] = data[i];
		}
	}
	
	public void setCrossFadeValue(float f )
	{
		cross_fade_value = Mathf.Clamp (f,0,1);
		
		// Equal-power curve: 0 gives gains of 1 and 0, and 0.5 gives about 0.707 each.
		float x = cross_fade_value*Mathf.PI/2;
		gain_layer_1 = Mathf.Cos(x);
		gain_layer_2 = Mathf.Sin(x); 
		
		
	}
}
