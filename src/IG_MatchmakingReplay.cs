/*
 * Matchmaking waiting screen between games: Show starts matchmaking, displays the countdown pushed
 * by the manager's timer event, and rotates a random tip every 15 seconds until the manager
 * switches to a game room. OnMenuHidden removes both event handlers and every pending Invoke; it
 * runs at the start of Show, so repeated showings do not stack handlers, and again on destroy.
 */
using UnityEngine;

public class IG_MatchmakingReplay : IG_Base {

	private Localization _Loc;
	public UILabel countdown = null;
	public UILabel tips = null;

	private void Awake() {
		_Loc = Localization.instance;
	}

	public override void Show() {
		base.Show();
		OnMenuHidden();
		SAB_MatchmakingManager.Instance.InitializeMatchmaking();
		SAB_MatchmakingManager.Instance.OnTimerUpdated += SetCountdownTimer;
		InvokeRepeating("ChangeTips", 0.01f, 15);
		SAB_MatchmakingManager.Instance.OnSwitchingToGameRoom += StopChangingTips;
	}

	public override void Hide(bool _keepVisible = false) {
		base.Hide(_keepVisible);
	}

	void OnDestroy() {
		OnMenuHidden();
	}

	public void OnMenuHidden() {
		CancelInvoke();
		var instance = SAB_MatchmakingManager.Instance;
		if (instance != null)
		{
			instance.OnTimerUpdated -= SetCountdownTimer;
			instance.OnSwitchingToGameRoom -= StopChangingTips;
		}		
	}

	public void SetCountdownTimer(int _remainingTime)
	{
		DB_Debug.AddLog("Timer updated: " + _remainingTime.ToString("D2"));
		// Zero or less shows the wait text; otherwise, e.g. 7 is inserted into the NextGameIn
		// format as "07".
		if (_remainingTime <= 0) {
			countdown.text = _Loc.Get("PleaseWait");
		} else {
			countdown.text = string.Format(_Loc.Get("NextGameIn"), _remainingTime.ToString("D2"));
		}
	}

	private void ChangeTips() {
		tips.text = TipsManager.GetRandomTips();
		DB_Debug.AddLog("GUI_MatchmakingManager - ChangeTips - " + tips.text);
	}

	private void StopChangingTips() {
		CancelInvoke("ChangeTips");
	}
}
