/*
 * Slides the main menu background by tweening its UIAnchor's vertical relative offset, and runs
 * per-element tweens through proxy objects. outToUp, inFromUp and inFromDown each start an iTween
 * ValueTo whose updates go to AnchorYUpdate on this object, which writes the value into
 * backgroundMenu.relativeOffset.y. The proxy helpers create a child GameObject with
 * hackonupdateparams aimed at the element and tween a value on that proxy; its _onupdate and
 * _oncomplete receive the updates. isPassed makes only the first inFromUp slow, and sens chooses
 * how alpha tweens pick their end value.
 */
using System.Collections;
using UnityEngine;

public class AnimationControllerMainMenu : MonoBehaviour
{
    public GameObject[] Group_TOPBAR;
    public GameObject[] Group_BTNSOLO;
    public GameObject[] Group_BTNMULTI;
    public GameObject[] Group_BTNSHOP;
    private GameObject[] SELECT_GROUP;
    /// <summary>
    /// False until the first inFromUp, so that first slide takes 2 seconds and every later one
    /// takes 0.5.
    /// </summary>
    private bool isPassed;
    /// <summary>
    /// Only the value 1 is tested, in ProxyTweenPLAY2's alpha mode.
    /// </summary>
    private int sens;
    public UIAnchor backgroundMenu;

    /// <summary>
    /// Tweens the offset from 0 to -1 in 0.5 seconds; relativeOffset is a fraction of the anchor's
    /// container, so -1 shifts the background by one full container height.
    /// </summary>
    public void outToUp()
    {
        Hashtable _href = new Hashtable();
        _href.Add("from", 0f);
        _href.Add("time", .5f);
        _href.Add("to", -1f);
        // The callbacks go to onupdatetarget and oncompletetarget, which are this object and not
        // the tweened background; iTween passes the current value to the update callback.
        _href.Add("onupdate", "AnchorYUpdate");
        _href.Add("oncomplete", "AnchorYComplete");
        _href.Add("oncompletetarget", gameObject);
        _href.Add("onupdatetarget", gameObject);

        iTween.ValueTo(backgroundMenu.gameObject, _href);
    }

    public void AnchorYUpdate(float _value)
    {
        // Only the offset is written; UIAnchor moves the background itself on its next update.
        backgroundMenu.relativeOffset.y = _value;
    }
    public void AnchorYComplete()
    {
    }

    /// <summary>
    /// Tweens the offset from -1 back to 0, the reverse of outToUp.
    /// </summary>
    public void inFromUp()
    {
        Hashtable _href = new Hashtable();
        _href.Add("from", -1f);

        if (!isPassed)
        {
            _href.Add("time", 2.0f);
            isPassed = true;
        }
        else
        {
            _href.Add("time", .5f);
        }

        _href.Add("to", 0f);
        _href.Add("onupdate", "AnchorYUpdate");
        _href.Add("oncomplete", "AnchorYComplete");
        _href.Add("oncompletetarget", gameObject);
        _href.Add("onupdatetarget", gameObject);

        iTween.ValueTo(backgroundMenu.gameObject, _href);

    }

    /// <summary>
    /// Tweens the offset from 1, the side opposite outToUp, back to 0 over 2 seconds.
    /// </summary>
    public void inFromDown()
    {
        Debug.LogError("inFromDown");
        Hashtable _href = new Hashtable();
        _href.Add("from", 1f);
        _href.Add("time", 2.0f);

        _href.Add("to", 0f);
        _href.Add("onupdate", "AnchorYUpdate");
        _href.Add("oncomplete", "AnchorYComplete");
        _href.Add("oncompletetarget", gameObject);
        _href.Add("onupdatetarget", gameObject);
        iTween.ValueTo(backgroundMenu.gameObject, _href);
    }


