/*
 * Measures round-trip time to each Photon cloud region with Unity's Ping, one coroutine per
 * region, on a single object found or created by GetInstance. Resolved IP addresses are cached by
 * host name, so later rounds skip the lookup. PingAllRegions reports each result to the caller's
 * delegate, while GetBestRegion collects one result per region and passes the region with the
 * lowest time to its callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class PhotonPing : MonoBehaviour
{
    #region - DELEGATES -

    public delegate void PingDelegate(PhotonManager.Regions region, int ping);
    public delegate void RegionDelegate(PhotonManager.Regions region);
    #endregion

    #region - VARIABLES -
    /// <summary>
    /// Maps each host name to its resolved IP, filled the first time that region is pinged.
    /// </summary>
    private Hashtable Servers = new Hashtable();
    /// <summary>
    /// Holds the latest time per region number during a best-region search; cleared when each
    /// search starts.
    /// </summary>
    private Hashtable ServersPing = new Hashtable();
    private bool pinging;
    private static PhotonPing Instance;
    private RegionDelegate bestRegionCallback;
    #endregion

    #region - PUBLIC METHODS -

    public static PhotonPing GetInstance()
    {
        if (Instance == null)
        {
            Instance = FindObjectOfType(typeof(PhotonPing)) as PhotonPing;
            if (Instance == null)
                Instance = new GameObject("PhotonPing", typeof(PhotonPing)).GetComponent<PhotonPing>();
        }
        return Instance;
    }
    #endregion

    #region - IENUMERATORS -
    public IEnumerator PingRegion(PhotonManager.Regions region, PingDelegate whenPingIsDone)
    {
        string serverHostname = ResolveRegionToHostname(region);
        Ping pong;
        if (Servers.ContainsKey(serverHostname))
        {
            pong = new Ping(Servers[serverHostname].ToString());
        }
        else
        {
            string serverIP = PingCloudRegions.ResolveHost(serverHostname);
            Servers.Add(serverHostname, serverIP);
            pong = new Ping(serverIP);
        }
        // Checks once per frame until the ping has finished.
        while (!pong.isDone)
        {
            yield return 0;
        }
        if (whenPingIsDone != null)
        {
            whenPingIsDone.Invoke(region, pong.time);
        }
    }
    #endregion

    #region - PRIVATE -

    private string ResolveRegionToHostname(PhotonManager.Regions region)
    {
        string serverAddress = string.Format("app-{0}.exitgamescloud.com", region.ToString().ToLower());
        return serverAddress;
    }
    #endregion

    #region - PUBLIC -

    public void PingAllRegions(PingDelegate whenPingIsDone)
    {
        foreach (PhotonManager.Regions region in Enum.GetValues(typeof(PhotonManager.Regions)))
        {
            this.StartCoroutine(PingRegion(region, whenPingIsDone));
        }
    }

    public void GetBestRegion(RegionDelegate whenPingIsDone)
    {
        // While a search is running, later calls are ignored along with their callbacks.
        if (!pinging)
        {
            pinging = true;
            ServersPing.Clear();
            bestRegionCallback = whenPingIsDone;
            PingAllRegions(WhenPingIsDone);
        }
    }
    #endregion

    #region - PRIVATE -

    private void WhenPingIsDone(PhotonManager.Regions region, int ping)
    {
        ServersPing[(int)region] = ping;

        // The pick happens only once every region has reported.
        if (ServersPing.Count == Enum.GetValues(typeof(PhotonManager.Regions)).Length)
        {
            int bestPing = -1;
            int bestRegion = -1;
            foreach (DictionaryEntry entry in ServersPing)
            {

                // Keeps the lowest time, with -1 meaning nothing has been chosen yet.
                if (bestPing == -1 || bestPing > (int)entry.Value)
                {
                    bestPing = (int)entry.Value;
                    bestRegion = (int)entry.Key;
                }
            }

            if (bestRegionCallback != null)
            {
                bestRegionCallback.Invoke((PhotonManager.Regions)bestRegion);
            }

            pinging = false;
        }
    }
    #endregion
}
