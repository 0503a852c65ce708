/*
 * Animates a shop product screen for MainController. outToDown, inFromUp and inFromDown set the
 * direction in sens, and outToDown and OnShowComplete switch the HC_ShopProductMenu component.
 * iTween fades a background UITexture. The proxy helpers spawn a follower child, add callback keys
 * to the caller's Hashtable and run iTween.ValueTo on the follower, so each value reaches its
 * hackonupdateparams component, which is told the target object and property.
 */
using UnityEngine;
using System.Collections;

public class AnimationControllerShopInterior : MonoBehaviour {

	public GameObject[] Group_TITLE;

	public GameObject[] Group_FORM;

	public GameObject[] Group_BACKGROUND;

	public GameObject[] Group_STATISTICS;

	public GameObject[] Group_MENU_CATEGORIES;

	public GameObject CameraProduct;

	public GameObject background;

	GameObject[] SELECT_GROUP;

	float MasterObjectRefY;
	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start () {

	}
	/// <summary>
	/// Outs to up.
	/// </summary>
	public void outToUp(){

	}
	/// <summary>
	/// Set to 1 by inFromUp or inFromDown and to -1 by outToDown; ProxyTweenPLAY2 resets a child's
	/// alpha only when it is 1.
	/// </summary>
	int sens;

	public void outToDown()
	{

		sens=-1;
		// Switched off while leaving; OnShowComplete turns it back on when the floor is shown
		// again.
		GetComponent<HC_ShopProductMenu>().enabled=false;

	}
    /// <summary>
    /// Ins from up.
    /// </summary>
    public void inFromUp()
	{
		sens=1;

	}

	public  void inFromDown()
	{
	    sens=1;

	}

 	public void OnShowComplete()
    {
        // Turning the menu off and then on makes Unity run any disable and enable handlers it has,
        // whether or not outToDown left it disabled.
        GetComponent<HC_ShopProductMenu>().enabled=false;
		GetComponent<HC_ShopProductMenu>().enabled=true;

	}

	private void AlphaBlackBackgroundOff()
	{
        DB_Debug.AddLog("off");
		float initialValue;
		// Fades from the texture's current alpha to 0 in 2 seconds; the tween runs on background,
		// but each value goes to TweenbackgroundAlphaPanel on this object.
		initialValue = background.GetComponent<UITexture>().alpha;
		Hashtable argsPLAYTween;
		argsPLAYTween = new Hashtable();
		argsPLAYTween.Add("from", initialValue);
		argsPLAYTween.Add("to", 0f);
		argsPLAYTween.Add("time", 2f);
		argsPLAYTween.Add("onupdate", "TweenbackgroundAlphaPanel");
		argsPLAYTween.Add("onupdatetarget", gameObject);
		argsPLAYTween.Add("easetype", "easeOutCubic");
		iTween.ValueTo(background,argsPLAYTween);
	}

	private void AlphaBlackBackgroundOn()
	{
        DB_Debug.AddLog("on");
        Hashtable argsPLAYTween;
        argsPLAYTween = new Hashtable();
        argsPLAYTween.Add("from", background.GetComponent<UITexture>().alpha);
        argsPLAYTween.Add("to", (float)1);
        argsPLAYTween.Add("time", 2f);
        argsPLAYTween.Add("onupdate", "TweenbackgroundAlphaPanel");
        argsPLAYTween.Add("onupdatetarget", gameObject);
        argsPLAYTween.Add("easetype", "easeOutCubic");
        iTween.ValueTo(background, argsPLAYTween);
	}

	void TweenbackgroundAlphaPanel(float alphaValue)
	{
		background.GetComponent<UITexture>().alpha=alphaValue;
	}


