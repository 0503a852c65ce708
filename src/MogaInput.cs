/*
 * Stands in for Unity's Input queries, reading the MOGA controller for registered names and
 * falling back to Input for anything else. MapControls fills static tables that map Unity names or
 * KeyCodes to MOGA button and axis ids. Each Update polls the controller through
 * MogaControllerManager, moves every button through a state machine and copies the raw axis
 * values. The state machine turns the controller's down and up reports into PRESSING and RELEASING
 * states that last one poll each. That makes GetButtonDown and GetButtonUp fire once per change,
 * while GetButton stays true while the button is held. The Get methods return whatever the last
 * Update of a MogaInput component stored.
 */
using UnityEngine;
using System.Collections.Generic;

public class MogaInput : MonoBehaviour 
{
    /// <summary>
    /// RELEASED and PRESSED are steady states, while PRESSING and RELEASING last one poll each and
    /// give the Down and Up edges.
    /// </summary>
    enum ButtonState
    {
        RELEASED,
        PRESSING,
        PRESSED,
        RELEASING
    }
    
    /// <summary>
    /// Axis readings whose size is at or below this value count as zero.
    /// </summary>
    const float analog_deadzone = 0.19f; // Moga Deadzone
    
    /// <summary>
    /// These tables are static and shared by every MogaInput. Several names or keys may point at
    /// one id, and they then share a single state.
    /// </summary>
    static Dictionary<KeyCode, int> registeredKeys = new Dictionary<KeyCode, int>();
    static Dictionary<string, int> registeredButtons = new Dictionary<string, int>();
    static Dictionary<string, int> registeredAxes = new Dictionary<string, int>();
    
    /// <summary>
    /// Keyed by MOGA id rather than by name.
    /// </summary>
    static Dictionary<int, ButtonState> buttonsState = new Dictionary<int, ButtonState>();
    static Dictionary<int, float> axesState = new Dictionary<int, float>();
    
    
    public static float GetAxis(string axisName) {
        
        // Both the name mapping and the state entry must exist; otherwise the query goes to
        // Unity's axis.
        if(registeredAxes.ContainsKey(axisName) && axesState.ContainsKey(registeredAxes[axisName])) {
            
            float stateValue = axesState[registeredAxes[axisName]];            
            
            // Example: 0.15 returns 0, 0.5 returns 0.5 and -0.2 returns -0.2.
            if(Mathf.Abs(stateValue) > analog_deadzone)
            {                
                // Names ending in Y are negated, so a MOGA value of 0.6 on Deplacement_Y returns
                // -0.6.
                if(axisName.EndsWith("Y"))
                    return -stateValue;
                else
                    return stateValue;
            }
            else
            {
                return 0f;
            }               
        }
        else
        {
            return Input.GetAxis(axisName);
        }
    }
    
    public static bool GetButton(string buttonName) {
        if(registeredButtons.ContainsKey(buttonName) && buttonsState.ContainsKey(registeredButtons[buttonName])) {
            
            ButtonState buttonState = buttonsState[registeredButtons[buttonName]];
            
            // True on the first poll of a press as well as while the button is held.
            if(buttonState == ButtonState.PRESSING || buttonState == ButtonState.PRESSED)
                return true;
            else
                return false;
        }
        else
        {
            return Input.GetButton(buttonName);
        }
    }
    
    public static bool GetButtonDown(string buttonName) {
        if(registeredButtons.ContainsKey(buttonName) && buttonsState.ContainsKey(registeredButtons[buttonName])) {

            ButtonState buttonState = buttonsState[registeredButtons[buttonName]];
            
            // PRESSING lasts a single poll, so this is true for only one frame per press.
            if(buttonState == ButtonState.PRESSING)
                return true;
            else
                return false;
        }
        else
        {
            return Input.GetButtonDown(buttonName);
        }
    }
    
