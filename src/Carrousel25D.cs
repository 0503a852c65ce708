/*
 * Lays out the children of a menu container as a vertical carousel. Each item fades and shrinks
 * with its distance from a middle reference height. Construction_Menu computes the static layout
 * and copies the shared layout values into each item's MenuButtonCarrousselControler. A move
 * shifts ElementActive, toggles the arrow buttons, tweens every child and locks input until
 * OnTweenDownComplete has been called once per child. Vertical swipes from EasyTouch drive the
 * moves while the component is enabled.
 */
using System;
using UnityEngine;

/// <summary>
/// With this attribute Update also runs in the editor, so ticking RepositionNow in the inspector
/// rebuilds the layout without entering play mode.
/// </summary>
[ExecuteInEditMode]

public class Carrousel25D : MonoBehaviour {

	public bool RepositionNow;
	
	public Int32 numberOfItems;
	
    public GameObject menuItems;
	public GameObject menuItemsWithSolo;
	public GameObject menuItemsSoloLess;
	public UILabel gui_console;
   
    private float startY = -0.2f;
    public float marginY = 0.05f;
    /// <summary>
    /// Height of one item in anchor-relative units; with the default startY and marginY, item 1
    /// lands at -0.2 - 0.05 - 0.2167 ≈ -0.467, just above MiddleReferenceY.
    /// </summary>
    private float ElementHeight = (130.0f/600.0f);

    private bool MenuUnlocked = false;
    /// <summary>
    /// Index of the highlighted child; starting at 1 puts the second item, the one nearest the
    /// middle reference, in focus after the first layout.
    /// </summary>
    private int ElementActive = 1;
    private bool swipeEnabled;
    private Rect touchArea ;
    float _startX;
    float _startY;
    float endX;
    float endY;
	
	float LastReleaseY;

    private float MiddleReferenceY = -0.469f;
    public float MaxHeightReference = 1f;

    public GameObject ButtonUp;
    public GameObject ButtonDown;
    public UITexture soloIcon;
    float OnCompleteTweenCount = 0;
	bool FollowFinger = false;
	
	
	// Use this for initialization
	void Start () {
        Construction_Menu();
        InitRectTouch();
        MenuUnlocked = true;
    }
	// Update is called once per frame
	void Update () {
		if(RepositionNow)
        {
            Construction_Menu();
			RepositionNow = false;
        }

        // Checked every frame: below level 3 the solo entry shows a lock icon, otherwise the solo
        // icon.
        if (GameData.GetInstance().datas.player.level < 3)
        {
            soloIcon.mainTexture = (Texture2D)Resources.Load("ui_ico_locked_XL");
        }
        else
        {
            soloIcon.mainTexture = (Texture2D)Resources.Load("ui_mainmenu_ico_solo");
        }
	}

    /*Initialitation functions*/
    void Construction_Menu()
    {
		// menuItems is overwritten with menuItemsWithSolo on every build, so any other object
		// assigned to menuItems is not used.
		menuItems = menuItemsWithSolo;
		menuItemsWithSolo.SetActive(true);
        int i = 0;
        foreach (Transform t in menuItems.transform)
        {
            t.gameObject.GetComponent<UIAnchor>().relativeOffset.y = startY - (i * marginY) - (i * ElementHeight);
            MenuButtonCarrousselControler mb = t.gameObject.GetComponent<MenuButtonCarrousselControler>();
            mb.ElementHeight = ElementHeight;
            mb.marginY = marginY;
            mb.MiddleReferenceY = MiddleReferenceY;
            mb.MaxHeightReference = MaxHeightReference;

            // Normalised distance from the middle reference; item 0 gives |-0.2 + 0.469| / 1 =
            // 0.269, so its alpha and scale become 0.731, while item 1 gives about 0.002 and stays
            // near full size.
            float posY = ((Mathf.Abs(startY - (i * marginY) - (i * ElementHeight) - MiddleReferenceY)) / MaxHeightReference);
            t.gameObject.GetComponent<UIPanel>().alpha = 1 - posY;
            

            float min_value = 0f;
            float max_value = 1f;
            // With min 0 and max 1 this reduces to a uniform scale of 1 - posY.
            mb.ContentNode.transform.localScale = new Vector3(min_value + (max_value - min_value) * (1 - posY), min_value + (max_value - min_value) * (1 - posY), min_value + (max_value - min_value) * (1 - posY));


            if (i == ElementActive)
                mb._SetActive();
            else
                mb._SetInactive();
            
            
            
            i++;
        }
        MenuUnlocked = true;
    }

