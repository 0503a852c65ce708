/*
 * Survives scene loads and restarts Photon's message queue after each level loads.
 */
using UnityEngine;

public class PhotonQueueTemp : MonoBehaviour {

	void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
    }

    void OnLevelWasLoaded(int levelIndex)
    {
        DB_Debug.AddLog("Lvl loaded : "+levelIndex);
        PhotonNetwork.isMessageQueueRunning = true;
    }
}
