/*
 * Plays the hand animation that matches the player's movement speed and posture, and places the
 * right hand at its starting local position plus an adjustable offset. Awake stores the hand's
 * start position and registers the four clips. Update picks a clip each frame.
 */
using UnityEngine;

public class IkManager : MonoBehaviour {

	private XFP_Player _XFPPlayer;
	private FPS_Motor _Motor;
	private Animation _Animator;
	public Transform rightHand;
	private Vector3 startPosition;
	public Vector3 currentOffset;
	public AnimationClip Idle;
	public AnimationClip Walk;
	public AnimationClip Crouch;
	public AnimationClip Crawl;
	public float walkSpeedFactor = 1;
	public float crouchpeedFactor = 1;
	public float crawlSpeedFactor = 1;

	void Awake()
	{
		startPosition = rightHand.localPosition;
		_XFPPlayer = transform.root.GetComponent<XFP_Player>();
		_Motor = _XFPPlayer.GetComponent<FPS_Motor>();
		_Animator = GetComponent<Animation>();
		_Animator.AddClip(Idle, Idle.name);
		_Animator.AddClip(Walk, Walk.name);
		_Animator.AddClip(Crouch, Crouch.name);
		_Animator.AddClip(Crawl, Crawl.name);
	}
	// Update is called once per frame
	void Update () {
		// Below 0.1 the idle clip plays. Otherwise the posture's clip plays at speed × factor; for
		// example, speed 2 with walkSpeedFactor 1.5 gives playback speed 3. Postures other than
		// crouch and crawl use the walk clip.
		float speed = _Motor.GetCurrentSpeed();
		if (speed < 0.1f)
		{
			_Animator.CrossFade(Idle.name);
		} else {
			switch (_XFPPlayer.currentPosture.posture) {
				case XFP_Player.Postures.Walk:
					_Animator[Walk.name].speed = speed * walkSpeedFactor;
					_Animator.CrossFade(Walk.name);
					break;
				case XFP_Player.Postures.Crouch:
					_Animator[Crouch.name].speed = speed * crouchpeedFactor;
					_Animator.CrossFade(Crouch.name);
					break;
				case XFP_Player.Postures.Crawl:
					_Animator[Crawl.name].speed = speed * crawlSpeedFactor;
					_Animator.CrossFade(Crawl.name);
					break;
				default:
					_Animator[Walk.name].speed = speed * walkSpeedFactor;
					_Animator.CrossFade(Walk.name);
					break;
			}
		}
		// The position is rebuilt from startPosition every frame, so the offset does not build up;
		// it is divided by 1000, so an offset of 5 moves the hand 0.005 local units.
		rightHand.localPosition = startPosition + currentOffset/1000f;
	}
}