    public static bool GetButtonUp(string buttonName) {
        if(registeredButtons.ContainsKey(buttonName) && buttonsState.ContainsKey(registeredButtons[buttonName])) {

            ButtonState buttonState = buttonsState[registeredButtons[buttonName]];
            
            // RELEASING also lasts one poll, so this is true only in the frame after release is
            // seen.
            if(buttonState == ButtonState.RELEASING)
                return true;
            else
                return false;
        }
        else
        {
            return Input.GetButtonUp(buttonName);
        }
    }
    
    public static bool GetKey(KeyCode keyCode) {
        // Keys use the same shared button states as named buttons, looked up by KeyCode.
        if(registeredKeys.ContainsKey(keyCode) && buttonsState.ContainsKey(registeredKeys[keyCode])) {

            ButtonState buttonState = buttonsState[registeredKeys[keyCode]];
            
            if(buttonState == ButtonState.PRESSING || buttonState == ButtonState.PRESSED)
                return true;
            else
                return false;
        }
        else
        {
            return Input.GetKey(keyCode);
        }
    }
    
    public static bool GetKeyDown(KeyCode keyCode) {
        if(registeredKeys.ContainsKey(keyCode) && buttonsState.ContainsKey(registeredKeys[keyCode])) {

            ButtonState buttonState = buttonsState[registeredKeys[keyCode]];
            
            if(buttonState == ButtonState.PRESSING)
                return true;
            else
                return false;
        }
        else
        {
            return Input.GetKeyDown(keyCode);
        }
    }
    
    public static bool GetKeyUp(KeyCode keyCode) {
        if(registeredKeys.ContainsKey(keyCode) && buttonsState.ContainsKey(registeredKeys[keyCode])) {

            ButtonState buttonState = buttonsState[registeredKeys[keyCode]];
            
            if(buttonState == ButtonState.RELEASING)
                return true;
            else
                return false;
        }
        else
        {
            return Input.GetKeyUp(keyCode);
        }
    }
    
    /// <summary>
    /// Repeated calls add nothing, because registration skips entries that already exist.
    /// </summary>
    public static void MapControls() {
        MapKeys();
        MapButtons();
        MapAxes();
    }
    
    // reference for keyCode REAL value for moga keycode http://developer.moga.com/docs/2.4/Android_SDK/com/bda/controller/KeyEvent.html
    static void MapKeys() {
        RegisterInputKey(0, 96); // reload
        RegisterInputKey(0, 97); // Buzzer
        RegisterInputKey(0, 99); // Stand
        RegisterInputKey(0, 100); // Crouch
        RegisterInputKey(0, 102); // Special
        RegisterInputKey(0, 103); // Secondary
        RegisterInputKey(0, 109); // Select
        RegisterInputKey(0, 108); // Start
        RegisterInputKey(0, 106); // Analog L 
        RegisterInputKey(0, 107); // Analog R
        RegisterInputKey(0, 104); // Run
        RegisterInputKey(0, 105); // Fire
        RegisterInputKey(0, 19); // Up
        RegisterInputKey(0, 20); // Down
        RegisterInputKey(0, 21); // Left
        RegisterInputKey(0, 22); // Right
    }
    
    static void MapButtons() {
        // RegisterInputButton ignores calls with an empty name, so those ids get no state from
        // them.
        RegisterInputButton("Crouch",96);
        RegisterInputButton("Buzzer",97);
        RegisterInputButton("Stand",99);
        RegisterInputButton("Reload",100);
        RegisterInputButton("",102); // Special
        RegisterInputButton("",103); // Secondary
        RegisterInputButton("",109); // select
        RegisterInputButton("Pause",108); // start
        RegisterInputButton("",106); // Analog L
        RegisterInputButton("",107); // Analog R
        RegisterInputButton("Run",104); // Run
        RegisterInputButton("Fire1",105); // Fire
        RegisterInputButton("",19); // Up
        RegisterInputButton("",20); // Down
        RegisterInputButton("",21); // Left
        RegisterInputButton("",22); // Right
    }
    