    /// <summary>
    /// Records the element's starting alpha only when it first lacks hackRecInitValues, so later
    /// calls keep that original alpha rather than a half-faded one.
    /// </summary>
    void ProxyTweenPLAY2(Hashtable _href, float _from, float _to, GameObject _ref, float _YRef, string TweenType = "y")
    {
        GameObject _proxy = new GameObject();
        _proxy.name = "_follower_" + _ref.name;
        _proxy.transform.parent = gameObject.transform;
        _proxy.AddComponent(typeof(hackonupdateparams));
        _proxy.GetComponent<hackonupdateparams>().redirectTarget = _ref;
        _proxy.GetComponent<hackonupdateparams>().TweenType = TweenType;
        if (!_ref.GetComponent<hackRecInitValues>())
        {
            _ref.AddComponent(typeof(hackRecInitValues));
            if (_ref.transform.GetComponent<UISprite>())
            {
                _ref.GetComponent<hackRecInitValues>().InitialAlpha = _ref.transform.GetComponent<UISprite>().alpha;
            }
            if (_ref.transform.GetComponent<UILabel>())
            {
                _ref.GetComponent<hackRecInitValues>().InitialAlpha = _ref.transform.GetComponent<UILabel>().alpha;
            }
            if (_ref.transform.GetComponent<UITexture>())
            {
                _ref.GetComponent<hackRecInitValues>().InitialAlpha = _ref.transform.GetComponent<UITexture>().alpha;
            }
        }

        _proxy.GetComponent<hackonupdateparams>().TweenType = TweenType;

        float _YOFFREF = 0.0f;
        if (TweenType == "alpha")
        {
            if (sens == 1)
            {
                if (_ref.transform.GetComponent<UISprite>())
                {
                    // The end value is the recorded alpha times 100, on a 0–100 scale: a recorded
                    // 0.8 gives _to = 80. The element's alpha is set to _from at once so the fade
                    // starts from there.
                    _to = _ref.GetComponent<hackRecInitValues>().InitialAlpha * 100.0f;
                    _ref.transform.GetComponent<UISprite>().alpha = _from;
                }
                if (_ref.transform.GetComponent<UILabel>())
                {
                    _to = _ref.GetComponent<hackRecInitValues>().InitialAlpha * 100.0f;
                    _ref.transform.GetComponent<UILabel>().alpha = _from;
                }
                if (_ref.transform.GetComponent<UITexture>())
                {
                    _to = _ref.GetComponent<hackRecInitValues>().InitialAlpha * 100.0f;
                    _ref.transform.GetComponent<UITexture>().alpha = _from;
                }
            }
            else
            {
            }
            _YOFFREF = 0.0f;
        }
        else
        {

            // The whole range shifts by the distance from _YRef. For example, a current offset of
            // 0.3 with _YRef 0.1 gives 0.2, so the element jumps to _from - 0.2 and the tween runs
            // from _from - 0.2 to _to - 0.2.
            _YOFFREF = Mathf.Abs(_ref.GetComponent<UIAnchor>().relativeOffset.y - _YRef);
            _ref.GetComponent<UIAnchor>().relativeOffset.y = _from - _YOFFREF;
        }

        Hashtable _href_PROXY = new Hashtable();
        _href_PROXY.Add("from", _from - _YOFFREF);
        _href_PROXY.Add("to", _to - _YOFFREF);
        _href_PROXY.Add("onupdate", "_onupdate");
        _href_PROXY.Add("oncomplete", "_oncomplete");
        _href_PROXY.Add("oncompletetarget", _proxy);
        _href_PROXY.Add("onupdatetarget", _proxy);
        if (_href != null)
        {
            foreach (DictionaryEntry _entry in _href)
            {
                if (!_href_PROXY.ContainsKey(_entry.Key))
                {
                    _href_PROXY.Add(_entry.Key, _entry.Value);
                }
            }
        }

        iTween.ValueTo(_proxy, _href_PROXY);

    }

    /// <summary>
    /// Adds the callback keys to the caller's table, so that table must not already contain them,
    /// since Hashtable.Add throws on a duplicate key; unlike ProxyTweenPLAY2, this method leaves
    /// TweenType unset.
    /// </summary>
    void ProxyTweenPLAY(Hashtable _href, GameObject _ref)
    {
        GameObject _proxy = new GameObject();
        _proxy.name = "_follower_" + _ref.name;
        _proxy.transform.parent = gameObject.transform;
        _proxy.AddComponent(typeof(hackonupdateparams));
        _proxy.GetComponent<hackonupdateparams>().redirectTarget = _ref;
        _href.Add("onupdate", "_onupdate");
        _href.Add("oncomplete", "_oncomplete");
        _href.Add("oncompletetarget", _proxy);
        _href.Add("onupdatetarget", _proxy);
        iTween.ValueTo(_proxy, _href);
    }
}
