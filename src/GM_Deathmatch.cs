using UnityEngine;
using System.Collections;
using ExitGames.Client.Photon;
using System.Collections.Generic;
using System.Linq;
using Hashtable = ExitGames.Client.Photon.Hashtable;

[RequireComponent(typeof(PhotonView))]
public class GM_Deathmatch : GM_Base
{
	private enum DisconnectionCause { Unexpected = 0, Quitting = 1, PingLimitReached = 2 };


	#region Parameters
	public int playerLivesDefault = 1;
	protected int bestOpponentScore = -1;
	private int maxPingBeforeKicked = 999;
	private int instantRespawnXFPDCost = 5;
	private int killBonus = 50;
	private int deathMalus = 5;
	private int respawnDelay = 5;
	protected int scoreToWin = 20;
	
	private double timeBeforeClosingRoom = 60; //s
	private double maxGameDuration = 300; //s
	private double elapsedTimeErrorValue = 999;

	public float lerpCoeff = 9f;
	public float maxValue = 3f;
	public float minValue = -3f;
	#endregion

	#region Variables
	private Localization _Loc;
	private float totalGameTime;
	private int instantRespawnUsed;
	public bool winner;
	private DisconnectionCause disconnectionCause;
	
	protected GUI_Manager guiManager;
	protected PhotonView m_photonView;
	private SpawnPointManager spawnPointManager;
	private GameData gameData;
	
	protected Dictionary<PhotonPlayer, GameObject> playersCharacters = new Dictionary<PhotonPlayer, GameObject>();
	private XFP_Player xfpPlayer;
	private FPS_Hit fpsHit;
	private FPS_View fpsView;
	protected Transform playerTransform;
	
	private int playerLives;
	
	private bool playerInstantiated;

	private float coef;
	#endregion

	#region Properties
	private double elapsedTime
	{
		get
		{
			if(PhotonNetwork.room != null && PhotonPropertiesManager.RoomPropertyExists("starttime") && PhotonNetwork.time != 0)
			{
				return PhotonNetwork.time - PhotonPropertiesManager.GetRoomProperty<double>("starttime");
			}
			else
			{
				return elapsedTimeErrorValue;
			}
		}
	}
	#endregion

	#region Methods

	#region Initialization
	protected override void Awake ()
	{
		base.Awake ();

		m_photonView = GetComponent<PhotonView>();
		m_photonView.viewID = PhotonViewManager.ManualIDs.gameMode;

		DisableUnrequiredObjects();
	}

	private void GetExternalReferences()
	{
		guiManager = GUI_Manager.GetInstance();
		spawnPointManager = SpawnPointManager.instance;
		gameData = GameData.GetInstance();

		_Loc = Localization.instance;

	}

	/// <summary>
	/// Disable the scene objects that are not used in this game mode
	/// </summary>
	private void DisableUnrequiredObjects()
	{
		GameObject buzzers = GameObject.Find("Buzzers");

		if(buzzers != null)
		{
			buzzers.SetActive(false);
		}

	}

	protected virtual void Start()
	{
		GetExternalReferences();

		PresetGameVariables();
		Initialize();
	}

	/// <summary>
	/// Force Game Variables to be used if we're playing deahtmatch
	/// </summary>
	protected virtual void PresetGameVariables()
	{
		UIGameMode.GameMode mode = GetCurrentGameMode();

		GameTypeData data = gameData.datas.GetGameType(mode);

		maxGameDuration = data.maxGameDuration;
		scoreToWin = data.gameScoreToWin;
		maxPingBeforeKicked = data.pingLimit;
		playerLivesDefault = data.playerLives;
	}

	public UIGameMode.GameMode GetCurrentGameMode()
	{
		return (UIGameMode.GameMode) System.Enum.Parse(typeof(UIGameMode.GameMode), PhotonPropertiesManager.GetRoomProperty<string>("GameType"));
	}

	private void Initialize()
	{
		InitializeGUI();
		EnableWelcomeUI();
		
		Invoke("SynchronizeGame", 5f);
	}

