/*
 * Keeps the player's control, audio, gyroscope and controller options: they are read from
 * PlayerPrefs, shown on NGUI sliders and paired toggle objects, edited through UI callbacks, then
 * written back and pushed to the audio engine and in-game controls. Awake reads every stored value
 * into the "actual values" fields, applies sound at once, then calls Load. Load snapshots those
 * fields into the old* fields and sets every slider and toggle from them. Slider callbacks map a
 * 0..1 position onto each option's min/max range, and the Enable/Disable/Set methods change the
 * fields. Nothing reaches PlayerPrefs, EasyTouch or the player view until Save runs.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class SettingsMenu : IG_Base
{
	// Audio singleton
	private AG_AudioEngine _AG;
	
	// Variables that should not change
	private float minSensitivity = 0.5f;
	/// <summary>
	/// Each min/max pair defines the range that a 0..1 slider position maps onto. The Set* methods
	/// turn a stored value into a position as (value - min) / (max - min), and the On*Change
	/// callbacks turn a position back as position * (max - min) + min.
	/// </summary>
	private float maxSensitivity = 5f;
	private float minLongTapTime = 0.01f;
	private float maxLongTapTime = 0.5f;
	private float minStationnaryTolerance = 10;
	private float maxStationnaryTolerance = 50;
	private float minAttenuation = 4;
	private float maxAttenuation = 15;
	private float maxVolumeMusic = 1f;
	private float maxVolumeFx = 1f;
	private float minGyroSensitivity = 0.1f;
	private float maxGyroSensitivity = 2f;
	
	// Old values
	private float oldSensitivity;
	/// <summary>
	/// Load fills these from the current values and then sets the UI from these copies. In the code
	/// shown they are read only inside Load.
	/// </summary>
	private float oldLongTapTime;
	private float oldStationnaryTolerance;
	private IG_OnlyInGame.SprintMode oldSprintMode;
	private IG_OnlyInGame.ShootMode oldShootMode;
	private float oldVolumeMusic;
	private float oldVolumeFx;
	private bool oldSoundState;
	private float oldAttenuation;
	private bool oldGyroAimEnabled;
	private bool oldGyroAimInvertAxis;
	private float oldGyroAimSensitivity;
	private bool oldVibrationsEnabled;
	private bool oldMogaInvertedYAxis;
	
	/// <summary>
	/// Never assigned, so they keep the float default of 0. The volume mapping is then position * 1
	/// + 0, and the stored volume and the slider position are the same number.
	/// </summary>
	private float minVolumeMusic;
	private float minVolumeFx;
	
	public GameObject controlsActive;
	public GameObject controlsInactive;
	public GameObject audioActive;
	public GameObject audioInactive;
	public GameObject tweakingActive;
	public GameObject tweakingInactive;
	public GameObject gyroActive;
	public GameObject gyroInactive;
	
	public GameObject MenuInputs;
	public GameObject MenuAudio;
	public GameObject MenuTweaking;
	public GameObject MenuLanguage;
	public GameObject MenuGyro;
	
	// Sprint mode variables
	public GameObject LeftOn;
	public GameObject LeftOff;
	public GameObject BottomOn;
	public GameObject BottomOff;
	public GameObject DoubleTapOn;
	public GameObject DoubleTapOff;
	
	// Shootmode variables
	public GameObject LongPressOn;
	public GameObject LongPressOff;
	public GameObject SimplePressOn;
	public GameObject SimplePressOff;
	public GameObject MovingButtonOn;
	public GameObject MovingButtonOff;
	
	public GameObject OptionShootMode;
	
	// Sound variables
	public GameObject SoundOnOn;
	public GameObject SoundOnOff;
	public GameObject SoundOffOn;
	public GameObject SoundOffOff;
	
	public GameObject OptionSound;
	
	// Gyroscope variables
	public GameObject gyroUsable;
	public GameObject gyroNotUsable;
	public GameObject GyroOnOn;
	public GameObject GyroOnOff;
	public GameObject GyroOffOn;
	public GameObject GyroOffOff;
	public GameObject GyroInvertAxisOnOn;
	public GameObject GyroInvertAxisOnOff;
	public GameObject GyroInvertAxisOffOn;
	public GameObject GyroInvertAxisOffOff;
	
	//Vibs' variables
	public GameObject VibrationsParent;
	public GameObject VibrationsOnOn;
	public GameObject VibrationsOnOff;
	public GameObject VibrationsOffOn;
	public GameObject VibrationsOffOff;

	//moga axis inverted' variables
	public GameObject MOGAAxisParent;
	public GameObject MOGAAxisOnOn;
	public GameObject MOGAAxisOnOff;
	public GameObject MOGAAxisOffOn;
	public GameObject MOGAAxisOffOff;

	
	// Sliders value
	public NGUISliderAlternative volumeMusicSlider;
	/// <summary>
	/// Load positions each slider through the matching Set* method. Each slider's change callback
	/// is expected to be the matching On*Change method, which writes back into the fields below.
	/// </summary>
	public NGUISliderAlternative volumeFxSlider;
	public NGUISliderAlternative attenuationSlider;
	public NGUISliderAlternative stationnaryToleranceSlider;
	public NGUISliderAlternative longTapTimeSlider;
	public NGUISliderAlternative sensitivitySlider;
	public NGUISliderAlternative gyroSensitivitySlider;
	
	// Actual values
	private bool soundState;
	/// <summary>
	/// These are the working values that the UI callbacks edit and that Save persists and applies.
	/// </summary>
	private float volumeFxs;
	private float volumeMusic;
	private float longTapTime;
	private float stationnaryTolerance;
	private float sensitivity;
	private float attenuationFactor;
	private IG_OnlyInGame.SprintMode sprintMode;
	private IG_OnlyInGame.ShootMode shootMode;
	private bool gyroAimEnabled;
	private bool gyroAimInvertAxis;
	private float gyroAimSensitivity;
	private bool vibrationEnabled;
	private bool mogaInvertedYAxis;

	/// <summary>
	/// Reads each option with a default for first launch. bool.Parse and Enum.Parse throw on a
	/// string they cannot read. Save writes bool.ToString() and enum names, which both parse back.
	/// The defaults are sound on, both volumes 1, long tap 0.11, tolerance 30, sensitivity 3,
	/// attenuation 10, gyro off with sensitivity 0.3, and sprint Bot with shoot MovingButton.
	/// </summary>
	private void Awake()
	{
		// Instanciate all needed Singletons
		_AG = AG_AudioEngineSingleton.GetInstance();
		
		// Initialisation
		soundState = bool.Parse(PlayerPrefs.GetString("SoundState", "True"));
		volumeFxs = PlayerPrefs.GetFloat("VolumeFxs", 1f);
		volumeMusic = PlayerPrefs.GetFloat("VolumeMusic", 1f);
		longTapTime = PlayerPrefs.GetFloat("LongTapTime", 0.11f);
		stationnaryTolerance = PlayerPrefs.GetFloat("StationnaryTolerance", 30f);
		sensitivity = PlayerPrefs.GetFloat("Sensitivity", 3f);
		attenuationFactor = PlayerPrefs.GetFloat("AttenuationFactor", 10f);
		gyroAimEnabled = bool.Parse(PlayerPrefs.GetString("GyroEnable", "false"));
		gyroAimInvertAxis = bool.Parse(PlayerPrefs.GetString("GyroAimInvertAxis", "false"));
		gyroAimSensitivity = PlayerPrefs.GetFloat("GyroAimSensitivity", 0.3f);
		mogaInvertedYAxis = bool.Parse(PlayerPrefs.GetString("MogaInvertedYAxis", "false"));
		vibrationEnabled = bool.Parse(PlayerPrefs.GetString("VibrationEnabled", "false"));
		sprintMode = (IG_OnlyInGame.SprintMode) System.Enum.Parse(typeof(IG_OnlyInGame.SprintMode), PlayerPrefs.GetString("SprintMode", "Bot"));
		shootMode = (IG_OnlyInGame.ShootMode) System.Enum.Parse(typeof(IG_OnlyInGame.ShootMode), PlayerPrefs.GetString("ShootMode", "MovingButton"));

		// Applies volumes and mute from the stored values straight away, so sound matches the
		// saved settings before the menu is ever saved.
		ApplySoundParameters();
		VibrationsParent.SetActive(true);
		if(MOGAAxisParent != null)
		{
			// The controller axis row is shown only when MogaControllerManager reports a connected
			// controller.
			MOGAAxisParent.SetActive(MogaControllerManager.isControllerConnected());
		}
		
		// Must come after the reads above, because Load copies these fields into the old* snapshot
		// and sets the UI from it.
		Load();
	}
	
	private void OnEnable()
	{
		// Runs on every enable, so the menu always reopens on the inputs tab.
		Show();	
	}
	
	// Comme j'ai besoin de Load() à l'init juste après les assignations au dessus, 
	// je laisse les fonctions redéfinies vides. Au moins on a un bip parlant pour le show/hide et ça tient la route.
	public override void Init()
	{
		base.Init();
	}
	
	public override void Show()
	{
		base.Show();
		
		// Makes the inputs panel the open tab and hides the audio, tweaking and gyro panels.
		ShowMenuInputs();
	}

	public override void Hide(bool _keepVisible = false)
	{
		base.Hide(_keepVisible);
	}
	
	/// <summary>
	/// Sliders are set first, then the shoot mode, sprint mode, sound, gyro, vibration and
	/// controller toggles. Each toggle call both switches its on/off objects and stores the state
	/// back into the working field. So after Load the working fields are fixed up by the UI; for
	/// example, gyroAimEnabled becomes false on a device without a gyroscope.
	/// </summary>
	private void Load()
	{
		oldSoundState = soundState;
		oldVolumeFx = volumeFxs;
		oldVolumeMusic = volumeMusic;
		
		oldLongTapTime = longTapTime;
		oldStationnaryTolerance = stationnaryTolerance;
		oldSensitivity = sensitivity;
		oldAttenuation = attenuationFactor;
		
		oldSprintMode = sprintMode;
		oldShootMode = shootMode;
		oldGyroAimEnabled = gyroAimEnabled;
		oldGyroAimInvertAxis = gyroAimInvertAxis;
		oldGyroAimSensitivity = gyroAimSensitivity;
		oldVibrationsEnabled = vibrationEnabled;
		oldMogaInvertedYAxis = mogaInvertedYAxis;
			
		//keep volume here cause even in menu it's useful to have it.
		// Initialisation of sliders
		SetSensitivity(oldSensitivity);
		SetLongTapTime(oldLongTapTime);
		SetStationnaryTolerance(oldStationnaryTolerance);
		SetVolumeMusic(oldVolumeMusic);
		SetVolumeFx(oldVolumeFx);
		SetAttenuation(oldAttenuation);
		SetGyroSensitivity(oldGyroAimSensitivity);
		
		// How many buttons should be displayed in-game
		switch(oldShootMode)
		{
		case IG_OnlyInGame.ShootMode.MovingButton:
			SetShootModeMovingButton();
			break;
		case IG_OnlyInGame.ShootMode.FixedButton:
			SetShootModeButton();
			break;
		case IG_OnlyInGame.ShootMode.NoButton:
			SetShootModeLongPress();
			break;
		}
		
		// Where is the sprint button
		switch(oldSprintMode)
		{
		case IG_OnlyInGame.SprintMode.Bot:
			SetSprintModeBottom();
			break;
		case IG_OnlyInGame.SprintMode.DoubleTap:
			SetSprintModeDoubleTap();
			break;
		case IG_OnlyInGame.SprintMode.Left:
			SetSprintModeLeft();
			break;
		}
		
		// Is the sound enable ?
		if(oldSoundState)
		{
			EnableSound();	
		}
		else
		{
			DisableSound();
		}
		
		// Without a gyroscope both gyro options are forced off and only the "not usable" panel
		// shows. A later Save then stores GyroEnable as False.
		if (SystemInfo.supportsGyroscope)
		{
			gyroUsable.SetActive(true);
			gyroNotUsable.SetActive(false);
			
			// Is the gyroscope enable ?
			if(oldGyroAimEnabled)
			{
				EnableGyro();	
			}
			else
			{
				DisableGyro();
			}
			if(oldGyroAimInvertAxis)
			{
				EnableGyroInvertAxis();	
			}
			else
			{
				DisableGyroInvertAxis();
			}
		}
		else
		{
			DisableGyro();
			DisableGyroInvertAxis();
			
			gyroUsable.SetActive(false);
			gyroNotUsable.SetActive(true);
		}
		
		// The vibration row is hidden and vibrations are switched off whatever was stored. This
		// undoes the SetActive(true) in Awake and means Save writes VibrationEnabled as False.
		VibrationsParent.SetActive(false);
		DisableVibrations();

		// There is no else branch, so when the stored flag is false the controller axis toggle
		// objects are left as they are in the scene.
		if(oldMogaInvertedYAxis)
		{
			EnableMOGAInvertedYAxis();
		}
	}
	
	/// <summary>
	/// The working fields are written, not the old* snapshot, so everything changed since Load is
	/// kept. PlayerPrefs.Save flushes to disk before the audio and game settings are applied.
	/// </summary>
	public void Save()
	{
		DB_Debug.AddLogWarning("Saving options");
		
		PlayerPrefs.SetFloat("Sensitivity", sensitivity);
		PlayerPrefs.SetFloat("AttenuationFactor", attenuationFactor);
		PlayerPrefs.SetFloat("StationnaryTolerance", stationnaryTolerance);
		PlayerPrefs.SetFloat("LongTapTime", longTapTime);
		
		PlayerPrefs.SetString("SprintMode", sprintMode.ToString());
		PlayerPrefs.SetString("ShootMode", shootMode.ToString());
		PlayerPrefs.SetString("SoundState", soundState.ToString());
		PlayerPrefs.SetFloat("VolumeMusic", volumeMusic);
		PlayerPrefs.SetFloat("VolumeFxs", volumeFxs);
		
		PlayerPrefs.SetString("GyroEnable", gyroAimEnabled.ToString());
		PlayerPrefs.SetFloat("GyroAimSensitivity", gyroAimSensitivity);
		PlayerPrefs.SetString("GyroAimInvertAxis", gyroAimInvertAxis.ToString());
		
		PlayerPrefs.SetString("VibrationEnabled", vibrationEnabled.ToString());
		PlayerPrefs.SetString("MogaInvertedYAxis", mogaInvertedYAxis.ToString());

		PlayerPrefs.Save();
		
		ApplySoundParameters();
		ApplyGameParameters();
	}
	
	/// <summary>
	/// Each target is checked before use, so Save also works from menus where no touch input or
	/// in-game GUI exists. In that case only PlayerPrefs and audio are updated, and the game reads
	/// the stored values later.
	/// </summary>
	private void ApplyGameParameters()
	{
		// In-game controls speed
		if(EasyTouch.instance != null)
		{
			EasyTouch.instance.longTapTime = longTapTime;
			EasyTouch.instance.StationnaryTolerance = stationnaryTolerance;
		}
		
		//Les bouton de la OnlyInGame bougent pas quand on reset apres un modif dans options
		if(GUI_Manager.IsInstantiated())
		{		
			GUI_Manager guiMgr = GUI_Manager.GetInstance();
			guiMgr.onlyInGame.SetSprintMode(sprintMode);
			guiMgr.onlyInGame.SetShootMode(shootMode);
			// The one sensitivity value is used for both look axes; for example, 3 gives (3, 3).
			guiMgr.myPlayer._View.sensitivity = new Vector2(sensitivity, sensitivity);	
			guiMgr.myPlayer._View.attenuationFactor = attenuationFactor;
			
			guiMgr.myPlayer._View.gyroAimEnabled = gyroAimEnabled;
			guiMgr.myPlayer._View.gyroAimSensitivity = gyroAimSensitivity;
			guiMgr.myPlayer._View.gyroAimInvertAxis = gyroAimInvertAxis;

			guiMgr.myPlayer._View.mogaInvertedYAxis = mogaInvertedYAxis;
		}
	}
	
	/// <summary>
	/// When soundState is false, cutAllSound receives true. The four effects buses all take
	/// volumeFxs as the user gain, and the two music buses take volumeMusic.
	/// </summary>
	private void ApplySoundParameters()
	{
		this._AG.getMixer().cutAllSound(!soundState);
		
		// Setting UserBusGains
		
		this._AG.setBusVolume("ambiance_bus", AGp_Bus.GainType.GlobalUserGain, 1.0f, volumeFxs);
		this._AG.setBusVolume("menu_bus", AGp_Bus.GainType.GlobalUserGain, 1.0f, volumeFxs);
		this._AG.setBusVolume("sfx_3D_bus", AGp_Bus.GainType.GlobalUserGain, 1.0f, volumeFxs);
		this._AG.setBusVolume("vehicle_bus", AGp_Bus.GainType.GlobalUserGain, 1.0f, volumeFxs);
		
		this._AG.setBusVolume("music_ingame_bus", AGp_Bus.GainType.GlobalUserGain, 1.0f, volumeMusic);
		this._AG.setBusVolume("music_menu_bus", AGp_Bus.GainType.GlobalUserGain, 1.0f, volumeMusic);
	}
	
	// ******************************************* Sprint mode *****************************************
	
	public void SetSprintModeDoubleTap()
	{
		// Each sprint setter makes one On object active and its Off partner inactive, and the
		// reverse for the other two modes. It then records the mode that Save and
		// ApplyGameParameters use.
		DB_Debug.AddLog("IG_OptionsMenu - SetSprintModeDoubleTap");
		
		// Left
		LeftOff.SetActive(true);
		BottomOff.SetActive(true);
		LeftOn.SetActive(false);
		BottomOn.SetActive(false);
		
		// Double tap
		DoubleTapOn.SetActive(true);
		DoubleTapOff.SetActive(false);
		
		// Update real variable
		this.sprintMode = IG_OnlyInGame.SprintMode.DoubleTap;
	}	
	
	/// <summary>
	/// The Left choice becomes the selected sprint position.
	/// </summary>
	public void SetSprintModeLeft()
	{
		DB_Debug.AddLog("IG_OptionsMenu - SetSprintModeLeft");
		
		// Left
		LeftOff.SetActive(false);
		BottomOff.SetActive(true);
		DoubleTapOff.SetActive(true);
		LeftOn.SetActive(true);
		BottomOn.SetActive(false);
		DoubleTapOn.SetActive(false);
		
		// Update real variable
		this.sprintMode = IG_OnlyInGame.SprintMode.Left;
	}
	
	/// <summary>
	/// Bot is also the default that Awake uses when no sprint mode is stored.
	/// </summary>
	public void SetSprintModeBottom()
	{
		DB_Debug.AddLog("IG_OptionsMenu - SetSprintModeBottom");
		
		// Left
		LeftOff.SetActive(true);
		BottomOff.SetActive(false);
		DoubleTapOff.SetActive(true);
		LeftOn.SetActive(false);
		BottomOn.SetActive(true);
		DoubleTapOn.SetActive(false);
		
		// Update real variable
		this.sprintMode = IG_OnlyInGame.SprintMode.Bot;
	}
	
	// ******************************************* Shoot mode *****************************************
	
	public void SetShootModeLongPress()
	{
		// Stores NoButton. This is the only shoot mode that shows OptionShootMode; the two other
		// setters hide it.
		DB_Debug.AddLog("IG_OptionsMenu - SetShootModeLongPress");
		
		// LongPress
		LongPressOn.SetActive(true);
		SimplePressOn.SetActive(false);
		MovingButtonOn.SetActive(false);
		
		OptionShootMode.SetActive(true);
		
		LongPressOff.SetActive(false);
		SimplePressOff.SetActive(true);
		MovingButtonOff.SetActive(true);
		
		
		// Update real variable
		this.shootMode = IG_OnlyInGame.ShootMode.NoButton;
	}
	
	/// <summary>
	/// Stores FixedButton, highlights the simple press choice and hides OptionShootMode.
	/// </summary>
	public void SetShootModeButton()
	{
		DB_Debug.AddLog("IG_OptionsMenu - SetShootModeButton");
		
		// LongPress
		LongPressOn.SetActive(false);
		SimplePressOn.SetActive(true);
		MovingButtonOn.SetActive(false);
		
		OptionShootMode.SetActive(false);
		
		LongPressOff.SetActive(true);
		SimplePressOff.SetActive(false);
		MovingButtonOff.SetActive(true);
		
		// Update real variable
		this.shootMode = IG_OnlyInGame.ShootMode.FixedButton;
	}
	
	/// <summary>
	/// Stores MovingButton, the default shoot mode that Awake reads, and hides OptionShootMode.
	/// </summary>
	public void SetShootModeMovingButton()
	{
		DB_Debug.AddLog("IG_OptionsMenu - SetShootModeButton");
		
		// LongPress
		LongPressOn.SetActive(false);
		SimplePressOn.SetActive(false);
		MovingButtonOn.SetActive(true);
		
		OptionShootMode.SetActive(false);
		
		LongPressOff.SetActive(true);
		SimplePressOff.SetActive(true);
		MovingButtonOff.SetActive(false);
		
		// Update real variable
		this.shootMode = IG_OnlyInGame.ShootMode.MovingButton;
	}
	
	// ************************************* Menus *************************************
	
	public void ShowMenuAudio()
	{
		
		// Each Show method hides the other three tab panels before opening its own, so only one of
		// the four is open at a time. The language panel is not part of this switching.
		this.HideMenuGyro();
		this.HideMenuInputs();
		this.HideMenuTweaking();
		
		MenuAudio.SetActive(true);
		audioActive.SetActive(true);
		audioInactive.SetActive(false);
	}
	/// <summary>
	/// Closing a tab also switches its header from the active to the inactive look.
	/// </summary>
	public void HideMenuAudio()
	{
		MenuAudio.SetActive(false);
		audioActive.SetActive(false);
		audioInactive.SetActive(true);
	}

	/// <summary>
	/// Used by Show, which makes this the tab that opens first.
	/// </summary>
	public void ShowMenuInputs()
	{
		
		HideMenuAudio();
		HideMenuTweaking();
		HideMenuGyro();

		
		MenuInputs.SetActive(true);
		controlsActive.SetActive(true);
		controlsInactive.SetActive(false);
	}
	/// <summary>
	/// Besides closing the panel, this sets the controls header to its inactive state.
	/// </summary>
	public void HideMenuInputs()
	{
		MenuInputs.SetActive(false);
		controlsActive.SetActive(false);
		controlsInactive.SetActive(true);
	}
	// ************************************* Menus *************************************
	
	public void ShowMenuTweaking()
	{
		// Opens the tweaking tab after closing inputs, audio and gyro.
		HideMenuInputs();
		HideMenuAudio();
		HideMenuGyro();
		
		MenuTweaking.SetActive(true);
		tweakingActive.SetActive(true);
		tweakingInactive.SetActive(false);
	}
	/// <summary>
	/// Sets the tweaking header inactive and closes its panel.
	/// </summary>
	public void HideMenuTweaking()
	{
		MenuTweaking.SetActive(false);
		tweakingActive.SetActive(false);
		tweakingInactive.SetActive(true);
	}
	// ************************************* Menus *************************************
	
	public void ShowMenuGyro()
	{
		
		// Unlike the other tabs, this one sets its header before it activates the panel, but the
		// end state is the same.
		HideMenuInputs();
		HideMenuAudio();
		HideMenuTweaking();
		
			
		gyroActive.SetActive(true);
		gyroInactive.SetActive(false);
		
		MenuGyro.SetActive(true);
	}
	/// <summary>
	/// Closes the gyro panel and shows the gyro header as inactive.
	/// </summary>
	public void HideMenuGyro()
	{
		MenuGyro.SetActive(false);
		gyroActive.SetActive(false);
		gyroInactive.SetActive(true);
	}
	
	// ******************************************* Sound *****************************************
	
	private void EnableSound()
	{
		// Each toggle has four objects: the On and Off choices, each in a selected and an
		// unselected form. Enabling selects On, deselects Off and shows the OptionSound
		// sub-options. The mute itself only changes when ApplySoundParameters runs.
		DB_Debug.AddLog("IG_OptionsMenu - EnableSound");
		
		SoundOnOn.SetActive(true);
		SoundOnOff.SetActive(false);
		SoundOffOn.SetActive(false);
		SoundOffOff.SetActive(true);

		OptionSound.SetActive(true);
		
		this.SetSoundState(true);
	}
	
	/// <summary>
	/// Selects the Off choice and hides the OptionSound sub-options. Audio is muted only later, by
	/// ApplySoundParameters during Save.
	/// </summary>
	private void DisableSound()
	{
		DB_Debug.AddLog("IG_OptionsMenu - DisableSound");
		
		SoundOnOn.SetActive(false);
		SoundOnOff.SetActive(true);
		SoundOffOn.SetActive(true);
		SoundOffOff.SetActive(false);
		
		OptionSound.SetActive(false);
		
		this.SetSoundState(false);
	}
	
	/// <summary>
	/// Changes only the field; nothing is applied until Save.
	/// </summary>
	private void SetSoundState(bool _state)
	{
		soundState = _state;
	}
	
	/// <summary>
	/// Worked example: the default 3 gives (3 - 0.5) / (5 - 0.5) = 2.5 / 4.5, about 0.556. Nothing
	/// here clamps the result, so a stored value outside 0.5..5 gives a position outside 0..1.
	/// </summary>
	public void SetSensitivity(float _value)
	{
		float result = (_value - minSensitivity) / (maxSensitivity - minSensitivity);
		this.sensitivitySlider.SetValue(result);
	}
	
	/// <summary>
	/// The reverse mapping: position 0.556 gives 0.556 * 4.5 + 0.5, about 3.
	/// </summary>
	public void OnSensitivityChange(float _value)
	{
		DB_Debug.AddLog("IG_OptionsMenu - OnSensitivityChange - " + _value);
		
		float newSensitivity = _value * (maxSensitivity - minSensitivity) + minSensitivity;
		sensitivity = newSensitivity;
	}
	
	/// <summary>
	/// Worked example: the default 0.11 gives (0.11 - 0.01) / 0.49, about 0.204.
	/// </summary>
	public void SetLongTapTime(float _value)
	{
		float result = (_value - minLongTapTime) / (maxLongTapTime - minLongTapTime);
		this.longTapTimeSlider.SetValue(result);
	}
	
	/// <summary>
	/// Maps a slider position to a long tap time between 0.01 and 0.5. Save passes it to
	/// EasyTouch.longTapTime.
	/// </summary>
	public void OnLongTapTimeChange(float _value)
	{
		DB_Debug.AddLog("IG_OptionsMenu - OnLongTapTimeChange - " + _value);	
		
		float newLongTapTime = _value * (maxLongTapTime - minLongTapTime) + minLongTapTime;
		longTapTime = newLongTapTime;
	}
	
	/// <summary>
	/// Worked example: the default 30 gives (30 - 10) / 40 = 0.5, the middle of the slider.
	/// </summary>
	public void SetStationnaryTolerance(float _value)
	{
		float result = (_value - minStationnaryTolerance) / (maxStationnaryTolerance - minStationnaryTolerance);
		this.stationnaryToleranceSlider.SetValue(result);
	}
	
	/// <summary>
	/// Maps a slider position to a tolerance between 10 and 50, which Save passes to
	/// EasyTouch.StationnaryTolerance.
	/// </summary>
	public void OnStationnaryToleranceChange(float _value)
	{
		DB_Debug.AddLog("IG_OptionsMenu - OnStationnaryToleranceChange - " + _value);	
		
		float newStationnaryTolerance = _value * (maxStationnaryTolerance - minStationnaryTolerance) + minStationnaryTolerance;
		stationnaryTolerance = newStationnaryTolerance;
	}
	
	/// <summary>
	/// Because minVolumeMusic is 0 and the max is 1, a stored volume of 0.7 sets the slider to 0.7.
	/// </summary>
	public void SetVolumeMusic(float _value)
	{
		float result = (_value - minVolumeMusic) / (maxVolumeMusic - minVolumeMusic);
		this.volumeMusicSlider.SetValue(result);
	}
	
	/// <summary>
	/// The new volume is only stored here. The music bus gain changes when Save calls
	/// ApplySoundParameters.
	/// </summary>
	public void OnVolumeMusicChange(float _value)
	{
		DB_Debug.AddLog("IG_OptionsMenu - OnVolumeMusicChange - " + _value);	
		
		float newVolMusic = _value * (maxVolumeMusic - minVolumeMusic) + minVolumeMusic;
		volumeMusic = newVolMusic;
	}
	
	/// <summary>
	/// Uses the same 0 to 1 mapping as music, so the stored value and the slider position are
	/// equal.
	/// </summary>
	public void SetVolumeFx(float _value)
	{
		float result = (_value - minVolumeFx) / (maxVolumeFx - minVolumeFx);
		this.volumeFxSlider.SetValue(result);
	}
	
	/// <summary>
	/// The value is stored here, and it reaches the four effects buses only when Save runs.
	/// </summary>
	public void OnVolumeFxChange(float _value)
	{
		DB_Debug.AddLog("IG_OptionsMenu - OnVolumeFxChange - " + _value);	

		float newVolumeFx = _value * (maxVolumeFx - minVolumeFx) + minVolumeFx;
		volumeFxs = newVolumeFx;
	}
	
	/// <summary>
	/// Worked example: the default 10 gives (10 - 4) / (15 - 4) = 6 / 11, about 0.545.
	/// </summary>
	private void SetAttenuation(float _value)
	{
		float result = (_value - minAttenuation) / (maxAttenuation - minAttenuation);
		this.attenuationSlider.SetValue(result);
	}
	
	/// <summary>
	/// Maps a slider position to a value between 4 and 15, which Save writes to the player view's
	/// attenuationFactor.
	/// </summary>
	public void OnAttenuationChange(float _value)
	{
		DB_Debug.AddLog("IG_OptionsMenu - OnAttenuationChange - " + _value);	
		
		float newAttenuation = _value * (maxAttenuation - minAttenuation) + minAttenuation;
		attenuationFactor = newAttenuation;
	}
	
	// ************************************* Gyroscope *************************************
	
	private void SetGyroSensitivity(float _value)
	{
		// Worked example: the default 0.3 gives (0.3 - 0.1) / 1.9, about 0.105.
		float result = (_value - minGyroSensitivity) / (maxGyroSensitivity - minGyroSensitivity);
		this.gyroSensitivitySlider.SetValue(result);
	}
	
	/// <summary>
	/// Maps a slider position to a value between 0.1 and 2, which is applied to gyroAimSensitivity
	/// on Save.
	/// </summary>
	public void OnGyroSensitivityChange(float _value)
	{
		DB_Debug.AddLog("IG_OptionsMenu - OnGyroSensitivity - " + _value);	
		
		float newGyroSensitivity = _value * (maxGyroSensitivity - minGyroSensitivity) + minGyroSensitivity;
		gyroAimSensitivity = newGyroSensitivity;
		
	}
	
	// ******************************************* Language *****************************************
	private void ShowLanguageSelectionMenu()
	{
		// Turns on the language panel on its own; the tab methods do not hide it.
		MenuLanguage.SetActive(true);
	}
	
	private void HideLanguageSelectionMenu()
	{
		MenuLanguage.SetActive(false);
	}
	
	/// <summary>
	/// Only Load calls this in the code shown, and only when the device reports a gyroscope.
	/// </summary>
	private void EnableGyro()
	{
		DB_Debug.AddLog("IG_OptionsMenu - EnableGyro");
		
		GyroOnOn.SetActive(true);
		GyroOnOff.SetActive(false);
		GyroOffOn.SetActive(false);
		GyroOffOff.SetActive(true);
		
		this.SetGyroState(true);
	}
	
	/// <summary>
	/// Also used by Load on devices without a gyroscope, which forces gyroAimEnabled to false.
	/// </summary>
	private void DisableGyro()
	{
		DB_Debug.AddLog("IG_OptionsMenu - DisableGyro");
		
		GyroOnOn.SetActive(false);
		GyroOnOff.SetActive(true);
		GyroOffOn.SetActive(true);
		GyroOffOff.SetActive(false);
		
		this.SetGyroState(false);
	}
	
	private void SetGyroState(bool _state)
	{
		gyroAimEnabled = _state;
	}
	
	/// <summary>
	/// Selects the invert choice and records it, so Save stores it under GyroAimInvertAxis.
	/// </summary>
	private void EnableGyroInvertAxis()
	{
		DB_Debug.AddLog("IG_OptionsMenu - EnableGyroInvertAxis");
		
		GyroInvertAxisOnOn.SetActive(true);
		GyroInvertAxisOnOff.SetActive(false);
		GyroInvertAxisOffOn.SetActive(false);
		GyroInvertAxisOffOff.SetActive(true);
		
		this.SetGyroInvertAxisState(true);
	}
	
	/// <summary>
	/// Load calls this on devices without a gyroscope as well as when the stored flag is false.
	/// </summary>
	private void DisableGyroInvertAxis()
	{
		DB_Debug.AddLog("IG_OptionsMenu - DisableGyroInvertAxis");
		
		GyroInvertAxisOnOn.SetActive(false);
		GyroInvertAxisOnOff.SetActive(true);
		GyroInvertAxisOffOn.SetActive(true);
		GyroInvertAxisOffOff.SetActive(false);
		
		this.SetGyroInvertAxisState(false);
	}
	
	private void SetGyroInvertAxisState(bool _state)
	{
		gyroAimInvertAxis = _state;
	}


	// ************************************* VIBRATIONS *************************************
	private void EnableVibrations()
	{
		// Uses the same four-object pattern as sound. In the code shown only Load switches
		// vibrations, and it always uses the Disable form.
		DB_Debug.AddLog("IG_OptionsMenu - EnableVibrations");
		
		VibrationsOnOn.SetActive(true);
		VibrationsOnOff.SetActive(false);
		VibrationsOffOn.SetActive(false);
		VibrationsOffOff.SetActive(true);
		
		this.SetVibrationsState(true);
	}
	
	/// <summary>
	/// Load always calls this, so vibrationEnabled is false whenever Save runs after Load.
	/// </summary>
	private void DisableVibrations()
	{
		DB_Debug.AddLog("IG_OptionsMenu - DisableVibrations");
		
		VibrationsOnOn.SetActive(false);
		VibrationsOnOff.SetActive(true);
		VibrationsOffOn.SetActive(true);
		VibrationsOffOff.SetActive(false);
		
		this.SetVibrationsState(false);
	}
	
	private void SetVibrationsState(bool _state)
	{
		vibrationEnabled = _state;
	}
	
	// ************************************* MOGA AXIS *************************************
	private void EnableMOGAInvertedYAxis()
	{
		
		// Called by Load only when the stored flag is true. It selects the inverted choice and
		// records it for Save and the player view.
		MOGAAxisOnOn.SetActive(true);
		MOGAAxisOnOff.SetActive(false);
		MOGAAxisOffOn.SetActive(false);
		MOGAAxisOffOff.SetActive(true);
		
		this.SetMOGAInvertedYAxis(true);
	}

	/// <summary>
	/// Reverses EnableMOGAInvertedYAxis: it selects the normal choice and clears mogaInvertedYAxis.
	/// </summary>
	private void DisableMOGAInvertedYAxis()
	{

		MOGAAxisOnOn.SetActive(false);
		MOGAAxisOnOff.SetActive(true);
		MOGAAxisOffOn.SetActive(true);
		MOGAAxisOffOff.SetActive(false);

		this.SetMOGAInvertedYAxis(false);
	}

	/// <summary>
	/// Changes only the field; the player view gets it when Save calls ApplyGameParameters.
	/// </summary>
	private void SetMOGAInvertedYAxis(bool _state)
	{
		mogaInvertedYAxis = _state;
	}
}
