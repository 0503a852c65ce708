/*
 * Slides each item of a shop grid vertically into or out of view, and fades a dark overlay, using
 * iTween value tweens. Each slide method reads a travel distance from the anchors three levels
 * under Group_Grid. It then starts two tweens per second-level object through ProxyTweenPLAY2,
 * which spawns a follower under this object, rebases the target's UIAnchor offset and sends
 * iTween's per-frame values to the follower. The overlay fades write their values back through
 * TweenbackgroundAlphaPanel.
 */
using UnityEngine;
using System.Collections;

public class AnimationControllerShopIndex : MonoBehaviour {
	public GameObject[] Group_TITLE;
	public GameObject[] Group_FORM;
	public GameObject[] Group_BACKGROUND;
	public GameObject blackBackground;

	public GameObject Group_Grid;
	public GameObject Scrollbar;
	public GameObject BrandsLogos;

	private GameObject[] SELECT_GROUP;

	private Hashtable HT_temp = new Hashtable();
	private float MasterObjectRefY;
	public GameObject backgroundAttachment;
	/// <summary>
	/// Set to 1 by the in methods and -1 by the out methods; ProxyTweenPLAY2 reads it only on its
	/// alpha path.
	/// </summary>
	private int sens;
	// Use this for initialization
	void Start(){
		
	}
	public void outToUp(){
		sens = -1;
		// Every third-level descendant must carry a UIAnchor or this throws; each pass overwrites
		// MasterObjectRefY, so the last one visited sets the distance for all items.
		foreach(Transform up in Group_Grid.transform){
			foreach(Transform uv in up.transform){
				foreach(Transform uaa in uv.transform){
					MasterObjectRefY = uaa.GetComponent<UIAnchor>().relativeOffset.y;
				}
			}
		}
		foreach(Transform uab in Group_Grid.transform){ //2.captura dos container
			foreach(Transform uac in uab.transform){ //3.captura dos GameObject
				// Fresh tables are built per item because ProxyTweenPLAY2 adds keys to them, and
				// Hashtable.Add throws on a key already present.
				Hashtable uad = new Hashtable();
				Hashtable uae = new Hashtable();
				uad.Add("time",50f);
				uad.Add("transition",iTween.TransitionChooser.ScriptableTransition);
				uad.Add("easetype",iTween.EaseType.easeOutCirc);
				uae.Add("time",100f);
				uae.Add("transition",iTween.TransitionChooser.ScriptableTransition);
				uae.Add("easetype",iTween.EaseType.easeInCirc);
				// The call order matters: each call rewrites the target's relativeOffset.y and the
				// second reads it back. With an offset of 0.2, the first gives a distance of
				// 10000.2 and sets -10000.2; the second gets 0.2, sets -0.2 and tweens from -0.2
				// to -MasterObjectRefY - 0.2.
				ProxyTweenPLAY2(uad,0,0,uac.gameObject,-10000f);
				ProxyTweenPLAY2(uae,0,-MasterObjectRefY,uac.gameObject,-10000f);
			}
		}	
	}
	public void outToDown(){
		sens = -1;
		foreach(Transform up in Group_Grid.transform){
			foreach(Transform uv in up.transform){
				foreach(Transform uaa in uv.transform){
					MasterObjectRefY = uaa.GetComponent<UIAnchor>().relativeOffset.y;
				}
			}
		}
		foreach(Transform uab in Group_Grid.transform){ //2.captura dos container
			foreach(Transform uac in uab.transform){ //3.captura dos GameObject
				Hashtable uad = new Hashtable();
				Hashtable uae = new Hashtable();
				uad.Add("time",50f);
				uad.Add("transition",iTween.TransitionChooser.ScriptableTransition);
				uad.Add("easetype",iTween.EaseType.easeOutCirc);
				uae.Add("time",100f);
				uae.Add("transition",iTween.TransitionChooser.ScriptableTransition);
				uae.Add("easetype",iTween.EaseType.easeInCirc);
				ProxyTweenPLAY2(uad,0,0,uac.gameObject,-10000f);
				// With an offset of 0.2, the first call leaves -10000.2, so this distance is
				// |-10000.2 + 10000| = 0.2 and the tween runs from -0.2 to
				// MasterObjectRefY - 0.2.
				ProxyTweenPLAY2(uae,0,MasterObjectRefY,uac.gameObject,-10000f);
			}
		}	
	}
	public void inFromUp(){
		sens = 1;
		foreach(Transform up in Group_Grid.transform){
			foreach(Transform uv in up.transform){
				foreach(Transform uaa in uv.transform){
					MasterObjectRefY = uaa.GetComponent<UIAnchor>().relativeOffset.y;
				}
			}
		}
		foreach(Transform uab in Group_Grid.transform){ //2.captura dos container
			foreach(Transform uac in uab.transform){ //3.captura dos GameObject
				Hashtable uad = new Hashtable();
				Hashtable uae = new Hashtable();
				uad.Add("transition",iTween.TransitionChooser.ScriptableTransition);
				uad.Add("easetype",iTween.EaseType.easeOutCirc);
				uad.Add("time",50f);
				uae.Add("transition",iTween.TransitionChooser.ScriptableTransition);
				uae.Add("easetype",iTween.EaseType.easeInCirc);
				uae.Add("time",100f);
				ProxyTweenPLAY2(uad,0,0,uac.gameObject,-10000f);
				// Starts one distance away and tweens back to the rebased origin; only the sign of
				// the start differs from inFromDown.
				ProxyTweenPLAY2(uae,-MasterObjectRefY,0,uac.gameObject,-10000f);
			}
		}	
	}
	public void AlphaBlackBackgroundOff(){
		Hashtable HT_alphaBackground = new Hashtable();
		// Starting from the live alpha lets a fade reverse midway without a jump.
		HT_alphaBackground.Add("from",blackBackground.GetComponent<UITexture>().alpha);
		HT_alphaBackground.Add("to",0f);
		HT_alphaBackground.Add("time",2f);
		HT_alphaBackground.Add("onupdate","TweenbackgroundAlphaPanel");
		HT_alphaBackground.Add("onupdatetarget",this.gameObject);
		HT_alphaBackground.Add("easetype","easeOutCubic");
		iTween.ValueTo(blackBackground,HT_alphaBackground);
	}
	public void AlphaBlackBackgroundOn(){
		Hashtable HT_alphaBackground = new Hashtable();
		HT_alphaBackground.Add("from",blackBackground.GetComponent<UITexture>().alpha);
		HT_alphaBackground.Add("to",1f);
		HT_alphaBackground.Add("time",1.5f);
		HT_alphaBackground.Add("onupdate","TweenbackgroundAlphaPanel");
		HT_alphaBackground.Add("onupdatetarget",this.gameObject);
		HT_alphaBackground.Add("easetype","easeOutCubic");
		iTween.ValueTo(blackBackground,HT_alphaBackground);
	}
	/// <summary>
	/// Receives each per-frame value of both overlay fades.
	/// </summary>
	void TweenbackgroundAlphaPanel(float alphaValue){
		blackBackground.GetComponent<UITexture>().alpha = alphaValue;
	}
	public void inFromDown(){
		sens = 1;
		foreach(Transform up in Group_Grid.transform){
			foreach(Transform uv in up.transform){
				foreach(Transform uaa in uv.transform){
					MasterObjectRefY = uaa.GetComponent<UIAnchor>().relativeOffset.y;
				}
			}
		}
		foreach(Transform uab in Group_Grid.transform){ //2.captura dos container
			foreach(Transform uac in uab.transform){ //3.captura dos GameObject
				Hashtable uad = new Hashtable();
				Hashtable uae = new Hashtable();
				uad.Add("transition",iTween.TransitionChooser.ScriptableTransition);
				uad.Add("easetype",iTween.EaseType.easeOutCirc);
				uad.Add("time",50f);
				uae.Add("transition",iTween.TransitionChooser.ScriptableTransition);
				uae.Add("easetype",iTween.EaseType.easeInCirc);
				uae.Add("time",100f);
				ProxyTweenPLAY2(uad,0,0,uac.gameObject,-10000f);
				ProxyTweenPLAY2(uae,MasterObjectRefY,0,uac.gameObject,-10000f);
			}
		}	
	}
	/// <summary>
	/// Float setters with the signature iTween uses for onupdate callbacks.
	/// </summary>
	void relativeOffsetXUpdate(float value){
		backgroundAttachment.transform.GetComponent<UIAnchor>().relativeOffset.x = value;
	}
	void relativeOffsetYUpdate(float value){
		backgroundAttachment.transform.GetComponent<UIAnchor>().relativeOffset.y = value;
	}
	/// <summary>
	/// Adds keys to _href, so each call needs its own table. Any TweenType other than alpha or y,
	/// or y on a target without UIAnchor, passes _from and _to unchanged.
	/// </summary>
	private void ProxyTweenPLAY2(Hashtable _href, float _from, float _to, GameObject _ref,float _YRef,string TweenType = "y"){
		GameObject masterProxyPLay = new GameObject();
		masterProxyPLay.name = "_follower_" + _ref.name;
		masterProxyPLay.transform.parent = this.gameObject.transform;
		masterProxyPLay.AddComponent(typeof(hackonupdateparams));
		masterProxyPLay.GetComponent<hackonupdateparams>().redirectTarget = _ref; //<<--- prototipo
		masterProxyPLay.GetComponent<hackonupdateparams>().TweenType = TweenType;
		// Alpha is recorded once per target from its first child, which must exist here; if that
		// child has several widget types, UITexture wins.
		if(_ref.GetComponent<hackRecInitValues>() == null){
			_ref.AddComponent(typeof(hackRecInitValues));
				if(_ref.transform.GetChild(0).GetComponent<UISprite>()){
					_ref.GetComponent<hackRecInitValues>().InitialAlpha = _ref.transform.GetChild(0).GetComponent<UISprite>().alpha;
				} 
				if(_ref.transform.GetChild(0).GetComponent<UILabel>()){
					_ref.GetComponent<hackRecInitValues>().InitialAlpha = _ref.transform.GetChild(0).GetComponent<UILabel>().alpha;
				}
				if(_ref.transform.GetChild(0).GetComponent<UITexture>()){
					_ref.GetComponent<hackRecInitValues>().InitialAlpha = _ref.transform.GetChild(0).GetComponent<UITexture>().alpha;
				}
		}
		masterProxyPLay.GetComponent<hackonupdateparams>().TweenType = TweenType;
		float offsetPosition = 0f;
		if(TweenType == "alpha"){
			if(sens == 1){
				if(_ref.transform.GetChild(0).GetComponent<UISprite>()){
					// The recorded alpha is scaled by 100 for the end value, e.g. 0.8 gives 80,
					// and the child is reset to _from so the fade starts there.
					_to = _ref.GetComponent<hackRecInitValues>().InitialAlpha*100;
					_ref.transform.GetChild(0).GetComponent<UISprite>().alpha = _from;
				} 
				if(_ref.transform.GetChild(0).GetComponent<UILabel>()){
					_to = _ref.GetComponent<hackRecInitValues>().InitialAlpha*100;
					_ref.transform.GetChild(0).GetComponent<UILabel>().alpha = _from;
				}
				if(_ref.transform.GetChild(0).GetComponent<UITexture>()){
					_to = _ref.GetComponent<hackRecInitValues>().InitialAlpha*100;
					_ref.transform.GetChild(0).GetComponent<UITexture>().alpha = _from;
				}
			} else {
			}
			offsetPosition = 0f;
		} else if(TweenType == "y" && _ref.GetComponent<UIAnchor>() != null){
			// The target jumps to _from minus this distance and both ends shift by it, so the
			// tween starts where the target now is.
			offsetPosition = Mathf.Abs(_ref.GetComponent<UIAnchor>().relativeOffset.y - _YRef);
			_ref.GetComponent<UIAnchor>().relativeOffset.y = _from - offsetPosition;	
		}
		_href.Add("from",_from - offsetPosition);
		_href.Add("to",_to - offsetPosition);
		_href.Add("onupdate","_onupdate");
		_href.Add("oncomplete","_oncomplete");
		// iTween calls the follower's _onupdate with each frame's value; the follower holds _ref
		// as its redirectTarget.
		_href.Add("oncompletetarget",masterProxyPLay);
		_href.Add("onupdatetarget",masterProxyPLay);
		iTween.ValueTo(masterProxyPLay,_href);
	}
	/// <summary>
	/// Same follower setup without rebasing or alpha handling, so _href must already hold from and
	/// to.
	/// </summary>
	private void ProxyTweenPLAY(Hashtable _href, GameObject _ref){
		GameObject masterProxyPLay = new GameObject();
		masterProxyPLay.name = "_follower_" + _ref.name;
		masterProxyPLay.transform.parent = this.gameObject.transform;
		masterProxyPLay.AddComponent(typeof(hackonupdateparams));
		masterProxyPLay.GetComponent<hackonupdateparams>().redirectTarget = _ref;  //<<--- prototipo
		_href.Add("onupdate","_onupdate");
		_href.Add("oncomplete","_oncomplete");
		_href.Add("oncompletetarget",masterProxyPLay);
		_href.Add("onupdatetarget",masterProxyPLay);
		iTween.ValueTo(masterProxyPLay,_href);
	}
}
