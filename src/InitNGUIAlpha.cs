/*
 * Sets alpha to initalpha at Start on whichever of UILabel, UITexture and UISprite this object
 * has; each one present is set, and with none nothing changes.
 */
using UnityEngine;


public class InitNGUIAlpha : MonoBehaviour 
{
    public float initalpha;

	// Use this for initialization
	void Start () 
	{
        if (gameObject.transform.GetComponent<UILabel>())
            gameObject.transform.GetComponent<UILabel>().alpha = initalpha;
        if (gameObject.transform.GetComponent<UITexture>())
            gameObject.transform.GetComponent<UITexture>().alpha = initalpha;
        if (gameObject.transform.GetComponent<UISprite>())
            gameObject.transform.GetComponent<UISprite>().alpha = initalpha;
	}
}
