/*
 * Runs the in-match options screen, where touch-input, sprint/shoot mode, sound and volume
 * settings are edited live and then either written to PlayerPrefs or rolled back. Awake applies
 * the stored sound state and volumes to the audio engine and then, after a delay, fetches the GUI
 * manager that every later call depends on. Each Show snapshots the live values into the old*
 * fields and maps them onto sliders, whose change handlers write straight back into EasyTouch, the
 * player view or the mixer buses. Save persists the live values, while Cancel replays the snapshot
 * and the stored volumes and then reloads.
 */
using UnityEngine;
using GALMEZA.Util;

public class IG_OptionMenu : IG_Base
{
    /// <summary>
    /// Stays null until InitGUI runs, so Show, Load, Save, Cancel and the slider handlers all need
    /// InitGUI to have run first.
    /// </summary>
    GUI_Manager _GUI;
    AG_AudioEngine _AG;

    void OnDestroy()
    {
        // The null check covers the object being destroyed before the delayed InitGUI has
        // subscribed.
        if (_GUI != null)
            _GUI.editor.OnCloseEditor -= HideGUIEditor;
    }

    void Awake()
    {
        _AG = AG_AudioEngineSingleton.GetInstance();
        // The stored flag means "sound on", as in SettingsMenu, so the mixer starts in the saved state.
        _AG.getMixer().cutAllSound(!bool.Parse(PlayerPrefs.GetString("SoundState", true.ToString())));

        // Persistent UI Volumes 
        _AG.setBusVolume("ambiance_bus", AGp_Bus.GainType.GlobalUserGain, 1, (float)PlayerPrefs.GetFloat("VolumeFxs", 1));
        // All four effect buses get the one stored effect volume, and both music buses below get
        // the one music volume, so any bus in a group can later stand for the whole group.
        _AG.setBusVolume("menu_bus", AGp_Bus.GainType.GlobalUserGain, 1, (float)PlayerPrefs.GetFloat("VolumeFxs", 1));
        _AG.setBusVolume("sfx_3D_bus", AGp_Bus.GainType.GlobalUserGain, 1, (float)PlayerPrefs.GetFloat("VolumeFxs", 1));
        _AG.setBusVolume("vehicle_bus", AGp_Bus.GainType.GlobalUserGain, 1, (float)PlayerPrefs.GetFloat("VolumeFxs", 1));
        _AG.setBusVolume("music_ingame_bus", AGp_Bus.GainType.GlobalUserGain, 1, (float)PlayerPrefs.GetFloat("VolumeMusic", 1));
        _AG.setBusVolume("music_menu_bus", AGp_Bus.GainType.GlobalUserGain, 1, (float)PlayerPrefs.GetFloat("VolumeMusic", 1));

        
        // InitGUI runs 0.3 s later instead of inline, so _GUI is still null during Awake.
        Invoke("InitGUI", 0.3f);
    }

    void InitGUI()
    {
        // GUI
        _GUI = GUI_Manager.GetInstance();
        // Closing the placement editor calls HideGUIEditor, which shows this menu again; OnDestroy
        // removes this handler.
        _GUI.editor.OnCloseEditor += HideGUIEditor;

        // Disable tabs
        MenuAudio.SetActive(false);
        MenuTweaking.SetActive(false);
    }

    /// <summary>
    /// Hooks the three input sliders to their handlers, so moving a slider changes the live input
    /// settings at once, before Save or Cancel.
    /// </summary>
    public override void Init()
    {
        base.Init();

        sensitivitySlider.onValueChange += OnSensitivityChange;
        longTapTimeSlider.onValueChange += OnLongTapTimeChange;
        stationnaryToleranceSlider.onValueChange += OnStationnaryToleranceChange;
    }

    public UICheckbox inputsMenuTab;

    /// <summary>
    /// Simulates a click on the inputs tab when it is unchecked, or opens the inputs panel directly
    /// when it is already checked, and then reloads every control from the live values.
    /// </summary>
    public override void Show()
    {
        base.Show();
        if (!inputsMenuTab.isChecked)
            inputsMenuTab.SendMessage("OnClick");
        else
            ShowMenuInputs();
        Load();
    }

    public override void Hide(bool _keepVisible = false)
    {
        base.Hide(_keepVisible);
    }

