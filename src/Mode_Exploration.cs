/*
 * Runs the exploration solo mode, where the level ends as soon as the hit count equals the total
 * target count from the base mode. Each hit refreshes the exploration HUD and checks that total,
 * and the timer override keeps the elapsed time on screen. On completion a coroutine fills the
 * end-game panel step by step. The final grade averages the hit-target and time stars.
 */
using UnityEngine;
using System.Collections;

public class Mode_Exploration : Mode_Base {

	public string exploModeParams = "------- Exploration mode -------";
	/// <summary>
	/// On by default, so every target manager is activated when the game starts.
	/// </summary>
	public bool initAllTargetsAtStart = true;


	protected override void SetCurrentTypeModeSolo()
	{
		this.currentMode = TypeModeSolo.Exploration;	
	}
	
	protected override void Init()
	{
		base.Init();
	}
	
	protected override void InitGUI()
	{
		this._guiManager.SetCurrentPauseMenu(_guiManager.pauseMenuExploration);
		this._guiManager.inGameAndOut.ShowExplorationGUI();
		// The total is read once, when the GUI is set up.
		this._guiManager.inGameAndOut.explorationGUI.SetTotalTargets(this.GetTotalTargetsNumber());
		this._guiManager.inGameAndOut.explorationGUI.SetHitTargets(0);
		this._guiManager.inGameAndOut.explorationGUI.SetElapsedTime(0f);
	}
	
	protected override void ShowRules()
	{
		PopupBuilder.GetInstance().CreateObjectifsSoloPopup().Init(
			_Loc.Get("ExploTitle"),
			_Loc.Get("ExploInfos1"),
			_Loc.Get("ExploInfos2"),
			_Loc.Get("ExploInfos3"),
			this.ValidRules
		);
	}
	
	protected override void StartGame()
	{
		base.StartGame();
		
		if(this.initAllTargetsAtStart)
		{
			for (int _i = 0; _i < this.targetManagers.Length; _i++) 
			{
				this.targetManagers[_i].Activate();
			}
		}
	}
	
	protected override void CompleteLevel()
	{
		base.CompleteLevel();
		
		StartCoroutine(this.ShowEndGameUI());
	}
	
	private IEnumerator ShowEndGameUI()
	{
		// Panel fields appear half a second apart after the current frame ends, and the time star
		// row comes 1.5 seconds after the target row.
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
		uiExploration.ShowStarsParam(0, _Loc.Get("TargetHitStars") + " :", this.GetHitTargetsStarsNumber());
		
		yield return new WaitForSeconds(1.5f);
		uiExploration.ShowStarsParam(2, _Loc.Get("TimeStars") + " :", this.GetTimeStarsNumber());
		
	}
	
	public override void ShowRewardGUI ()
	{
		base.ShowRewardGUI ();
	}
	
	public override void RestartLevel ()
	{
		base.RestartLevel ();
	}
	public override void NextLevel ()
	{
		base.NextLevel ();
	}
	
	public override void Quit ()
	{
		base.Quit ();
	}

	protected override int GetStarsNumber ()
	{
		int _timeStarsNb = this.GetTimeStarsNumber();
		int _targetStarsNb = this.GetHitTargetsStarsNumber();
		
		// Integer average rounded down: 3 time stars and 2 target stars give 2, and 1 and 0 give
		// 0.
		int _finalScore = (_timeStarsNb + _targetStarsNb) / 2;
		return _finalScore;
	}
	
	
	protected override void OnTargetGetHit()
	{
		base.OnTargetGetHit();

		int hitTargets = this.GetHitTargetsNumber();
		this._guiManager.inGameAndOut.explorationGUI.SetHitTargets(hitTargets);

		// Completion fires on exactly the hit that brings the count to the total.
		if(hitTargets == this.GetTotalTargetsNumber())
		{
			this.CompleteLevel();
		}
	}
	
	protected override void UpdateTimer ()
	{
		base.UpdateTimer ();
		
		this._guiManager.inGameAndOut.explorationGUI.SetElapsedTime(this.GetElapsedTime());
	}
	
}
