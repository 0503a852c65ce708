/*
 * Counts downward swipes for a crouch tutorial. A touch that starts inside a right-hand screen
 * area and is released with a smaller y than it started counts as one swipe. The first two swipes
 * send crouch_ok_1 and then crouch_ok_2 to the Tuto object.
 */
using UnityEngine;

public class Tuto_Crawl_swipe : MonoBehaviour
{

    bool swipeEnabled;

    Rect touchArea;
    float startX;
    float startY;
    float endX;
    float endY;
    float LastReleaseY;
    int crouch_tool_index = 2;
    public GameObject Tuto;

    void Start()
    {
        // Until this runs, touchArea is an empty default Rect.
        Invoke("InitRectTouch", 0.2f);
    }

    void InitRectTouch()
    {
        startX = (0.85f) * Screen.width;
        startY = (0.30f) * Screen.height;

        endX = (1f) * Screen.width;
        endY = (0.65f) * Screen.height;

        // Rect reads its last two arguments as width and height.
        touchArea = new Rect(startX, startY, endX - startX, endY - startY);
    }

    void OnEnable()
    {
        EasyTouch.On_TouchStart += OnTouchStart;
        EasyTouch.On_Swipe += OnSwipe;
        EasyTouch.On_TouchUp += OnTouchEnd;
    }

    void OnDisable()
    {
        EasyTouch.On_TouchStart -= OnTouchStart;
        EasyTouch.On_Swipe -= OnSwipe;
        EasyTouch.On_TouchUp -= OnTouchEnd;
    }

    void OnTouchStart(Gesture gesture)
    {
        // Further touches are ignored until the current one ends.
        if (gesture.IsInRect(touchArea, false) && swipeEnabled == false)
        {
            swipeEnabled = true;
            LastReleaseY = gesture.position.y;
        }
    }

    void OnTouchEnd(Gesture gesture)
    {
        if (swipeEnabled)
        {
            if (gesture.position.y < LastReleaseY)
            {
                SwipeDown();
            }
            swipeEnabled = false;
        }
    }

    void SwipeDown()
    {
        if (crouch_tool_index > 0)
            crouch_tool_index--;
        // Starting from 2, the first swipe gives 1 and the second gives 0; later swipes stay at 0
        // and resend crouch_ok_2, and Unity reports an error if Tuto has no receiver.
        if (crouch_tool_index == 1)
            Tuto.gameObject.SendMessage("crouch_ok_1", string.Empty, SendMessageOptions.RequireReceiver);
        if (crouch_tool_index == 0)
            Tuto.gameObject.SendMessage("crouch_ok_2", string.Empty, SendMessageOptions.RequireReceiver);
    }

    void OnSwipe(Gesture gesture)
    {
    }
}