 /* Controls move buttons pressed */
    void MoveDown()
    {
        if (ElementActive > 0 && MenuUnlocked == true)
        {
            AG_AudioEngineSingleton.GetInstance().play_event_source("sfx_menu_back", 0.25f);
            ElementActive = ElementActive - 1;

            if (ElementActive == 0)
            {
                ButtonDown.SetActive(true);
                ButtonUp.SetActive(false);
            }
            else
            {
                ButtonDown.SetActive(true);
                ButtonUp.SetActive(true);
            }

            int i = 0;
			foreach (Transform t in menuItems.transform) {
				MenuButtonCarrousselControler mb = t.gameObject.GetComponent<MenuButtonCarrousselControler>();
                // Each child gets TweenY(1) here and TweenY(-1) in MoveUp; the lock set after the
                // loop is lifted only through OnTweenDownComplete.
                mb.TweenY(1);
                if (i == ElementActive)
                    mb._SetActive();
                else 
                    mb._SetInactive();
				i++;
			}
			MenuUnlocked = false;
		}
	}

	void MoveUp()
	{
        if (ElementActive < menuItems.transform.childCount - 1 && MenuUnlocked == true)
		{
            AG_AudioEngineSingleton.GetInstance().play_event_source("sfx_menu_back", 0.25f);
            ElementActive = ElementActive + 1;
            if (ElementActive == menuItems.transform.childCount-1)
            {
                ButtonDown.SetActive(false);
                ButtonUp.SetActive(true);
            }
            else
            {
                ButtonDown.SetActive(true);
                ButtonUp.SetActive(true);
            }
			int i = 0;
			foreach (Transform t in menuItems.transform) {
				MenuButtonCarrousselControler mb = t.gameObject.GetComponent<MenuButtonCarrousselControler>();
				mb.TweenY(-1);
                if (i == ElementActive)
                    mb._SetActive();
                else
                    mb._SetInactive();
                i++;
			}
			MenuUnlocked = false;
		}
	}

    public void OnTweenDownComplete()
    {
        OnCompleteTweenCount = OnCompleteTweenCount + 1;
        // Input unlocks only after as many calls as menuItems has children, and the counter resets
        // for the next move.
        if (OnCompleteTweenCount == menuItems.transform.childCount)
        {
            MenuUnlocked = true;
            OnCompleteTweenCount = 0;
        }
    }

    void InitRectTouch()
    {
        _startX = 0.0f * Screen.width;
        _startY = 0.15f * Screen.height;
        endX = 0.5f * Screen.width;
        endY = 1f * Screen.height;
        // Built from the screen size once in Start, so it is not recomputed if the resolution
        // changes later.
        touchArea = new Rect(_startX, _startY, endX, endY);
    }

    // swipe management
    void OnEnable()
    {
        // Handlers are added here and removed in OnDisable so a disabled carousel stops reacting
        // to the static EasyTouch events.
        EasyTouch.On_TouchStart += OnTouchStart;
        EasyTouch.On_Swipe += OnSwipe;
		 EasyTouch.On_TouchUp += OnTouchEnd;
    }

    // swipe management
    void OnDisable()
    {
        EasyTouch.On_TouchStart -= OnTouchStart;
        EasyTouch.On_Swipe -= OnSwipe;
		 EasyTouch.On_TouchUp -= OnTouchEnd;
    }
	
	void OnTouchStart(Gesture gesture) {
		FollowFinger = true;
	}
	
	void OnTouchEnd(Gesture gesture) {
		FollowFinger = false;
	}
	
	
    void OnSwipe(Gesture gesture)
    {
        // Swipes whose vertical delta is 1 pixel or less are ignored, and only swipes inside
        // touchArea step the menu.
        if (Mathf.Abs(gesture.deltaPosition.y) > 1)
        {
            if ((gesture.swipe == EasyTouch.SwipeType.Down) && gesture.IsInRect(touchArea, false))
            {
                MoveDown();
            }
            else if ((gesture.swipe == EasyTouch.SwipeType.Up) && gesture.IsInRect(touchArea, false))
            {
                MoveUp();
            }
        }
    }
}