    /// <summary>
    /// Each min/max pair maps a slider fraction linearly onto a setting; for sensitivity, 0.5 → 0.5
    /// * (5 - 1) + 1 = 3.
    /// </summary>
    float minSensitivity = 1f;
    float maxSensitivity = 5f;
    float minLongTapTime = 0.01f;
    float maxLongTapTime = 0.5f;
    float minStationnaryTolerance = 10f;
    float maxStationnaryTolerance = 50f;

    float minAttenuation = 4f;
    float maxAttenuation = 15f;

    float oldSensitivity;
    float oldLongTapTime;
    float oldStationnaryTolerance;
    IG_OnlyInGame.SprintMode oldSprintMode;
    IG_OnlyInGame.ShootMode oldShootMode;

    float oldVolumeMusic;
    float oldVolumeFx;
    bool currentSoundState;
    float oldAttenuation;

    float maxVolumeMusic = 1.0f;
    float maxVolumeFx = 1.0f;
    /// <summary>
    /// Left at 0, so with a maximum of 1 the volume mapping is the identity: a slider fraction of
    /// 0.7 gives a gain of 0.7.
    /// </summary>
    float minVolumeMusic;
    float minVolumeFx;

    /// <summary>
    /// Copies the current live settings into the old* fields that Cancel restores, and then moves
    /// each slider and label to match them.
    /// </summary>
    private void Load()
    {
        oldSensitivity = _GUI.myPlayer._View.sensitivity.x;
        oldLongTapTime = EasyTouch.instance.longTapTime;
        oldStationnaryTolerance = EasyTouch.instance.StationnaryTolerance;
        // The music and effect volumes are read from one bus of each group, which works because
        // the change handlers always set every bus in a group to the same gain.
        oldVolumeMusic = _AG.getMixer().GetBus("music_menu_bus").user_gain;
        oldVolumeFx = _AG.getMixer().GetBus("sfx_3D_bus").user_gain;
        oldAttenuation = _GUI.myPlayer._View.attenuationFactor;

        SetSensitivity(oldSensitivity);
        SetLongTapTime(oldLongTapTime);
        SetStationnaryTolerance(oldStationnaryTolerance);
        SetVolumeMusic(oldVolumeMusic);
        SetVolumeFx(oldVolumeFx);
        SetAttenuation(oldAttenuation);

        sprintModeLabel.text = _GUI.onlyInGame.currentSprintMode.ToString();
        oldSprintMode = _GUI.onlyInGame.currentSprintMode; 

        shootModeLabel.text = _GUI.onlyInGame.CurrentShootMode.ToString();
        oldShootMode = _GUI.onlyInGame.CurrentShootMode;

        // The default here is true, matching the default Awake uses for the same key.
        currentSoundState = bool.Parse(PlayerPrefs.GetString("SoundState", true.ToString()));
        
        SetSoundState(currentSoundState);
       
        // Only the checkbox matching the current mode is marked as starting checked.
        if(_GUI.onlyInGame.CurrentShootMode == IG_OnlyInGame.ShootMode.FixedButton)
            shootModeButtonCheckbox.startsChecked = true;
        else
            shootModeLongPressCheckbox.startsChecked = true;

        if (currentSoundState)
            soundStateOnCheckbox.startsChecked = true;
        else
            soundStateOffCheckbox.startsChecked = true;


        // Any sprint mode other than Bot or DoubleTap falls through to the Left checkbox.
        if(_GUI.onlyInGame.currentSprintMode == IG_OnlyInGame.SprintMode.Bot)
            sprintModeBottomCheckbox.startsChecked = true;
        else if (_GUI.onlyInGame.currentSprintMode == IG_OnlyInGame.SprintMode.DoubleTap)
            sprintModeDoubleTapCheckbox.startsChecked = true;
        else
            sprintModeLeftCheckbox.startsChecked = true;
    }

    /// <summary>
    /// Puts the snapshot values back, re-applies the stored volumes and sound state, and then calls
    /// Load so that the snapshot and the controls match what was restored.
    /// </summary>
    private void ResetOptions()
    {
        SetSensitivity(oldSensitivity);
        SetLongTapTime(oldLongTapTime);
        SetStationnaryTolerance(oldStationnaryTolerance);
        _GUI.onlyInGame.SetSprintMode(oldSprintMode);
        _GUI.onlyInGame.SetShootMode(oldShootMode);
        _GUI.myPlayer._View.attenuationFactor = oldAttenuation;

        // The stored gain is passed in as a slider fraction; this gives the same gain only because
        // the volume range is 0 to 1.
        OnVolumeFxChange(PlayerPrefs.GetFloat("VolumeFxs", 1));
        OnVolumeMusicChange(PlayerPrefs.GetFloat("VolumeMusic", 1));

        SetSoundState(bool.Parse(PlayerPrefs.GetString("SoundState", true.ToString())));

        Load();
    }

