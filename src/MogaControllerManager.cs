/*
 * Owns the Android MOGA controller bridge for the whole time the app runs. Awake keeps the object
 * across scene loads, gets the current Unity activity through JNI, builds the Moga_Controller
 * wrapper and then calls init and onResume. App pause and resume and level loads are passed on as
 * onPause or onResume, and destruction calls onExit. When no manager exists, the instance getter
 * creates a GameObject with this component, so callers never get null.
 */
using UnityEngine;

public class MogaControllerManager : MonoBehaviour {
	
	// ------------------------------------------
	// PROPERTIES
	// ------------------------------------------
	
    public Moga_Controller mogaController; 
	
	private static MogaControllerManager Instance;
	public static MogaControllerManager instance
	{
		get
		{
			if (Instance == null)
			{
			    Instance = (MogaControllerManager)FindObjectOfType(typeof(MogaControllerManager));
				if (Instance == null){
					// AddComponent runs Awake right away, so the new manager connects to the
					// controller before it is returned.
					Instance = new GameObject("MogaControllerManager").AddComponent<MogaControllerManager>();					
				}					
			}
			return Instance;
		}
		set
		{
			Instance = value;
		}
	}
	
	// ------------------------------------------
	// INHERITED
	// ------------------------------------------
	
	void Awake() {		
		
        DontDestroyOnLoad(this.gameObject);
		
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");		
   		AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        // Only the class handle is released here, and the activity reference is still used below.
        unityPlayer.Dispose();
   		
        AndroidJavaObject MogaControllerInstance = Moga_Controller.getInstance(currentActivity);				
   		mogaController = new Moga_Controller(currentActivity, MogaControllerInstance);
		
        //initialize the library
        mogaController.init();
   		
        //resume the Moga service
        mogaController.onResume();
   	}
	
   	void OnApplicationPause(bool applicationPaused) {
        if( applicationPaused ) {
            if(mogaController != null)
                mogaController.onPause();
   		} else {
            if(mogaController != null)
   				mogaController.onResume();
   		}
	}
	
	/// <summary>
	/// The object survives scene loads, so the service is resumed after each one.
	/// </summary>
	void OnLevelWasLoaded(int loadLevelID) {
		if(mogaController != null)
			mogaController.onResume();
	}
	
   	void OnDestroy() {
        if(mogaController != null)
   			mogaController.onExit();
	}
	
	// ------------------------------------------
	// PUBLIC METHODS
	// ------------------------------------------
	
	public static bool isControllerConnected()
	{
		// Returns false without asking the device when Awake has not built the wrapper.
		if (instance.mogaController != null)
		{
			return instance.mogaController.getState(Moga_Controller.STATE_CONNECTION) == Moga_Controller.ACTION_CONNECTED;
		}
		else
			return false;
	}
}
