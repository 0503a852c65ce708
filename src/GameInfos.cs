/*
 * Holds global game settings read from strings by Init: maintenance state and message, room and
 * per-game player limits, join and matchmaking timings, version and the asset bundle base URL.
 * PlayerData multiplies airUpdateDelayMin by 60, treating it as minutes.
 */
using UnityEngine;
using System;
using System.Globalization;

[System.Serializable]
public class GameInfos
{
    public string bundlesParentURL;
    public float version;
    public float airUpdateDelayMin;
    public bool maintenance;
    public string maintenanceMessage;
    public int maxRoomPlayers;
    public int maxPlayersPerGame;
    public int minPlayersPerGame;
    public int allowedTimeToJoin;
    public int timeBetweenMatchmaking;
 
    public void Init(string _bundlesParentURL, string _version, string _airUpdateDelayMin, string _maintenance, string _maintenanceMessage, string _maxRoomPlayers, string _maxPlayersPerGame, string _minPlayersPerGame, string _allowedTimeToJoin, string _timeBetweenMatchmaking)
    {
        bundlesParentURL = _bundlesParentURL;
        // The version is kept as a float, so "1.10" and "1.1" give the same value.
        version = float.Parse(_version, CultureInfo.InvariantCulture);
        airUpdateDelayMin = float.Parse(_airUpdateDelayMin, CultureInfo.InvariantCulture);
        // bool.Parse throws unless the text reads true or false, in any letter case.
        maintenance = bool.Parse(_maintenance);
        maintenanceMessage = _maintenanceMessage;
        maxRoomPlayers = int.Parse(_maxRoomPlayers);
        maxPlayersPerGame = int.Parse(_maxPlayersPerGame);
        minPlayersPerGame = int.Parse(_minPlayersPerGame);
        allowedTimeToJoin = int.Parse(_allowedTimeToJoin);
        timeBetweenMatchmaking = int.Parse(_timeBetweenMatchmaking);
    }
}
