/*
 * Wraps the Facebook plugin in one persistent scene object whose outcomes reach the game only
 * through events. init records whether publish permissions are wanted, starts the plugin, issues a
 * login with read permissions and subscribes the plugin's manager events. Those events drive a
 * chain of handlers: an opened session checks read and, if asked, publish permissions, requests
 * any that are missing, and finally sends one Graph request for the player's friends, name and
 * email, which lands in UserProfile. Two string fields, one per kind of pending operation, keep at
 * most one reauthorization and one Graph request in flight and tell the result handlers which case
 * they are handling. A second path built on coroutines fetches permissions and the profile over
 * HTTP with a fixed token.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// FR : C'est la class privée qui joue l'intérmédiaire entre l'implentation de l'SDK
///		Facebook en Editor et en Android/Ios.
///
/// Elle joue aussi le rôle d'intérmédiaire entre les différents scripts du jeu
/// et l'API. Elle fait en quelque sorte le filtre pour ne pas pouvoir appeler de
/// fonction en direct.
/// </summary>
public class WeldeRenFacebook : MonoBehaviour {
    /// <summary>
    /// Premet de recuperer l'unique instance de cette classe.
    /// </summary>
    /// <returns>The instance.</returns>
    public static WeldeRenFacebook GetInstance()
    {
        // Resolves the instance lazily in three steps: the cached static, else an existing scene
        // object named WeldeRenFacebook, else a copy of the Resources prefab of that name; the
        // object found must carry this component, or the result is null.
        if(Instance==null)
        {
            GameObject GO = GameObject.Find("WeldeRenFacebook");
            if(GO==null)
            {
                GO = Instantiate(Resources.Load("WeldeRenFacebook")) as GameObject;
                // Instantiate adds a clone suffix to the name, so the copy is renamed to make a
                // later Find by name locate it.
                GO.name = "WeldeRenFacebook";
            }
            Instance = GO.GetComponent<WeldeRenFacebook>();
        }
        return Instance;
    }
    
    private static WeldeRenFacebook Instance;
    /// <summary>
    /// Becomes true when HaveReadPermissions finds both read permissions; nothing in this class
    /// sets it back to false.
    /// </summary>
    private bool _isReadLogged;
    /// <summary>
    /// Becomes true when HaveWritePermissions finds both publish permissions; the Post_ methods
    /// check this cached flag rather than asking the plugin again.
    /// </summary>
    private bool _isWriteLogged;
    /// <summary>
    /// Read by SessionOpened and reauthorizationSucceededEvent to decide whether publish
    /// permissions must be granted before the profile is fetched.
    /// </summary>
    private bool PublishPermsWantedWithInit ;
    /// <summary>
    /// Empty while no reauthorization is pending, "READOK" or "WRITEOK" while a read or publish
    /// request is pending; both reauthorization handlers switch on it and then reset it to empty.
    /// </summary>
    private string Reauthorization_Operation = string.Empty ;
    /// <summary>
    /// Names the Graph request in flight; RequestForUserPrimaryDatas only sends while it is empty
    /// and graphRequestCompletedEvent picks its case from it.
    /// </summary>
    private string GraphRequest_Operation = string.Empty ;
    /// <summary>
    /// Holds the deserialized response of the "me/" request, with the keys friends, name and email,
    /// plus LastAccessToken on the mobile path when the session is valid.
    /// </summary>
    public  Dictionary<string,object> UserProfile;
    public  List<object> Friends;
    /// <summary>
    /// Used only by the coroutine path: the first entry of the permissions response, checked by key
    /// in Verifier_autorisationsEditor.
    /// </summary>
    private Dictionary<string,object> Permissions;
    
    /// <summary>
    /// Appended as the access_token parameter to both direct HTTP requests.
    /// </summary>
    private string ForceAccessToken = "YOUR_FACEBOOK_ACCESS_TOKEN";
    
    /// <summary>
    /// The code is one of the status names listed above _OnStatus; each call site passes its own
    /// hard-coded devID, so the same code can be traced back to the branch that raised it.
    /// </summary>
    public delegate void OnStatusEventHandler(string code, Int32 devID);
    public event OnStatusEventHandler OnStatusEvent;

    public delegate void OnDebugLogEventHandler(string message, Int32 code);
    public event OnDebugLogEventHandler OnDebugLogEvent	;

    public delegate void OnDataReadyEventHandler();
    public event OnDataReadyEventHandler OnDataReadyEvent;
    
    public delegate void OnLoadedEventHandler();
    public event OnLoadedEventHandler OnLogguedEvent;
    #region MonoBehaviour Functions
    void Awake()
    {
        // Keeps the object, its event subscriptions and the fetched profile alive across scene
        // loads.
        DontDestroyOnLoad(this.gameObject);		/// > Don't destroy this object between scene loading!
    }
    #endregion
    #region Primaries External Api Functions

	/// <summary>
	/// Init the plugin and try to restore a previous session 
	/// </summary>
	/// <param name="PublishPermsWantedWithInit">
	/// Is ask the write perms along with the "login". BE CAREFULL, THIS IS IT NOT YOUR RESPONSABILITY
	/// TO HANDLE THE WRITE PERMISSION REQUEST !!!!
	/// WRITE PERMISSION IS VERY PARANOIAC !!! SO THIS FONCTION WILL CHECK AND IF 
	/// NEEDED , WILL ASK ITSELF THE WRITE PERMISSIONS
	/// </param>
    public void init(bool _PublishPermsWantedWithInit = false)
    {
        // Must be stored before InitMobile, because the handlers it sets off read this flag.
        PublishPermsWantedWithInit = _PublishPermsWantedWithInit;
        InitMobile();
    }

    public Dictionary<string,System.Object> GetUserInfos()
    {
        return UserProfile;
    }
    
    public List<System.Object> GetFriends()
    {
        return Friends;
    }
    
    public bool isReadLogged()
    {
        return _isReadLogged;
    }
    public bool isWriteLogged()
    {
        return _isWriteLogged;
    }
    
    /// <summary>
    /// Publie l'image bytes avec le message msg, si le droit d'écriture est accordé.
    /// </summary>
    /// <param name="bytes">Image bytes.</param>
    /// <param name="msg">Message.</param>
    public void Post_Image(byte[] bytes, string msg){
        if(isWriteLogged())
        {
            // completionHandler receives the plugin's error or result once the post finishes.
            Prime31.Facebook.instance.postImage(bytes,msg,completionHandler);
        }
        else 
            _OnStatus("WRITEDENY",554);
    }

    public bool IsSessionValid()
    {
    	// Asks the plugin directly, unlike isReadLogged and isWriteLogged, which return cached
    	// flags.
    	return FacebookAndroid.isSessionValid();
    }

    public void Post_Text(string text){
        if(isWriteLogged()){
            Prime31.Facebook.instance.postMessage(text,completionHandler);
        }else
            _OnStatus("WRITEDENY",554);
    }
    
    public void Post_Multi(string text,string link,string title,string image_url,string image_title)
    {
        if(isWriteLogged())
        {
            Prime31.Facebook.instance.postMessageWithLinkAndLinkToImage(text,link,title,image_url,image_title,completionHandler);
        }
        else
            _OnStatus("WRITEDENY",555);
    }
    
    public void Post_Manual(string link, string title, string image_url, string image_title)
    {
        DB_Debug.AddLog("Post_Manual");
        if(isWriteLogged())
        {
            Dictionary<string,string> parameters = new Dictionary<string, string>()
            {
                {"link",link},
                {"name",title},
                {"picture",image_url},
                {"caption",image_title},
            };
            // Opens the plugin's stream.publish dialog; title is sent as name and image_title as
            // caption.
            FacebookAndroid.showDialog("stream.publish", parameters);
        }
        else
            _OnStatus("WRITEDENY",556);
    }

    #endregion
    #region External EventLauncher

	/**
	 * Details des status (On<Event><Status>)
	 * 
	 * Status : 	GRAPHFAILED				:	Une requete Graph_Request a échoué (peut être la cause d'une déconnexion internet)
	 * 				BUSY 					:	Facebook est déjà en traitement d'une requete (accés simultané impossible)
	 * 				DISCONNECTED 			:	Internet est Hors Service
	 * 				LOGINFAILED				:	Echec du login pour l'identification client utilisateur
	 * 				READDENY 				:	Permissions de lecture (email, user_friend) ont été refusé par l'utilisateur
	 * 				READY 					:	L'application facebook Kingdom-Knife est prête (vous pouvez accéder aux datas personnels de l'utilisateur
	 * 				WRITEACCEPT 			:	Les permissions d'écriture ont été autorisés par l'utilisateur
	 * 				WRITEDENY				:	Les permissions d'écriture ont été refusé par l'utilisateur
	 */
    void _OnStatus(String code, Int32 devID)
    {
        // Raising an event with no subscribers would throw a NullReferenceException, hence the
        // check; the other two raisers guard the same way.
        if( OnStatusEvent != null )
            OnStatusEvent(code,devID);
    }

    /// <summary>
    /// Launch the event when data are available.
    /// Give you all the information that you want about
    /// the user ?
    /// </summary>
    void _OnDataReady()
    {
        if(OnDataReadyEvent!=null)
            OnDataReadyEvent();
    }
    void _OnLoggued()
    {
        if(OnLogguedEvent!=null)
            OnLogguedEvent();
    }
    #endregion
    
    #region INIT Mobile / ANDROID / IOS
    void InitMobile()
    {
        FacebookAndroid.init();
        Login();

        // Each call adds the handlers again, so calling init twice makes every handler run twice
        // per event.
        InitCallback();
    }

    /// <summary>
    /// Example: granted ["email","user_friends"] with PublishPermsWantedWithInit true and no
    /// publish permissions leads to OnLogguedEvent, then AskForWritePermission; the profile request
    /// is only sent later, from the WRITEOK case of reauthorizationSucceededEvent.
    /// </summary>
    void SessionOpened()
    {
        DB_Debug.AddLog("Session is open"); 

        #region Cas déja loggé
        // Tout est déjà ok ?
        if(!HaveReadPermissions())
        {
            AskForReadPermission();
        }
        else
        {
            // The only place OnLogguedEvent is raised, so it fires only when read permissions were
            // already granted at session open.
            _OnLoggued();
            // Ask for Write Perm too ?
            if(PublishPermsWantedWithInit)
            {
                if(!HaveWritePermissions())
                {
                    AskForWritePermission();
                }
                else
                    RequestForUserPrimaryDatas();
            }
            else{
                RequestForUserPrimaryDatas();
            }
        }
        #endregion
    }
    
    #region Permission Reading ##########################
    /// <summary>
    /// Array of the permission string that we need to read
    /// the user datas 
    /// </summary>
    /// <returns><c>true</c>, if have read permissions was hi, <c>false</c> otherwise.</returns>
    bool HaveReadPermissions()
    { 
        List<System.Object> perms = null;
        
        perms = FacebookAndroid.getSessionPermissions();

        // Both names must be present as exact strings; a list holding only "email" returns false
        // and leaves _isReadLogged unchanged.
        if(perms.Contains("email") && perms.Contains("user_friends"))
        {
            #region Yes have all perms
            DB_Debug.AddLog("Is totaly logged with read permissions"); 
            
            _isReadLogged = true;
            return true;
            #endregion
        }

        #region No not all perms
        DB_Debug.AddLog("Is not totaly logged with read permissions"); 
        return false;
        #endregion
    }
    /// <summary>
    /// Ask the read permission until the user accept it
    /// This event need to be launched at the start of the softqaee
    /// </summary>
    void AskForReadPermission()
    {
        #region No other tread
        // An empty field means no reauthorization is pending; marking it before the plugin call
        // lets the result handler know this was a read request.
        if(Reauthorization_Operation==string.Empty)
        {
            Reauthorization_Operation = "READOK";
            DB_Debug.AddLog("Asking for read permission");
            string[] perms = new string[]{"email",
                "user_friends"};
            // The answer arrives later through reauthorizationSucceededEvent or
            // reauthorizationFailedEvent, which both clear the field.
            FacebookAndroid.reauthorizeWithReadPermissions(perms);
        }
        else
        {
            #region Processing an other thread
            DB_Debug.AddLog("Fail, other tread in progress");
            // The request is dropped, not queued; the reauthorization already pending goes on.
            _OnStatus("BUSY",654654654);
            #endregion
        }
        #endregion
    }
    /// <summary>
    /// When the user access 
    /// </summary>
    void reauthorizationSucceededEvent()
    {
        DB_Debug.AddLog("Reauthorization succeeded!");
        switch(Reauthorization_Operation)
        {
        case "READOK":
            // Example: read request accepted with publish permissions not wanted and both read
            // permissions now present leads to RequestForUserPrimaryDatas; if one is still
            // missing, only READDENY is raised and nothing is fetched.
            if(!PublishPermsWantedWithInit)
            {
                #region basic notices
                if(HaveReadPermissions())
                {

                    RequestForUserPrimaryDatas();
                }
                else
                {
                    _OnStatus("READDENY",8754878);
                }
                #endregion
            }
            else
            {
                #region Asking For Write Permissions too
                if(!HaveWritePermissions())
                {
                    Reauthorization_Operation = string.Empty;
                    AskForWritePermission();
                    return;
                }
                else
                {
                    // Publish permissions were already granted, so WRITEACCEPT is reported before
                    // the read permissions are checked again.
                    _OnStatus("WRITEACCEPT",45512);
                    if(HaveReadPermissions())
                    {
                        RequestForUserPrimaryDatas();
                    }
                    else
                    {
                        _OnStatus("READDENY",46542);
                    }
                }
                #endregion
            }
            break;
        case "WRITEOK":
            #region Basics notices
            if(HaveWritePermissions())
            {
                _OnStatus("WRITEACCEPT",898794);
            }
            else
                _OnStatus("WRITEDENY",212124);
            
            // When publish permissions were wanted at init, the profile fetch was put off until
            // this answer, so it runs whether the write request was accepted or refused.
            if(PublishPermsWantedWithInit)
            {
                RequestForUserPrimaryDatas();
            }
            #endregion
            break;
        }
        // Cleared only after the switch, so every branch above still sees which operation
        // finished; afterwards a new Ask call can go ahead.
        Reauthorization_Operation = string.Empty;
    }
    
    void reauthorizationFailedEvent(string error)
    {
        DB_Debug.AddLog("reauthorizationFailedEvent: " + error);
        // A lost connection is recognized by this substring in the plugin's error text; any other
        // error is reported according to the operation that was pending.
        if(error.Contains("Unable to resolve host"))
        {
            #region NO INTERNET
            _OnStatus("DISCONNECTED",448784);
            #endregion
        }
        else
        {
            #region OTHER ERROR
            // With no pending operation neither case matches, and the error is only logged.
            switch(Reauthorization_Operation)
            {
            case "READOK":
                _OnStatus("READDENY",465454);
                break;
            case "WRITEOK":
                _OnStatus("WRITEDENY",54655);
                break;
            }
            #endregion
        }
        Reauthorization_Operation = string.Empty;
    }
    #endregion
    #region Datas Request ##########################
    /// <summary>
    /// Request For all the user main datas 
    /// Than final action ; it isn't need for READ user datas
    /// that the app has READ user datas permissions
    /// </summary>
    public void RequestForUserPrimaryDatas()
    {
        DB_Debug.AddLog("RequestForUserPrimaryDatas()1");
        // While another Graph request is marked, the call does nothing and raises no status.
        if(GraphRequest_Operation==string.Empty)
        {
            GraphRequest_Operation="RequestForUserPrimaryDatas";
            Dictionary<string,string> qs = new Dictionary<string, string>();
            // Asks the "me/" node for its friends, name and email fields in a single GET.
            qs.Add("fields", "friends,name,email");
            FacebookAndroid.graphRequest("me/", "GET", qs);
        }
    }
    void graphRequestCompletedEvent(object result)
    {
        DB_Debug.AddLog("graphRequestCompletedEvent()"+result);
        // Quelle type de graphRequest
        switch(GraphRequest_Operation)
        {
        case "RequestForUserPrimaryDatas":
            #region Have recovery the primaries datas
            DB_Debug.AddLog(result.GetType().ToString());
            // Assumes the plugin delivers the JSON object as a Dictionary; any other type throws
            // InvalidCastException here.
            UserProfile = (Dictionary<string,System.Object>)result;
            foreach(KeyValuePair<string,System.Object> pair in UserProfile)
            {
                DB_Debug.AddLog(" Key : " + pair.Key + " Value " + pair.Value.ToString());
            }
            DB_Debug.AddLog("1");
            // Set last accessToken
            if(FacebookAndroid.isSessionValid())
                UserProfile["LastAccessToken"] = FacebookAndroid.getAccessToken();
            DB_Debug.AddLog("2");
            
            DB_Debug.AddLog("3.1");
            Dictionary<string, System.Object> friendnode = (UserProfile["friends"] as Dictionary<string, System.Object>);
            Friends = friendnode["data"] as List<object>;
            
            DB_Debug.AddLog("4");
            GraphRequest_Operation = string.Empty;
            // OnDataReadyEvent fires before the READY status, and UserProfile is already filled
            // for both.
            _OnDataReady();
            _OnStatus("READY",5455554);
            DB_Debug.AddLog("READY"+5455554);
            #endregion
            break;

        }
    }
    
    void graphRequestFailedEvent(string error)
    {
        DB_Debug.AddLog("graphRequestFailedEvent: " + error);
        GraphRequest_Operation = string.Empty;
        // Same split as reauthorizationFailedEvent: DISCONNECTED for a host lookup failure,
        // GRAPHFAILED for anything else.
        if(error.Contains("Unable to resolve host"))
        {
            #region NO INTERNET
            _OnStatus("DISCONNECTED",11211);
            #endregion
        }
        else
        {
            #region OTHER ERROR
            _OnStatus("GRAPHFAILED",44878);
            #endregion
        }
    }
    #endregion
    #region Login ##########################
    void preLoginSucceededEvent()
    {
        DB_Debug.AddLog("preLoginSucceededEvent()1");
    }
    /// <summary>
    /// Echec de connexion autre que la raison CustomLogin
    /// Généralement on bloque
    /// </summary>
    void LoginFailed(string error)
    {
        DB_Debug.AddLog("Login failed : " + error);
        // The error text is only logged; subscribers receive just the code and devID.
        _OnStatus("LOGINFAILED",478784);
    }
    #endregion
    #region Permission Write ##########################
    bool HaveWritePermissions()
    {
        List<System.Object> perms = null;
        
        perms = FacebookAndroid.getSessionPermissions();
        
        // Both publish names must be present; having only one of them counts as not granted.
        if(perms.Contains("publish_actions") && perms.Contains("publish_stream"))
        {
            #region Yes have all perms
            DB_Debug.AddLog("Is totaly logged with full permissions"); 
            
            // Update result !
            _isWriteLogged = true;
            return true;
            #endregion
        }
        #region No not all perms
        DB_Debug.AddLog("Is not totaly logged with full permissions"); 
        return false;
        #endregion
    }
    void AskForWritePermission()
    {
        #region No other tread
        if(Reauthorization_Operation==string.Empty)
        {
            Reauthorization_Operation = "WRITEOK";
            DB_Debug.AddLog("Asking for Write permission");
            string[] perms = new string[]{"publish_actions","publish_stream"};
            // Requests the publish permissions with the EVERYONE audience setting.
            FacebookAndroid.reauthorizeWithPublishPermissions(perms,FacebookSessionDefaultAudience.EVERYONE);
        }
        else
        {
            #region Processing an other thread
            DB_Debug.AddLog("Fail ASKING WRITE PERMS : other similar tread in progress");
            _OnStatus("BUSY",654654654);
            #endregion
        }
        #endregion
    }
    #endregion
    
    public void LogOut()
    {
        // Only a valid session is logged out; the cached flags and UserProfile stay as they were.
        if( FacebookAndroid.isSessionValid())
                FacebookAndroid.logout();
    }
    
    #region INIT #########################################
    void InitCallback()
    {
        DB_Debug.AddLog("InitCallback  : ");
        FacebookManager.sessionOpenedEvent += SessionOpened;
        FacebookManager.preLoginSucceededEvent += preLoginSucceededEvent;
        FacebookManager.loginFailedEvent += LoginFailed;
        FacebookManager.reauthorizationFailedEvent += reauthorizationFailedEvent;
        FacebookManager.reauthorizationSucceededEvent += reauthorizationSucceededEvent;
        FacebookManager.graphRequestCompletedEvent += graphRequestCompletedEvent;
        FacebookManager.graphRequestFailedEvent += graphRequestFailedEvent;
    }
    #endregion
    

    /// <summary>
    /// Ask for loggin
    /// </summary>
    void Login()
    {
        DB_Debug.AddLog("Ask for loggin");
        string[] perms = new string[]{"email","user_friends"};                 
        // The granted permissions are only logged here; the choice below depends on session
        // validity alone.
        List<System.Object> permission_list = FacebookAndroid.getSessionPermissions();
        foreach(System.Object obj in permission_list)
        {
            DB_Debug.AddLog("Permission: "+obj.ToString());
        }
        
        
        // Check si session valide
        if(FacebookAndroid.isSessionValid())
            AskForReadPermission();
        else
            FacebookAndroid.loginWithReadPermissions(perms);
    }
    
    void completionHandler(string error, object result)
    {
        // Raised for every completion: on success the error is null and concatenating null adds
        // nothing, so the code is the prefix alone.
        _OnStatus("completionHandler :: "+error,6546584);
        if(error != null)
        {
            DB_Debug.AddLogError(error);
        }
        else
        {
            Prime31.Utils.logObject(result);
        }
    }
    #endregion
    #region INIT EDITOR ##########################
    /// <summary>
    /// Starts the HTTP chain, in which each step starts the next: read permissions, check them,
    /// then download the profile.
    /// </summary>
    void InitEditor()
    {
        DB_Debug.AddLog("InitEditor()");
        LirePermissionsEditor();
    }
    #region Readying process
    void LirePermissionsEditor()
    {
        DB_Debug.AddLog("LirePermissionsEditor()");
        // StartCoroutine by string finds the coroutine by its exact method name, so renaming
        // c_LirePermissionsEditor needs this string changed too.
        StartCoroutine("c_LirePermissionsEditor");
    }
    IEnumerator c_LirePermissionsEditor()
    {
        DB_Debug.AddLog(" c_LirePermissionsEditor()");
        // Cleared again when a data key comes back and on every failure exit.
        GraphRequest_Operation = "LirePermissionsEditor";

        string REQUETE = @"me/permissions?";
        WWW www = new WWW("https://graph.facebook.com/" + REQUETE + "&method=GET&format=json&suppress_http_code=1&access_token=" + ForceAccessToken);
        
        // check for errors
        float elapsedTime = 0.0f;
        // Waits one frame at a time for at most 10 seconds of summed frame time; at 60 frames per
        // second that is about 600 frames, after which the request still counts as unfinished and
        // EditorWWWFAIL is raised.
        while (!www.isDone)
        {
            elapsedTime += Time.deltaTime;
            if (elapsedTime >= 10.0f)
                break;
            yield return null;
        }
        
        if (!www.isDone || !string.IsNullOrEmpty(www.error))
        {
            DB_Debug.AddLog("Retour WWW Invalide !");
            GraphRequest_Operation = string.Empty;
            _OnStatus("EditorWWWFAIL",411542);
            yield break;
        }

        string response = www.text;
        // MiniJSON returns JSON objects as Dictionary<string, object> and arrays as List<object>,
        // which the casts here and below rely on.
        Dictionary<string, object> Response = (Dictionary<string, object>) MiniJSON.Json.Deserialize(response);

        
        if(Response.ContainsKey("error"))
        {
            DB_Debug.AddLog(" Echec mauvais token de debug !");
            GraphRequest_Operation = string.Empty;
            _OnStatus("EditorBADTOKEN",46542);
            yield break;
        }

        if(Response.ContainsKey("data"))
        {
            List<object> data = Response["data"] as List<object>; 
            // Only the first element of the data array is kept as the permission map.
            Permissions = data[0] as Dictionary<string,object>;
            GraphRequest_Operation=string.Empty;
            Verifier_autorisationsEditor();
        }
        else
        {
            DB_Debug.AddLog(" Identification OK, mais pas de data valide recue !");
            GraphRequest_Operation = string.Empty;
            _OnStatus("EditorBADDATA",465542);
        }
    }
    void Verifier_autorisationsEditor()
    {
        DB_Debug.AddLog("Verifier_autorisationsEditor()");
        
        // Only the presence of both keys is tested, not their values.
        if(Permissions.ContainsKey("email") && Permissions.ContainsKey("user_friends"))
        {
            object EMAIL = Permissions["email"];
            object FRIENDS = Permissions["user_friends"];
            object PUBLISH;
            Permissions.TryGetValue("publish_actions", out PUBLISH);
            DownloadUserProfileEditor();
        }
        else
        {
            DB_Debug.AddLog(" Verifier d'avoir donné toutes les permissions à l'application facebook en mode debug (dev");
            _OnStatus("EditorFORBIDDEN",465241);
        }           
    }
    void DownloadUserProfileEditor()
    {
        DB_Debug.AddLog(" DownloadUserProfileEditor()");
        StartCoroutine("_DownloadUserProfileEditor");
    }
    IEnumerator _DownloadUserProfileEditor()
    {
        DB_Debug.AddLog(" _DownloadUserProfileEditor()");
        // Empechement si une requête graph est déjà en cours
        if(GraphRequest_Operation!=string.Empty)
            yield break;

        GraphRequest_Operation = "DownloadUserProfileEditor";

        // Requete de téléchargement
        string REQUETE = @"me?fields=friends,name,email";
        // The fields are already in the query string, so the extra parameters are appended with a
        // leading ampersand.
        WWW www = new WWW("https://graph.facebook.com/" + REQUETE + "&method=GET&format=json&suppress_http_code=1&access_token=" + ForceAccessToken);

        
        // check for errors
        float elapsedTime = 0.0f;
        while (!www.isDone)
        {
            elapsedTime += Time.deltaTime;
            if (elapsedTime >= 10.0f)
                break;
            yield return null;
        }

        if (!www.isDone || !string.IsNullOrEmpty(www.error))
        {


            DB_Debug.AddLogError(string.Format("Fail !\n{0}", www.error));
            GraphRequest_Operation = string.Empty;
            _OnStatus("EditorWWWFAIL",411542);
            yield break;
        }

        // Traitement du texte retourné en JSON
        string response = www.text;
        
        UserProfile = (Dictionary<string, object>) MiniJSON.Json.Deserialize(response);


        Dictionary<string, System.Object> friendnode = (UserProfile["friends"] as Dictionary<string, System.Object>);
        Friends = friendnode["data"] as List<object>; 
        // Cleared before the events are raised, so a subscriber can start another request from its
        // handler.
        GraphRequest_Operation = string.Empty;
        _OnDataReady();
        _OnStatus("EditorAPPREADY",4633542);
        yield return true;
    }   
    #endregion
    #endregion
}
