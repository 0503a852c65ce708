/*
 * Each frame, resizes the cached panel's clip range to relativeSize of the screen, measured with
 * the screen height as 600 units; affectCenter shifts the centre so the top-left corner stays
 * fixed.
 */
using UnityEngine;

/// <summary>
/// Attaching this script to any object with a UIPanel will make it resize to match the screen size.
/// </summary>

[AddComponentMenu("NGUI/WELDEREN-Hacks/Tween/Panel Stretch")]
[ExecuteInEditMode]
public class UIPanelStretch : MonoBehaviour
{
    UIPanel mPanel;

    public bool dividecenter = false;

    /// <summary>
    /// Value the size will be multiplied by
    /// </summary>

    public Vector2 relativeSize = Vector2.one;

    /// <summary>
    /// Move clipping area off center (default true)
    /// </summary>
    public bool affectCenter = true;

    void Awake()
    {
        mPanel = GetComponent<UIPanel>();
    }

    void Start()
    {

	}

	void Update()
	{
        if (mPanel == null) { return; }

        // Starting from the current range keeps x and y when affectCenter is off.
        Vector4 tNewRange = mPanel.clipRange;
        if (affectCenter)
        {
            tNewRange.x = -(Screen.width*1f * (600f / (Screen.height*1f))   * (1f - relativeSize.x)) / 2f;
            tNewRange.y =  (Screen.height*1f * (600f / (Screen.height*1f))  * (1f - relativeSize.y)) / 2f;
        }
        // Equals scaled width times relativeSize.x; at 1920x1080, 1920*600/1080 ≈ 1066.7, so
        // relativeSize.x 0.5 gives ≈ 533.3.
        tNewRange.z = Screen.width * 1f * (600f / (Screen.height * 1f)) - Screen.width * 1f * (600f / (Screen.height * 1f)) * (1f - relativeSize.x);   //size.x
        tNewRange.w = Screen.height * 1f * (600f / (Screen.height * 1f)) - Screen.height * 1f * (600f / (Screen.height * 1f)) * (1f - relativeSize.y);  //size.y
        // Any other case clears dividecenter each frame, so it only takes effect while
        // affectCenter is false.
        if (!affectCenter && dividecenter)
        {
            tNewRange.y = -(tNewRange.w/2f);
        }
        else
        {
            dividecenter = false;
        }

        mPanel.clipRange = tNewRange;
    }
}
