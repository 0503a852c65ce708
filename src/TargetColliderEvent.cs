/*
 * Passes a Hit call on this object on to the linked target's GetHit.
 */
using UnityEngine;

public class TargetColliderEvent : MonoBehaviour {

	public BaseTarget target;
    
    public void Hit()
    {
        target.GetHit();
    }
}
