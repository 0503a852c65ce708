/*
 * The player's inputs, one Input_Element a name ("Shoot", "Deplacement", "Rotation" ...), read each frame
 * from the keyboard, the touch widgets or a MOGA pad, whichever mode is in charge: the pad when one is
 * connected, else touch on a mobile platform, else the keyboard. GetInstance finds the scene's manager
 * or instantiates the Resources prefab "Input_Manager", which lists the elements.
 */
using UnityEngine;
using System.Collections.Generic;

public class Input_Manager : MonoBehaviour
{
	public enum InputMode { Keyboard, Tactil, Moga }

	private static Input_Manager Instance;

	public List<Input_Element> inputs = new List<Input_Element>();

	private InputMode currentMode;
	private bool locked;

	public InputMode CurrentMode
	{
		get { return currentMode; }
	}

	public static Input_Manager GetInstance()
	{
		if (Instance == null)
		{
			Instance = FindObjectOfType<Input_Manager>();
			if (Instance == null)
			{
				GameObject go = Instantiate(Resources.Load("Input_Manager")) as GameObject;
				go.name = "Input_Manager";
				Instance = go.GetComponent<Input_Manager>();
			}
		}
		return Instance;
	}

	void Awake()
	{
		Instance = this;
		if (MogaControllerManager.isControllerConnected())
		{
			currentMode = InputMode.Moga;
			MogaInput.MapControls();
		}
		else if (Application.isMobilePlatform)
			currentMode = InputMode.Tactil;
		else
			currentMode = InputMode.Keyboard;

		for (int i = 0; i < inputs.Count; i++)
			inputs[i].Init(this);
	}

	void Update()
	{
		for (int i = 0; i < inputs.Count; i++)
			inputs[i].UpdateInput();
	}

	public Input_Element GetInput(string _name)
	{
		return inputs.Find((i) => i.name == _name);
	}

	public void Lock()
	{
		locked = true;
	}

	public void Unlock()
	{
		locked = false;
	}

	public bool IsLocked()
	{
		return locked;
	}
}