	/// <summary>
	/// Checks if the elapsed time is set.
	/// If yes, we are the master and we are late : enables the Go Button
	/// If no, we are the master or there is no master yet : sets the elapsed time to 0
	/// </summary>
	private void SynchronizeGame()
	{
		if(PhotonNetwork.time == 0) // Could not synch with room
		{
			Invoke("SynchronizeGame", 0.1f);
		}
		else
		{
			if(! PhotonPropertiesManager.RoomPropertyExists("starttime"))
			{
				PhotonPropertiesManager.SetRoomProperty("starttime", PhotonNetwork.time);
			}
			else
			{
				if(!playersCharacters.ContainsKey(PhotonNetwork.player))
				{
					EnableGOButton();
				}
			}
		}

	}

	public void OnGoButtonPressed()
	{
		if(!playerInstantiated)
		{
			playerInstantiated = true;
			StartCoroutine(InstantiateLocalCharacter());
		}
	}

	protected virtual void EnableGOButton()
	{
		GUI_Manager.GetInstance().HideAttenteConnexionUIDeathmatch();
		OnGoButtonPressed();
	}

	private IEnumerator InstantiateLocalCharacter()
	{
		if(! playersCharacters.ContainsKey(PhotonNetwork.player) )
		{
			// Pick a random spawn point to instantiate the player's character
			Transform spawnPoint = GetRandomSafeSpawnPoint();

			// Instantiate the local character
			GameObject localCharacter = (GameObject) Instantiate(Resources.Load("MainCharacterFPS"), spawnPoint.position, spawnPoint.rotation);

			// Give it a network view owned by the local player, then ask the other players to instantiate its proxy
			PhotonView view = localCharacter.GetComponent<PhotonView>();
			view.viewID = PhotonNetwork.AllocateViewID();
			view.ownerId = PhotonNetwork.player.ID;
			m_photonView.RPC("InstantiateProxyCharacter", PhotonTargets.OthersBuffered, view.viewID, spawnPoint.position);

			localCharacter.name = string.Format("PhotonCharacter-Local({0})" , PhotonNetwork.player.name);

			// Assign the gameObject references of the local character to the current component
			xfpPlayer = localCharacter.GetComponent<XFP_Player>();
			fpsView = xfpPlayer._View;
			fpsHit = localCharacter.GetComponent<FPS_Hit>();
			playerTransform = localCharacter.transform;

			// Add it to the Player <-> MonoChar dictionnary
			playersCharacters.Add(PhotonNetwork.player, localCharacter);

			// Wait one frame so Equipment Builder can build, then initialize player's equipment and reinit his stats
			yield return 0;
			xfpPlayer.InitEquipment();
			ResetPlayerProperties();

			// Respawn : move character to spawnpoint, then wait 2s before activating it
			Respawn();

			// Display a welcome message bu wait 2s before doing it
			yield return new WaitForSeconds(2f);

			// Do all the stuff related to the instanciation of the player's character
			OnInstantiatedCharacter();
			
		}
	}

	protected virtual void OnInstantiatedCharacter()
	{
		guiManager.pauseMenuDeathmatch.AddPlayerToBoard(PhotonNetwork.player);
	}
	

	#region RPC
	[RPC] protected void InstantiateProxyCharacter(int _viewID, Vector3 position, PhotonMessageInfo _info)
	{
		DB_Debug.AddLog("GM_Deathmatch - InstantiateProxyCharacter");
		// Can't pass GameObject through RPC, not compatible with indirect parenting, whatever
		// Sending a viewID, reimplementing the parenting manually and adding it to GUI_PhysicGPS manually

		if(_viewID == -1999)
		{
			return;
		}

		// Instantiate the character
		GameObject proxyCharacter = (GameObject) Instantiate(Resources.Load("MainCharacterBot"), position, Quaternion.identity);
		proxyCharacter.name = string.Format("PhotonCharacter-Proxy({0})", _info.sender.name);
		
		PhotonView playerPhotonView = proxyCharacter.GetComponent<PhotonView>();
		playerPhotonView.viewID = _viewID;
		playerPhotonView.ownerId = _info.sender.ID;

		// Register it to the player <-> GameObject dictionnary
		playersCharacters.Add(_info.sender, proxyCharacter);

		// Add it to the physic GPS and display name
		guiManager.inGameAndOut.AddLabel(proxyCharacter.GetComponent<EquipmentBuilder>().maskTransform, _info.sender.name);
		guiManager.inGameAndOut.EnablePlayerLabel(_info.sender.name);
		guiManager.inGameAndOut.DisablePlayerOutSprite(_info.sender.name);

		OnInstantiatedProxy(_info.sender);
	}

