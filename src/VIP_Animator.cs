/*
 * Sends speed and hurt to the child Animator on each physics step. Hurt is cleared right after it
 * is sent, so setting it shows for one FixedUpdate only.
 */
using UnityEngine;

public class VIP_Animator : MonoBehaviour
{
    Animator _animator;

    void Start()
	{
        _animator = GetComponentInChildren<Animator>();

        // Layers 0 and 1 both get full weight at start.
        _animator.SetLayerWeight(0, 1);
        _animator.SetLayerWeight(1, 1);
	}

    bool hurt;
    public bool Hurt
    {
        get { return hurt; }
        set { hurt = value; }
    }

    float speed;
    public float Speed
    {
      	get { return speed; }
    	set { speed = value; } 
    }

    void FixedUpdate()
	{
		SetAnimatorParams();
        ResetTempParams();
	}

    void SetAnimatorParams()
	{
        _animator.SetBool("hurt", hurt);
        _animator.SetFloat("speed", speed);
	}

    void ResetTempParams()
	{
        hurt = false;
	}
}
