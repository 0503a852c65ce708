/*
 * Draws the lobby screens with Unity's immediate-mode GUI and picks each frame's screen from
 * PhotonManager's connection state: region buttons with measured pings while disconnected, or,
 * once connected and in the lobby, a room browser, filter bar, player-name field and room-creation
 * form. Pressing FILTER starts PhotonManager's filtering coroutine, whose result comes back
 * through OnFilteringRoomListCompleted into roomList for RoomBrowser to draw. Joining a room fires
 * OnJoinedRoomCallback, which loads the scene named by the room's Map property with the message
 * queue paused. OnLevelWasLoaded then restarts the queue and saves the nickname.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System;

/// <summary>
/// Holds the lobby UI state between OnGUI calls; each immediate-mode control returns the edited
/// value every frame, so its field is reassigned from the control on each draw.
/// </summary>
public class PhotonGUI : MonoBehaviour
{
    #region - PRIVATE CLASS ATTRIBUTES -
    //Reference to the PhotonManager INSTANCE
    private PhotonManager m_PhotonManager = null;
    //Holds on to our Screen size it will get updated on ONGUI to fit whatever screenResolution we are running at
    private Vector2 m_screenSize = new Vector2();
    //Are we creating the room or not ?
    private bool creatingRoom = false;
    //What is being written to filter our rooms for (light filtering)
    private string nameFilter = string.Empty;
    //filtering for rooms with less players than
    private byte filterPlayers = 14;
    //Are we displaying full rooms ?
    private bool filterFull = false;
    //Are we displaying rooms with passwords ?
    private bool filterPwd = false;
    //Filtering the rooms for the map
    private string mapFilter = string.Empty;

    //Create room info
    private string roomName = string.Empty;
    private string mapName = string.Empty;
    /// <summary>
    /// Kept as text so it can be edited freely; RoomCreator strips non-digits as it is typed and
    /// parses it only when GO is pressed.
    /// </summary>
    private string maxPlayers = "14";
    /// <summary>
    /// Sent as the room's Password custom property; RoomBrowser and the filter treat an empty
    /// string as a room without a password.
    /// </summary>
    private string password = string.Empty;
    /// <summary>
    /// Scene names offered in the creation toolbar; the chosen entry becomes the room's Map
    /// property and is later passed to Application.LoadLevel, so each must name a scene in the
    /// build.
    /// </summary>
    private string[] mapstochose = new string[]
    {
        "Photon_Chantilly_2013",
        "Photon_Urban_Carparc"

    };
    /// <summary>
    /// Index into mapstochose returned by the toolbar, starting at the first map.
    /// </summary>
    private int selectedMap = 0;
    //Actual room List
    private RoomInfo[] roomList = new RoomInfo[0];
    //Scroll Position for rooms
    private Vector2 scrollPos;
    //the room we asked to join, if any
    private string joiningRoom;
    /// <summary>
    /// Text typed for the room in joiningRoom; each frame it is compared with that room's Password
    /// property, and a match sends the join request.
    /// </summary>
    private string secret;
    //Every 5 seconds ping the region !
    private string EULatency;
    private string USLatency;
    private string JPLatency;
    private string ASIALatency;
    /// <summary>
    /// Time.realtimeSinceStartup of the last GetPings call; DisconnectedGUI compares against it to
    /// repeat pings every 5 seconds.
    /// </summary>
    private float lastPing;
    #endregion

    #region - MONOBEHAVIOUR CALLBACKS -
    /// <summary>
    /// Kept across scene loads so OnLevelWasLoaded still runs after the map scene loads; the screen
    /// size is captured only here and is not refreshed when the resolution changes.
    /// </summary>
    void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
        // Finds or creates the manager here, because OnEnable, which runs next, subscribes to its
        // delegates.
        m_PhotonManager = PhotonManager.GetInstance();

        m_screenSize = new Vector2(Screen.width, Screen.height);
    }

    void Start()
    {
        //Get the playback name from the Unity prefs, if none then assig Windows username
        m_PhotonManager.PlayerName = PlayerPrefs.GetString("Nickname", System.Environment.UserName);
        //Do it again in case the PlayerPrefsValue was actually empt ?? weird situation that shouldn't happen
        if (m_PhotonManager.PlayerName == string.Empty)
        {
            m_PhotonManager.PlayerName = System.Environment.UserName;
        }
        // Starts the first round of region pings so latencies can appear as soon as the
        // disconnected screen draws.
        GetPings();
    }

    /// <summary>
    /// Paired with OnDisable so the handlers are detached whenever this component is disabled or
    /// destroyed.
    /// </summary>
    void OnEnable()
    {
        m_PhotonManager.OnFilteringRoomListCompleted += WhenRoomListReceived;
        m_PhotonManager.OnJoinedRoomCallback += WhenRoomJoined;
    }

    void OnDisable()
    {
        m_PhotonManager.OnFilteringRoomListCompleted -= WhenRoomListReceived;
        m_PhotonManager.OnJoinedRoomCallback -= WhenRoomJoined;
    }

    void OnGUI()
    {
        // Only the Connected and Disconnected states draw anything; any other state leaves the
        // screen empty for that frame.
        switch (m_PhotonManager.GetConnectionState())
        {
            case ConnectionState.Connected:
                // Connected but not yet in the lobby draws nothing, so the browser appears only
                // once the lobby is joined.
                if (m_PhotonManager.CheckIfInLobby())
                    ConnectedGUI();
                break;
            case ConnectionState.Disconnected:
                DisconnectedGUI();
                break;
            default:
                break;
        }
    }
    #endregion
    
    #region - PRIVATE FUNCTIONS -

    /// <summary>
    /// Shows either the full-screen creation window or the lobby layout: three windows stacked down
    /// the centre at 60% of screen width, then CREATE and FILTER buttons side by side near the
    /// bottom.
    /// </summary>
    private void ConnectedGUI()
    {
        if (creatingRoom)
        {
            RoomCreationGUI();
        }
        else
        {
            UnityEngine.GUILayoutOption[] uselessOptions = new GUILayoutOption[]
            {

            };
            if (GUILayout.Button("Disconnect", uselessOptions))
            {
                PhotonNetwork.Disconnect();
            }

            // For a 1000x800 screen the options window is 600x120 at (200, 0), the browser 600x400
            // at (200, 120) and the filters 600x160 at (200, 520), each starting where the one
            // above ends.
            Vector2 playerOptionsWindowSize = new Vector2(m_screenSize.x * 0.6f, m_screenSize.y * 0.15f);
            Rect playerOptionsRect = new Rect((m_screenSize.x / 2) - playerOptionsWindowSize.x / 2, 0, playerOptionsWindowSize.x, playerOptionsWindowSize.y);
            // Window ids 0, 1 and 2 must differ within a frame; RoomCreationGUI also uses id 0,
            // but the if/else above means it is never drawn alongside these.
            GUI.Window(0, playerOptionsRect, PlayerOptions, "Options");
            Vector2 browserWindowSize = new Vector2(m_screenSize.x * 0.6f, m_screenSize.y * 0.5f);
            Rect browserWindowRect = new Rect((m_screenSize.x / 2) - browserWindowSize.x / 2, playerOptionsWindowSize.y, browserWindowSize.x, browserWindowSize.y);
            GUI.Window(1, browserWindowRect, RoomBrowser, "Room Browser");

            Vector2 filtersWindowSize = new Vector2(m_screenSize.x * 0.6f, m_screenSize.y * 0.2f);
            Rect filterWindowRect = new Rect((m_screenSize.x / 2) - filtersWindowSize.x / 2, browserWindowRect.y + browserWindowSize.y, filtersWindowSize.x, filtersWindowSize.y);
            GUI.Window(2, filterWindowRect, FilterWindow, "Filters");

            Vector2 createFilterSize = new Vector2(m_screenSize.x * 0.15f, m_screenSize.y * 0.1f);
            // CREATE ends at the horizontal centre line and FILTER starts at it, both centred
            // vertically on 95% of the screen height.
            if (GUI.Button(new Rect((m_screenSize.x / 2) - createFilterSize.x, m_screenSize.y * 0.95f - createFilterSize.y / 2, createFilterSize.x, createFilterSize.y), "CREATE"))
            {
                // From the next frame only the creation window is drawn; the lobby layout stays
                // hidden while this flag is true, and no code in this class resets it.
                creatingRoom = true;
            }
            if (GUI.Button(new Rect(m_screenSize.x / 2, m_screenSize.y * 0.95f - createFilterSize.y / 2, createFilterSize.x, createFilterSize.y), "FILTER"))
            {
                // roomList is refreshed only when this is pressed, and it keeps the previous
                // result until the coroutine reports back.
                FilterRoomList();
            }
        }
    }

    /// <summary>
    /// Draws inside the Filters window; the three text fields share one horizontal row, while the
    /// two toggles use fixed pixel rects relative to the window.
    /// </summary>
    private void FilterWindow(int id)
    {
        UnityEngine.GUILayoutOption[] uselessOptions = new GUILayoutOption[]
        {
            
        };
        GUILayout.BeginHorizontal(uselessOptions);
        GUILayout.Label("Room Name:");
        nameFilter = GUILayout.TextField(nameFilter, GUILayout.Width(150));
        GUILayout.Label("Max Players:");
        byte players;
        // The field shows filterPlayers on every frame, so input that does not parse as 0 to 255,
        // such as letters or "300", is discarded on the next draw.
        if (byte.TryParse(GUILayout.TextField(filterPlayers.ToString(), GUILayout.Width(150)), out players))
            filterPlayers = players;
        GUILayout.Label("Map Name:");
        mapFilter = GUILayout.TextField(mapFilter, GUILayout.Width(150));
        
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        // Toggle positions are fixed pixel offsets inside the window and do not scale with screen
        // size.
        filterFull = GUI.Toggle(new Rect(255,50,100,50), filterFull, "Full");
        filterPwd = GUI.Toggle(new Rect(355, 50, 100, 50), filterPwd, "PWD");
    }

    /// <summary>
    /// The keys must match those PhotonManager.FilterRoomList looks up, and each key present turns
    /// its check on. Empty name and map filters keep every room, since any string contains the
    /// empty string.
    /// </summary>
    private void FilterRoomList()
    {
        System.Collections.Hashtable filters = new System.Collections.Hashtable();
        filters["RoomName"] = nameFilter;
        filters["DisplayFullRooms"] = filterFull;
        filters["DisplayPasswordedRoom"] = filterPwd;
        filters["MapName"] = mapFilter;
        m_PhotonManager.GetFilteredRoomList(filters);
    }

    /// <summary>
    /// Centres a window covering 90% of each screen dimension; for example, 1000x800 gives a
    /// 900x720 window at (50, 40).
    /// </summary>
    private void RoomCreationGUI()
    {
        Vector2 roomCreationWindowSize = new Vector2(m_screenSize.x * 0.9f, m_screenSize.y * 0.9f);
        Rect roomCreatorRect = new Rect((m_screenSize.x / 2) - roomCreationWindowSize.x / 2, m_screenSize.y * 0.5f - roomCreationWindowSize.y / 2, roomCreationWindowSize.x, roomCreationWindowSize.y);
        GUI.Window(0, roomCreatorRect, RoomCreator, "Create Room");
    }

    /// <summary>
    /// Draws the creation form; nothing is checked until GO is pressed, when maxPlayers must parse
    /// as an int.
    /// </summary>
    private void RoomCreator(int id)
    {

        GUILayout.Label("Room Name:");
        roomName = GUILayout.TextField(roomName, GUILayout.Width(150));
        GUILayout.Label("Max Players:");
        maxPlayers = GUILayout.TextField(maxPlayers, GUILayout.Width(150));
        // Removing non-digits keeps the text numeric while typing, so "1a4" becomes "14". An
        // emptied field, or a number too large for an int, fails the parse below, and GO then does
        // nothing.
        maxPlayers = Regex.Replace(maxPlayers, "[^0-9]", string.Empty);
        //Allow us to choose a map name
        selectedMap = GUILayout.Toolbar(selectedMap, mapstochose, GUILayout.Width(500));

        GUILayout.Label("Password:");
        password = GUILayout.TextField(password, GUILayout.Width(150));
        int players;
        // The && short-circuits, so the parse runs only on the frame the button is clicked, and
        // players holds the count handed to CreateRoom.
        if (GUI.Button(new Rect(m_screenSize.x / 2 - 100, m_screenSize.y * 0.75f - 50, 100, 50), "GO") && int.TryParse(maxPlayers, out players))
        {
            System.Collections.Hashtable properties = new System.Collections.Hashtable();
            properties["Password"] = password;
            // The scene name stored here is what WhenRoomJoined later loads.
            properties["Map"] = this.mapstochose[selectedMap];
            properties["FieldType"] = "0";
            // The room is created visible and open. Only Password and Map are listed for the
            // lobby, which lets RoomBrowser and the filter read them from RoomInfo; FieldType
            // stays in the room only.
            m_PhotonManager.CreateRoom(roomName, true, true, players, properties, new string[] { "Password", "Map" });
        }
    }

    /// <summary>
    /// Edits the name directly on PhotonNetwork through PlayerName; it is written to PlayerPrefs
    /// only when a map level loads.
    /// </summary>
    private void PlayerOptions(int id)
    {
        UnityEngine.GUILayoutOption[] uselessOptions = new GUILayoutOption[]
        {
            
        };
        GUILayout.BeginHorizontal(uselessOptions);
        GUILayout.Label("Player Name:");
        m_PhotonManager.PlayerName = GUILayout.TextField(m_PhotonManager.PlayerName, GUILayout.Width(150));
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
    }

    /// <summary>
    /// Draws a header row, then one scrolling row per entry in roomList with a JOIN button or
    /// password field, the player count, the room name and the map.
    /// </summary>
    private void RoomBrowser(int id)
    {
        if (roomList.Length == 0)
        {
            UnityEngine.GUILayoutOption[] uselessOptions = new GUILayoutOption[]
            {
                
            };
            GUILayout.Label("No rooms running at the moment.\nYou can wait or create a room yourself.", uselessOptions);
        }
        else
        {
            UnityEngine.GUILayoutOption[] uselessOptions = new GUILayoutOption[]
            {
                
            };
            GUILayout.BeginHorizontal(uselessOptions);
            GUILayout.Space(110);
            GUILayout.Label("Players", GUILayout.Width(110));
            GUILayout.Label("Title", uselessOptions);
            GUILayout.Label("Map", uselessOptions);
            GUILayout.EndHorizontal();

            scrollPos = GUILayout.BeginScrollView(scrollPos, uselessOptions);

            foreach (RoomInfo room in roomList)
            {
                string strPlayerCount = room.playerCount + "/" + room.maxPlayers;
                // A maxPlayers below 1 is shown as just the current count, so 3 players reads "3"
                // instead of "3/0".
                if (room.maxPlayers < 1) strPlayerCount = string.Empty + room.playerCount;

                GUILayout.BeginHorizontal(uselessOptions);
                GUILayout.Space(10);
                // Pressing JOIN only marks the room; on later frames this branch either shows a
                // password field and joins once the typed text equals the room's Password, or
                // requests the join right away when that property is empty.
                if (joiningRoom == room.name)
                {
                    if ((room.customProperties["Password"] as string) != string.Empty)
                    {
                        secret = GUILayout.TextField(secret, GUILayout.Width(50));
                        if (secret == room.customProperties["Password"].ToString())
                            m_PhotonManager.JoinRoomByName(room.name);
                    }
                    else
                        m_PhotonManager.JoinRoomByName(room.name);
                }
                else
                    if (GUILayout.Button("JOIN", GUILayout.Width(100))) joiningRoom = room.name;
                GUILayout.Label("    " + strPlayerCount, GUILayout.Width(110));
                GUILayout.Label(room.name, uselessOptions);
                // Convert.ToString turns a missing Map property into an empty string instead of
                // throwing.
                GUILayout.Label(Convert.ToString(room.customProperties["Map"]), uselessOptions);
                GUILayout.EndHorizontal();
            }

            GUILayout.EndScrollView();
        }
    }

    /// <summary>
    /// Shown while disconnected: region buttons in one area and the latest pings in another, with
    /// pings re-requested every 5 seconds of real time.
    /// </summary>
    private void DisconnectedGUI()
    {
        //Every 5 seconds ask for ping
        if ((Time.realtimeSinceStartup) >
            (lastPing + 5))
        {
            GetPings();
        }
        // Uses the live Screen size rather than m_screenSize; for 1000x800 the button area starts
        // at (400, 240) and the ping area at (600, 240), each 800x480.
        Rect connectionRect = new Rect(Screen.width / 2 - Screen.width * 0.1f, Screen.height / 2 - Screen.height * 0.2f,
            Screen.width * 0.8f, Screen.height * 0.6f);
        UnityEngine.GUILayoutOption[] uselessOptions = new GUILayoutOption[]
            {
                
            };
        GUILayout.BeginArea(connectionRect);
        // Each button connects straight to that region's host and skips the best-region search.
        if (GUILayout.Button("EUROPE", GUILayout.Width(Screen.width * 0.2f), GUILayout.Height(Screen.height * 0.1f)))
        {
            m_PhotonManager.ConnectToPhoton(PhotonManager.Regions.EU);
        }
        if (GUILayout.Button("USA", GUILayout.Width(Screen.width * 0.2f), GUILayout.Height(Screen.height * 0.1f)))
        {
            m_PhotonManager.ConnectToPhoton(PhotonManager.Regions.US);
        }
        if (GUILayout.Button("JAPAN", GUILayout.Width(Screen.width * 0.2f), GUILayout.Height(Screen.height * 0.1f)))
        {
            m_PhotonManager.ConnectToPhoton(PhotonManager.Regions.JP);
        }
        if (GUILayout.Button("ASIA", GUILayout.Width(Screen.width * 0.2f), GUILayout.Height(Screen.height * 0.1f)))
        {
            m_PhotonManager.ConnectToPhoton(PhotonManager.Regions.ASIA);
        }
        GUILayout.EndArea();

        Rect pingRect = new Rect(Screen.width / 2 + Screen.width * 0.1f, Screen.height / 2 - Screen.height * 0.2f,
            Screen.width * 0.8f, Screen.height * 0.6f);
        GUILayout.BeginArea(pingRect);
        // The boxes follow the same EU, US, JP, ASIA order as the buttons.
        GUILayout.Box(EULatency, GUILayout.Width(50), GUILayout.Height(Screen.height * 0.1f));
        GUILayout.Box(USLatency, GUILayout.Width(50), GUILayout.Height(Screen.height * 0.1f));
        GUILayout.Box(JPLatency, GUILayout.Width(50), GUILayout.Height(Screen.height * 0.1f));
        GUILayout.Box(ASIALatency, GUILayout.Width(50), GUILayout.Height(Screen.height * 0.1f));
        GUILayout.EndArea();
    }

    /// <summary>
    /// The time is stamped before the request, so the 5 second interval counts from sending, not
    /// from the replies, which arrive later through WhenPingIsDone, one per region.
    /// </summary>
    private void GetPings()
    {
        lastPing = Time.realtimeSinceStartup;
        PhotonPing.GetInstance().PingAllRegions(WhenPingIsDone);
    }

    private void WhenPingIsDone(PhotonManager.Regions region, int ping)
    {
        //We don't want to display failed (negative) pings
        if (ping < 0)
        {
            return;
        }
        // Each reply overwrites only its own region's text, so replies may arrive in any order.
        switch (region)
        {
            case PhotonManager.Regions.EU:
                EULatency = ping.ToString();
                break;
            case PhotonManager.Regions.US:
                USLatency = ping.ToString();
                break;
            case PhotonManager.Regions.JP:
                JPLatency = ping.ToString();
                break;
            case PhotonManager.Regions.ASIA:
                ASIALatency = ping.ToString();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Prints connection state, server address, ping and player name as labels; like other
    /// GUILayout calls, it draws only when called during OnGUI.
    /// </summary>
    private void DebugGUI()
    {
        GUILayout.Label("Connection state: " + m_PhotonManager.GetConnectionState());
        GUILayout.Label("Server: " + PhotonNetwork.ServerAddress);
        GUILayout.Label("Ping: " + m_PhotonManager.GetPing());
        GUILayout.Label("PlayerName: " + m_PhotonManager.PlayerName);
    }

    //Happens when we join a game !!
    private void WhenRoomJoined()
    {
        //Set it back to false
        PhotonNetwork.isMessageQueueRunning = false;
        // The room's Map property names the scene to load. With the queue paused, network messages
        // wait until OnLevelWasLoaded turns it back on in the new scene.
        Application.LoadLevel(PhotonNetwork.room.customProperties["Map"].ToString());
    }

    /// <summary>
    /// Level index 0 is treated as the main menu, so loading it neither saves the nickname nor
    /// restarts the queue.
    /// </summary>
    private void OnLevelWasLoaded(int levelIndex)
    {
        DB_Debug.AddLog("Lvl loaded : " + levelIndex);
        //Do not execute anything if we are loading the main menu
        if (levelIndex > 0)
        {
            // Written under the same "Nickname" key that Start reads back on the next launch.
            PlayerPrefs.SetString("Nickname", m_PhotonManager.PlayerName);

            PhotonNetwork.isMessageQueueRunning = true;
        }
    }
    #endregion

    #region - IENUMERATORS -
    /// <summary>
    /// Replaces the whole list drawn by RoomBrowser; an empty result makes it show the no-rooms
    /// message.
    /// </summary>
    private void WhenRoomListReceived(RoomInfo[] receivedList)
    {
        DB_Debug.AddLog("Received Rooms: " + receivedList.Length);
        roomList = receivedList;
    }
    #endregion

}
