/*
 * Streams the player's position, rotation, animator flags and view rotation to the network on
 * every serialization tick. It also sends and handles RPCs for firing, hits, weapon and equipment
 * setup, spawn placement, spawn animation and activation. Awake caches the sibling components that
 * every other method uses, so it must run before any stream write or RPC. The Send methods raise
 * RPCs that Photon delivers to the [RPC] handlers below on each targeted client's copy of this
 * object.
 */
using UnityEngine;

public class LocalPlayer : MonoBehaviour
{

    private Transform m_transform;
    private PhotonView m_photonView;
    private FPS_Animator m_animator;
    private FPS_View m_view;
    private Transform _viewParent;
    private XFP_Player _XFPPlayer;
    private FPS_Shooter m_shooter;
	private PlayerParams _PlayerParams;

    private void Awake()
    {
        m_transform = GetComponent<Transform>();
        m_animator = GetComponent<FPS_Animator>();
        m_photonView = GetComponent<PhotonView>();
        m_view = GetComponent<FPS_View>();
        m_shooter = GetComponent<FPS_Shooter>();

        // Making this script the observed component is what causes Photon to call
        // OnPhotonSerializeView; unreliable sync sends state each tick without retransmission, so
        // a lost update is simply replaced by the next one.
        m_photonView.observed = this;
        m_photonView.synchronization = ViewSynchronization.Unreliable;

        _viewParent = GetComponent<FPS_View>()._viewParent;
        _XFPPlayer = GetComponent<XFP_Player>();
		_PlayerParams = GetComponent<PlayerParams>();
    }

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            // Values are written in a fixed order, and a reader must take them back in exactly
            // this order and type, so inserting or removing one field shifts every later field.
            stream.SendNext(m_transform.position);
            stream.SendNext(m_transform.rotation);
            stream.SendNext(m_animator.moveDirection.x);
            stream.SendNext(m_animator.moveDirection.y);
            stream.SendNext(m_animator.running);
            stream.SendNext(m_animator.shooting);
            stream.SendNext(m_animator.plongeon);
            stream.SendNext(m_animator.slide);
            stream.SendNext(m_animator.actualState);
            stream.SendNext(m_animator.reload);
            stream.SendNext(m_animator.reloadShoot);
            stream.SendNext(m_animator.endReload);
            stream.SendNext(m_animator.shooting);
            stream.SendNext(m_animator.inclinaison);
            stream.SendNext(m_animator.curStateTransiton);
            stream.SendNext(m_animator.speed);
            stream.SendNext(m_animator.viewHeight);
            stream.SendNext(m_animator.win1);
            stream.SendNext(m_animator.win2);
            stream.SendNext(m_animator.loose);
            stream.SendNext(m_animator.isOut);
            stream.SendNext(_viewParent.rotation);
        }
    }

    public void SendFireEvent(Vector3 position, Vector3 lookAt)
    {
        // PhotonTargets.All includes the sender, so the firing client also runs Fire and passes
        // local as true to FakeShoot.
        m_photonView.RPC("Fire", PhotonTargets.All, position, lookAt);
    }

    public void SendWeaponInitEvent(int _weaponID, int[] _upgradeID, int _colorID)
    {
        // OthersBuffered keeps the call on the server, so players who join later still receive
        // this setup; the sender does not run it itself.
        m_photonView.RPC("InitWeapon", PhotonTargets.OthersBuffered, _weaponID, _upgradeID, _colorID);
    }

    public void SendEquipmentInitEvent(int[] _equipmentID, int[] _equipmentColorsID)
    {
        m_photonView.RPC("InitEquipment", PhotonTargets.OthersBuffered, _equipmentID, _equipmentColorsID);
    }

    public void SendGetHitEvent()
    {
        // Only other clients receive GetHit; the sender does not run it.
        m_photonView.RPC("GetHit", PhotonTargets.Others);
    }

    [RPC]
    void Fire(Vector3 position, Vector3 lookAt, PhotonMessageInfo _info)
    {
        // Time elapsed since the call was sent: one sent at 100.20 and run at 100.35 gives 0.15
        // seconds.
        double deltaSeconds = PhotonNetwork.time - _info.timestamp;
        bool local = false;

        if (_info.sender.isLocal)
        {
            local = true;
        }

        m_shooter.FakeShoot(position, lookAt, (float)deltaSeconds, local);
    }

    [RPC]
    public void SetPosition(Vector3 _position)
    {
        m_transform.position = _position;
    }

    [RPC]
    public void SetRotation(Quaternion _rotation)
    {
        m_view.SetRotation(_rotation.eulerAngles);
    }

    [RPC]
    public void SetStartAnimation(int _StartPositionTypeIndex)
    {
		// The int is cast straight to the enum and stored even if it matches none of the four
		// cases, in which case no animator start flag is set.
		_PlayerParams.myStartPosition = (SpawnScript.StartPositionType)_StartPositionTypeIndex;
		switch (_PlayerParams.myStartPosition)
        {
            case SpawnScript.StartPositionType.Left:
                m_animator.startLeft = true;
                break;
            case SpawnScript.StartPositionType.Right:
                m_animator.startRight = true;
                break;
            case SpawnScript.StartPositionType.SprintLeft:
                m_animator.startSprintLeft = true;
                break;
            case SpawnScript.StartPositionType.SprintRight:
                m_animator.startSprintRight = true;
                break;
        }
    }

    [RPC]
    public void ActivatePlayer()
    {
        _XFPPlayer.ActivatePlayer();
    }

    [RPC]
    public void DesactivatePlayer()
    {
        _XFPPlayer.DesactivatePlayer();
    }
}
