/*
 * Collects log messages into one on-screen text block and forwards them to the Unity console,
 * depending on the selected mode, and also measures and shows a frame rate. The static AddLog,
 * AddLogWarning and AddLogError calls reach a single component through GetInstance, which finds or
 * spawns a "_Debug" object on first use. Each message is put at the front of longString by
 * AddElement, and OnGUI draws that string as a label or inside a scroll view. Update counts frames
 * over updateInterval seconds to give the figure OnGUI prints, and OnDestroy clears the cached
 * instance so the next log call looks it up again.
 */
using UnityEngine;

public class DB_Debug : MonoBehaviour
{
    public enum DebugMode
    {
        NoDebug,
        UnityDebug,
        DBDebug,
        FullDebug
    }

    public string logParameters = "------- Log Parameters -------";
    public DebugMode mode = DebugMode.FullDebug;
    public string debugGui = "------- Debug GUI -------";
    public DebugGuiMode GuiMode = DebugGuiMode.ScrollView;
    /// <summary>
    /// Position and size as fractions of the screen. OnGUI multiplies them by Screen.width and
    /// Screen.height, so a width of 0.3 on a 1920-pixel-wide screen gives 576 pixels.
    /// </summary>
    public Rect debugArea = new Rect(0f, 0f, 0.3f, 0.3f);
    public string values = "------- Values -------";
    /// <summary>
    /// Maximum length of longString, in characters, before AddElement trims it.
    /// </summary>
    public int stringSizeLimit = 5000;
    public string frameRate = "------- Frame rate -------";
    public bool showFPS = true;
    /// <summary>
    /// Fractions of the screen for the top-left corner of the frame-rate label.
    /// </summary>
    public Vector2 fpsPosition = new Vector2(0.01f, 0.95f);
    /// <summary>
    /// Seconds of real time between two frame-rate recalculations in Update.
    /// </summary>
    public float updateInterval = 1f;

    public enum DebugGuiMode
    {
        NoGUI,
        Label,
        ScrollView
    }

    //REFERENCE
    private static DB_Debug Instance;

    //SCROLLVIEW 
    private Vector2 scrollPosition;

    //LONGSTRING
    private string longString;

    //FRAME RATE
    private float lastInterval;
    /// <summary>
    /// Frames counted since lastInterval. It is a float so the division in Update gives a
    /// fractional rate.
    /// </summary>
    private float frames;
    private float fps;

    //Création d'un pointeur sur l'instance s'il n'existe pas déjà
    private static DB_Debug GetInstance()
    {
        if (Instance == null)
        {
            // A scene object named "_Debug" is looked up first, and the prefab is loaded from
            // Resources only when none exists.
            GameObject gObject = GameObject.Find("_Debug");

            if (gObject == null)
            {
                gObject = Instantiate(Resources.Load("_Debug")) as GameObject;
                // Instantiate names the copy with a "(Clone)" suffix. Renaming it lets
                // GameObject.Find("_Debug") locate it again after the cached reference is cleared.
                gObject.name = "_Debug";
            }

            Instance = gObject.GetComponent<DB_Debug>();
            // The log text starts over as "Init" whenever a new instance is bound, for example
            // after OnDestroy cleared the previous one.
            Instance.longString = "Init";
        }

        return Instance;
    }

    public static void AddLog(string _log)
    {
        DB_Debug tempInstance = GetInstance();

        // DBDebug and FullDebug keep the message in the on-screen buffer, tagged with the seconds
        // since the level loaded. UnityDebug and FullDebug send it to the console. NoDebug does
        // neither. The warning and error variants below follow the same rule.
        if (tempInstance.mode == DebugMode.DBDebug || tempInstance.mode == DebugMode.FullDebug)
        {
            tempInstance.AddElement("Log - " + Time.timeSinceLevelLoad + " : " + _log);
        }
        if (tempInstance.mode == DebugMode.UnityDebug || tempInstance.mode == DebugMode.FullDebug)
        {
            Debug.Log(_log);
        }
    }

