/*
 * Turns look input into camera orientation. Each frame, Update adds InputRotation, which is set
 * from outside and scaled by sensitivity, to an accumulated yaw and pitch, along with gyroscope
 * rates. It clamps both, then eases this object toward the yaw and the view parent toward the
 * pitch. The view parent follows the head bone every frame, and the field of view eases toward the
 * value set by ChangeFocale. Awake loads the player's aim settings and moves the model's meshes
 * onto the FPSCamera layer.
 */
using UnityEngine;

public class FPS_View : MonoBehaviour {
	
	Transform _transform;

	public Transform _viewParent;
	public Camera _MainCamera;
	public Camera _FPSCamera;
	public GameObject _modele;
	public Transform _HeadBones;
	
	public Vector2 sensitivity = new Vector2(3.5f, 3.5f);
	public Vector2 sensitivityModifier = new Vector2(1, 1);
	public float minimumX = -360F;
	public float maximumX = 360F;
	public float minimumY = -60F;
	public float maximumY = 60F;
	
	public Vector3 offsetPositionTete;
	public Vector2 offset = new Vector2(0,0);
	public Vector2 rotation = new Vector2(0,0);
	
	Quaternion originalRotation;
	
	public float mobileFactor = 1;
	public float pcFactor = 1;
	float currentFactor;
	
	public bool gyroAimEnabled = true;
	public bool gyroAimInvertAxis = false;
	public bool mogaInvertedYAxis = false;
	public float gyroAimSensitivity = .3f;
	
	#region Attenuation
	/*
	 * Facteur d'attenuation appliqué aux mouvements de la vu du joueur 
	 */
	public bool modeAttenuation = true;
	public float attenuationFactor = 8f;
	#endregion
	
	float clampValue = 10f;
	
	Quaternion actualQuaternion;
	Quaternion destQuaternion;
	
	Vector2 inputRotation;
	public Vector2 InputRotation
	{
		get
		{
			return inputRotation;
		}
		set
		{
			inputRotation = value;
		}
	}

	void Awake()
	{
		_transform = transform;
		InitRenderFPSCamera();		
		
		rotation.x = transform.eulerAngles.y;
		
		UnityEngine.Input.gyro.enabled = true;
		
		// Gyro and axis options are stored as the strings "true" or "false" and parsed. Both
		// sensitivity axes share one key, and a stored or default attenuationFactor of 10 replaces
		// the field's value.
		gyroAimEnabled = bool.Parse(PlayerPrefs.GetString("GyroEnable", "false")); 
		gyroAimInvertAxis = bool.Parse(PlayerPrefs.GetString("GyroAimInvertAxis", "false")); 
		mogaInvertedYAxis = bool.Parse(PlayerPrefs.GetString("MogaInvertedYAxis", "false")); 
		gyroAimSensitivity = PlayerPrefs.GetFloat("GyroAimSensitivity", 0.3f);
		attenuationFactor = PlayerPrefs.GetFloat("AttenuationFactor", 10f);
		sensitivity = new Vector2(PlayerPrefs.GetFloat("Sensitivity", 3.5f), PlayerPrefs.GetFloat("Sensitivity", 3.5f));
	}
		
	void InitRenderFPSCamera()
	{
		RecursivelyChangeLayer(_modele.transform);
	}
	
	/// <summary>
	/// Only descendants are visited: the root keeps its layer, and children on other layers are
	/// left unchanged but still searched.
	/// </summary>
	void RecursivelyChangeLayer(Transform element)
	{
		int nbChildren = element.childCount;
		
		for(int i = 0; i < nbChildren; i++)
		{
			Transform child = element.GetChild(i);
			if(child.gameObject.layer == LayerMask.NameToLayer("Default"))
			{
				child.gameObject.layer = LayerMask.NameToLayer("FPSCamera");
			}
			
			RecursivelyChangeLayer(child);
		}
	}
	
	void Start ()
	{
		// Captured before the first Update. destFieldOfView starts at the current view, so nothing
		// zooms until ChangeFocale is called.
		originalRotation = _viewParent.transform.localRotation;
		destFieldOfView = _MainCamera.fieldOfView;
		currentFactor = mobileFactor;
	}
	
