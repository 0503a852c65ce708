/*
 * The state of the character's animation, set by XFP_Player, BallsManager and LocalPlayer/RemotePlayer,
 * and handed each frame to the Mecanim Animator of the model (a child), whose parameters carry the same
 * names ("Speed", "Direction" are read back by the footsteps' sound). The animation clips' events come back
 * through Animator_Events, which calls the six callbacks. applyHeight is the clip's curve of that name: at 1
 * the collider follows the pelvis (dive, slide).
 */
using UnityEngine;

public class FPS_Animator : MonoBehaviour
{
	public delegate void VoidDelegate();

	public VoidDelegate OnStartReload;
	public VoidDelegate OnEndReload;
	public VoidDelegate OnStartPlongeon;
	public VoidDelegate OnEndPlongeon;
	public VoidDelegate OnStartSlide;
	public VoidDelegate OnEndSlide;

	public Animator animator;

	public bool plongeon;
	public bool slide;
	public bool shooting;
	public bool running;
	public bool reload;
	public bool endReload;
	public bool reloadShoot;
	public bool isOut;
	public bool win1;
	public bool win2;
	public bool loose;
	public bool startLeft;
	public bool startRight;
	public bool startSprintLeft;
	public bool startSprintRight;

	public int actualState;
	public float curStateTransiton;
	public float applyHeight;
	public float inclinaison;
	public float speed;
	public float viewHeight;
	public float fireRate;
	public Vector2 moveDirection;

	void Awake()
	{
		if (animator == null)
			animator = GetComponentInChildren<Animator>();
	}

	public void ChangeStateTo(int _state, float _transitionSpeed)
	{
		actualState = _state;
		curStateTransiton = _transitionSpeed;
	}

	public void Reset()
	{
		plongeon = slide = shooting = running = reload = endReload = isOut = false;
		win1 = win2 = loose = startLeft = startRight = startSprintLeft = startSprintRight = false;
		moveDirection = Vector2.zero;
		speed = inclinaison = 0;
	}

	void Update()
	{
		if (animator == null)
			return;
		animator.SetFloat("Speed", speed);
		animator.SetFloat("Direction", moveDirection.x);
		animator.SetFloat("MoveY", moveDirection.y);
		animator.SetFloat("Inclinaison", inclinaison);
		animator.SetFloat("ViewHeight", viewHeight);
		animator.SetFloat("FireRate", fireRate);
		animator.SetFloat("Transition", curStateTransiton);
		animator.SetInteger("State", actualState);
		animator.SetBool("Plongeon", plongeon);
		animator.SetBool("Slide", slide);
		animator.SetBool("Shooting", shooting);
		animator.SetBool("Running", running);
		animator.SetBool("Reload", reload);
		animator.SetBool("EndReload", endReload);
		animator.SetBool("ReloadShoot", reloadShoot);
		animator.SetBool("IsOut", isOut);
		animator.SetBool("Win1", win1);
		animator.SetBool("Win2", win2);
		animator.SetBool("Loose", loose);
		animator.SetBool("StartLeft", startLeft);
		animator.SetBool("StartRight", startRight);
		animator.SetBool("StartSprintLeft", startSprintLeft);
		animator.SetBool("StartSprintRight", startSprintRight);
		applyHeight = animator.GetFloat("ApplyHeight");
	}
}
