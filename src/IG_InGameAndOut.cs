/*
 * Central in-match overlay that other code drives through short show and hide calls: countdown and
 * respawn texts, round and match victory banners, buzzer markers, a timed middle-screen message,
 * and the sub-panels for the multiplayer and solo modes. It also owns the floating name labels
 * above players, kept in a dictionary keyed by nickname, and a quick-reload purchase popup that
 * locks input while open. Init hides every mode sub-panel except the tutorial one, plus the top
 * console; Hide clears the transient overlays and the popup so the next showing starts clean.
 * Several delayed effects use MonoBehaviour Invoke by method name, so renaming those methods
 * breaks the delayed call without a compile error.
 */
using System.Collections.Generic;
using UnityEngine;

public class IG_InGameAndOut : IG_Base {
	/// <summary>
	/// Filled in Init from the PopupBuilder singleton; the purchase flow uses it for the waiting
	/// and error popups.
	/// </summary>
	public PopupBuilder _PopupBuilder = null;

	public GUIConsole console;

	public GameObject countdownParent;
	public UILabel countdownText;

	public GameObject respawnDelayParent;
	public UILabel respawnDelayText;

	public IG_PBD_GUI pbdGUI;
	public IG_SAB_GUI sabGUI;

	public GameObject roundVictoryBlue;
	public GameObject roundVictoryRed;
	public GameObject matchVictoryBlue;
	public GameObject matchVictoryRed;

	public GameObject buzzerPressedBlue;
	public GameObject buzzerPressedRed;

	public GameObject labelsParent;
	public GameObject modelLabel;
	public UILabel infosPartie;

	public GameObject popupAchat;

	public GameObject btnPause;

	public GameObject messageGroup;
	public UILabel middleScreenMessage;
	
	public UISprite teamLogo;

	public IG_Tuto_GUI tutoGUI;

	public IG_SoloExploration_GUI explorationGUI;
	public IG_SoloShoot_GUI shootGUI;
	public IG_SoloEscort_GUI escortGUI;
	public IG_SoloParcours_GUI parcoursGUI;

	public GameObject topConsole;
	public string soloGUI = "------- Solo -------";

	/// <summary>
	/// Keyed by the nickname passed to AddLabel; every per-player method below uses the dictionary
	/// indexer, which throws KeyNotFoundException for a nickname that was never added or was
	/// already removed.
	/// </summary>
	private Dictionary<string, PlayerLabel> playersLabels = new Dictionary<string, PlayerLabel>();

	public override void Init() {
		base.Init();
		_PopupBuilder = PopupBuilder.GetInstance();
		HideSABGUI();
		HidePBDGUI();
		HideExplorationGUI();
		HideShootGUI();
		HideParcoursGUI();
		HideEscortGUI();
		HideTopConsole();
	}

	public override void Show() {
		base.Show();
	}

	public override void Hide(bool _keepVisible=false) {
		HideRoundVictory();
		HideMatchVictory();
		HideRespawnText();
		HideBuzzerPressed();
		HideCountdownText();
		HideInfosPartie();
		popupAchat.SetActive(false);
		base.Hide(_keepVisible);
	}

	public void SetCountdownText(string _value)
	{
		countdownText.text = _value;
		countdownParent.SetActive(true);
	}

	public void HideCountdownText()
	{
		countdownParent.SetActive(false);
	}

	public void SetRespawnText(string _value)
	{
		respawnDelayText.text = _value;
		respawnDelayParent.SetActive(true);
	}

	public void HideRespawnText()
	{
		respawnDelayParent.SetActive(false);
	}

	public void ShowPBDGUI() {
		pbdGUI.Show();
	}

	public void HidePBDGUI() {
		pbdGUI.Hide();
	}

	public void ShowSABGUI() {
		sabGUI.Show();
	}

	public void HideSABGUI() {
		sabGUI.Hide();
	}

	public void ShowTutoGUI() {
		tutoGUI.Show();
	}

	public void HideTutoGUI() {
		tutoGUI.Hide();
	}

	public void ShowExplorationGUI() {
		explorationGUI.Show();
	}

	public void HideExplorationGUI() {
		explorationGUI.Hide();
	}

	public void ShowEscortGUI() {
		escortGUI.Show();
	}

	public void HideEscortGUI() {
		escortGUI.Hide();
	}

	public void ShowParcoursGUI() {
		parcoursGUI.Show();
	}

	public void HideParcoursGUI() {
		parcoursGUI.Hide();
	}

	public void ShowShootGUI() {
		shootGUI.Show();
	}

	public void HideShootGUI() {
		shootGUI.Hide();
	}

