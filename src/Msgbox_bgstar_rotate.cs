/*
 * Spins this object around its Z axis from Awake onward. Each half turn, to 180 and then to 360
 * degrees, takes 5 seconds with linear easing, and iTween's oncomplete chains startRotate and
 * endRotate endlessly.
 */
using UnityEngine;
using System.Collections;

public class Msgbox_bgstar_rotate : MonoBehaviour {

    public Msgbox_bgstar_rotate() { }

	// Use this for initialization
	void Awake () {
        startRotate();
	}
	
    void startRotate()
    {

        Hashtable argsPLAYTween;

        argsPLAYTween = new Hashtable();
	    argsPLAYTween.Add("rotation", new Vector3(0,0,180));
        argsPLAYTween.Add("time", 5f);
        argsPLAYTween.Add("easetype","linear");
        argsPLAYTween.Add("oncomplete", "endRotate");
        iTween.RotateTo(gameObject,argsPLAYTween);
    }

    void endRotate()
    {
        Hashtable argsPLAYTween;

        argsPLAYTween = new Hashtable();
	    argsPLAYTween.Add("rotation", new Vector3(0,0,360));
        argsPLAYTween.Add("time", 5f);
        argsPLAYTween.Add("easetype","linear");
        argsPLAYTween.Add("oncomplete", "startRotate");
        iTween.RotateTo(gameObject,argsPLAYTween);
    }

}