    /// <summary>
    /// Writes the live values, not the slider positions, so every change already applied by a
    /// handler is kept.
    /// </summary>
    public void Save()
    {
     
        // Inputs
        PlayerPrefs.SetFloat("StationnaryTolerance", EasyTouch.instance.StationnaryTolerance);
        PlayerPrefs.SetFloat("LongTapTime", EasyTouch.instance.longTapTime);
        PlayerPrefs.SetFloat("Sensitivity", _GUI.myPlayer._View.sensitivity.x);
        PlayerPrefs.SetString("SprintMode", _GUI.onlyInGame.currentSprintMode.ToString());
        PlayerPrefs.SetString("ShootMode", _GUI.onlyInGame.CurrentShootMode.ToString());
        PlayerPrefs.SetString("SoundState", currentSoundState.ToString());
        PlayerPrefs.SetFloat("VolumeMusic", _AG.getMixer().GetBus("music_menu_bus").user_gain);
        PlayerPrefs.SetFloat("VolumeFxs", _AG.getMixer().GetBus("sfx_3D_bus").user_gain);
        // Tweaking
        PlayerPrefs.SetFloat("AttenuationFactor", _GUI.myPlayer._View.attenuationFactor);
        // Flushes the preferences to disk before the menu closes.
        PlayerPrefs.Save();

        _GUI.HideOptions();

    }

    public void Cancel()
    {
        //Undo everything that is changed compared to OptionsMenu
        ResetOptions();
        _GUI.HideOptions();
    }

#region Sensitivity

    public UISlider sensitivitySlider;
    public UILabel sensitivityValueLabel;

    /// <summary>
    /// Turns a sensitivity into a slider fraction, the inverse of OnSensitivityChange; for example,
    /// 3 → (3 - 1) / (5 - 1) = 0.5.
    /// </summary>
    public void SetSensitivity(float _value)
    {
        float valueSlider = (((_value - minSensitivity) / (maxSensitivity - minSensitivity)));
        
        sensitivitySlider.sliderValue = valueSlider;
        sensitivityValueLabel.text = _value.ToString("0.0");
    }
    public void OnSensitivityChange(float _value)
    {
        DB_Debug.AddLog("IG_OptionsMenu - OnSensitivityChange - " + _value);
        float sens = (_value * (maxSensitivity - minSensitivity) + minSensitivity);
        // Both axes receive the same value, which is why Load and Save read only x.
        _GUI.myPlayer._View.sensitivity = new Vector2(sens,sens);
        
        sensitivityValueLabel.text = sens.ToString("0.0");
    }
    #endregion

#region LongTap Time

    public UISlider longTapTimeSlider;
    public UILabel longTapTimeValueLabel;

    /// <summary>
    /// For example, 0.255 s → (0.255 - 0.01) / 0.49 = 0.5.
    /// </summary>
    public void SetLongTapTime(float _value)
    {
        float valueSlider = (((_value - minLongTapTime) / (maxLongTapTime - minLongTapTime)));

        longTapTimeSlider.sliderValue = valueSlider;
        longTapTimeValueLabel.text = _value.ToString("0.00");
    }
    public void OnLongTapTimeChange(float _value)
    {
        DB_Debug.AddLog("IG_OptionsMenu - OnLongTapTimeChange - " + _value);
        float lt = (_value * (maxLongTapTime - minLongTapTime) + minLongTapTime);
        EasyTouch.instance.longTapTime = lt;

        longTapTimeValueLabel.text = lt.ToString("0.00");
    }
    #endregion

#region Stationnary Tolerance

    public UISlider stationnaryToleranceSlider;
    public UILabel stationnaryToleranceValueLabel;

