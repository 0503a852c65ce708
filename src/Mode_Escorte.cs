/*
 * Runs the escort solo mode. It listens to the VIP's hits and keeps the escort HUD updated with
 * hit targets, elapsed time and remaining VIP lives. The run is graded on VIP impacts and
 * precision. Level completion is held back two seconds while the end line animation plays, and
 * restarting or quitting cancels that pending completion. After completion a coroutine reveals the
 * end-game panel field by field.
 */
using UnityEngine;
using System.Collections;

public class Mode_Escorte : Mode_Base {
	
	public string escortModeParams = "------- Escort mode -------";
	public VIP vip;
	public EndLine endLine;
	public bool initAllTargetsAtStart = false;
	public bool activateVIPOnStart = false;
	/// <summary>
	/// Lives shown on the HUD are this value minus the reported impacts, kept at zero or above.
	/// </summary>
	public int vipStartLifes = 3;
	
	/// <summary>
	/// Overwritten, not added to, by each VIPGetHit, so it holds the last count the VIP reported;
	/// that count is sent in the end-of-level event.
	/// </summary>
	private int vipLifesLost;
	
	protected override void SetCurrentTypeModeSolo()
	{
		this.currentMode = TypeModeSolo.Escorte;	
	}
	
	protected override void Init()
	{
		base.Init();
		
		if(this.vip == null)
		{
			Debug.LogError("Pas de VIP affecté au mode escorte !");
		}
		else
		{
			// Subscribed once per Init; with no VIP the error is logged and the lives display
			// never changes.
			this.vip.OnGetHit += this.VIPGetHit;
		}
		
		this.InitGUI();
	}
	
	protected override void InitGUI()
	{
		this._guiManager.SetCurrentPauseMenu(_guiManager.pauseMenuExploration);
		this._guiManager.inGameAndOut.ShowEscortGUI();
		this._guiManager.inGameAndOut.escortGUI.SetHitTargets(0);
		this._guiManager.inGameAndOut.escortGUI.SetElapsedTime(0f);
		this._guiManager.inGameAndOut.escortGUI.SetVIPLifes(this.vipStartLifes);
	}
	
	protected override void ShowRules()
	{
		PopupBuilder.GetInstance().CreateObjectifsSoloPopup().Init(
			_Loc.Get("VIPTitle"),
			_Loc.Get("VIPInfos1"),
			_Loc.Get("VIPInfos2"),
			_Loc.Get("VIPInfos3"),
			this.ValidRules
		);
	}
	
	protected override void StartGame()
	{
		base.StartGame();
		
		// Target managers are activated at start only when this flag is set.
		if(this.initAllTargetsAtStart)
		{
			for (int _i = 0; _i < this.targetManagers.Length; _i++) 
			{
				this.targetManagers[_i].Activate();
			}
		}
		
		if(this.activateVIPOnStart)
		{
			this.vip.Activate();
		}
	}
	
	protected override void CompleteLevel()
	{
		this.endLine.StartAnim();
		// RealCompleteLevel runs the base completion two seconds later, unless RestartLevel or
		// Quit cancels it first.
		this.Invoke("RealCompleteLevel", 2f);
	}
	
	private void RealCompleteLevel()
	{
		base.CompleteLevel();
		
		GA.API.Design.NewEvent("Solo:Mode:" + this.currentMode + ":Map:" + Application.loadedLevelName + ":VIPLifes", this.vipLifesLost);
		
		StartCoroutine(this.ShowEndGameUI());
	}
	
	private IEnumerator ShowEndGameUI()
	{
		// The panel starts after the current frame ends; fields then appear 0.5 seconds apart, and
		// the last star row comes 1.5 seconds after the VIP row.
		yield return new WaitForEndOfFrame();
		
		this._guiManager.HideOnlyInGameUI();
		this._guiManager.HideInGameAndOutUI();
		
		IG_EndGameExploration uiExploration = this._guiManager.endGameExploration;
		uiExploration.Show();
		
		uiExploration.SetTitle("<h1>" + this.currentLand.name + " - " + this.currentMap.id + "</h1>");
		uiExploration.SetTargetsTotal(this.GetTotalTargetsNumber());
		
		yield return new WaitForSeconds(0.5f);
		uiExploration.ShowMainStars(this.GetStarsNumber());
		
		yield return new WaitForSeconds(0.5f);
		uiExploration.SetElapsedTime((int)this.GetElapsedTime());
		
		yield return new WaitForSeconds(0.5f);
		uiExploration.SetPrecision(this.GetPlayerPrecision());
		
		yield return new WaitForSeconds(0.5f);
		uiExploration.SetPaintballsUsed(this.GetTotalBallsShoot());
		
		yield return new WaitForSeconds(0.5f);
		uiExploration.SetTargetsHit(this.GetHitTargetsNumber());

		yield return new WaitForSeconds(0.5f);
		uiExploration.ShowStarsParam(0, Localization.instance.Get("VIPLifes"), this.GetVIPLifesStarsNumber());
		
		yield return new WaitForSeconds(1.5f);
		uiExploration.ShowStarsParam(2, Localization.instance.Get("PrecisionStars"), this.GetPrecisionStarsNumber());
	}
	
	public override void ShowRewardGUI ()
	{
		base.ShowRewardGUI ();
	}
	
	public override void RestartLevel ()
	{
		this.endLine.StopAnim();
		// The end line and VIP are reset before the base restart, and the delayed completion is
		// cancelled so it cannot fire during the new run.
		this.vip.BackToStartPosition();
		this.CancelInvoke("RealCompleteLevel");
		base.RestartLevel ();
	}
	
	public override void Quit ()
	{
		this.CancelInvoke("RealCompleteLevel");
		base.Quit ();
	}
	
	protected override void OnTargetGetHit()
	{
		base.OnTargetGetHit();
		
		this._guiManager.inGameAndOut.escortGUI.SetHitTargets(this.GetHitTargetsNumber());
	}
	
	protected int GetVIPLifesStarsNumber()
	{
		int _starValue = 0;
		
		// Thresholds are upper bounds checked from three stars down, so fewer impacts earn more
		// stars; with limits 0, 1 and 3, two impacts fail the first two tests and give 1 star, and
		// four give 0.
		int _lifeTaken = this.vip.VipImpacts;
		if(_lifeTaken <= this.threeStars.minVIPImpactRequired)
		{
			_starValue = 3;
		}
		else if(_lifeTaken <= this.twoStars.minVIPImpactRequired)
		{
			_starValue = 2;
		}
		else if(_lifeTaken <= this.oneStar.minVIPImpactRequired)
		{
			_starValue = 1;
		}
		
		return _starValue;
	}
	
	protected override int GetStarsNumber ()
	{
		int _precisionStars = this.GetPrecisionStarsNumber();
		int _lifeStars = this.GetVIPLifesStarsNumber();
		
		// Integer division rounds down: 3 precision stars and 2 life stars give 2.
		int _finalScore = (_precisionStars + _lifeStars) / 2;
		return _finalScore;
	}
	
	private void VIPGetHit(int _impacts)
	{
		this.vipLifesLost = _impacts;
		// With 3 starting lives, 1 impact shows 2 and 5 impacts show 0.
		this._guiManager.inGameAndOut.escortGUI.SetVIPLifes(Mathf.Clamp(this.vipStartLifes - _impacts, 0, this.vipStartLifes));
	}

	protected override void UpdateTimer ()
	{
		base.UpdateTimer ();
		
		this._guiManager.inGameAndOut.escortGUI.SetElapsedTime(this.GetElapsedTime());
	}
	
}
