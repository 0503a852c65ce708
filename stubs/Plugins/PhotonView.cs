/*
 * Stands in for Photon PUN 1.x's PhotonView. An RPC runs its [RPC] method on this copy when the
 * targets include the local player, and goes through the relay (stubs/PhotonServer) to the same
 * view of the room's other players; buffered calls are kept there for later comers. Own code,
 * written from the callers in src/.
 */
using UnityEngine;

public class PhotonView : MonoBehaviour
{
	private int viewIdField;
	public int ownerId;
	public int group;
	public Component observed;
	public ViewSynchronization synchronization;
	public object[] instantiationData;

	/// <summary>Setting the id also sets the owner (the id's thousands), as Photon numbers views.</summary>
	public int viewID
	{
		get { return viewIdField; }
		set
		{
			viewIdField = value;
			ownerId = value / PhotonNetwork.MAX_VIEW_IDS;
		}
	}

	public bool isSceneView
	{
		get { return ownerId == 0; }
	}

	public PhotonPlayer owner
	{
		get { return PhotonPlayer.Find(ownerId); }
	}

	public bool isMine
	{
		get { return ownerId == PhotonNetwork.player.ID || (isSceneView && PhotonNetwork.isMasterClient); }
	}

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		PhotonCloud.SendRpc(this, methodName, target, null, parameters);
	}

	public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
	{
		PhotonCloud.SendRpc(this, methodName, PhotonTargets.Others, targetPlayer, parameters);
	}

	public override string ToString()
	{
		return string.Format("View ({0}) {1}", viewIdField, gameObject != null ? gameObject.name : "GO==null");
	}
}
