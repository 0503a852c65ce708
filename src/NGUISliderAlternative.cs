/*
 * Maps a tap inside the slider bar's screen rectangle to a 0–1 value, moves the thumb and fill to
 * it, and sends the value by SendMessage to a receiver. The layout is measured at the end of the
 * first frame after Start, and touches are ignored until then. SetValue updates the visuals
 * without notifying the receiver.
 */
using UnityEngine;
using System.Collections;

public class NGUISliderAlternative : MonoBehaviour
{
    public UISprite Thumb;
    public UISprite Background;
    public UIStretch ForegroundStretch;
    public UISprite BackgroundContainer;
    public GameObject eventReceiver;
    public string functionName = "OnSliderChange";
    public UIAnchor ThumbAnchor;
    public float value;

    private float relativeTouchX;
    private float relativeMinX ;
    private float relativeBackgroundWidth;
    private Rect touchArea;
    private bool initialized = false;

    void Start()
    {
        StartCoroutine(Init());
    }

    void OnEnable()
    {
        EasyTouch.On_TouchDown += OnTouchDown;

    }

    //Unsubscribe
    void OnDisable()
    {
        EasyTouch.On_TouchDown -= OnTouchDown;
    }

    IEnumerator Init()
    {
        // Waiting for the end of the frame lets NGUI anchors and stretches apply first, so the
        // measured bounds match the drawn bar.
        yield return new WaitForEndOfFrame();
        Bounds myBounds = NGUIMath.CalculateAbsoluteWidgetBounds(BackgroundContainer.transform);
        relativeBackgroundWidth = BackgroundContainer.GetComponent<UIStretch>().relativeSize.x;
        relativeMinX = BackgroundContainer.GetComponent<UIAnchor>().relativeOffset.x;
        Vector3 minPos = UICamera.mainCamera.WorldToScreenPoint(myBounds.min);
        Vector3 maxPos = UICamera.mainCamera.WorldToScreenPoint(myBounds.max);
        // touchArea is in screen pixels, the same space as gesture positions.
        touchArea = new Rect(minPos.x, minPos.y, maxPos.x - minPos.x, maxPos.y - minPos.y);
        initialized = true;
    }

    void OnTouchDown(Gesture gesture)
    {
        if (initialized && gesture.IsInRect(touchArea, false))
        {
            if (Screen.width != 0)
            {
                relativeTouchX = gesture.position.x / Screen.width;
            }
            // Converts a screen fraction to a bar fraction: a tap at x=540 on a 1080-wide screen
            // gives 0.5, and with relativeMinX 0.1 and width 0.8, (0.5-0.1)/0.8 = 0.5. If
            // Screen.width is 0, the previous relativeTouchX is reused.
            relativeTouchX = (relativeTouchX - relativeMinX) / relativeBackgroundWidth;
            ThumbAnchor.relativeOffset = new Vector2(relativeTouchX, ThumbAnchor.relativeOffset.y);
            value = relativeTouchX;
            ForegroundStretch.relativeSize = new Vector2(value, ForegroundStretch.relativeSize.y);
            if (eventReceiver != null && !string.IsNullOrEmpty(functionName) && Application.isPlaying)
                eventReceiver.SendMessage(functionName, value, SendMessageOptions.DontRequireReceiver);
        }
    }

    public void SetValue(float _value)
    {
        value = _value;
        ThumbAnchor.relativeOffset = new Vector2(_value, ThumbAnchor.relativeOffset.y);
        ForegroundStretch.relativeSize = new Vector2(_value, ForegroundStretch.relativeSize.y);

    }

}