	void Update()
	{	
		float valueX = inputRotation.x;
		float valueY = inputRotation.y;
		if(modeAttenuation && !MogaControllerManager.isControllerConnected())
		{
			// Without a Moga controller, input is bent through 2·sinh(x/attenuationFactor) and
			// clamped to ±10. Small input stays near linear and large input grows faster; with a
			// factor of 10, an input of 10 gives about 2.35.
			valueX = Mathf.Clamp(Mathf.Exp(inputRotation.x/attenuationFactor) - Mathf.Exp(-inputRotation.x/attenuationFactor), -clampValue, clampValue);
			valueY = Mathf.Clamp(Mathf.Exp(inputRotation.y/attenuationFactor) - Mathf.Exp(-inputRotation.y/attenuationFactor), -clampValue, clampValue);
		}
		// A connected Moga controller doubles the turn. offset adds a one-frame extra turn and is
		// cleared below, and mogaInvertedYAxis flips pitch whether or not a controller is
		// connected.
		rotation.x += (valueX * sensitivity.x * sensitivityModifier.x * currentFactor * 1.0f + offset.x) * (MogaControllerManager.isControllerConnected() ? 2 : 1);
		rotation.y += (valueY * sensitivity.y * sensitivityModifier.y * currentFactor * 1.0f + offset.y) * (MogaControllerManager.isControllerConnected() ? 2 : 1) * (mogaInvertedYAxis ? -1 : 1);
		
		if(UnityEngine.Input.gyro.enabled && gyroAimEnabled)
		{
			rotation.x -= UnityEngine.Input.gyro.rotationRateUnbiased.y * gyroAimSensitivity * (gyroAimInvertAxis ? -1 : 1);
			rotation.y += UnityEngine.Input.gyro.rotationRateUnbiased.x * gyroAimSensitivity * (gyroAimInvertAxis ? -1 : 1);
		}

		rotation.x = ClampAngle (rotation.x, minimumX, maximumX);
		rotation.y = ClampAngle (rotation.y, minimumY, maximumY);

		// Yaw turns about up and pitch about left, so a positive rotation.y tilts the view upward.
		var xQuaternion = Quaternion.AngleAxis (rotation.x, Vector3.up);
		var yQuaternion = Quaternion.AngleAxis (rotation.y, Vector3.left);

		_viewParent.position = _HeadBones.position + transform.TransformDirection(offsetPositionTete);
		destRotationX = originalRotation * xQuaternion;
		destRotationY = originalRotation * yQuaternion;
		
		offset = new Vector2();

		UpdateLerp();
		UpdateFieldOfView();
	}
	
	Quaternion destRotationX;
	Quaternion destRotationY;
	
	void UpdateLerp()
	{
		// At 60 fps, Time.deltaTime × 15 is 0.25, so each frame covers a quarter of the remaining
		// rotation.
		_transform.localRotation = Quaternion.Lerp(_transform.localRotation, destRotationX, Time.deltaTime * 15);
		_viewParent.localRotation = Quaternion.Lerp(_viewParent.localRotation, destRotationY, Time.deltaTime * 15);
	}
	
	float destFieldOfView;
	public float cameraRotationSpeed = 1f;
	public float lerpFocaleSpeed = 4f;
	void UpdateFieldOfView()
	{
		float newFOW = Mathf.Lerp(_MainCamera.fieldOfView, destFieldOfView, Time.deltaTime * lerpFocaleSpeed);
		_MainCamera.fieldOfView = newFOW;
		_FPSCamera.fieldOfView = newFOW;
	}
	
	public void SetRotation(Vector3 _rotation)
	{
		// Euler y maps to yaw and Euler x to pitch; the eased rotation catches up over the next
		// frames.
		rotation.x =  ClampAngle(_rotation.y, minimumX, maximumX);
		rotation.y = ClampAngle(_rotation.x, minimumY, maximumY);
		
	}
	
	public void Activate()
	{
		DB_Debug.AddLog("Activate view");
		_MainCamera.enabled = true;
		_MainCamera.GetComponent<AudioListener>().enabled = true;
		_FPSCamera.enabled = true;
	}
	
	public void Desactivate()
	{
		DB_Debug.AddLog("Desactivate view");
		_MainCamera.enabled = false;
		_MainCamera.GetComponent<AudioListener>().enabled = false;
		_FPSCamera.enabled = false;
	}
	
	public static float ClampAngle(float angle, float min, float max)
	{
		// Wraps only once by 360, then clamps: 370 becomes 10, and with pitch limits of ±60, 100
		// becomes 60.
		if (angle < -360F)
			angle += 360F;
		if (angle > 360F)
			angle -= 360F;

		return Mathf.Clamp(angle, min, max);
	}
	
	public void ChangeFocale(float _newFocale)
	{
		destFieldOfView = _newFocale;
	}
}
