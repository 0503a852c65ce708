/*
 * Runs the fixed-length shooting mode. At start the player is locked in place and posture, and the
 * sprint and posture UI are hidden. Every target manager is then activated and CompleteLevel is
 * scheduled after sequenceDuration seconds. The HUD counts hits and shows the time left. The grade
 * averages precision and hit-target stars, and RestartLevel and Quit cancel the scheduled
 * completion.
 */
using UnityEngine;
using System.Collections;

public class Mode_Shoot : Mode_Base {
	
	public string shootModeParams = "------- Shoot mode -------";
	/// <summary>
	/// Seconds from StartGame until CompleteLevel runs, and the value the HUD counts down from.
	/// </summary>
	public float sequenceDuration = 30f;
	
	
	protected override void SetCurrentTypeModeSolo()
	{
		this.currentMode = TypeModeSolo.Shoot;	
	}
	
	protected override void Init()
	{
		base.Init();
	}
	
	protected override void InitGUI()
	{
		this._guiManager.SetCurrentPauseMenu(_guiManager.pauseMenuExploration);
		this._guiManager.inGameAndOut.ShowShootGUI();
		this._guiManager.inGameAndOut.shootGUI.SetHitTargets(0);
		this._guiManager.inGameAndOut.shootGUI.SetRemainingTime(0f);
	}
	
	protected override void ShowRules()
	{
		PopupBuilder.GetInstance().CreateObjectifsSoloPopup().Init(
			_Loc.Get("ShootTitle"),
			_Loc.Get("ShootInfos1"),
			_Loc.Get("ShootInfos2"),
			_Loc.Get("ShootInfos3"),
			this.ValidRules
		);
	}
	
	protected override void StartGame()
	{
		base.StartGame();
		
		// Movement and posture changes are locked so the player shoots from where they stand.
		SoloPlayerManager.Instance._player.LockMotor();
		SoloPlayerManager.Instance._player.LockChangePosture();
		
		this._guiManager.onlyInGame.HideSprint();
		this._guiManager.onlyInGame.HidePostureManager();
		
		for (int i = 0; i < this.targetManagers.Length; i++) 
		{
			this.targetManagers[i].Activate();
		}
		
		// Invoke finds CompleteLevel by its name string, so renaming the method would stop the
		// level from ending on time without any compile error.
		this.Invoke("CompleteLevel", this.sequenceDuration);
	}
	
	protected override void CompleteLevel()
	{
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
		
		uiExploration.SetPaintballsUsed(this.GetTotalBallsShoot());
		// The target total row is hidden in this mode.
		uiExploration.HideTargetTotal();
		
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
		uiExploration.ShowStarsParam(0, Localization.instance.Get("TargetHitStars") + " :", this.GetHitTargetsStarsNumber());
		
		yield return new WaitForSeconds(1.5f);
		uiExploration.ShowStarsParam(2, Localization.instance.Get("PrecisionStars") + " :", this.GetPrecisionStarsNumber());
	}
	
	public override void ShowRewardGUI ()
	{
		base.ShowRewardGUI ();
	}
	
	public override void RestartLevel ()
	{
		this.CancelInvoke("CompleteLevel");
		base.RestartLevel ();
	}
	
	public override void Quit ()
	{
		this.CancelInvoke("CompleteLevel");
		base.Quit ();
	}
	
	protected override int GetStarsNumber ()
	{
		int _precision = this.GetPrecisionStarsNumber();
		int _targethit = this.GetHitTargetsStarsNumber();
		
		// Rounded down: 2 precision stars and 3 hit stars give 2.
		int _finalScore = (_precision + _targethit) / 2;
		return _finalScore;
	}
	
	protected override void OnTargetGetHit()
	{
		base.OnTargetGetHit();
		
		this._guiManager.inGameAndOut.shootGUI.SetHitTargets(this.GetHitTargetsNumber());
	}
	
	protected override void UpdateTimer ()
	{
		base.UpdateTimer ();
		
		// With 30 seconds and 12.4 elapsed, the HUD shows 17.6.
		this._guiManager.inGameAndOut.shootGUI.SetRemainingTime(this.sequenceDuration - this.GetElapsedTime());
	}
	
}