	protected virtual void OnInstantiatedProxy(PhotonPlayer player)
	{
		// Add a message in the topConsole
		GUITopConsole.instance.AddMessage(GetColoredPlayerPseudo(player) + " " + _Loc.Get("HasJoinGame") + ".");

		// Add it to the pause menu
		guiManager.pauseMenuDeathmatch.AddPlayerToBoard(player);

		// Set its team color
		guiManager.inGameAndOut.SetPlayerLabelColor(player.name, PlayerParams.Team.Red);
		playersCharacters[player].GetComponent<PlayerParams>().SetTeam(PlayerParams.Team.Red, player.isLocal);
	}
	#endregion
	#endregion Initialization

	#region Respawn, Move and Kill
	/// <summary>
	/// Move the player's avatar to a safe spawn point and enable it
	/// </summary>
	private void Respawn()
	{
		// Set a custom property indicating the player is not dead anymore
		// When all players get synchronized, it triggers OnDeadPropertyChanged() and a respawn
		
		if(IsInvoking("Respawn"))
		{
			CancelInvoke("Respawn");
		}

		PhotonPropertiesManager.SetPlayerProperty("dead", 0);
	}

	/// <summary>
	/// Move the character to another position
	/// </summary>
	/// <param name="to"> Path to position on which to instantiate the character</param>
	private void MoveCharacterTo(Transform to)
	{
		DB_Debug.AddLog("GM_Deathmatch - MoveCharacterTo");
		GameObject character = playersCharacters[PhotonNetwork.player];
		
		fpsView.SetRotation(to.rotation.eulerAngles);
		
		character.GetComponent<PhotonView>().RPC("SetPosition", PhotonTargets.All, to.position);
	}
	#endregion

	#region In-Game Processes

	#region Handling Shoots
	/// <summary>
	/// Called by the local player's character XFP_Fire or by any remote Photon-RPCs, check if the player is hitten or not and update custom properties accordingly
	/// Done by the fired person for both systems, no cheating possible by faking an event or an RPC
	/// </summary>
	/// <param name="playerHitID">ID of the photonPlayer hitten, set at the bullet creation (call from XFP_Fire.TryFire)</param>
	public override void OnPlayerHit(int playerHitID, int shooterID)
	{
		DB_Debug.AddLog(string.Format("GM_Deathmatch - OnPlayerHit - {0} shot {1}", shooterID, playerHitID));
		PhotonPlayer playerHit = GetPhotonPlayerByID(playerHitID);
		PhotonPlayer shooter = GetPhotonPlayerByID(shooterID);

		int livesBefore = PhotonPropertiesManager.GetPlayerProperty<int>("lives", playerHit); //Before shot

		if(playerHit.isLocal) // the event is propagated by photon, so besides the local player the hitten player will also raise the event
		{
			if(livesBefore == 1)
			{
				DisplayHitMessage(shooter, playerHit);
			}
			// Shake the camera, remove a life and tell the others who touched us
			ShakeCamera();
			PhotonPropertiesManager.UpdatePlayerProperty("lives", PhotonPropertiesManager.Operation.SUB, 1);

			m_photonView.RPC("OnPlayerTouched", PhotonTargets.Others, shooterID);
		}
		
	}

	[RPC] protected void OnPlayerTouched(int shooterID, PhotonMessageInfo rpcInfo)
	{
		int livesAfter = PhotonPropertiesManager.GetPlayerProperty<int>("lives", rpcInfo.sender); //After shot
		
		if (livesAfter == 0)
		{
			PhotonPlayer shooter = GetPhotonPlayerByID(shooterID);
			DisplayHitMessage(shooter, rpcInfo.sender);
			if(shooter.isLocal)
			{
				PhotonPropertiesManager.UpdatePlayerProperty("killcount", PhotonPropertiesManager.Operation.ADD, 1);
			}
			
			if(!rpcInfo.sender.isLocal)
			{
				guiManager.inGameAndOut.EnablePlayerOutSprite(rpcInfo.sender.name);
				guiManager.inGameAndOut.PlayPlayerOutSpriteAnimation(rpcInfo.sender.name);
			}
		}
	}

