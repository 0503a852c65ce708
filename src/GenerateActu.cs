/*
 * Builds the news list UI once GameData reports that its data has finished loading. OnEnable
 * subscribes to that event, and the handler starts a coroutine over the stored news entries. The
 * coroutine flags unseen news by comparing the first entry's id with the one saved in PlayerPrefs.
 * For every entry it adds a prefab row under the table, fills its labels and repositions the table
 * one frame later.
 */
using UnityEngine;

public class GenerateActu : MonoBehaviour
{
    private DataCom             _DataCommunication;

    [SerializeField]
    private UITable             actuTable;

    [SerializeField]
    private GameObject          container;

    /// <summary>
    /// This alternates per row so that every second row is dimmed. It is a field, so the pattern
    /// carries over into later runs of the coroutine.
    /// </summary>
    private bool                desactivate = false;

    [SerializeField]
    private GameObject          labelNews;

    [SerializeField]
    private GameObject          backgroundNotif;

    private void    Awake ()
    {
        if (_DataCommunication == null)
            _DataCommunication = DataCom.GetOnlineDataComInstance ();
    }

    void     OnEnable ()
    {
        GameData.OnEndLoadDatas       += CallGenerateActus;
    }

    void     OnDisable ()
    {
        GameData.OnEndLoadDatas       -= CallGenerateActus;
    }

    void    RepositionTable ()
    {
        actuTable.Reposition ();
        actuTable.repositionNow = true;
    }

    /// <summary>
    /// Generate news list from loaded data
    /// </summary>
    /// <returns></returns>
    public  System.Collections.IEnumerator  GenerateObjectActu (System.Collections.Generic.List<object> _answer)
    {
        GameObject      actuPrefab  = Resources.Load ("actu") as GameObject;
        int             i           = 0;
        int             index       = 0;

        // Each element is cast to a dictionary with "_id", "message", "titre" and "dateCrea" keys.
        // A missing key or a different element type throws and ends the coroutine.
        foreach (System.Collections.Generic.Dictionary<string, object> item in _answer)
        {
            // Check if there is a new post
            if (i == 0)
            {
                // Only the first entry is checked. When its id differs from the stored one, the
                // notification shows and the id is saved, so the same first entry shows no
                // notification on the next load.
                if (PlayerPrefs.GetString ("lastNewsId") != item ["_id"].ToString ())
                {
                    labelNews.SetActive (true);
                    backgroundNotif.SetActive (true);
                    PlayerPrefs.SetString ("lastNewsId", item ["_id"].ToString ());
                }
                else
                {
                    labelNews.SetActive (false);
                    backgroundNotif.SetActive (false);
                }
                ++i;
            }

            // Without a table only the notification check runs, and no rows are built.
            if (actuTable != null)
            {
                GameObject currentActu      = NGUITools.AddChild (actuTable.gameObject, actuPrefab);
                currentActu.name            = index + "_actuElement";

                // The prefab's children are reached by position: child 0 holds the background
                // sprite, child 1 the message label and child 2 the title-and-date label.
                currentActu.transform.GetChild (1).GetComponent<UILabel> ().text = item ["message"].ToString ();
                currentActu.transform.GetChild (2).GetComponent<UILabel> ().text = item ["titre"].ToString () + "[-]\n" + item ["dateCrea"].ToString ();

                if (desactivate == true)
                {
                    currentActu.transform.GetChild (0).GetComponent<UISprite> ().alpha = 0.8f;
                }

                desactivate = !desactivate;

                // The wait lets the new row exist for a frame before the table lays its children
                // out again.
                yield return new WaitForEndOfFrame ();
                RepositionTable ();
  
                ++index;
            }
        }
    }

    public void     GetActuSuccess (System.Collections.Generic.List<object> _answer)
    {
        GameData.GetInstance().datas.actus = _answer;
    }

    public void     CallGenerateActus ()
    {
        StartCoroutine (GenerateObjectActu (GameData.GetInstance().datas.actus));
    }

    public void     GetActuFail (string _error)
    {
        DB_Debug.AddLogError ("GetActuFail =>\n" + _error);
    }

    void OnDestroy ()
    {
        _DataCommunication.GetActuCallback      -= GetActuSuccess;
        _DataCommunication.GetActuCallbackError  -= GetActuFail;
    }
}