    /// <summary>
    /// For example, a tolerance of 30 → (30 - 10) / 40 = 0.5, and the label shows it rounded to a
    /// whole number.
    /// </summary>
    public void SetStationnaryTolerance(float _value)
    {
        float valueSlider = (((_value - minStationnaryTolerance) / (maxStationnaryTolerance - minStationnaryTolerance)));

        stationnaryToleranceSlider.sliderValue = valueSlider;
        stationnaryToleranceValueLabel.text = _value.ToString("0");
    }
    public void OnStationnaryToleranceChange(float _value)
    {
        DB_Debug.AddLog("IG_OptionsMenu - OnStationnaryToleranceChange - " + _value);
        float st = (_value * (maxStationnaryTolerance - minStationnaryTolerance) + minStationnaryTolerance);
        EasyTouch.instance.StationnaryTolerance = st;

        stationnaryToleranceValueLabel.text = st.ToString("0");
    }
    #endregion
    
#region Sprint Mode

    public UILabel sprintModeLabel;
    public UILabel shootModeLabel;

    public UICheckbox sprintModeDoubleTapCheckbox;
    public UICheckbox sprintModeLeftCheckbox;
    public UICheckbox sprintModeBottomCheckbox;

    public UICheckbox shootModeLongPressCheckbox;
    public UICheckbox shootModeButtonCheckbox;



    /// <summary>
    /// Lets the in-game UI move to its next sprint mode and then shows whichever mode results.
    /// </summary>
    public void SwitchSprintMode()
    {
        _GUI.onlyInGame.SwitchSprintButton();
        sprintModeLabel.text = _GUI.onlyInGame.currentSprintMode.ToString();
    }

    public void SetSprintModeDoubleTap()
    {
        DB_Debug.AddLog("IG_OptionsMenu - SetSprintModeDoubleTap");
        _GUI.onlyInGame.SetSprintMode(IG_OnlyInGame.SprintMode.DoubleTap);
    }
    public void SetSprintModeLeft()
    {
        DB_Debug.AddLog("IG_OptionsMenu - SetSprintModeLeft");
        _GUI.onlyInGame.SetSprintMode(IG_OnlyInGame.SprintMode.Left);
    }
    public void SetSprintModeBottom()
    {
        DB_Debug.AddLog("IG_OptionsMenu - SetSprintModeBottom");
        _GUI.onlyInGame.SetSprintMode(IG_OnlyInGame.SprintMode.Bot);
    
    }

    #endregion

#region ShootMode

    public void SetShootModeLongPress()
    {
        DB_Debug.AddLog("IG_OptionsMenu - SetShootModeLongPress");
        _GUI.onlyInGame.SetShootMode(IG_OnlyInGame.ShootMode.NoButton);

    }

    public void SetShootModeButton()
    {
        DB_Debug.AddLog("IG_OptionsMenu - SetShootModeButton");
        _GUI.onlyInGame.SetShootMode(IG_OnlyInGame.ShootMode.FixedButton);


    }


    #endregion

    public GameObject setShootButtonPos;

    /// <summary>
    /// The log text names the long-press mode, but this call only starts the placement flow.
    /// </summary>
    public void ShowCustomShootGUI()
    {
        DB_Debug.AddLog("IG_OptionsMenu - SetShootModeLongPress");

        SetGUIPosition();
      
      
    }
    
    /// <summary>
    /// Hides this menu and shows the in-game controls in placement mode; when the editor closes,
    /// HideGUIEditor reverses this and shows the menu again, keeping the snapshot taken earlier.
    /// </summary>
    public void SetGUIPosition()
    {
        Hide(false);

       _GUI.ShowOnlyInGameUI(true);
        _GUI.editor.ActivateGUIPlacement();
        
    }

    public void HideGUIEditor()
    {
        _GUI.HideOnlyInGameUI();
        base.Show();
    }



#region Menu Inputs

    public GameObject MenuInputs;

    /// <summary>
    /// The three tab panels are mutually exclusive, and each Show* method activates one panel and
    /// deactivates the other two.
    /// </summary>
    public void ShowMenuAudio()
    {
        MenuAudio.SetActive(true);
        HideMenuInputs();
        HideMenuTweaking();
    }

    public void HideMenuAudio()
    {
        MenuAudio.SetActive(false);
    }
#endregion

#region Menu Audio

    public GameObject MenuAudio;

    public void ShowMenuInputs()
    {
        MenuInputs.SetActive(true);
        HideMenuAudio();
        HideMenuTweaking();
    }

    public void HideMenuInputs()
    {
        MenuInputs.SetActive(false);
    }

#endregion

#region Menu Tweaking

    public GameObject MenuTweaking;

    public void ShowMenuTweaking()
    {
        MenuTweaking.SetActive(true);
        HideMenuAudio();
        HideMenuInputs();
    }

    public void HideMenuTweaking()
    {
        MenuTweaking.SetActive(false);
    }

#endregion


