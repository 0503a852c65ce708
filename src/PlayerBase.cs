/*
 * Sets up a freshly spawned character as either the local player or a remote copy, depending on
 * whether this client owns its PhotonView, and then removes itself. A remote copy gets a
 * RemotePlayer that takes over references from XFP_Player and FPS_View. It also loses its cameras,
 * audio listener, physics, movement, aiming and IK components.
 */
using UnityEngine;

public class PlayerBase : MonoBehaviour
{
	private PhotonView m_photonView;

	private void Awake()
	{
		m_photonView = GetComponent<PhotonView>();
		if (m_photonView.isMine)
		{
			base.gameObject.AddComponent<LocalPlayer>();
		}
		else
		{
			InitRemotePlayer();
		}
		UnityEngine.Object.Destroy(this);
	}

	private void InitRemotePlayer()
	{
		RemotePlayer remotePlayer = base.gameObject.AddComponent<RemotePlayer>();
		XFP_Player xfpPlayer = GetComponent<XFP_Player>();
		// References are copied into RemotePlayer before their source components are destroyed.
		remotePlayer.leftHandIK = xfpPlayer.leftHandIK;
		FPS_View fpsView = GetComponent<FPS_View>();
		remotePlayer._HeadBones = fpsView._HeadBones;
		remotePlayer.offsetPositionTete = fpsView.offsetPositionTete;
		GameObject viewParent = fpsView._viewParent.gameObject;
		remotePlayer._viewParent = viewParent.transform;
		Camera mainCamera = fpsView._MainCamera;
		// Unity supports only one active AudioListener, so removing the remote copy's listener
		// leaves the local player's as the one in use.
		UnityEngine.Object.Destroy(mainCamera.GetComponent<AudioListener>());
		UnityEngine.Object.Destroy(mainCamera.GetComponent<GUILayer>());
		UnityEngine.Object.Destroy(mainCamera.GetComponent("FlareLayer"));
		UnityEngine.Object.Destroy(mainCamera.GetComponent<Camera>());
		UnityEngine.Object.Destroy(fpsView._FPSCamera.GetComponent("FlareLayer"));
		UnityEngine.Object.Destroy(fpsView._FPSCamera.GetComponent<Camera>());
		UnityEngine.Object.Destroy(fpsView);
		UnityEngine.Object.Destroy(GetComponent<FPS_Motor>());
		UnityEngine.Object.Destroy(xfpPlayer);
		UnityEngine.Object.Destroy(GetComponent<Rigidbody>());
		UnityEngine.Object.Destroy(GetComponent<CapsuleCollider>());
		UnityEngine.Object.Destroy(GetComponent<FPS_Crosshair>());
		UnityEngine.Object.Destroy(GetComponent<FPS_AimManager>());
		UnityEngine.Object.Destroy(GetComponent<LockMouseFps>());
		UnityEngine.Object.Destroy(GetComponentInChildren<IkManager>());
	}
}
