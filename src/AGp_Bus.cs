/*
 * Holds a bus's gain as the product of four factors (user, FX, base, cut), each clamped to 0..1,
 * beside a matching set of target factors whose product is targetGain. Either setter recomputes
 * both products, so changing a current factor also refreshes targetGain.
 */
using UnityEngine;

public class AGp_Bus
{
	private string busName;
	
	public enum GainType
	{
		GlobalUserGain=0,
		FXGain,
		BaseBusGain,
		CutGain

	}
	public float gain;
	public float targetGain;
	
	public float dampVelocity_1;
	public float dampVelocity_2;
	public float dampVelocity_3;
	
	public float user_gain = 1.0f;
	public float fx_gain = 1.0f;
	public float base_gain = 1.0f;
	public float cut_gain = 1.0f;

	public float user_target_gain = 1.0f;
	public float fx_target_gain = 1.0f;
	public float base_target_gain = 1.0f;
	public float cut_target_gain = 1.0f;
	
	public float smoothTime = .5f;
	
	public AGp_Bus(string _busName)
	{
		busName = _busName;
	}
	
	public void setBusVolume(GainType gainType,float gainValue)
	{
		// Values outside the range are pinned, so 1.5 stores 1 and -0.2 stores 0.
		gainValue = Mathf.Clamp(gainValue,0,1);

		if( gainType ==  GainType.BaseBusGain ) base_gain = gainValue;
		if( gainType ==  GainType.FXGain ) fx_gain = gainValue;
		if( gainType ==  GainType.GlobalUserGain ) user_gain = gainValue;
		if( gainType ==  GainType.CutGain ) cut_gain = gainValue;

		// Base 0.8 and FX 0.5, with user and cut at 1, give a gain of 0.4.
		gain = base_gain*fx_gain*user_gain*cut_gain;
		targetGain = base_target_gain*fx_target_gain*user_target_gain*cut_target_gain;
	}
	
	public void setBusTargetVolume(GainType gainType,float gainValue)
	{
		gainValue = Mathf.Clamp(gainValue,0,1);
		
		if( gainType ==  GainType.BaseBusGain ) base_target_gain = gainValue;
		if( gainType ==  GainType.FXGain ) fx_target_gain = gainValue;
		if( gainType ==  GainType.GlobalUserGain ) user_target_gain = gainValue;
		if( gainType ==  GainType.CutGain ) cut_target_gain = gainValue;
		
		targetGain = base_target_gain*fx_target_gain*user_target_gain*cut_target_gain;
		gain = base_gain*fx_gain*user_gain*cut_gain;
		
	}
	public void set_global_gain(float volume)
	{
		// Overwrites gain directly and without clamping; the next call to either setter replaces
		// it with the factor product again.
		this.gain = volume;
	}
	public float get_global_gain()
	{
		return gain;
	}
	
	
	public string getBusName()
	{
		return busName;
	}
}
