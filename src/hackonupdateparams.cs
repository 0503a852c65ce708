/*
 * Passes tween values to a target: alpha fades its first child's sprite, label or texture, y sets
 * its anchor's vertical offset, and completion destroys this helper's own object.
 */
using UnityEngine;
using System;

public class hackonupdateparams : MonoBehaviour
{
    public GameObject redirectTarget;
	public String TweenType;
	public float _val;

	public hackonupdateparams()
	{
	}
	
	public void _onupdate(float val)
    {
		switch(TweenType)
		{
			case "alpha":
			// The incoming alpha is on a 0–100 scale, so 50 becomes 0.5, and GetChild(0) requires
			// the target to have a child.
			if(val!=0) val /= 100;
				if(redirectTarget.transform.GetChild(0).GetComponent<UISprite>())
					redirectTarget.transform.GetChild(0).GetComponent<UISprite>().alpha = val;	

				if(redirectTarget.transform.GetChild(0).GetComponent<UILabel>())
					redirectTarget.transform.GetChild(0).GetComponent<UILabel>().alpha = val;	

				if(redirectTarget.transform.GetChild(0).GetComponent<UITexture>())
					redirectTarget.transform.GetChild(0).GetComponent<UITexture>().alpha = val;

				_val=val;
				break;
				
			case "y":
				if(redirectTarget.GetComponent<UIAnchor>())
					redirectTarget.GetComponent<UIAnchor>().relativeOffset.y = val;
				
				break;
		}
		
	}

	public void _oncomplete()
	{
		Destroy(gameObject);
	}
	
}
