/*
 * Runs the timed course mode. A countdown starts at startRemainingTime, drops by one each second
 * and gains targetTimeBonus on every target hit. The level completes when the countdown reaches
 * zero or below. Stars depend only on the remaining time when the end panel reads it.
 * CompleteLevel, RestartLevel and Quit all cancel the repeating countdown so it stops ticking.
 */
using UnityEngine;
using System.Collections;

public class Mode_Parcours : Mode_Base {
	
	public string parcoursModeParams = "------- Parcours mode -------";
	public bool initAllTargetsAtStart = true;
	public float startRemainingTime = 30f;
	public float targetTimeBonus = 3f;
	
	/// <summary>
	/// Seconds left: set at StartGame, lowered by UpdateRemainigTime and raised by each hit.
	/// </summary>
	private float currentRemainingTime;
	
	protected override void SetCurrentTypeModeSolo()
	{
		this.currentMode = TypeModeSolo.Parcours;	
	}
	
	protected override void Init()
	{
		base.Init();
	}
	
	protected override void InitGUI()
	{
		this._guiManager.SetCurrentPauseMenu(_guiManager.pauseMenuExploration);
		this._guiManager.inGameAndOut.ShowParcoursGUI();
		this._guiManager.inGameAndOut.parcoursGUI.SetHitTargets(0);
		this._guiManager.inGameAndOut.parcoursGUI.SetRemainingTime(this.startRemainingTime);
	}
	
	protected override void ShowRules()
	{
		PopupBuilder.GetInstance().CreateObjectifsSoloPopup().Init(
			_Loc.Get("ParkourTitle"),
			_Loc.Get("ParkourInfos1"),
			_Loc.Get("ParkourInfos2"),
			_Loc.Get("ParkourInfos3"),
			this.ValidRules
		);
	}
	
	protected override void StartGame()
	{
		base.StartGame();
		
		this.currentRemainingTime = this.startRemainingTime;
		// The first tick comes one second after start, then one per second; 30 seconds plus two
		// hits at 3 each lasts 36 ticks.
		this.InvokeRepeating("UpdateRemainigTime", 1f, 1f);
		
		if(this.initAllTargetsAtStart)
		{
			for (int _i = 0; _i < this.targetManagers.Length; _i++) 
			{
				this.targetManagers[_i].Activate();
			}
		}
	}
	
	private void UpdateRemainigTime()
	{
		// A whole second is removed per tick, so a value of 2.5 reaches -0.5 and still ends the
		// level through the <= test.
		this.currentRemainingTime--;
		
		this._guiManager.inGameAndOut.parcoursGUI.SetRemainingTime(this.currentRemainingTime);
		if(this.currentRemainingTime <= 0f)
		{
			this.CompleteLevel();
		}
	}
	
	protected override void CompleteLevel()
	{
		// Stopping the countdown first keeps a later tick from calling CompleteLevel again.
		this.CancelInvoke("UpdateRemainigTime");
		base.CompleteLevel();
		
		StartCoroutine(this.ShowEndGameUI());
	}
	
	private IEnumerator ShowEndGameUI()
	{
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
		// Only one star row is shown in this mode, in slot 1.
		uiExploration.ShowStarsParam(1, Localization.instance.Get("TimeStars") + " :", this.GetRemainingTimeStarsNumber());
		
	}
	
	public override void ShowRewardGUI ()
	{
		base.ShowRewardGUI ();
	}
	
	public override void RestartLevel ()
	{
		this.CancelInvoke("UpdateRemainigTime");
		base.RestartLevel ();
	}
	
	public override void Quit ()
	{
		this.CancelInvoke("UpdateRemainigTime");
		base.Quit ();
	}
	
	private int GetRemainingTimeStarsNumber()
	{
		int _starValue = 0;
		
		float _reminingTime = this.currentRemainingTime;
		// Thresholds are lower bounds checked from three stars down; with 20, 10 and 5, 12 seconds
		// left gives 2 stars and 3 seconds gives 0.
		if(_reminingTime >= this.threeStars.minRemainingTimeRequired)
		{
			_starValue = 3;
		}
		else if(_reminingTime >= this.twoStars.minRemainingTimeRequired)
		{
			_starValue = 2;
		}
		else if(_reminingTime >= this.oneStar.minRemainingTimeRequired)
		{
			_starValue = 1;
		}
		
		return _starValue;
	}

	protected override int GetStarsNumber ()
	{
		int _finalScore = this.GetRemainingTimeStarsNumber();
		return _finalScore;
	}
	
	protected override void OnTargetGetHit()
	{
		base.OnTargetGetHit();
		
		// Each hit extends the countdown: 4 seconds left plus a 3 second bonus shows 7.
		this.currentRemainingTime += this.targetTimeBonus;
		this._guiManager.inGameAndOut.parcoursGUI.SetRemainingTime(this.currentRemainingTime);
		
		this._guiManager.inGameAndOut.parcoursGUI.SetHitTargets(this.GetHitTargetsNumber());
	}
	
	protected override void UpdateTimer ()
	{
		base.UpdateTimer ();
	}
	
}
