// Stand-in for the "HUD Text" add-on of NGUI (Tasharen): the root of the floating texts, the text
// list itself (a plain holder, nothing is drawn) and the component that follows a 3D target.
using System.Collections.Generic;
using UnityEngine;

// HUD Text add-on: the root under which floating texts are placed.
public class HUDRoot : MonoBehaviour
{
	public static GameObject go;

	void Awake() { go = gameObject; }
	void OnDestroy() { if (go == gameObject) go = null; }
}

// HUD Text add-on: keeps the texts added to it, each until its stay time has run out.
public class HUDText : MonoBehaviour
{
	public class Entry
	{
		public object value;
		public Color color;
		public float stay;
		public float time;
	}

	public List<Entry> entries = new List<Entry>();

	public void Add(object obj, Color c, float stayDuration)
	{
		Entry e = new Entry();
		e.value = obj;
		e.color = c;
		e.stay = stayDuration;
		e.time = Time.time;
		entries.Add(e);
	}

	void Update()
	{
		for (int i = entries.Count - 1; i >= 0; --i)
		{
			if (Time.time - entries[i].time > entries[i].stay) entries.RemoveAt(i);
		}
	}
}

// HUD Text add-on: places this object over its target as the game camera sees it.
public class UIFollowTarget : MonoBehaviour
{
	public Transform target;
	public Camera gameCamera;
	public Camera uiCamera;

	void LateUpdate()
	{
		if (target == null || gameCamera == null || uiCamera == null) return;
		Vector3 pos = gameCamera.WorldToViewportPoint(target.position);
		pos = uiCamera.ViewportToWorldPoint(pos);
		pos.z = 0f;
		transform.position = pos;
	}
}
