/*
 * Lets the player drag tagged interface sprites to new screen positions and keeps those positions
 * in PlayerPrefs. ActivateGUIPlacement gathers the editable sprites, restores their saved
 * positions and subscribes touch handlers. A press on a sprite's button selects it, each
 * touch-down moves the selection and stores its position, and touch-up clears the selection.
 * DeactivateGUIPlacement unsubscribes, writes PlayerPrefs to disk and raises OnCloseEditor.
 */
using UnityEngine;
using System.Collections.Generic;
using Eclipse.Math;
using Eclipse.Input;

public class GUI_Editor : MonoBehaviour
{
	public delegate void BaseDelegate();
	public BaseDelegate OnCloseEditor;
	
	private GUI_Manager _GUI;
	
	private bool guiPlacementMode = false;
	
	private GameObject selectedElement;
	
	public GameObject editorGUI;
	
	List<UISprite> editableComponents = new List<UISprite>();
	
	
	void Awake()
	{
	}
	
	void Start ()
	{
		_GUI = GUI_Manager.GetInstance();
	}
	
	private void InitEditableComponents()
	{		
		GameObject[] objs = GameObject.FindGameObjectsWithTag("Editable");
		for(int i=0;i<objs.Length;i++)
		{
			UISprite s = objs[i].GetComponent<UISprite>();
			if(s!=null)
			{
				s.depth = 110;
				editableComponents.Add(s);
				Input_NGUI_Button b = objs[i].GetComponent<Input_NGUI_Button>();
				if(b!=null)
				{
					b.OnPressEvent += SelectEditableElement;
				}
				// Saved positions use the key "GUI_" plus the object name and the "x/y/z" text
				// written by MoveButtonToPosition; float.Parse throws if a part is not a number.
				if(PlayerPrefs.HasKey("GUI_"+objs[i].name))
				{
					string coords = PlayerPrefs.GetString("GUI_"+objs[i].name);
					string[] coordsCut = coords.Split('/');
					objs[i].transform.position = new Vector3(float.Parse(coordsCut[0]),float.Parse(coordsCut[1]),float.Parse(coordsCut[2]));
				}
			}
		}	
	}

	public void ActivateGUIPlacement()
	{
		guiPlacementMode = true;
		InitEditableComponents();
		EasyTouch.On_TouchDown += ManuallyPlaceShootButton;
		EasyTouch.On_TouchUp += FingerUp;
		
		editorGUI.SetActive(true);
	}
	
	void ManuallyPlaceShootButton(Gesture _gesture)
	{	
		if(selectedElement!=null)
		{
			// The touch point goes from screen pixels to 0–1 viewport space through the player's
			// main camera, then to world space through the NGUI camera, so the sprite lands under
			// the finger.
			Vector3 coord = _GUI.myPlayer._View._MainCamera.ScreenToViewportPoint(_gesture.position);
			Vector3 nguiCoord = _GUI.nguiCamera.camera.ViewportToWorldPoint(coord);
			MoveButtonToPosition(selectedElement, nguiCoord);
		}		
	}
	
	void MoveButtonToPosition(GameObject _item, Vector3 _nguipos)
	{
		_item.transform.position = _nguipos;
		PlayerPrefs.SetString("GUI_"+_item.name,_nguipos.x+"/"+_nguipos.y+"/"+_nguipos.z);
	}
	
	void FingerUp(Gesture _gesture)
	{
		selectedElement = null;
	}
	
	public void DeactivateGUIPlacement()
	{
		guiPlacementMode = false;
		selectedElement = null;
		EasyTouch.On_TouchDown -= ManuallyPlaceShootButton;
		EasyTouch.On_TouchUp -= FingerUp;
		PlayerPrefs.Save();
		
		editorGUI.SetActive(false);
		
		if(OnCloseEditor!=null) OnCloseEditor();
	}
	
	private void SelectEditableElement(GameObject _element)
	{
		selectedElement = _element;
	}
}