	/// <summary>
	/// When the player is dead, hide the UI, disable the avatar then wait for a respawn
	/// </summary>
	private void KillCharacter()
	{
		PhotonPropertiesManager.SetPlayerProperty("dead", 1);
		guiManager.ForceHidePauseMenu();
		guiManager.onlyInGame.HideOutHit();

		Invoke("Respawn", respawnDelay);
	}
	
	/// <summary>
	///		handle to topConsole AddMessage method
	/// </summary>
	/// <param name="shooter">   shooter   </param>
	/// <param name="hit">   hit   </param>
	protected virtual void DisplayHitMessage(PhotonPlayer shooter, PhotonPlayer hit)
	{
		string message = string.Format("{0} {1} {2}", GetColoredPlayerPseudo(shooter), Localization.instance.Get("hit"), GetColoredPlayerPseudo(hit));
		
		GUITopConsole.instance.AddMessage(message);
		GUIConsole.Instance.AddHit(shooter, hit);
	}

	protected virtual string GetColoredPlayerPseudo(PhotonPlayer player)
	{
		string color = player.isLocal ? "[00EAFF]" : "[FF004F]";
		return string.Format("{0}{1}[-]", color, player.name);
	}
	#endregion

	#region InGame Callbacks
	protected void TerminateGame()
	{
		DB_Debug.AddLog("GM_Deathmatch - TerminateGame - " + Time.realtimeSinceStartup);

		disconnectionCause = DisconnectionCause.Quitting;

		enabled = false; // Disable the script
		
		// Cancel pending invokes and coroutines
		CancelInvoke();
		StopAllCoroutines();
		PhotonNetwork.room.open = false;
		PhotonNetwork.room.visible = false;

		guiManager.HideOnlyInGameUI();
		guiManager.HidePauseMenuDeathmatchUI();
		guiManager.ResumeGame();
		if(xfpPlayer != null)
		{
			Input_Manager.GetInstance().Lock();
		}
		guiManager.inGameAndOut.ShowMessage("Game is over!", 3.75f);
		
		totalGameTime = (float)elapsedTime;
		DetermineIfWinner();
		gameData.SendUsedInstantRespawn(instantRespawnUsed * instantRespawnXFPDCost); // here for every mode: Team Deathmatch and King of the Hill have their own End
		
		Invoke("End", 4);
	}

	protected virtual void End()
	{
		guiManager.HideAll();
		guiManager.ShowEndGameScoresDeathmatchUI();
	}
	#endregion

	#region Transactions
	/// <summary>
	/// Called when the player press the instant respawn button
	/// </summary>
	public void BuyInstantRespawn()
	{
		int XFPDAmount = gameData.datas.player.XFPD;

		if(XFPDAmount >= instantRespawnXFPDCost)
		{
			gameData.datas.player.XFPD -= instantRespawnXFPDCost;
			instantRespawnUsed++;

			// Respawn
			Respawn();
		}
		else
		{
			// Display not enough XFPD popup
			PopupBuilder.GetInstance().CreateValidationPopup().Init(_Loc.Get("InstantRespawn"), _Loc.Get("NotEnoughtXFPD")+ " !");
		}
	}
	#endregion

