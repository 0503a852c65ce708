/*
 * Holds six named busses and sets each bus's gain every frame. User and base gains jump straight
 * to their targets, while fx gain moves smoothly toward its target using real elapsed time. Cut
 * gain mutes every bus for pause or sound-off. A bus's final gain is the product of the four, so
 * base 1, fx 0.5, user 0.8 and cut 1 give 0.4.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AG_Mixer : MonoBehaviour {
	
	public enum LogLevel
	{
		NoLog = 0,
		Error = 2,
		Verbose = 3,
		VeryVerbose = 4
	}
	
	
	//----------------------------IMPLEMENTATION PART---------------------
	
	private void Awake() {
		init ();
	}
	
	public void init() {
	}
	public void OnEnable() {
		
		// Resets the time reference so the first delta does not include time spent disabled.
		lastTime = Time.realtimeSinceStartup;
		
		bus_pool_.get_bus (AMBIANCE_BUS).setBusTargetVolume (AGp_Bus.GainType.BaseBusGain, ambiance_bus_base_gain);
		bus_pool_.get_bus (MENU_BUS).setBusTargetVolume (AGp_Bus.GainType.BaseBusGain, menu_bus_base_gain);
		bus_pool_.get_bus (MUSIC_INGAME_BUS).setBusTargetVolume (AGp_Bus.GainType.BaseBusGain, music_ingame_bus_base_gain);
		bus_pool_.get_bus (MUSIC_MENU_BUS).setBusTargetVolume (AGp_Bus.GainType.BaseBusGain, music_menu_bus_base_gain);
		bus_pool_.get_bus (SFX_3D_BUS).setBusTargetVolume (AGp_Bus.GainType.BaseBusGain, sfx3D_bus_base_gain);
		bus_pool_.get_bus (VEHICLE_BUS).setBusTargetVolume (AGp_Bus.GainType.BaseBusGain, vehicle_bus_base_gain);
	}
	
	private IEnumerator updateTime() {
		// This part runs at once when StartCoroutine is called, so the current Update already uses
		// the new delta. Real time is used so smoothing ignores Time.timeScale.
		deltaTime = Time.realtimeSinceStartup - lastTime;
		if (deltaTime < 0) {
			deltaTime = 0;
		}
		lastTime = Time.realtimeSinceStartup;
		yield return new WaitForEndOfFrame();
	}

	public bool isSoundOn() {
		// Sound counts as on only while the cut factor is exactly 1.
		return cutFactor == 1.0f;
	}

	public void Update() {
		StartCoroutine (updateTime ());

		foreach (AGp_Bus a_bus in bus_pool_.getAllBusses()) {
			a_bus.user_gain = a_bus.user_target_gain; 
			a_bus.base_gain = a_bus.base_target_gain;
			a_bus.fx_gain = Mathf.SmoothDamp(a_bus.fx_gain, a_bus.fx_target_gain, ref a_bus.dampVelocity_2 , smoothTime, Mathf.Infinity, deltaTime);
			a_bus.set_global_gain(a_bus.base_gain*a_bus.fx_gain*a_bus.user_gain*a_bus.cut_gain);
		}
		logEvent (LogLevel.VeryVerbose, "bus updated");
	}
	
	public AGp_Bus GetBus(string bus_name) {
		return bus_pool_.get_bus (bus_name);
	}
	
	public void cutAllSound(bool _cutSound) {
		if (_cutSound == true) {
			cutFactor = 0.0f;
		} else {
			cutFactor = 1.0f;
		}
		foreach (AGp_Bus a_bus in bus_pool_.getAllBusses()) {
			a_bus.setBusVolume(AGp_Bus.GainType.CutGain, cutFactor);	
		}	
	}
	
	/// <summary>
	/// smoothTime is shared by all busses, so the most recent call sets the smoothing for every
	/// bus.
	/// </summary>
	public void setBusVolume(string _busName, AGp_Bus.GainType gainType, float _smoothTime, float _vol) {
		bus_pool_.get_bus (_busName).setBusTargetVolume(gainType, _vol);
		smoothTime = _smoothTime; 
	}

	public const string AMBIANCE_BUS = "ambiance_bus";
	public const string MENU_BUS = "menu_bus";
	public const string MUSIC_INGAME_BUS = "music_ingame_bus";
	public const string MUSIC_MENU_BUS = "music_menu_bus";
	public const string SFX_3D_BUS = "sfx_3D_bus";
	public const string VEHICLE_BUS = "vehicle_bus";

	//private 
	private const bool SMOOTH_USER_GAIN = false;
	private const bool SMOOTH_BASE_GAIN = false;

	/// <summary>
	/// Busses are created in the constructor so that they exist before OnEnable sets their base
	/// gains.
	/// </summary>
	private AG_Mixer () {
		bus_pool_ = new AGp_BusPool ();
		bus_pool_.add_bus (AMBIANCE_BUS);
		bus_pool_.add_bus (MENU_BUS);
		bus_pool_.add_bus (MUSIC_INGAME_BUS);
		bus_pool_.add_bus (MUSIC_MENU_BUS);
		bus_pool_.add_bus (SFX_3D_BUS);
		bus_pool_.add_bus (VEHICLE_BUS);
	}
	
	private void logEvent(LogLevel loglevel, string log_text)
	{
		if(loglevel <= log_level)
	        Debug.Log ("AG_MIXER " + log_text);
	}
	
	public LogLevel log_level = LogLevel.NoLog;
	
	private float lastTime;
	private float deltaTime;
	private AGp_BusPool bus_pool_;
	
	public float ambiance_bus_base_gain = 1.0f;
	public float menu_bus_base_gain = 1.0f;
	public float music_ingame_bus_base_gain = 1.0f;
	public float music_menu_bus_base_gain =1.0f;
	public float sfx3D_bus_base_gain = 1.0f;
	public float vehicle_bus_base_gain = 1.0f;

	private float cutFactor = 1.0f;
	private float smoothTime = 0.25f;
}
