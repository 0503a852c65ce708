/*
 * Pops up floating HUD text each time the linked target reports a hit, but only when the target's
 * useFeedbak flag is set. ShowText adds the HUDText prefab under HUDRoot and creates an empty
 * anchor at this object's position for UIFollowTarget to track; both last three times bonusTime.
 */
using UnityEngine;

public class TargetVisualFeedback : MonoBehaviour
{
	GameObject m_HUDTextPrefab;	
	HUDText m_HUDText;
	UIFollowTarget m_FollowTarget;

	public BaseTarget linkedTarget;

	public float bonusTime = 2;
	public Color bonusTextColor = Color.green;
	public float bonusTextDuration = 2;

	void Awake ()
	{
		m_HUDTextPrefab = (GameObject)Resources.Load("HUDText");
	}

	void OnEnable ()
    {
		if (linkedTarget.useFeedbak)
        	linkedTarget.OnHitTarget += ShowText;
    }
	
	void OnDisable ()
	{
		if (linkedTarget.useFeedbak)
        	linkedTarget.OnHitTarget -= ShowText;
	}

	void ShowText ()
	{
		GameObject go = NGUITools.AddChild(HUDRoot.go, m_HUDTextPrefab);
        go.AddComponent<Autodestruct>().lifeTime = bonusTime * 3.0f;
		
		// A separate anchor keeps the text at the hit point even if this object moves or is
		// removed.
		GameObject t = new GameObject();
		t.transform.position = transform.position;
        t.AddComponent<Autodestruct>().lifeTime = bonusTime * 3.0f;
		
		m_FollowTarget = go.AddComponent<UIFollowTarget>();
		m_FollowTarget.target = t.transform;
		m_FollowTarget.gameCamera = Camera.main;	
		
		m_HUDText = go.GetComponent<HUDText>();		
		m_HUDText.Add(bonusTime, bonusTextColor, bonusTextDuration);
	}
}
