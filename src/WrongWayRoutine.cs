using UnityEngine;

public class WrongWayRoutine : MonoBehaviour 
{
	public GameObject blocker;
	public Material Mat_WrongWay;		// the material to paint the indicator in yellow
	public GameObject indicator;		// plane that say.. "wrong way"
	public GameObject MessageRelay;
	
	void Start () 
	{
		if(blocker!=null)
			blocker.SetActive(false);
		
		if(indicator!=null)
			indicator.SetActive(false);
	}
	
	public void ActivateBlocker()
	{
		blocker.SetActive(true);
	}
	
	void OnCollisionEnter (Collision collision)
	{
		// the flashing sign
		indicator.SetActive(true);
		
		// the UI message
		MessageRelay.gameObject.SendMessage("SayWrongWay", string.Empty);
		
		Invoke("RedoTransparent", 3f);
	}
	
	public void RedoTransparent ()
	{
		if (indicator!=null)
			indicator.SetActive(false);
	}
}
