/*
 * Turns this object around its Y axis, 20 seconds per half turn with linear easing. startRotate
 * heads to 180 degrees while the Z scale goes to 0.61, and endRotate heads to 360 while the Z
 * scale returns to 1. Each names the other as its iTween oncomplete, so the cycle repeats once
 * startRotate is called.
 */
using UnityEngine;
using System.Collections;

public class MainMenuCameraRotate : MonoBehaviour {

	void Awake () {
		startRotate();
	}

    void startRotate()
    {

        Hashtable argsPLAYTween;

        argsPLAYTween = new Hashtable();
	    argsPLAYTween.Add("rotation", new Vector3(0,180,0));
        argsPLAYTween.Add("time", 20f);
        argsPLAYTween.Add("easetype","linear");
        argsPLAYTween.Add("oncomplete", "endRotate");
        iTween.RotateTo(gameObject,argsPLAYTween);

        argsPLAYTween = new Hashtable();
	    argsPLAYTween.Add("z",0.61f);
        argsPLAYTween.Add("time", 20f);
        argsPLAYTween.Add("easetype","linear");
        iTween.ScaleTo(gameObject,argsPLAYTween);
    }

    void endRotate()
    {
        Hashtable argsPLAYTween;

        argsPLAYTween = new Hashtable();
	    argsPLAYTween.Add("rotation", new Vector3(0,360,0));
        argsPLAYTween.Add("time", 20f);
        argsPLAYTween.Add("easetype","linear");
        argsPLAYTween.Add("oncomplete", "startRotate");
        iTween.RotateTo(gameObject,argsPLAYTween);

        argsPLAYTween = new Hashtable();
	    argsPLAYTween.Add("z",1f);
        argsPLAYTween.Add("time", 20f);
        argsPLAYTween.Add("easetype","linear");
        iTween.ScaleTo(gameObject,argsPLAYTween);
    }

}
