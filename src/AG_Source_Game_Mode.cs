/*
 * Plays round countdown, round end, win and lose sounds from the assigned Competition's events,
 * skipping any event whose name is empty. The handlers are bound on enable and released on
 * destroy.
 */
using UnityEngine;

public class AG_Source_Game_Mode : AG_Source {
	public string GameModeSoundManagement = "================";
	
	public Competition competition;

	public string roundCountDownEvent;
	public string roundCountDownEndEvent;
	public string roundEndEvent;
	public string winMusicEvent;
	public string looseMusicEvent;

	// Use this for initialization
	public override void OnEnable () {
		base.OnEnable ();
		// Removing before adding keeps exactly one binding per handler, however often the
		// component is re-enabled. competition must be assigned, because it is used here without a
		// check.
		this.competition.OnRoundCountdownChange -= onRoundCountDown;
		this.competition.OnRoundCountdownEnd -= onRoundCountDownEnd;
		this.competition.OnEndRound -= onRoundEnd;
		this.competition.OnWinGame -= onWinGame;
		this.competition.OnLoseGame -= onLooseGame;
		this.competition.OnRoundCountdownChange += onRoundCountDown;
		this.competition.OnRoundCountdownEnd += onRoundCountDownEnd;
		this.competition.OnEndRound += onRoundEnd;
		this.competition.OnWinGame += onWinGame;
		this.competition.OnLoseGame += onLooseGame;
	}

	public override void OnDestroy(){
		base.OnDestroy ();
		// Skips cleanup when competition was never set or its object is already destroyed, using
		// Unity's null comparison.
		if (competition == null) return;
		this.competition.OnRoundCountdownChange -= onRoundCountDown;
		this.competition.OnRoundCountdownEnd -= onRoundCountDownEnd;
		this.competition.OnEndRound -= onRoundEnd;
		this.competition.OnWinGame -= onWinGame;
		this.competition.OnLoseGame -= onLooseGame;
	}
	
	#region Round GameMode Event
	/// <summary>
	/// Raises the round count down event.
	/// </summary>
	void onRoundCountDown ()
	{
		// Disabling keeps the bindings, but play_audio_event returns at once while the component
		// is disabled.
		if (!string.IsNullOrEmpty (roundCountDownEvent)) {
			play_audio_event(roundCountDownEvent);
		}
	}
	void onRoundCountDownEnd ()
	{
		if (!string.IsNullOrEmpty (roundCountDownEndEvent)) {
			play_audio_event(roundCountDownEndEvent);
		}	
	}
	void onRoundEnd()
	{
		if (!string.IsNullOrEmpty (roundEndEvent)) {
			play_audio_event(roundEndEvent);
		}

	}
	void onWinGame()
	{
		if (!string.IsNullOrEmpty (winMusicEvent)) {
			play_audio_event(winMusicEvent);
		}
	}
	void onLooseGame()
	{
		if (!string.IsNullOrEmpty (looseMusicEvent)) {
			play_audio_event(looseMusicEvent);
		}
	}
	#endregion
}
