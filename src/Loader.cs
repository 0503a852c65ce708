/*
 * Loads a target scene in two stages through one persistent instance. First it loads the waiting
 * scene asynchronously and sets up its UI for the loading type. Then it frees memory and loads the
 * target scene while Photon's message queue is paused. The steps run as a chain of coroutines,
 * LoadWaitingScene → UnloadResources → LoadNextScene, each started by the one before, and the four
 * static delegates fire at the start and end of the two stages. LoadMap stores the title, texture
 * name and extra parameters, which the getters hand to the scenes that follow.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class Loader : MonoBehaviour
{
    /// <summary>
    /// Each delegate is checked for null before it is invoked, so having no subscribers is allowed.
    /// </summary>
    public delegate void SimpleDelegate();

    public static SimpleDelegate OnStartLoadWaitingScene;
    public static SimpleDelegate OnEndLoadWaitingScene;
    public static SimpleDelegate OnStartLoadNextScene;
    public static SimpleDelegate OnEndLoadNextScene;

    public enum LoadingTypes
    {
        Menu,
        Competition,
        Deathmatch
    }
    private static Loader Instance;
    private AsyncOperation async;
    private string sceneToLoad;
    private bool loadingDone        = false;
    private string title;
    private string textureName;
    private int intParameter    = 0;
    private bool boolParameter  = false;
    private string stringParameter;
    public GameObject guiParent;

    public string waitingScene = "SceneLoader";
    private UITexture txtFond;
    private UILabel lblAvancement;
    private UILabel lblTitre;
    private UITexture txtPicture;
    private UILabel lblMapName;
    private LoadingTypes loadingType;

    /// <summary>
    /// On the first call it instantiates the "Loader" prefab from Resources; Awake then keeps that
    /// object across scene loads, so later calls return the same instance.
    /// </summary>
    public static Loader GetInstance()
    {
        if (Loader.Instance == null)
        {
            GameObject go   = Instantiate(Resources.Load("Loader")) as GameObject;
            Instance        = go.GetComponent<Loader>();
        }

        return Instance;
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Sets loadingDone to false, so IsLoadingDone reports false until LoadNextScene has finished;
    /// title and textureName are not reset and keep whatever is passed here.
    /// </summary>
    public void LoadMap(string _sceneName,string _title, string _textureName, LoadingTypes _loadingType, int _intParameter, string _stringParameter, bool _boolParameter)
    {
        ResetParams();
        GameData.GetInstance().StopMenuCoroutines();

        this.title           = _title;
        this.textureName        = _textureName;
        this.intParameter       = _intParameter;
        this.stringParameter    = _stringParameter;
        this.loadingType         = _loadingType;
        this.boolParameter      = _boolParameter;
        loadingDone             = false;

        StartLoadingMap(_sceneName);
    }
    private void StartLoadingMap(string _mapName)
    {
        sceneToLoad = _mapName;
        StartCoroutine(LoadWaitingScene());
    }

    private void ResetParams()
    {
        intParameter        = 0;
        stringParameter     = string.Empty;
        boolParameter       = false;
    }

    private IEnumerator LoadWaitingScene()
    {
        if (OnStartLoadWaitingScene != null)
        {
            OnStartLoadWaitingScene();
        }
        // The async field holds this operation until LoadNextScene replaces it with the target
        // scene's load.
        async = Application.LoadLevelAsync(waitingScene);
        yield return async;
        // This unload is not awaited; a second, awaited unload runs in UnloadResources.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        //UI LOADING
        if (loadingType == LoadingTypes.Competition)
        {
            // GameObject.Find only returns active objects, so these names must exist and be active
            // in the waiting scene, or the chained calls throw.
            GameObject.Find("ReturnToMenu").SetActive(false);
            GameObject.Find("CompetitionMode").GetComponent<UIPanel>().alpha = 1;
            guiParent = GameObject.Find("UI Root (2D)");
            lblTitre = GameObject.Find("Label_Title").GetComponent<UILabel>();
            lblAvancement = GameObject.Find("Label_Progression").GetComponent<UILabel>();
            txtFond = GameObject.Find("Texture_Background").GetComponent<UITexture>();
            txtPicture = GameObject.Find("Texture_Picture").GetComponent<UITexture>();
            lblMapName = GameObject.Find("Label_MapName").GetComponent<UILabel>();

            // Takes the first field whose scene matches sceneToLoad; if none matches, the map
            // label is left unchanged and textureName stays as given to LoadMap.
            FieldData fieldToLoad = GameData.GetInstance().datas.listFields.Where(f => f.scene == sceneToLoad).FirstOrDefault();
            if(fieldToLoad != null)
            {
                lblMapName.text = fieldToLoad.name;

                textureName = fieldToLoad.thumbnailName;
            }
            // If no texture is found, the picture keeps its current texture and enabled state.
            Texture2D newTexture = AssetBundleDownloader.LoadResource(textureName, typeof(Texture2D)) as Texture2D;
            if (newTexture != null)
            {
                txtPicture.mainTexture = newTexture;
                txtPicture.enabled = true;
            }
        }
        else if(loadingType == LoadingTypes.Menu)
        {
            // Menu and Deathmatch both hide the competition panel; only Deathmatch shows
            // TutoSlider.
            GameObject.Find("CompetitionMode").SetActive(false);
            GameObject.Find("TutoSlider").SetActive(false);
        }
        else if (loadingType == LoadingTypes.Deathmatch)
        {
            GameObject.Find("CompetitionMode").SetActive(false);
            GameObject.Find("TutoSlider").SetActive(true);
        }

        if(OnEndLoadWaitingScene != null)
        {
            OnEndLoadWaitingScene();
        }
        StartCoroutine(UnloadResources());
    }

    private IEnumerator UnloadResources()
    {
        // Waits for the unload to finish before collecting, so the target scene starts loading
        // with the freed memory available.
        yield return Resources.UnloadUnusedAssets();
        System.GC.Collect();
        StartCoroutine(LoadNextScene());
    }

    private IEnumerator LoadNextScene()
    {
        if (OnStartLoadNextScene != null)
        {
            OnStartLoadNextScene();
        }
        // The queue stays paused until the new scene has loaded, so messages that arrive meanwhile
        // are held rather than dispatched to objects that do not exist yet.
        PhotonNetwork.isMessageQueueRunning = false;
        async = Application.LoadLevelAsync(sceneToLoad);
        
        yield return async;
        // A field loaded for a room gets the manager of the room's game type: the prefab its prefabName names.
        if (PhotonNetwork.room != null && PhotonNetwork.room.customProperties["GameType"] != null)
            Instantiate(Resources.Load(GameData.GetInstance().datas.GetGameTypeById(int.Parse((string)PhotonNetwork.room.customProperties["GameType"])).prefabName));
        PhotonNetwork.isMessageQueueRunning = true;
        
        // The waiting scene's UI objects are gone after the load, so the cached references are
        // cleared.
        lblTitre     = null;
        lblAvancement = null;
        txtFond = null;
        // Set before OnEndLoadNextScene fires, so its handlers already see IsLoadingDone as true.
        loadingDone = true;

        // guiParent is assigned here only in Competition mode; otherwise it keeps any earlier
        // value.
        if( guiParent != null )
        {
            Destroy(guiParent);
            guiParent = null;
        }

        if(OnEndLoadNextScene != null)
        {
            OnEndLoadNextScene();
        }
    }

    // Getters
    public bool IsLoadingDone()                 { return loadingDone;       }
    public string GetWaitingScene()             { return waitingScene;      }
    public string GetSceneToLoad()              { return sceneToLoad;       }
    public int GetIntParameter()                { return intParameter;      }
    public string GetStringParameter()          { return stringParameter;   }
    public bool GetBoolParameter()              { return boolParameter; }
    public string GetTitle()               { return title;        }
    public string GetTextureName()              { return textureName;       }

    /// <summary>
    /// Falls back to sceneToLoad when Application.loadedLevelName is null or empty.
    /// </summary>
    public string GetActualSceneName()
    {
        string actualSceneName = Application.loadedLevelName;
        if (actualSceneName == null || actualSceneName == string.Empty)
            actualSceneName = sceneToLoad;

        return actualSceneName;
    }
}
