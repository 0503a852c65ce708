/*
 * Runs one capture-the-flag flag over Photon. Trigger contacts drive its state. A player touching
 * a flag on the floor claims it, and only the claiming client sends the PickUpFlag RPC, which
 * records the carrier on all clients. While carried, the flag follows the carrier. Carrying it
 * into the enemy base scores a FlagStolen point for the carrier, and touching its own base returns
 * it. A drop, also sent by RPC, leaves it at the last followed position, and Update sends it home
 * after ten seconds on the floor.
 */
using UnityEngine;
using System.Collections;

public class ManageFlag : MonoBehaviour {

    /// <summary>
    /// Awake sets this, so it refers to the most recently awakened flag.
    /// </summary>
    public static ManageFlag Instance;
    public  Transform      startPosition;

    // Flag status
    public  bool            isCarrying  = false;
    public  bool            iAmCarrying = false;
    public  bool            isOnTheFloor = true;
    /// <summary>
    /// Only DropFlag clears this, and it stays false until ResetPosition, so the ten-second timer
    /// in Update applies only to dropped flags.
    /// </summary>
    private bool            isInBase = true;
    private string          carryingPseudo = string.Empty;
    private Vector3         savePosition;
    /// <summary>
    /// These record whether each team's flag is at home. A capture counts only while the capturing
    /// team's own flag is at home.
    /// </summary>
    private bool            blueInHome = true;
    private bool            redInHome = true;
    private PhotonView      PhotonV;
    public string           flagColor = "blue";
    System.DateTime         timeDrop;

    void Awake()
    {
        Instance = this;
        PhotonV = GetComponent<PhotonView>();

        // Reset flag custom property
        SetPlayerProperty("FlagStolen", 0);
    }

    public static ManageFlag GetInstance()
    {
        if (Instance == null)
        {
            // With no local instance, the flag is created over the network at the origin, which
            // makes every client receive a copy.
            Instance = PhotonNetwork.Instantiate("Flag", Vector3.zero, Quaternion.identity, 0).GetComponent<ManageFlag>();

        }

        return Instance;
    }

    void SetPlayerProperty(string key, object val)
    {
        ExitGames.Client.Photon.Hashtable hash = new ExitGames.Client.Photon.Hashtable();
        
        hash.Add(key, val);

        PhotonNetwork.SetPlayerCustomProperties(hash);
    }

    void IncreaseLocalPlayerProperty(string key)
    {
        // The stored value is read as an int and written back one higher, for example 2 becomes 3.
        // A missing key or a value that is not an int makes the cast throw.
        int temp = (int)PhotonNetwork.player.customProperties[key];
        SetPlayerProperty(key, ++temp);
    }

    public void ResetPosition(string _flagColor)
    {
        // Reset position & status
        gameObject.transform.position = startPosition != null ? startPosition.position : Vector3.zero;

        isCarrying      = false;
        iAmCarrying     = false;
        isOnTheFloor    = true;
        isInBase        = true;

        if (_flagColor == "blue")
            blueInHome      = true;
        else if (_flagColor == "red")
            redInHome       = true;
    }

    void OnTriggerEnter(Collider _collider)
    {   
        Debug.Log("OnTriggerEnter " + _collider.gameObject.layer);
        
        // If it's the player
        if (_collider.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            // The local flags change on every client that sees the contact. The RPC goes out only
            // when the touching player's object name contains the local pseudo, so only the picker
            // announces the pickup.
            if (isOnTheFloor && !isCarrying)
            {
                isOnTheFloor    = false;
                isCarrying      = true;

               
                Transform root = _collider.transform.root;
                XFP_Player moveScript = root.GetComponent<XFP_Player>();
                if (moveScript.name.Contains(GameData.GetInstance().datas.player.pseudo))
                {
                    iAmCarrying = true;
                    PhotonV.RPC("PickUpFlag", PhotonTargets.All, GameData.GetInstance().datas.player.pseudo);
                }
            }
        }

        // Check if the flag is in enemy base
        else if ((_collider.gameObject.layer == LayerMask.NameToLayer("BaseRed") && flagColor == "blue" && redInHome) || (_collider.gameObject.layer == LayerMask.NameToLayer("BaseBlue") && flagColor == "red" && blueInHome))
        {
            DB_Debug.AddLog("The " + flagColor + " flag has been stolen!");
            ResetPosition(flagColor);

            // Only the carrier's own client increments its property, so each capture is counted
            // once.
            if (carryingPseudo.Contains(GameData.GetInstance().datas.player.pseudo))
            {
                IncreaseLocalPlayerProperty("FlagStolen");
            }
        }
        else if ((_collider.gameObject.layer == LayerMask.NameToLayer("BaseBlue") && flagColor == "blue") || (_collider.gameObject.layer == LayerMask.NameToLayer("BaseRed") && flagColor == "red"))
        {
            DB_Debug.AddLog("The " + flagColor + " flag has been return!");
            ResetPosition(flagColor);
        }
    }

    [RPC]
    void PickUpFlag(string _pseudo, PhotonMessageInfo _info)
    {
        DB_Debug.AddLog(_pseudo + " pick up the " + flagColor + " flag!");
        carryingPseudo = _pseudo;

        // Check flag team for blue / red flag
        if (flagColor == "red")
        {
            redInHome = false;
        }
        if (flagColor == "blue")
        {
            blueInHome = false;
        }

        isCarrying = true;
        isOnTheFloor = false;
    }


    /// <summary>
    /// On every frame of contact, the touching player's PlayerParams pseudo is refreshed from its
    /// Photon owner. The flag moves only with the player whose pseudo contains carryingPseudo.
    /// savePosition records where a later drop will leave it.
    /// </summary>
    void OnTriggerStay(Collider _collider)
    {
        if (_collider.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            Transform root = _collider.transform.root;
            PhotonView PV = root.GetComponent<PhotonView>();
            PlayerParams playerParams = root.GetComponent<PlayerParams>();

            playerParams.SetPseudo(PV.owner.name);

            // Flag position follow player position - Only for the carrier
            if (isCarrying && playerParams.GetPseudo().Contains(carryingPseudo))
            {
                gameObject.transform.position = _collider.gameObject.transform.position;
                savePosition = gameObject.transform.position;
            }
        }
    }

    public void DropFlag()
    {
        // Only the client that picked the flag up can broadcast a drop, and the flag on each
        // receiving client is set down by the DropFlag RPC.
        if (iAmCarrying)
        {
            iAmCarrying = false;
            PhotonV.RPC("DropFlag", PhotonTargets.All, GameData.GetInstance().datas.player.pseudo);
        }
    }

    void Update()
    {
        // If flag not carried
        if (isOnTheFloor && isInBase == false)
        {
            System.DateTime currentTime = System.DateTime.Now;

            // For example, a flag dropped at 12:00:00 goes home on the first frame after 12:00:10.
            // The clock is each client's local time.
            if ((currentTime - timeDrop).TotalSeconds > 10)
            {
                ResetPosition(flagColor);
                DB_Debug.AddLog("Flag " + flagColor + " has been reset to it base");
            }
        }
    }


    [RPC]
    void DropFlag(string _pseudo, PhotonMessageInfo _info)
    {
        isInBase = false;
        
        Debug.Log(_pseudo + " drop the " + flagColor + " flag!");

        // The flag is placed at the last position saved while it followed the carrier.
        gameObject.transform.position = savePosition;
        timeDrop = System.DateTime.Now;

        // Reset flag status
        carryingPseudo = string.Empty;
        isOnTheFloor   = true;
        isCarrying     = false;
        isInBase = false;
    }

}