	/// <summary>
	/// Blue and Red banners appear after _delay seconds through Invoke; any other team value shows
	/// nothing.
	/// </summary>
	public void ShowRoundVictory(PlayerParams.Team _team, float _delay) {
		if (_team == PlayerParams.Team.Blue) {
			Invoke("ShowBlueRoundVictory", _delay);
		} else if (_team == PlayerParams.Team.Red) {
			Invoke("ShowRedRoundVictory", _delay);
		}
	}

	/// <summary>
	/// Target of the string-based Invoke in ShowRoundVictory; it calls HideOutHit on the in-game
	/// panel before showing the banner, as the match victory handlers below also do.
	/// </summary>
	private void ShowRedRoundVictory() {
		GUI_Manager.GetInstance().onlyInGame.HideOutHit();
		roundVictoryRed.SetActive(true);
	}

	private void ShowBlueRoundVictory() {
		GUI_Manager.GetInstance().onlyInGame.HideOutHit();
		roundVictoryBlue.SetActive(true);
	}

	public void HideRoundVictory() {
		roundVictoryBlue.SetActive(false);
		roundVictoryRed.SetActive(false);
	}

	public void ShowMatchVictory(PlayerParams.Team _team, float _delay) {
		if (_team == PlayerParams.Team.Blue) {
			Invoke("ShowBlueMatchVictory", _delay);
		} else if (_team == PlayerParams.Team.Red) {
			Invoke("ShowRedMatchVictory", _delay);
		}
	}

	private void ShowRedMatchVictory() {
		GUI_Manager.GetInstance().onlyInGame.HideOutHit();
		matchVictoryRed.SetActive(true);
	}

	private void ShowBlueMatchVictory() {
		GUI_Manager.GetInstance().onlyInGame.HideOutHit();
		matchVictoryBlue.SetActive(true);
	}

	public void HideMatchVictory() {
		matchVictoryBlue.SetActive(false);
		matchVictoryRed.SetActive(false);
	}

	/// <summary>
	/// Only activates a marker; both stay on until HideBuzzerPressed or Hide runs.
	/// </summary>
	public void ShowBuzzerPressed(PlayerParams.Team _team) {
		if (_team == PlayerParams.Team.Blue) {
			buzzerPressedBlue.SetActive(true);
		} else if (_team == PlayerParams.Team.Red) {
			buzzerPressedRed.SetActive(true);
		}
	}

	public void HideBuzzerPressed() {
		buzzerPressedBlue.SetActive(false);
		buzzerPressedRed.SetActive(false);
	}

	/// <summary>
	/// Instantiates modelLabel under labelsParent and points it at the given head transform; the
	/// new label starts active only if this panel is active in the hierarchy. Dictionary.Add throws
	/// ArgumentException when the same nickname is added twice, and by then the label object has
	/// already been created.
	/// </summary>
	public PlayerLabel AddLabel(Transform _rigHeadOwner, string _pseudo) {
		GameObject _playerLabelObject = NGUITools.AddChild(labelsParent, modelLabel);
		PlayerLabel _playerLabel = _playerLabelObject.GetComponent<PlayerLabel>();
		_playerLabel.target = _rigHeadOwner;
		_playerLabel.pseudo.text = _pseudo;
		_playerLabel.gameObject.SetActive(gameObject.activeInHierarchy);
		DB_Debug.AddLogWarning("Add player " + _pseudo);
		playersLabels.Add(_pseudo, _playerLabel);

		return _playerLabel;
	}

	/// <summary>
	/// Destroys the label object before dropping its entry; an unknown nickname throws before
	/// anything changes.
	/// </summary>
	public void RemoveLabel(string _pseudo) {
		Destroy(playersLabels[_pseudo].gameObject);
		playersLabels.Remove(_pseudo);
	}

	public void SetPlayerLifeGauge(string _pseudo, float fillAmount) {
		playersLabels[_pseudo].SetLifeGauge(fillAmount);
	}

	/// <summary>
	/// Only labels that exist at the time of the call get the camera; labels added later are not
	/// updated by it.
	/// </summary>
	public void ChangeLabelsCamera(Camera _camera) {
		foreach (PlayerLabel _playerLabel in playersLabels.Values) {
			_playerLabel.gameCamera = _camera;
		}
	}

	public void EnablePlayerLabel(string playerNickname) {
		playersLabels[playerNickname].Enable();
	}

	public void DisablePlayerLabel(string playerNickname) {
		playersLabels[playerNickname].Disable();
	}

	public void EnablePlayerOutSprite(string playerNickname) {
		playersLabels[playerNickname].EnableOutSprite();
	}

