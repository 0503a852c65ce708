/*
 * Shared public chat built on one networked PhotonChat object. The master client creates it
 * through GetInstance, and every copy registers itself as Instance in Awake. Sending calls the
 * AddChatEntry RPC on all clients, and each client appends the formatted line to its own local
 * list. The GUI window appears once GenerateTchat has been called and shows the list, with a text
 * field and a send button.
 */
using UnityEngine;
using System.Collections.Generic;

public class PhotonChat : MonoBehaviour
{
    public delegate void 	SimpleDelegate ();
    public 	delegate void 	StringDelegate (string s);

    public static PhotonChat    Instance;
    PhotonView                  PhotonV;

    public static SimpleDelegate    InstanceCallback;
    public 	StringDelegate              ChatEntryCallback;

    bool                        dataLoaded  = false;
    private List<string>        ChatEntries = new List<string>();
    public 	Rect                    windowRect = new Rect (0, 0, 400, 400);
    public Vector2              scrollPosition;
    string                      friendNameTextField = string.Empty;

    private void	Awake ()
    {
        Instance = this;
        PhotonV = GetComponent<PhotonView>();
    }

    public static PhotonChat    GetInstance ()
    {
        // Only the master client creates the object. Other clients get null until their copy of
        // the networked object arrives and its Awake sets Instance.
        if (Instance == null && PhotonNetwork.isMasterClient == true)
        {
            GameObject shareTchatGO = PhotonNetwork.Instantiate ("PhotonChat", Vector3.zero, Quaternion.identity, 0);
            Instance = shareTchatGO.GetComponent<PhotonChat>();
        }

        return (Instance);
    }

    [RPC]
    void AddChatEntry (string message, PhotonMessageInfo info)
    {
        string chatMessage = string.Empty;

        // Lines from the master client are wrapped in colour markup, with [FF9900] opening the
        // colour and [-] closing it.
        if (info.sender.isMasterClient == true)
        {
            chatMessage = "[FF9900]" + string.Format ("{0}: {1}", info.sender.name, message) + "[-]";
        }
        else
        {
            chatMessage = string.Format ("{0}: {1}", info.sender.name, message);
        }

        // Entries are kept only in memory on this client, and the list grows without limit.
        ChatEntries.Add (chatMessage);
    }

    void OnEnable ()
    {
    }

    void OnDisable ()
    {
    }

    public void	GenerateTchat ()
    {
        dataLoaded = true;
    }

    void    OnGUI ()
    {
        if (dataLoaded == true)
        {
            windowRect = GUI.Window (0, windowRect, FriendWindow, "Public Tchat");
        }
    }

    void    FriendWindow (int windowID)
    {
        scrollPosition = GUILayout.BeginScrollView (scrollPosition, GUILayout.Width (400), GUILayout.Height (100));
        foreach (string friend  in ChatEntries)
        {
            GUILayout.Label (friend);
        }

        GUILayout.EndScrollView ();

        // Send new message
        GUILayout.BeginHorizontal ();
        friendNameTextField = GUILayout.TextField (friendNameTextField);
        // Sending needs non-empty text, and the field keeps its text after sending.
        if (GUILayout.Button ("Send") == true && friendNameTextField != string.Empty)
        {
            SendChatMessage (friendNameTextField);
        }
        GUILayout.EndHorizontal ();
    }

    public List<string>     GetChatEntries ()
    {
        // This returns the live list, so callers see later messages and can change it.
        return (ChatEntries);
    }

    public void             SendChatMessage (string message)
    {
        PhotonV.RPC ("AddChatEntry", PhotonTargets.All, message);
    }
}
