// Stand-in for the NGUI 2.x user interface plug-in (Tasharen): the widgets, panel, anchor, stretch and
// font that the scripts set. Headless: nothing is drawn, the components keep what the scripts write.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	[SerializeField] Color mColor = Color.white;
	[SerializeField] int mDepth = 0;

	public Color color { get { return mColor; } set { mColor = value; } }
	public float alpha { get { return mColor.a; } set { Color c = mColor; c.a = value; mColor = c; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
}

public class UISprite : UIWidget
{
	[SerializeField] string mSpriteName = "";
	[SerializeField] float mFillAmount = 1f;

	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";

	public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UITexture : UIWidget
{
	[SerializeField] Texture mTexture;

	public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
}

public class UIFont : MonoBehaviour
{
	public UIFont replacement;
}

public class UIPanel : MonoBehaviour
{
	[SerializeField] float mAlpha = 1f;

	public Vector4 clipRange = Vector4.zero;
	public Vector2 clipSoftness = new Vector2(40f, 40f);

	public float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
}

// Keeps the anchoring settings; positions are not recomputed since nothing is drawn.
public class UIAnchor : MonoBehaviour
{
	public Camera uiCamera;
	public Vector2 relativeOffset = Vector2.zero;
	public Vector2 pixelOffset = Vector2.zero;
}

public class UIStretch : MonoBehaviour
{
	public UIWidget widgetContainer;
	public Vector2 relativeSize = Vector2.one;
}
