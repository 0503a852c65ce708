/*
 * Fades two NGUI panels together for the solo index screen. outToDown runs an iTween value from 1
 * to 0, and inFromDown runs one from 0 to 1, each over 2 seconds with easeOutCirc.
 * PanelAlphaUpdate writes every step to both panels.
 */
using UnityEngine;
using System.Collections;

public class AnimationControllerSoloIndex : MonoBehaviour {

     public UIPanel Panel1;
     public UIPanel Panel2;
	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start () {

	}

	public void outToDown()
	{
            Hashtable argsPLAYTween;
            argsPLAYTween = new Hashtable();
            argsPLAYTween.Add("from", 1f);
            argsPLAYTween.Add("to", 0f);
            argsPLAYTween.Add("time", 2f);
            argsPLAYTween.Add("delay", 0f);
            argsPLAYTween.Add("easetype", "easeOutCirc");
            argsPLAYTween.Add("onupdate", "PanelAlphaUpdate");
            argsPLAYTween.Add("looptype", "none");
            iTween.ValueTo(gameObject, argsPLAYTween);
	}

    /// <summary>
    /// iTween calls this by name on this object at each step of the tween; Panel1 and Panel2 must
    /// both be assigned.
    /// </summary>
    public void PanelAlphaUpdate(float value)
    {
        Panel1.alpha = value;
        Panel2.alpha = value;

    }



	public void inFromDown()
    {
            Hashtable argsPLAYTween;
            argsPLAYTween = new Hashtable();
            argsPLAYTween.Add("from", 0f);
            argsPLAYTween.Add("to", 1f);
            argsPLAYTween.Add("time", 2f);
            argsPLAYTween.Add("delay", 0f);
            argsPLAYTween.Add("easetype", "easeOutCirc");
            argsPLAYTween.Add("onupdate", "PanelAlphaUpdate");
            argsPLAYTween.Add("looptype", "none");
            iTween.ValueTo(gameObject, argsPLAYTween);
	}


}
