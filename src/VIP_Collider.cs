/*
 * Reports any collider on the Target layer that enters this trigger to the linked VIP, passing
 * that collider's GameObject.
 */
using UnityEngine;

public class VIP_Collider : MonoBehaviour
{
    public VIP linkVIP;

    void OnTriggerEnter(Collider _other)
	{
        if (_other.transform.gameObject.layer == LayerMask.NameToLayer("Target"))
        {
       		linkVIP.GetHit(_other.transform.gameObject);
        }
	}
}