    // Axes reference: http://developer.moga.com/docs/2.4/Android_SDK/com/bda/controller/MotionEvent.html
    static void MapAxes() {
        // Deplacement_Y and Rotation_Y end in Y, so GetAxis negates their values.
        RegisterInputAxis("Deplacement_X",0); // X for left thumb
        RegisterInputAxis("Deplacement_Y",1); // Y for left thumb
        RegisterInputAxis("Rotation_X",11); // X for right thumb -> Z = 11
        RegisterInputAxis("Rotation_Y",14); // Y for right thumb -> RZ = 14
        // Empty names are skipped, so these trigger ids are not mapped or polled.
        RegisterInputAxis("",17); // Right trigger RTRIGGER = 17
        RegisterInputAxis("",18); // Left trigger  LTRIGGER = 18
    }
    
    static void RegisterInputKey(KeyCode keyCode, int buttonID) {
        // KeyCode.None and keys that are already mapped are ignored.
        if(keyCode != KeyCode.None && !registeredKeys.ContainsKey(keyCode)) {
            registeredKeys.Add(keyCode, buttonID);
            // If another name or key already registered the same id, the existing state entry is
            // shared.
            if(!buttonsState.ContainsKey(buttonID))
                buttonsState.Add(buttonID, ButtonState.RELEASED);
        }
    }
    
    static void RegisterInputButton(string name, int button) {
        if(!string.IsNullOrEmpty(name) && !registeredButtons.ContainsKey(name)) {
            registeredButtons.Add(name, button);
            if(!buttonsState.ContainsKey(button))
                buttonsState.Add(button, ButtonState.RELEASED);
        }
    }  
    
    static void RegisterInputAxis(string name, int axis) {
        if(!string.IsNullOrEmpty(name) && !registeredAxes.ContainsKey(name)) {
            registeredAxes.Add(name, axis);
            // Each axis id may be mapped by one name only, because a second name for the same id
            // makes Dictionary.Add throw.
            axesState.Add(axis, 0f);
        }
    }
    
    /// <summary>
    /// Buttons and axes are polled once per frame, so a query made before the first Update sees
    /// RELEASED and 0.
    /// </summary>
    void Update() {
        UpdateButtonsState();
        UpdateAxesValue();
    }
    
    void UpdateButtonsState() {
        // The keys are copied into a list because the loop writes into buttonsState, which would
        // break a live enumerator.
        foreach(int button in new List<int>(buttonsState.Keys)) {
            int buttonState = MogaControllerManager.instance.mogaController.getKeyCode(button);
            
            switch(buttonsState[button]) {
                case ButtonState.RELEASED:
                    // Example: a button held for three polls and then let go goes RELEASED,
                    // PRESSING, PRESSED, PRESSED, RELEASING, RELEASED.
                    if(buttonState == Moga_Controller.ACTION_DOWN)
                        buttonsState[button] = ButtonState.PRESSING;
                    break;
                case ButtonState.PRESSING:
                    // Any reading other than ACTION_UP moves the button to PRESSED, not only
                    // ACTION_DOWN.
                    if(buttonState == Moga_Controller.ACTION_UP)                        
                        buttonsState[button] = ButtonState.RELEASING;
                    else
                        buttonsState[button] = ButtonState.PRESSED;                        
                    break;
                case ButtonState.PRESSED:
                    if(buttonState == Moga_Controller.ACTION_UP)
                        buttonsState[button] = ButtonState.RELEASING;
                    break;
                case ButtonState.RELEASING:
                    // A press that comes right after a release goes straight back to PRESSING, so
                    // a quick second press still gives a Down edge.
                    if(buttonState == Moga_Controller.ACTION_DOWN)
                        buttonsState[button] = ButtonState.PRESSING;
                    else
                        buttonsState[button] = ButtonState.RELEASED;                        
                    break;
            }
        }
    }
    
    void UpdateAxesValue() {
        foreach(int axis in new List<int>(axesState.Keys)) {
            // Raw values are stored here, and the deadzone and Y inversion are applied later in
            // GetAxis.
            axesState[axis] = MogaControllerManager.instance.mogaController.getAxisValue(axis);
        }
    }
}
