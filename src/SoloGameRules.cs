/*
 * Records the start time and, at game end, logs the elapsed seconds and the share of targets hit
 * across all target managers.
 */
using UnityEngine;

public class SoloGameRules : MonoBehaviour {

	private float startTime;
	public TargetManager[] targetManagers;

	void Start() {
		StartGame();
	}

	public void StartGame() { startTime = Time.fixedTime; }

	public void EndGame() {
		DB_Debug.AddLog("End game in " + (Time.fixedTime - startTime) + " sec. You hit " + GetPourcentTargetHitten() + "% of the targets");
	}

	public float GetPourcentTargetHitten() {
		float	pourcent;
		int		hittenTargets = 0;
		int		totalTargets = 0;
		int		i;

		// With no managers or no targets the result counts as 100%; otherwise, for example, 3 hits
		// out of 4 targets gives 75.
		if (targetManagers.Length == 0)
			return 100.0f;

		for (i = 0; i < targetManagers.Length; i++) {
			totalTargets += targetManagers[i].GetTotalTargetsNumber();
			hittenTargets += targetManagers[i].GetHitTargetsNumber();
		}

		if (totalTargets == 0)
			return 100.0f;

		pourcent = (float)hittenTargets / (float)totalTargets * 100.0f;

		return pourcent;
	}
}
