/*
 * Moves the menu camera smoothly toward a target picked for each shop product type. Update eases a
 * cached position toward destPosition with SmoothDamp every frame. MoveCameraToDestination and
 * BackToStartPosition only change the target, while ResetPosition also snaps the camera to the
 * start.
 */
using UnityEngine;
using System.Linq;

[System.Serializable]
public class CameraDestination
{
	public HC_ShopProductMenu.ProductTypes type;
	public Transform destination;
}

public class Menu_CameraManager : MonoBehaviour
{
	public Camera currentCamera;
	public Transform personnage;
	public Transform startPosition;
	public float dampPosition = 2f;

	private Vector3 currentDestination;
	private Vector3 destPosition;
	private Vector3 curPosition;
	private Vector3 refVelocityPosition;
	public System.Collections.Generic.List<CameraDestination> destinations = new System.Collections.Generic.List<CameraDestination>();

	private void Start()
	{
		ResetPosition();
	}



	public void MoveCameraToDestination(HC_ShopProductMenu.ProductTypes _type)
	{
		// Récupère destination corrspondante
		var dest = destinations.Where(d => d.type == _type).FirstOrDefault();
		// With no matching entry, the error is logged and the previous target is kept.
		if (dest != null)
		{
			destPosition = dest.destination.position;
		}
		else
		{
			DB_Debug.AddLogError("Pas de destination pour " + _type);
		}
	}

	void Update()
	{
		// dampPosition is SmoothDamp's smooth time, roughly the number of seconds taken to reach
		// the target.
		curPosition = Vector3.SmoothDamp(curPosition, destPosition, ref refVelocityPosition, dampPosition);
		SetCameraPosition(curPosition);
	}

	/// <summary>
	/// Change la position de la caméra.
	/// </summary>
	/// <param name="_position"></param>
	public void SetCameraPosition(Vector3 _position)
	{
		currentCamera.transform.position = _position;
		// Reading the position back keeps curPosition in step when this is called from outside
		// Update.
		curPosition = currentCamera.transform.position;
	}

	public void BackToStartPosition()
	{
		destPosition = startPosition.position;
	}

	public void ResetPosition()
	{
		SetCameraPosition(startPosition.position);
		destPosition = startPosition.position;
	}
}
