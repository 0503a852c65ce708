/*
 * Turns a local hit into a networked event. GetHit checks that this player is not already out and
 * that the game mode lets the shooter hit it. It then sends ReceiveHit to every client, along with
 * the shooter's owner ID. Each client runs its hit callback, reports the hit to the game mode and
 * shows the vanish effect.
 */
using UnityEngine;

public class FPS_Hit : MonoBehaviour
{
    PhotonView m_PhotonView;
    public float delayDisparition = 2.0f;
    public GameObject fxDisparition;
    bool isOut = false;

    public bool IsOut
    {
        get
        {
            return isOut;
        }
    }

    public void SetOut()
    {
        isOut = true;
    }

    void Awake()
    {
        m_PhotonView = GetComponent<PhotonView>();
    }

    public void GetHit(GameObject _Shooter, bool _headShot = false)
    {
        DB_Debug.AddLog("FPS_HIT - GetHit - " + !IsOut + " @ " + GM_Base.Instance.CanPlayerBeHit(gameObject,_Shooter));
        // IsOut changes only through SetOut and Reset; receiving a hit does not set it.
        if (!IsOut && GM_Base.Instance.CanPlayerBeHit(gameObject, _Shooter))
        {
            PhotonView t_ShooterView = _Shooter.GetComponent<PhotonView>();
            // The shooter is sent as its owner ID, so every client can name it without holding the
            // shooter's object.
            m_PhotonView.RPC("ReceiveHit", PhotonTargets.All, t_ShooterView.ownerId, _headShot);
        }
    }

    public void Reset()
    {
        isOut = false;
    }

    public delegate void SimpleDelegate(bool isMe);

    public SimpleDelegate sndPlayerHit;

    [RPC]
    void ReceiveHit(int _shooterID, bool _headShot)
    {
        // sndPlayerHit (the hit sound) gets true when the local player was the one hit.
        if (m_PhotonView.isMine)
        {
            if (sndPlayerHit != null) sndPlayerHit(true);
            if (_headShot)
            {
                DB_Debug.AddLog("I take a head shot by " + _shooterID);
            }
            else
            {
                DB_Debug.AddLog("I get hit by " + _shooterID);
            }

        }
        else if (sndPlayerHit != null)
        {
            sndPlayerHit(false);
        }
        GM_Base.Instance.OnPlayerHit(m_PhotonView.owner.ID, _shooterID);

        DB_Debug.AddLog(_shooterID + " puts " + m_PhotonView.owner.name + " OUT!");
        if (fxDisparition != null)
        {
            fxDisparition.SetActive(true);
        }
    }
}