	public void DisablePlayerOutSprite(string playerNickname) {
		playersLabels[playerNickname].DisableOutSprite();
	}
	
	public void PlayPlayerOutSpriteAnimation(string playerNickname) {
		playersLabels[playerNickname].PlayOutAnim();
	}

	public void SetPlayerLabelColor(string playerNickname, PlayerParams.Team team) {
		playersLabels[playerNickname].SetColor(team);
	}
	
	public void ShowInfosPartie(string _infos) {
		infosPartie.text = _infos;
		infosPartie.gameObject.SetActive(true);
	}
	
	public void HideInfosPartie() {
		infosPartie.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Hides the main in-game UI and locks input; input stays locked until CancelBuy runs, either
	/// from the cancel button or at the end of a purchase through BuySuccess.
	/// </summary>
	public void ShowPopupAchat() {
		GUI_Manager.GetInstance().HideOnlyInGameUI();
		Input_Manager.GetInstance().Lock();
		popupAchat.SetActive(true);
	}
	
	private void HidePopupAchat() {
		GUI_Manager.GetInstance().ShowOnlyInGameUI(false);
		popupAchat.SetActive(false);
	}
	
	/// <summary>
	/// Closing the popup and unlocking input happen together here, and each path out of the
	/// purchase flow ends in this method to release the input lock.
	/// </summary>
	public void CancelBuy() {
		HidePopupAchat();
		Input_Manager.GetInstance().Unlock();
	}
	
	/// <summary>
	/// Overload matching the Popup.ObjectDelegate signature, so a popup button can call CancelBuy.
	/// </summary>
	public void CancelBuy(object _param) {
		CancelBuy();
	}
	
	/// <summary>
	/// The three Buy methods differ only in the logged amount: each hides the popup while keeping
	/// input locked and shows the waiting message, and BuySuccess then runs 3 seconds later.
	/// </summary>
	public void Buy500() {
		DB_Debug.AddLog("Buy 500XFPD");
		HidePopupAchat();
		ShowWaitingPopup();
	}
	
	public void Buy1000() {
		DB_Debug.AddLog("Buy 1000XFPD");
		HidePopupAchat();
		ShowWaitingPopup();
	}
	
	public void Buy2000() {
		DB_Debug.AddLog("Buy 2000XFPD");
		HidePopupAchat();
		ShowWaitingPopup();
	}
	
	private void ShowWaitingPopup() {
		_PopupBuilder.ShowWaitingMessage(Localization.instance.Get("Waiting") + "...");
		Invoke("BuySuccess", 3f);
	}
	
	private void ShowErrorPopup(string _error)
	{
		_PopupBuilder.CreateValidationPopup().Init(Localization.instance.Get("Error"), _error, new Popup.ObjectDelegate(CancelBuy), string.Empty);
	}
	
	/// <summary>
	/// Removes the waiting message, closes the popup and unlocks input through CancelBuy, then
	/// grants the quick reload to the player held by GUI_Manager.
	/// </summary>
	public void BuySuccess () {
		_PopupBuilder.DestroyWaitingMessage();
		CancelBuy();
		GUI_Manager.GetInstance().myPlayer.BuyQuickReload();
	}

	public void ShowBtnPause() {
		btnPause.SetActive(true);
	}

	public void HideBtnPause() {
		btnPause.SetActive(false);
	}

	/// <summary>
	/// Cancelling any pending HideMessage first gives a new message its full duration; otherwise an
	/// earlier message's timer would hide this one early. The text is shown upper-cased.
	/// </summary>
	public void ShowMessage(string label, float duration) {
		messageGroup.SetActive(true);
		middleScreenMessage.text = label.ToUpper();
		CancelInvoke("HideMessage");
		Invoke("HideMessage", duration);
	}

	public void HideMessage() {
		messageGroup.SetActive(false);
	}
	
	public void ShowJoinTeamMessage(PlayerParams.Team joinedTeam) {
		// Blue gets the FIRE logo; any other team gets the PCB logo.
		teamLogo.spriteName = joinedTeam == PlayerParams.Team.Blue ? "ui_team_logo_FIRE_M" : "ui_team_logo_PCB_M";
		teamLogo.gameObject.SetActive(true);
		ShowMessage(Localization.instance.Get("TeamJoined"), 3.5f);
		// The logo is hidden by its own Invoke using the same 3.5 second delay as the message.
		Invoke("HideLogoTeam", 3.5f);
	}

	private void HideLogoTeam () {
		teamLogo.gameObject.SetActive(false);
	}

	public void ShowTopConsole() {
		topConsole.SetActive(true);
	}

	public void HideTopConsole() {
		topConsole.SetActive(false);
	}
}
