/*
 * Biquad low-pass filter applied to a Unity audio stream.
 */
using UnityEngine;

public class AG_Biquad : MonoBehaviour {
	public float b0 = 0.1f, b1, b2, a1 = -0.9f, a2;
	private float x1, y1, x2, y2;
	private float[] cx1, cy1, cx2, cy2;
	public float sample_rate = 44100f;

	/// <summary>
	/// Standard low-pass biquad coefficients, each divided by a0 so the a0 term is 1. If freq is
	/// above Nyquist (22050 at 44100 Hz) or below 1, the coefficients become a pass-through: b0=1
	/// and all others 0.
	/// </summary>
	public void Calculate_Coefficient_LowPass( float gain, float freq, float qfactor  ) {
		if (freq > sample_rate / 2 || freq < 1) {
			b0 = 1;
			b1 = 0f;
			b2 = 0f;
			a1 = 0f;
			a2 = 0f;
			return;
		}

		float omega = 2f * Mathf.PI * freq / sample_rate;
		float sn = Mathf.Sin(omega);
		float cs = Mathf.Cos(omega);
		float alpha = sn / (2f * qfactor);
		float a0= 1f + alpha;
		
		b0 = (gain * (1f - cs) / 2f) / a0;
		b1 =  gain * (1f - cs) / a0;
		b2 = (gain * (1 - cs) / 2f) / a0;
		a1 = (-2f * cs) / a0;
		a2 = (1f - alpha) / a0;
	}
	private static float kDenorm = 1e-20F;

	public void OnAudioFilterRead (float[] data, int channels) {

		// The history arrays are reallocated, which resets filter state, whenever the channel
		// count changes.
		if (cx1 == null || cx1.Length != channels) {
			cx1 = new float[channels];
			cy1 = new float[channels];
			cx2 = new float[channels];
			cy2 = new float[channels];
		}

		for (int i = 0; i < data.Length; ++i) {

			// Samples are interleaved, so i % channels selects the per-channel history.
			int c = i % channels;
			x1 = cx1[c];
			x2 = cx2[c];
			y1 = cy1[c];
			y2 = cy2[c];

			float input = data[i];
			
			float output = b0 * input + b1 * x1 + b2 * x2 - a1 * y1 - a2 * y2;
			
			// Adding and removing a tiny constant flushes denormal values near zero, which are
			// slow to compute.
			output += kDenorm;
			output -= kDenorm;
			
			x2 = x1;
			x1 = input;
			y2 = y1;
			y1 = output;
			cx1[c] = x1;
			cx2[c] = x2;
			cy1[c] = y1;
			cy2[c] = y2;
			
			
			data[i] = output;
		}
	}
	

}
