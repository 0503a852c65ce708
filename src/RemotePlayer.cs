/*
 * The copy of another client's player, made by PlayerBase in place of LocalPlayer. It reads back, in the
 * same order, the values LocalPlayer.OnPhotonSerializeView writes (the body's place, the animation state
 * and the view's rotation) and eases the copy toward them, keeps the view on the head, and answers the
 * RPCs the owner's LocalPlayer sends to the others: its shots, weapon, equipment and being hit.
 */
using UnityEngine;

public class RemotePlayer : MonoBehaviour
{
	public MatchPosition leftHandIK;
	public Transform _HeadBones;
	public Vector3 offsetPositionTete;
	public Transform _viewParent;

	public float lerpSpeed = 10f;

	private PhotonView m_photonView;
	private FPS_Animator m_animator;
	private FPS_Shooter m_shooter;
	private Vector3 m_position;
	private Quaternion m_rotation;
	private Quaternion m_viewRotation;

	void Awake()
	{
		m_photonView = GetComponent<PhotonView>();
		m_animator = GetComponent<FPS_Animator>();
		m_shooter = GetComponent<FPS_Shooter>();
		m_photonView.observed = this;
		m_position = transform.position;
		m_rotation = transform.rotation;
		m_viewRotation = Quaternion.identity;
	}

	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if (stream.isWriting)
			return;
		m_position = (Vector3)stream.ReceiveNext();
		m_rotation = (Quaternion)stream.ReceiveNext();
		m_animator.moveDirection = new Vector2((float)stream.ReceiveNext(), (float)stream.ReceiveNext());
		m_animator.running = (bool)stream.ReceiveNext();
		m_animator.shooting = (bool)stream.ReceiveNext();
		m_animator.plongeon = (bool)stream.ReceiveNext();
		m_animator.slide = (bool)stream.ReceiveNext();
		m_animator.actualState = (int)stream.ReceiveNext();
		m_animator.reload = (bool)stream.ReceiveNext();
		m_animator.reloadShoot = (bool)stream.ReceiveNext();
		m_animator.endReload = (bool)stream.ReceiveNext();
		m_animator.shooting = (bool)stream.ReceiveNext();
		m_animator.inclinaison = (float)stream.ReceiveNext();
		m_animator.curStateTransiton = (float)stream.ReceiveNext();
		m_animator.speed = (float)stream.ReceiveNext();
		m_animator.viewHeight = (float)stream.ReceiveNext();
		m_animator.win1 = (bool)stream.ReceiveNext();
		m_animator.win2 = (bool)stream.ReceiveNext();
		m_animator.loose = (bool)stream.ReceiveNext();
		m_animator.isOut = (bool)stream.ReceiveNext();
		m_viewRotation = (Quaternion)stream.ReceiveNext();
	}

	void Update()
	{
		float t = Time.deltaTime * lerpSpeed;
		transform.position = Vector3.Lerp(transform.position, m_position, t);
		transform.rotation = Quaternion.Lerp(transform.rotation, m_rotation, t);
		_viewParent.position = _HeadBones.position + transform.TransformDirection(offsetPositionTete);
		_viewParent.rotation = Quaternion.Lerp(_viewParent.rotation, m_viewRotation, t);
	}

	[RPC]
	void Fire(Vector3 position, Vector3 lookAt, PhotonMessageInfo _info)
	{
		m_shooter.FakeShoot(position, lookAt, (float)(PhotonNetwork.time - _info.timestamp), false);
	}

	[RPC]
	void InitWeapon(int _weaponID, int[] _upgradeID, int _colorID)
	{
		GameObject weapon = GetComponent<EquipmentBuilder>().SetWeapon(_weaponID, _upgradeID, _colorID);
		leftHandIK.destinationElement = weapon.transform.FindChild("LeftHandPosition");
		if (leftHandIK.destinationElement == null)
			leftHandIK.destinationElement = weapon.transform.FindChild("Parent").FindChild("LeftHandPosition");
		m_shooter.SetCanon(weapon.GetComponentInChildren<Canon>().transform, weapon.GetComponentInChildren<CanonBack>().transform);
	}

	[RPC]
	void InitEquipment(int[] _equipmentID, int[] _equipmentColorsID)
	{
		GetComponent<EquipmentBuilder>().SetPlayerEquipment(_equipmentID, _equipmentColorsID, GetComponent<PlayerParams>().actualTeam, true);
	}

	// The owner put its character at a spawn point (GM_Deathmatch sends it to all)
	[RPC]
	void SetPosition(Vector3 _position)
	{
		transform.position = m_position = _position;
	}

	[RPC]
	void GetHit()
	{
		m_animator.isOut = true;
	}
}