    public static void AddLogWarning(string _log)
    {
        DB_Debug tempInstance = GetInstance();

        if (tempInstance.mode == DebugMode.DBDebug || tempInstance.mode == DebugMode.FullDebug)
        {
            tempInstance.AddElement("Warning - " + Time.timeSinceLevelLoad + " : " + _log);
        }
        if (tempInstance.mode == DebugMode.UnityDebug || tempInstance.mode == DebugMode.FullDebug)
        {
            Debug.LogWarning(_log);
        }
    }

    public static void AddLogError(string _log)
    {
        DB_Debug tempInstance = GetInstance();

        if (tempInstance.mode == DebugMode.DBDebug || tempInstance.mode == DebugMode.FullDebug)
        {
            tempInstance.AddElement("Error - " + Time.timeSinceLevelLoad + " : " + _log);
        }
        if (tempInstance.mode == DebugMode.UnityDebug || tempInstance.mode == DebugMode.FullDebug)
        {
            Debug.LogError(_log);
        }
    }

    private void AddElement(string _log)
    {
        // The newest message goes first, so the top of the label always shows the latest entry.
        longString = _log + "\n" + longString;

        // Once the limit is passed, the buffer is cut to its first 1000 characters. This keeps the
        // newest messages and drops the oldest. With the default limit of 5000, a 5012-character
        // buffer shrinks to 1000.
        if (longString.Length > stringSizeLimit)
        {
            longString = longString.Substring(0, 1000);
        }
    }

    // Use this for initialization
    void Start()
    {
        //Dont destroy this object on new scene
        DontDestroyOnLoad(gameObject);

        lastInterval = Time.realtimeSinceStartup;
        frames = 0;

        // Production builds override the mode set in the inspector, which also stops the
        // frame-rate counter and all on-screen output.
        if (GlobalStaticParameters.prodBuild)
        {
            mode = DebugMode.NoDebug;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Counting runs only while the frame-rate display is on and debugging is not disabled.
        // This matches the condition OnGUI uses to draw it.
        if (showFPS && mode != DebugMode.NoDebug)
        {
            ++frames;
            float timeNow = Time.realtimeSinceStartup;
            if (timeNow > lastInterval + updateInterval)
            {
                // The rate is averaged over the elapsed real time: 58 frames over 1.02 s gives
                // about 56.86 fps. realtimeSinceStartup is used so that Time.timeScale does not
                // skew the result.
                fps = frames / (timeNow - lastInterval);
                frames = 0;
                lastInterval = timeNow;
            }
        }
    }

    void OnGUI()
    {
        if (GuiMode == DebugGuiMode.Label || GuiMode == DebugGuiMode.ScrollView)
        {
            // The log text appears only in DBDebug and FullDebug, the same modes in which
            // AddElement fills it.
            if (mode == DebugMode.DBDebug || mode == DebugMode.FullDebug)
            {
                if (GuiMode == DebugGuiMode.Label)
                {
                    GUI.Label(new Rect(Screen.width * debugArea.x, Screen.height * debugArea.y, Screen.width * debugArea.width, Screen.height * debugArea.height), longString);
                }
                else
                {
                    GUILayout.BeginArea(new Rect(Screen.width * debugArea.x, Screen.height * debugArea.y, Screen.width * debugArea.width, Screen.height * debugArea.height));
                    // The scroll view is made 1% of the screen smaller than the area on each axis
                    // so it fits inside it.
                    scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.Width(Screen.width * (debugArea.width - 0.01f)), GUILayout.Height(Screen.height * (debugArea.height - 0.01f)));
                    GUILayout.Label(longString);
                    GUILayout.EndScrollView();
                    GUILayout.EndArea();
                }
            }
        }

        // The frame rate shows in every mode except NoDebug, including UnityDebug, where no log
        // text is drawn.
        if (showFPS && mode != DebugMode.NoDebug)
        {
            GUI.color = Color.red;
            // The label is a fixed 100×20 pixel box at a fractional screen position, and the value
            // shows two decimals.
            GUI.Label(new Rect(Screen.width * fpsPosition.x, Screen.height * fpsPosition.y, 100, 20), fps.ToString("f2"));
        }
    }

    void OnDestroy()
    {
        // Clearing the static reference lets GetInstance find or create a new object instead of
        // handing out a destroyed one.
        Instance = null;
    }
}
