/*
 * Unity's IK pass calls OnAnimatorIK, which aims the head at lookAtItem at full weight, or at zero
 * weight when switched off.
 */
using UnityEngine;

[ RequireComponent( typeof( Animator ) ) ]
public class HeadLook_Mecanim : MonoBehaviour {
    Animator _animator;
    public bool headLookActive = true;
    public Transform lookAtItem;

    void Awake() {
        _animator = GetComponent<Animator>();
    }

    void OnAnimatorIK() {
        if( headLookActive ) {
            _animator.SetLookAtPosition( lookAtItem.transform.position );
            _animator.SetLookAtWeight( 1f );
        }
        else {
            // Zero weight leaves the head to the animation clip.
            _animator.SetLookAtWeight( 0f );
        }
    }
}