	#region Checkers
	/// <summary>
	/// Used by the event orchestrator to determine if a player can be hit or not.
	/// </summary>
	/// <returns><c>true</c>, if player be hit was caned, <c>false</c> otherwise.</returns>
	/// <param name="playerHit">Player hit.</param>
	/// <param name="shooter">Shooter.</param>
	public override bool CanPlayerBeHit(GameObject playerHit, GameObject shooter)
	{
		if(elapsedTime != elapsedTimeErrorValue && elapsedTime < maxGameDuration)
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	#endregion

	#region OnPropertyChanged Callbacks
	
	/// <summary>
	/// Reinitialize the local photon properties for a player that joined the game
	/// </summary>
	protected virtual void ResetPlayerProperties()
	{
		PhotonPropertiesManager.SetPlayerProperty("killcount", 0);
		PhotonPropertiesManager.SetPlayerProperty("deathcount", 0);
		PhotonPropertiesManager.SetPlayerProperty("level", gameData.datas.player.level);
		PhotonPropertiesManager.SetPlayerProperty("lives", playerLivesDefault);
	}
	
	public List<PhotonPlayer> GetPlayerList()
	{
		return playersCharacters.Keys.ToList<PhotonPlayer>();
	}

	public int GetPlayerCount()
	{
		return playersCharacters.Count;
	}

	public GameObject GetPlayersCharacter(PhotonPlayer player)
	{
		if(playersCharacters.ContainsKey(player))
		{
			return playersCharacters[player];
		}
		else
		{
			return null;
		}
	}
	
	public List<PhotonPlayer> GetAlivePlayers()
	{
		return playersCharacters.Keys.ToList<PhotonPlayer>().Where(player => PhotonPropertiesManager.GetPlayerProperty<int>("dead", player) == 0).ToList<PhotonPlayer>();
	}

	private PhotonPlayer GetPhotonPlayerByID(int playerID)
	{
		return PhotonPlayer.Find(playerID);
	}

	public virtual int GetScoreOfPlayer(PhotonPlayer player)
	{
		DB_Debug.AddLog("GM_Deathmatch - GetScoreOfPlayer " + player.name);
		if(player.customProperties.ContainsKey("deathcount") && player.customProperties.ContainsKey("killcount"))
		{
			int kills = (int)player.customProperties["killcount"];
			int deaths = (int)player.customProperties["deathcount"];
			
			int score = Mathf.FloorToInt( (float) ( (kills - deaths) * kills / (deaths+1) * 50 ));
			
			return score;
		}
		else
		{
			return 0;
		}
	}

	/// <summary>
	/// This need to be in GM_Deathmatch, and not just FPS_Hit because of the pseudo unique random feature
	/// </summary>
	/// <returns></returns>
	private Transform GetRandomSafeSpawnPoint()
	{
		return spawnPointManager.GetRandomSafeSpawnPoint();
	}
	#endregion

	#region Photon Messages
	protected virtual void OnPhotonPlayerPropertiesChanged(object[] parameters)
	{
		// This rebuild functions are better than switch overloads, because it allows me to process multiple properties at one time.

		PhotonPlayer playerChanged = (PhotonPlayer)parameters[0];
		Hashtable allPropertiesChanged = (Hashtable)parameters[1];
		
		// Rebuild the list of items that have changed
		List<string> propertiesChanged = new List<string>();
		foreach(DictionaryEntry entry in allPropertiesChanged)
		{
			if( ! propertiesChanged.Contains(entry.Key.ToString()) )
			{
				propertiesChanged.Add(entry.Key.ToString());
			}
		}

		if(playersCharacters.ContainsKey(playerChanged))
		{
			if(propertiesChanged.Contains("dead"))
			{
				OnDeadPropertyChanged(playerChanged);
			}

			if(propertiesChanged.Contains("deathcount"))
			{
				OnDeathCountPropertyChanged(playerChanged);
			}

			if(propertiesChanged.Contains("killcount"))
			{
				OnKillCountPropertyChanged(playerChanged);
			}
		
			if(propertiesChanged.Contains("lives"))
			{
				OnLivesChanged(playerChanged);
			}
		}
		
	}

	protected virtual void OnDeadPropertyChanged(PhotonPlayer player)
	{
		if(PhotonPropertiesManager.GetPlayerProperty<int>("dead", player) == 1)
		{
			OnPlayersCharacterDied(player);
		}
		else
		{
			OnPlayersCharacterRevived(player);
		}
	}

	private void OnDeathCountPropertyChanged(PhotonPlayer player)
	{
		int deathCount = PhotonPropertiesManager.GetPlayerProperty<int>("deathcount", player);
		UpdatePauseMenuOnDeathCountChanged(player, deathCount);
	}

	protected virtual void UpdatePauseMenuOnDeathCountChanged(PhotonPlayer player, int deathCount)
	{
		guiManager.pauseMenuDeathmatch.UpdatePlayerStats(player);
	}

	protected virtual void OnKillCountPropertyChanged(PhotonPlayer player)
	{
		int killCount = GetKillOfPlayer(player);

		if(player.isLocal)
		{
			// Update the blue gauge
			guiManager.inGameAndOut.pbdGUI.SetBlueGauge( (float)killCount / (float)scoreToWin);
			guiManager.inGameAndOut.pbdGUI.SetBlueGaugeLabel(player.name);
			guiManager.inGameAndOut.pbdGUI.SetBlueGaugeValue(killCount);
		}
		else if(killCount > bestOpponentScore)
		{
			// Update the red gauge
			bestOpponentScore = killCount;
			guiManager.inGameAndOut.pbdGUI.SetRedGauge( (float)killCount / (float)scoreToWin);
			guiManager.inGameAndOut.pbdGUI.SetRedGaugeLabel(player.name);
			guiManager.inGameAndOut.pbdGUI.SetRedGaugeValue(killCount);
		}

		if(killCount >= scoreToWin && GetCurrentGameMode() == UIGameMode.GameMode.Deathmatch) // Objective reached, but not for survival where it's the last player remaining or the highest score on end timer
		{
			TerminateGame();
		}

		UpdatePauseMenuOnKillCountChanged(player, killCount);
	}

	protected virtual void UpdatePauseMenuOnKillCountChanged(PhotonPlayer player, int killCount)
	{
		guiManager.pauseMenuDeathmatch.UpdatePlayerStats(player);
	}

	private void OnLivesChanged(PhotonPlayer player)
	{
		int lives = PhotonPropertiesManager.GetPlayerProperty<int>("lives", player);

		if(player.isLocal)
		{
			guiManager.inGameAndOut.pbdGUI.SetRemainingLives(lives);
		}

		if(!player.isLocal)
		{
			guiManager.inGameAndOut.SetPlayerLifeGauge(player.name, (float)lives/(float)playerLivesDefault);
		}
		if(lives == 0)
		{
			if(player.isLocal)
			{
				guiManager.ForceHidePauseMenu();
				fpsHit.SetOut();
				PhotonPropertiesManager.UpdatePlayerProperty("deathcount", PhotonPropertiesManager.Operation.ADD, 1);
				xfpPlayer.GetHit(false);
				Invoke("KillCharacter", 3);
			}
			else
			{
				playersCharacters[player].GetComponent<FPS_Hit>().SetOut();
			}
		}
	}
	
	protected virtual void OnPhotonCustomRoomPropertiesChanged(Hashtable propsThatChanged)
	{
		List<string> propertiesChanged = new List<string>();
		foreach(DictionaryEntry entry in propsThatChanged)
		{
			if( ! propertiesChanged.Contains(entry.Key.ToString()) )
			{
				propertiesChanged.Add(entry.Key.ToString());
			}
		}
		
		if(propertiesChanged.Contains("starttime") && ! playersCharacters.ContainsKey(PhotonNetwork.player))
		{
			CancelInvoke("SynchronizeGame");
			EnableGOButton();
		}
	}

	protected void OnPhotonPlayerDisconnected(PhotonPlayer disconnectedPlayer)
	{
		DB_Debug.AddLog("GM_Deathmatch - OnPhotonPlayerDisconnected " + disconnectedPlayer.name);
		if(playersCharacters.ContainsKey(disconnectedPlayer))
		{
			Destroy(playersCharacters[disconnectedPlayer]);
			playersCharacters.Remove(disconnectedPlayer);
			RemovePlayerFromPauseMenu(disconnectedPlayer);
			guiManager.inGameAndOut.RemoveLabel(disconnectedPlayer.name);
			GUITopConsole.instance.AddMessage(string.Format("{0} {1}.", disconnectedPlayer.name, _Loc.Get("LeftGame")));
			GUIConsole.Instance.AddInfos(disconnectedPlayer.name + " " + _Loc.Get("LeftGame") + ".");
		}
	}

	protected virtual void RemovePlayerFromPauseMenu(PhotonPlayer player)
	{
		guiManager.pauseMenuDeathmatch.RemovePlayerFromBoard(player);
	}

	 
	 protected void OnDisconnectedFromPhoton()
	 {
		 DB_Debug.AddLog("GM_Deathmatch - OnDisconnectedFromPhoton - " + disconnectionCause);
		 switch(disconnectionCause)
		 {
		 	case DisconnectionCause.Unexpected :
		 		guiManager.HideAll();
				guiManager.ResumeGame();
		 		PopupBuilder.GetInstance().CreateValidationPopup().Init(_Loc.Get("Multiplayer"),_Loc.Get("DisconnectionMessageMatchmaking"), QuitGame, null);
		 		break;
		 	case DisconnectionCause.PingLimitReached :
		 		guiManager.HideAll();
				guiManager.ResumeGame();
		 		PopupBuilder.GetInstance().CreateValidationPopup().Init(_Loc.Get("Multiplayer"),_Loc.Get("DisconnectedPing"), QuitGame, null);
		 		break;
		 }
	 }
	#endregion PhotonMessages


	/// <summary>
	/// Manage all events about the player's character destruction : proxy for other player and local for current player
	/// </summary>
	/// <param name="characterOwner">Owner of the character being destroyed</param>
	private void OnPlayersCharacterDied(PhotonPlayer characterOwner)
	{
		DB_Debug.AddLog("GM_Deathmatch - OnPlayersCharacterDied " + characterOwner.name);
		playersCharacters[characterOwner].SetActive(false);

		if(characterOwner.isLocal)
		{
			// Disable the player (but don't destroy it as we need to move it to spawnpoint when respawning, might as well move the destroyed one)
			xfpPlayer.DesactivatePlayer();
			
			// Switch UI states to spectator mode
			DisableGameUI();
			EnableSpectatorUI();
		}
		else
		{
			guiManager.inGameAndOut.DisablePlayerLabel(characterOwner.name);
		}
	}

	/// <summary>
	/// Manage all events about the player's character respawning : proxy for other player and local for current player
	/// Warning : this is also called when proxy character are instantiated
	/// </summary>
	/// <param name="characterOwner">Owner of the character being respawned</param>
	private void OnPlayersCharacterRevived(PhotonPlayer characterOwner)
	{
		DB_Debug.AddLog("GM_Deathmatch - OnPlayersCharacterRevived " + characterOwner.name);
		playersCharacters[characterOwner].SetActive(true);
		
		if(characterOwner.isLocal)
		{
			// Reset lives amount
			PhotonPropertiesManager.SetPlayerProperty("lives", playerLivesDefault);
			
			// Reset hud
			fpsHit.Reset();
			
			// Reinit the character
			xfpPlayer.ReinitPlayer();
			xfpPlayer.ActivatePlayer();
			
			// Switch UI states to player mode
			DisableSpectatorUI();
			EnableGameUI();
			
			// Move the character to a safe spawn point
			MoveCharacterTo(GetRandomSafeSpawnPoint());
		}
		else
		{
			guiManager.inGameAndOut.DisablePlayerOutSprite(characterOwner.name);
			guiManager.inGameAndOut.EnablePlayerLabel(characterOwner.name);

			playersCharacters[characterOwner].GetComponent<FPS_Hit>().Reset();
		}
	}
	#endregion

	#region GUI Functions
	private void EnableSpectatorUI()
	{
		guiManager.ShowSpectatorDeathmatchUI();
	}

	private void DisableSpectatorUI()
	{
		guiManager.HideSpectatorDeathmatchUI();
	}

	private void EnableGameUI()
	{
		guiManager.ShowOnlyInGameUI(false);
		guiManager.ShowInGameAndOutUI();
	}

	private void DisableGameUI()
	{
		guiManager.HideOnlyInGameUI();
		guiManager.HideInGameAndOutUI();
	}

	protected virtual void InitializeGUI()
	{
		guiManager.inGameAndOut.ShowPBDGUI();
		guiManager.inGameAndOut.ShowTopConsole();
		guiManager.SetCurrentPauseMenu(guiManager.pauseMenuDeathmatch);
	}

	protected virtual void EnableWelcomeUI()
	{
		// Enable the GO UI
		guiManager.ShowAttenteConnexionUIDeathmatch();
	}

	protected virtual void DisableWelcomeUI()
	{
		guiManager.HideAttenteConnexionUIDeathmatch();
	}
	#endregion

	private void Update()
	{
		if(elapsedTime != elapsedTimeErrorValue)
		{
			double remainingTime = maxGameDuration - elapsedTime;
			 
			// Update the remaining time in the physic GPS GUI
			guiManager.inGameAndOut.pbdGUI.SetRemainingTime((float)remainingTime);
			
			// Update the remaining time in the pause menu
			SetPauseMenuRemainingTime((float)remainingTime);

			// If there is less than [timeBeforeClosingRoom] seconds remaining, Close & make the room invisible
			if(PhotonNetwork.room.open && remainingTime <= timeBeforeClosingRoom)
			{
				PhotonNetwork.room.open = false;
				PhotonNetwork.room.visible = false;
			}
			
			// If time is up, then the game is over
			if(remainingTime <= 0)
			{
				TerminateGame();
			}

			int ping = PhotonNetwork.GetPing();
			if(ping > maxPingBeforeKicked)
			{
				GA.API.Design.NewEvent("Deathmatch:Region:" + (CloudServerRegion)PlayerPrefs.GetInt("PreferedRegion") + ":HighPingKicked");
				GA.API.Design.NewEvent("Deathmatch:Region:" + (CloudServerRegion)PlayerPrefs.GetInt("PreferedRegion") + ":HighPingKickedValue", (float)ping);
				disconnectionCause = DisconnectionCause.PingLimitReached;
				PhotonNetwork.Disconnect();
			}
		}
	}

	public void QuitGame(object o)
	{
		disconnectionCause = DisconnectionCause.Quitting;
		guiManager.QuitGame();
	}

	#region Getters, setters
	public float GetTotalGameTime()
	{
		return totalGameTime;
	}

	public int GetRespawnDelay()
	{
		return respawnDelay;
	}

	public virtual void DetermineIfWinner()
	{
		int maxScore = int.MinValue;
		foreach(PhotonPlayer player in playersCharacters.Keys)
		{
			int playerScore = GetScoreOfPlayer(player);
			if( playerScore > maxScore)
			{
				maxScore = playerScore;
			}
		}
		winner = (maxScore <= GetScoreOfPlayer(PhotonNetwork.player)) ;	
	}

	public int GetKillOfPlayer(PhotonPlayer player)
	{
		return PhotonPropertiesManager.GetPlayerProperty<int>("killcount", player);
	}

	public int GetDeathOfPlayer(PhotonPlayer player)
	{
		return PhotonPropertiesManager.GetPlayerProperty<int>("deathcount", player);
	}

	protected virtual void SetPauseMenuRemainingTime(float remainingTime)
	{
		if(guiManager.pauseMenuDeathmatch.isVisible)
		{
			guiManager.pauseMenuDeathmatch.SetRemainingTime(remainingTime);
		}
	}

	#endregion

	private void ShakeCamera()
	{
		StopCoroutine("Shake");
		StartCoroutine("Shake");
	}

	private IEnumerator Shake()
	{
		float lerpedZ = 0f;

		Transform cam = fpsView._MainCamera.transform;
		Vector3 baseRotation = Vector3.zero;

		coef = 0f;
		while(Mathf.Abs(cam.localEulerAngles.z - maxValue) > 0.01f)
		{
			coef += Time.deltaTime * lerpCoeff;
			lerpedZ = Mathf.Lerp(baseRotation.z, maxValue, coef);
			cam.localEulerAngles = new Vector3(0f, 0f, lerpedZ);
			yield return 0;
		}
		
		coef = 0f;
		while(Mathf.Abs(cam.localEulerAngles.z - (360f - Mathf.Abs(minValue)) ) > 0.01f)
		{
			coef += Time.deltaTime * lerpCoeff;
			
			lerpedZ = Mathf.Lerp(maxValue, minValue, coef);
			cam.localEulerAngles = new Vector3(0f, 0f, lerpedZ);
			yield return 0;
		}
		
		coef = 0f;
		while(Mathf.Abs(cam.localEulerAngles.z) > 0.01f)
		{
			coef += Time.deltaTime * lerpCoeff;
			lerpedZ = Mathf.Lerp(minValue, 0f, coef);
			cam.localEulerAngles = new Vector3(0f, 0f, lerpedZ);
			yield return 0;
		}
		
		ResetCameraRotation();
	}

	private void ResetCameraRotation()
	{
		fpsView._MainCamera.transform.localRotation = Quaternion.identity;
	}

	public int GetLevelOfPlayer(PhotonPlayer player)
	{
		return PhotonPropertiesManager.GetPlayerProperty<int>("level", player);
	}

	#endregion

}
