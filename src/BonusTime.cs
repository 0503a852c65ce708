/*
 * Subscribes to the linked target's hit callback while enabled. On each hit it spawns a floating
 * HUD text under the HUD root that follows this object and shows the bonus value.
 */
using UnityEngine;

public class BonusTime : MonoBehaviour {

	public ImmovableTarget	linkedTarget;
	public float			bonusTime = 2.0f;
	public Color			bonusTextColor = Color.green;
	public float			bonusTextDuration = 2.0f;

	private GameObject		m_HUDTextPrefab;
	private HUDText			m_HUDText;
	private UIFollowTarget	m_FollowTarget;
	private Transform		m_transform;

	void Awake() {
		m_HUDTextPrefab = (GameObject)Resources.Load("HUDText");
		m_transform = transform;
	}

	void OnEnable() {
		linkedTarget.OnHitTarget += ShowText;
	}

	void OnDisable() {
		// Unsubscribing here keeps a disabled bonus from spawning text when the target is hit.
		linkedTarget.OnHitTarget -= ShowText;
	}

	void ShowText() {
		GameObject go;

		go = NGUITools.AddChild(HUDRoot.go, m_HUDTextPrefab);
		m_FollowTarget = go.AddComponent<UIFollowTarget>();
		m_FollowTarget.target = m_transform;
		m_FollowTarget.gameCamera = Camera.main;

		m_HUDText = go.GetComponent<HUDText>();
		m_HUDText.Add(bonusTime, bonusTextColor, bonusTextDuration);
	}
}
