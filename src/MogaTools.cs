/*
 * Gives static access to a single Moga_ControllerManager, finding or creating it on first use, and
 * resumes the controller when one is connected.
 */
using UnityEngine;

public class MogaTools
{
    private static Moga_ControllerManager mogaControllerManager;

    public static Moga_ControllerManager MogaControllerManager
    {
		get 
		{
			// Lookup order is cached reference, then a manager already in the scene, then a new
			// GameObject carrying a fresh manager.
			if(mogaControllerManager != null)
				return mogaControllerManager;

			//case : the Moga script is already in scene
			 mogaControllerManager = GameObject.FindObjectOfType<Moga_ControllerManager>();
			if(mogaControllerManager != null)
				return mogaControllerManager;

			//default case
			GameObject mgm = new GameObject("MogaControllerManager");
			return mogaControllerManager = mgm.AddComponent<Moga_ControllerManager>();
		}
    }

    public static bool mogaControllerConnected
    {
        // Reading this goes through MogaControllerManager, so it can create the manager as a side
        // effect.
        get { return MogaControllerManager.isControllerConnected(); }
    }

	public static void ForceResume()
	{
		 // onResume is called only when a controller is connected and sMogaController is set.
		 if(mogaControllerConnected && Moga_ControllerManager.sMogaController != null)
		 {
			Moga_ControllerManager.sMogaController.onResume();
		 }
	}
}
