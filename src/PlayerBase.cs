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
		XFP_Player component = GetComponent<XFP_Player>();
		remotePlayer.leftHandIK = component.leftHandIK;
		FPS_View component2 = GetComponent<FPS_View>();
		remotePlayer._HeadBones = component2._HeadBones;
		remotePlayer.offsetPositionTete = component2.offsetPositionTete;
		GameObject gameObject = component2._viewParent.gameObject;
		remotePlayer._viewParent = gameObject.transform;
		Camera mainCamera = component2._MainCamera;
		UnityEngine.Object.Destroy(mainCamera.GetComponent<AudioListener>());
		UnityEngine.Object.Destroy(mainCamera.GetComponent<GUILayer>());
		UnityEngine.Object.Destroy(mainCamera.GetComponent("FlareLayer"));
		UnityEngine.Object.Destroy(mainCamera.GetComponent<Camera>());
		UnityEngine.Object.Destroy(component2._FPSCamera.GetComponent("FlareLayer"));
		UnityEngine.Object.Destroy(component2._FPSCamera.GetComponent<Camera>());
		UnityEngine.Object.Destroy(component2);
		UnityEngine.Object.Destroy(GetComponent<FPS_Motor>());
		UnityEngine.Object.Destroy(component);
		UnityEngine.Object.Destroy(GetComponent<Rigidbody>());
		UnityEngine.Object.Destroy(GetComponent<CapsuleCollider>());
		UnityEngine.Object.Destroy(GetComponent<FPS_Crosshair>());
		UnityEngine.Object.Destroy(GetComponent<FPS_AimManager>());
		UnityEngine.Object.Destroy(GetComponent<LockMouseFps>());
		UnityEngine.Object.Destroy(GetComponentInChildren<IkManager>());
	}
}
