/*
 * A carousel button that moves vertically through its UIAnchor offset and fades and shrinks with
 * distance from a reference height. While controlled, it stays inactive below player level 3, and
 * this is checked every frame. _SetActive shows the active background only when that is allowed.
 * TweenY animates through iTween, updating this object on each step and notifying Controller on
 * completion.
 */
using UnityEngine;
using System.Collections;

public class MenuButtonCarrousselControler : MonoBehaviour
{
    public GameObject ActiveBackground, InactiveBackground;

	public GameObject ContentNode;
	public UILabel Line1;
	public UILabel Line2;
    public GameObject Controller;

    public bool controlled = false;
    
    [HideInInspector]
    public float marginY = 0.05f;
    [HideInInspector]
    public float ElementHeight = 0.2f;

    [HideInInspector]
    public float MiddleReferenceY = -0.5f;
    [HideInInspector]
    public float MaxHeightReference = 0.5f;

    bool activated = true;

    void Awake()
    {
        _SetInactive();
    }

    void Update()
    {
        // An uncontrolled button keeps the field's initial value of true.
        if (GameData.GetInstance().datas.player.level < 3 && controlled)
        {
            activated = false;
        }
        else if (GameData.GetInstance().datas.player.level >= 3 && controlled)
        {
            activated = true;
        }
    }

    public void SetText1(string _text)
    {
        Line1.text = _text;        
    }

    public void _SetActive()
    {
        if (activated)
        {
            InactiveBackground.GetComponent<UISprite>().alpha = 0f;
            ActiveBackground.GetComponent<UISprite>().alpha = 1f;
            ActiveBackground.SetActive(true);
            ActiveBackground.GetComponent<BoxCollider>().enabled = true;
        }
        else
        {
            _SetInactive();
        }
    }

    public void _SetInactive()
    {
        InactiveBackground.GetComponent<UISprite>().alpha = 0.8f;
        ActiveBackground.GetComponent<UISprite>().alpha = 0f;
        ActiveBackground.SetActive(false);
        ActiveBackground.GetComponent<BoxCollider>().enabled = false;
    }

    public void TweenY(float value)
    {
        Hashtable ht = new Hashtable();
        ht.Add("from",gameObject.GetComponent<UIAnchor>().relativeOffset.y);
        // Each unit of value moves one element height plus its margin, which is 0.25 with the
        // defaults, so a value of 2 moves the offset down by 0.5.
        ht.Add("to", gameObject.GetComponent<UIAnchor>().relativeOffset.y - value * marginY - value*ElementHeight );
        ht.Add("time", 0.3f);
        ht.Add("easetype", "easeOutCubic");
        // iTween calls OnTweenDownUpdate on this game object with each interpolated value, while
        // OnTweenDownComplete goes to the Controller object.
        ht.Add("onupdate", "OnTweenDownUpdate");
        ht.Add("oncomplete", "OnTweenDownComplete");
        ht.Add("oncompletetarget", Controller);
        iTween.ValueTo(this.gameObject, ht);
    }

    public void MoveY(float percent)
    {
        // This is the same step as TweenY but applied at once and scaled by three. For example,
        // percent 0.5 shifts the offset by 0.375 with the defaults.
        gameObject.GetComponent<UIAnchor>().relativeOffset.y = gameObject.GetComponent<UIAnchor>().relativeOffset.y - percent*3f * marginY - percent*3f * ElementHeight;
        
    }

    public void OnTweenDownUpdate(float value)
    {
        gameObject.GetComponent<UIAnchor>().relativeOffset.y = value;
        MaskAndScaleByDistance(value);
    }

    void MaskAndScaleByDistance(float value)
    {
        // At the reference height of -0.5 the distance is 0, giving full alpha and scale 1. At 0
        // the distance is 1, giving alpha 0 and scale 0.6.
        float distance = Mathf.Abs(value - MiddleReferenceY) / MaxHeightReference;
        
        gameObject.GetComponent<UIPanel>().alpha = 1-distance;
        float minScale = 0.6f;
        float maxScale = 1f;
        ContentNode.transform.localScale = new Vector3(minScale + (maxScale - minScale) * (1 - distance),
                                                        minScale + (maxScale - minScale) * (1-distance),
                                                        minScale + (maxScale - minScale) * (1 - distance));

    }
}
