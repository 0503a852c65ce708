/*
 * Singleton that registers the device for Google Cloud Messaging push notifications and logs every
 * resulting event. GetInstance reuses a scene object named "Push", or instantiates the "Push"
 * resource, and caches its component. Start subscribes all handlers before calling register, so
 * the success callback can store the id.
 */
using System.Collections.Generic;
using UnityEngine;
using Prime31;

#region "Variables et Fonctions des Notifs PUSH"

public class PushFunction : MonoBehaviourGUI
{
    [HideInInspector]
    public string registrationId = string.Empty;

	private string gcmSenderId = "YOUR_GCM_SENDER_ID";

    private static PushFunction Instance;

    public static PushFunction GetInstance()
    {
        if (Instance == null)
        {
            // Lookup is by object name, so the instantiated copy is renamed to "Push" to be found
            // the same way later.
            GameObject _obj = GameObject.Find("Push");
            if (_obj == null)
            {
                _obj = Instantiate(Resources.Load("Push")) as GameObject;
                _obj.name = "Push";
            }

            Instance = _obj.GetComponent<PushFunction>();
        }

        return Instance;
    }

	void Start()
	{
		// listen for all GCM events
		GoogleCloudMessagingManager.notificationReceivedEvent += notificationReceivedEvent;
		GoogleCloudMessagingManager.registrationSucceededEvent += registrationSucceededEvent;
		GoogleCloudMessagingManager.unregistrationFailedEvent += unregistrationFailedEvent;
		GoogleCloudMessagingManager.registrationFailedEvent += registrationFailedEvent;
		GoogleCloudMessagingManager.unregistrationSucceededEvent += unregistrationSucceededEvent;
		
		GoogleCloudMessaging.register( gcmSenderId );
	}


	#region GCM Notifications

	void notificationReceivedEvent( Dictionary<string, object> dict )
	{
		DB_Debug.AddLog( "notificationReceivedEvent" );
		Prime31.Utils.logObject( dict );
	}


	/// <summary>
	/// registrationId stays empty until this event arrives. It is overwritten on every later
	/// successful registration.
	/// </summary>
	void registrationSucceededEvent( string _registrationId )
	{
		registrationId = _registrationId;

        DB_Debug.AddLog("registrationSucceededEvent: " + registrationId);
	}


	void unregistrationFailedEvent( string error )
	{
        DB_Debug.AddLog("unregistrationFailedEvent: " + error);
	}


	void registrationFailedEvent( string error )
	{
        DB_Debug.AddLog("registrationFailedEvent: " + error);
	}


	void unregistrationSucceededEvent()
	{
        DB_Debug.AddLog("UnregistrationSucceededEvent");
	}

	#endregion

}

#endregion