    public UICheckbox soundStateOnCheckbox;
    public UICheckbox soundStateOffCheckbox;

    /// <summary>
    /// Flips the sound state and applies it to the mixer at once; nothing is persisted until Save.
    /// </summary>
    public void SwitchSoundState()
    {
        currentSoundState = !currentSoundState;
        SetSoundState(currentSoundState);
    }

    void EnableSound()
    {
        DB_Debug.AddLog("IG_OptionsMenu - EnableSound");
        SetSoundState(true);
    }

    void DisableSound()
    {
        DB_Debug.AddLog("IG_OptionsMenu - DisableSound");
        SetSoundState(false);
    }

    /// <summary>
    /// Keeps the field in step with the mixer, because Save persists the field rather than reading
    /// it from the mixer.
    /// </summary>
    void SetSoundState(bool _state)
    {
        currentSoundState = _state;
        _AG.getMixer().cutAllSound(!_state);
    }

  #region Audio Setup
    public UILabel volumeMusicLabel;
    public UISlider volumeMusicSlider;
    public UILabel volumeFxLabel;
    public UISlider volumeFxSlider;

    public void SetVolumeMusic(float _value)
    {
        float valueSlider = (((_value - minVolumeMusic) / (maxVolumeMusic - minVolumeMusic)));

        volumeMusicSlider.sliderValue = valueSlider;
        volumeMusicLabel.text = _value.ToString("0.0");
    }
    public void OnVolumeMusicChange(float _value)
    {
        DB_Debug.AddLog("IG_OptionsMenu - OnVolumeMusicChange - " + _value);
        float audioValue = (_value * (maxVolumeMusic - minVolumeMusic) + minVolumeMusic);

        volumeMusicLabel.text = audioValue.ToString("0.0");

        // Both music buses get the same gain, which keeps the single-bus read in Load and Save
        // valid.
        _AG.setBusVolume("music_ingame_bus", AGp_Bus.GainType.GlobalUserGain, 1f, audioValue);
        _AG.setBusVolume("music_menu_bus", AGp_Bus.GainType.GlobalUserGain, 1f, audioValue);

    }

    public void SetVolumeFx(float _value)
    {
        float valueSlider = (((_value - minVolumeFx) / (maxVolumeFx - minVolumeFx)));

        volumeFxSlider.sliderValue = valueSlider;
        volumeFxLabel.text = _value.ToString("0.0");
    }

    public void OnVolumeFxChange(float _value)
    {
        DB_Debug.AddLog("IG_OptionsMenu - OnVolumeFxChange - " + _value);
        float audioValue = (_value * (maxVolumeFx - minVolumeFx) + minVolumeFx);
        volumeFxLabel.text = audioValue.ToString("0.0");

        // All four effect buses get the same gain; Load and Save then read only sfx_3D_bus.
        _AG.setBusVolume("ambiance_bus", AGp_Bus.GainType.GlobalUserGain, 1f, audioValue);
        _AG.setBusVolume("menu_bus", AGp_Bus.GainType.GlobalUserGain, 1f, audioValue);
        _AG.setBusVolume("sfx_3D_bus", AGp_Bus.GainType.GlobalUserGain, 1f, audioValue);
        _AG.setBusVolume("vehicle_bus", AGp_Bus.GainType.GlobalUserGain, 1f, audioValue);
    }

#endregion

#region Attenuation

    public void OnAttenuationChange(float _value)
    {
        DB_Debug.AddLog("IG_OptionsMenu - OnAttenuationChange - " + _value);
        // For example, 0.5 → 0.5 * (15 - 4) + 4 = 9.5.
        float att = (_value * (maxAttenuation - minAttenuation) + minAttenuation);

        attenuationValueLabel.text = att.ToString("0.0");
        _GUI.myPlayer._View.attenuationFactor = att;
    }

    /// <summary>
    /// This is the inverse of OnAttenuationChange; for example, 9.5 → (9.5 - 4) / 11 = 0.5.
    /// </summary>
    private void SetAttenuation(float _value)
    {
        float valueSlider = (((_value - minAttenuation) /( maxAttenuation - minAttenuation)));

        attenuationSlider.sliderValue = valueSlider;
        attenuationValueLabel.text = _value.ToString("0.0");
    }

  #endregion


    #region Attenuation

    public UISlider attenuationSlider;
    public UILabel attenuationValueLabel;

}

    #endregion
