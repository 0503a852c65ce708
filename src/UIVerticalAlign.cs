/*
 * Every frame, in play mode and in the editor, resets this object's x and z to zero and sets a
 * downward y offset from the two y scales.
 */
using UnityEngine;

[AddComponentMenu("NGUI/WELDEREN-Hacks/UI/UIVerticalAlign")]
[ExecuteInEditMode]
public class UIVerticalAlign : MonoBehaviour 
{
    public GameObject container = null;
    
    UIPanel mPanel;

    void Awake ()
    {
    
    }

	// Use this for initialization
	void Start ()
    {
	
	}

    void Update()
    {           
        if(container == null)
            return;
            
        // The y scales act as heights: container 100 and own 40 give y -30. Abs keeps the offset
        // downward even when this object is taller.
        base.transform.localPosition = new Vector3(0,-(Mathf.Abs(container.transform.localScale.y - base.transform.localScale.y)/2),0);
    }	
}
