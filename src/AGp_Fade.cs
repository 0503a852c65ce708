/*
 * Drives a 0-to-1 fade envelope. FadeIn or FadeOut pick a direction and a linear rate (a zero
 * duration jumps straight to the end), Update advances it by frame time, and GetFadeValue returns
 * its square.
 */
using UnityEngine;

public class AGp_Fade
{
	public enum FadeState {up, down, fade_in, fade_out, not_started};
    private FadeState fade_state = FadeState.not_started;
    private float velocity;
    private float value;

	public AGp_Fade()
	{
	}
	
	public FadeState GetFadeState()
	{
		return fade_state;
	}
	
	public void SetFadeState(FadeState _fade_state)
	{
		fade_state = _fade_state;
	}
	
	public float GetFadeValue()
	{
		// The stored value moves linearly, and squaring it curves the gain: halfway through a fade
		// in, value 0.5 yields 0.25.
		return value * value; 
	}
	
	public void SetFadeValue(float _value)
	{
		value = Mathf.Sqrt(_value);
	}
	
	public void NoFadeIn()
	{
		value = 1.0f;
		fade_state = FadeState.up;
	}
	
	public void NoFadeOut()
	{
		value = 0.0f;
		fade_state = FadeState.down;
	}
	
	// duration en secondes
	public void FadeIn(float duration)
	{
		if (duration == 0.0f) {
			NoFadeIn();
			return;
		}
		
		fade_state = FadeState.fade_in;
		// The rate is per second, so a 2 s fade moves value by 0.5 per second of Time.deltaTime.
		velocity = 1.0f / duration;
	}
	
	public void FadeOut(float duration)
	{
		if (duration == 0.0f) {
			NoFadeOut();
			return;
		}
		
		fade_state = FadeState.fade_out;
		
		velocity = 1.0f / duration;
	}
	
	public void Update()
	{
		if (fade_state == FadeState.fade_in) 
		{
			value = value + velocity * Time.deltaTime;
			if (value >= 1.0f) {
				NoFadeIn();				
			}
		} else if (fade_state == FadeState.fade_out) 
		{
			value = value - velocity * Time.deltaTime;
			if (value <= 0.0f) {
				NoFadeOut();
			}
		}
		
	}
}