	/// <summary>
	/// _href is filled in place, so it must not already hold from, to or the callback keys, because
	/// Hashtable.Add throws on a duplicate key.
	/// </summary>
	void ProxyTweenPLAY2(Hashtable _href,float _from,float _to,GameObject _ref,float _YRef,string TweenType="y")
	{
		GameObject _ghost;
		_ghost = new GameObject();
		_ghost.name="_follower_"+_ref.name;
		_ghost.transform.parent = gameObject.transform;
		_ghost.AddComponent (typeof(hackonupdateparams));
		_ghost.GetComponent<hackonupdateparams>().redirectTarget=_ref;
		_ghost.GetComponent<hackonupdateparams>().TweenType=TweenType;

		// The starting alpha is stored only on the first call for each _ref. _ref needs a child,
		// and if that child has more than one of sprite, label and texture, the texture's alpha
		// wins.
		if(!_ref.GetComponent<hackRecInitValues>()){
			_ref.AddComponent(typeof(hackRecInitValues));
            if(_ref.transform.GetChild(0).GetComponent<UISprite>())
            {
                _ref.GetComponent<hackRecInitValues>().InitialAlpha=_ref.transform.GetChild(0).GetComponent<UISprite>().alpha;

            }
            if(_ref.transform.GetChild(0).GetComponent<UILabel>())
            {
                _ref.GetComponent<hackRecInitValues>().InitialAlpha = _ref.transform.GetChild(0).GetComponent<UILabel>().alpha;

            }
            if(_ref.transform.GetChild(0).GetComponent<UITexture>()){
				_ref.GetComponent<hackRecInitValues>().InitialAlpha=_ref.transform.GetChild(0).GetComponent<UITexture>().alpha;

			}
		}


		_ghost.GetComponent<hackonupdateparams>().TweenType=TweenType;
		float Yval=0;
		if(TweenType=="alpha")
		{
			// On the way in, the child is reset to _from and the tween aims at the stored alpha
			// times 100, e.g. a stored 0.8 gives _to 80.
			if(sens==1)
			{
                if(_ref.transform.GetChild(0).GetComponent<UISprite>())
                {
                    _to=_ref.GetComponent<hackRecInitValues>().InitialAlpha*100;
                    _ref.transform.GetChild(0).GetComponent<UISprite>().alpha=_from;

                }
                if(_ref.transform.GetChild(0).GetComponent<UILabel>())
                {
                    _to=_ref.GetComponent<hackRecInitValues>().InitialAlpha*100;
                    _ref.transform.GetChild(0).GetComponent<UILabel>().alpha=_from;

                }
                if(_ref.transform.GetChild(0).GetComponent<UITexture>()){
					_to=_ref.GetComponent<hackRecInitValues>().InitialAlpha*100;
					_ref.transform.GetChild(0).GetComponent<UITexture>().alpha=_from;

				
				}

			}
			Yval=0;

		}else
        {

            // Yval is the gap between the anchor's relative Y and _YRef, and both tween ends shift
            // down by it. E.g. offset 0.3 and _YRef 0.1 give Yval 0.2, so 0 to 1 becomes -0.2 to
            // 0.8.
            if (_ref.GetComponent<UIAnchor>())
            {
                Yval = Mathf.Abs(_ref.GetComponent<UIAnchor>().relativeOffset.y - _YRef);
                _ref.GetComponent<UIAnchor>().relativeOffset.y = _from - Yval;
            }

		}
		_href.Add("from",_from-Yval);
	    _href.Add("to",_to-Yval);
		_href.Add("onupdate","_onupdate");
		_href.Add("oncomplete","_oncomplete");
		_href.Add("oncompletetarget",_ghost);
		_href.Add("onupdatetarget",_ghost);
		iTween.ValueTo(_ghost,_href);

	}

	/// <summary>
	/// Same follower setup without alpha or anchor handling, so _href must already carry from, to
	/// and time.
	/// </summary>
	void ProxyTweenPLAY(Hashtable _href,GameObject _ref){
		GameObject _ghost;
		_ghost = new GameObject();
		_ghost.name="_follower_"+_ref.name;
		_ghost.transform.parent = gameObject.transform;
		_ghost.AddComponent (typeof(hackonupdateparams));
		_ghost.GetComponent<hackonupdateparams>().redirectTarget=_ref;
		_href.Add("onupdate","_onupdate");
		_href.Add("oncomplete","_oncomplete");
		_href.Add("oncompletetarget",_ghost);
		_href.Add("onupdatetarget",_ghost);
		iTween.ValueTo(_ghost,_href);

	}


}
