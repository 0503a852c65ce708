/*
 * Passes each hit on this component straight to its assigned ImmovableTarget.
 */
using UnityEngine;

public class Cible : MonoBehaviour
{
    public ImmovableTarget target;
    
    public void Hit()
    {
        target.Hit();
    }
}
