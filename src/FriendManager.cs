/*
 * Shows and edits the player's friend list in an immediate-mode GUI window. Awake fetches the
 * online DataCom. OnEnable and OnDisable attach and detach handlers for add, delete and add-error
 * results. Each successful result replaces the friend list stored in GameData. The window lists
 * friends with invite and remove buttons plus an add field, and invitations are posted through a
 * coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FriendManager : MonoBehaviour
{

    /// <summary>
    /// OnGUI draws nothing until GenerateFriendList sets this flag.
    /// </summary>
    bool            dataLoaded = false;
    DataCom         _DataCommunication;
    public  Rect    windowRect = new Rect (50, 50, 400, 400);
    public Vector2 scrollPosition;
    string          friendNameTextField = string.Empty;

    void Awake ()
    {
        if (_DataCommunication == null)
        {
            _DataCommunication = DataCom.GetOnlineDataComInstance ();
        }
    }

    void OnEnable ()
    {
        _DataCommunication.AddFriendCallback += new DataCom.ListAddFriendCallback (AddFriendSuccess);
        _DataCommunication.AddFriendCallbackError += new DataCom.StringCallback (AddFriendFail);
        // Deletion reuses the add-success handler, because both results deliver the complete
        // friend list.
        _DataCommunication.DeleteFriendCallback += new DataCom.ListAddFriendCallback (AddFriendSuccess);
    }

    void OnDisable ()
    {
        _DataCommunication.AddFriendCallback -= new DataCom.ListAddFriendCallback (AddFriendSuccess);
        _DataCommunication.AddFriendCallbackError -= new DataCom.StringCallback (AddFriendFail);
        _DataCommunication.DeleteFriendCallback -= new DataCom.ListAddFriendCallback (AddFriendSuccess);
    }

    void    AddFriendSuccess (List<object> _friends)
    {
        // The list received replaces the stored one outright rather than being merged into it.
        GameData.GetInstance().datas.player.friends = _friends;
    }

    void    AddFriendFail (string _error)
    {
        PopupBuilder.GetInstance().CreateValidationPopup().Init("Add Friend Error", _error);
    }

    void    OnGUI ()
    {
        if (dataLoaded == true)
        {
            windowRect = GUI.Window (0, windowRect, FriendWindow, "My friends");
        }
    }

    IEnumerator         SendInvitation (string _friend)
    {
        WWWForm getForm = new WWWForm ();
        getForm.AddField ("friendPseudo", _friend);
        getForm.AddField ("password", "YOUR_PASSWORD");
        getForm.AddField ("myPseudo", GameData.GetInstance().datas.player.pseudo);

        // The request sends the three form fields by POST, and the coroutine waits for the request
        // to finish. Any error is only logged, so the user sees no feedback.
        WWW getWWW = new WWW (GlobalStaticParameters.InviteFriendUrl, getForm.data);
        yield return getWWW;
        if (getWWW.error != null)
        {
            Debug.Log (" connection error : " + getWWW.error);
        }
        else
        {
            Debug.Log (getWWW.text);
        }
    }

    void    FriendWindow (int windowID)
    {
        scrollPosition = GUILayout.BeginScrollView (scrollPosition, GUILayout.Width (400), GUILayout.Height (100));
        // Each entry is cast to string by the foreach, so a non-string element in the list throws.
        foreach (string friend  in GameData.GetInstance().datas.player.friends)
        {
            GUILayout.BeginHorizontal ();

            GUILayout.Label (friend);

            if (GUILayout.Button ("Inviter à jouer!"))
            {
                StartCoroutine (SendInvitation (friend));
            }

            if (GUILayout.Button ("X"))
            {
                _DataCommunication.DeleteFriend (friend);
            }

            GUILayout.EndHorizontal ();
        }

        GUILayout.EndScrollView ();

        // Add new friend
        GUILayout.BeginHorizontal ();
        friendNameTextField = GUILayout.TextField (friendNameTextField);
        // Adding needs a non-empty name. The field keeps its text after the request, so pressing
        // the button again sends the same name again.
        if (GUILayout.Button ("Add") == true && friendNameTextField != string.Empty)
        {
            _DataCommunication.AddFriend (friendNameTextField);
        }
        GUILayout.EndHorizontal ();
    }

    void    GenerateFriendList ()
    {
        dataLoaded  = true;
    }
}
