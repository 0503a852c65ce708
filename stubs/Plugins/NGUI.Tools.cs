// Stand-in for the NGUI 2.x user interface plug-in (Tasharen): the helper classes NGUITools and
// NGUIMath, and Localization (key = value text assets in Resources, one per language).
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
	// A new empty object under parent, at its origin, on its layer.
	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject();
		Attach(parent, go);
		return go;
	}

	// A copy of prefab under parent, at its origin with scale one, on its layer.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab);
		Attach(parent, go);
		return go;
	}

	static void Attach(GameObject parent, GameObject go)
	{
		if (parent == null) return;
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
	}

	// The first T on go or above it.
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	// The direct children of t (the active ones only when activeOnly), sorted by name if asked.
	internal static List<Transform> GetChildren(Transform t, bool activeOnly, bool sortByName)
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform child = t.GetChild(i);
			if (!activeOnly || child.gameObject.activeSelf) list.Add(child);
		}
		if (sortByName) list.Sort(delegate(Transform a, Transform b) { return string.CompareOrdinal(a.name, b.name); });
		return list;
	}
}

public static class NGUIMath
{
	// World-space bounds of the widgets at and under trans; a widget's size is its scale, as in NGUI.
	public static Bounds CalculateAbsoluteWidgetBounds(Transform trans)
	{
		UIWidget[] widgets = trans.GetComponentsInChildren<UIWidget>();
		if (widgets.Length == 0) return new Bounds(trans.position, Vector3.zero);
		Bounds b = new Bounds(widgets[0].transform.position, widgets[0].transform.lossyScale);
		for (int i = 1; i < widgets.Length; ++i)
		{
			b.Encapsulate(new Bounds(widgets[i].transform.position, widgets[i].transform.lossyScale));
		}
		return b;
	}
}

// Texts by key for the current language, read from Resources/<language> as "key = value" lines
// ("\n" in a value is a line break). A key with no text gives back the key itself.
public class Localization : MonoBehaviour
{
	static Localization mInstance;

	Dictionary<string, string> mDictionary = new Dictionary<string, string>();
	string mLanguage;

	public static Localization instance
	{
		get
		{
			if (mInstance == null)
			{
				GameObject go = new GameObject("Localization");
				DontDestroyOnLoad(go);
				mInstance = go.AddComponent<Localization>();
				mInstance.currentLanguage = PlayerPrefs.GetString("Language", "English");
			}
			return mInstance;
		}
	}

	public string currentLanguage
	{
		get { return mLanguage; }
		set
		{
			if (string.IsNullOrEmpty(value) || value == mLanguage) return;
			TextAsset asset = Resources.Load(value, typeof(TextAsset)) as TextAsset;
			if (asset == null)
			{
				Debug.LogWarning("Localization: no text asset for language " + value);
				return;
			}
			mDictionary = Parse(asset.text);
			mLanguage = value;
			PlayerPrefs.SetString("Language", value);
		}
	}

	public string Get(string key)
	{
		string val;
		return (key != null && mDictionary.TryGetValue(key, out val)) ? val : key;
	}

	public bool ContainsKey(string key)
	{
		return key != null && mDictionary.ContainsKey(key);
	}

	static Dictionary<string, string> Parse(string text)
	{
		Dictionary<string, string> dict = new Dictionary<string, string>();
		foreach (string raw in text.Split('\n'))
		{
			string line = raw.Trim();
			if (line.Length == 0 || line.StartsWith("//")) continue;
			int eq = line.IndexOf('=');
			if (eq <= 0) continue;
			dict[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
		}
		return dict;
	}
}
