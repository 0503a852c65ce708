// The start: does the engine's part for the game's scenes, and no more.
// Usage: dotnet run --project host [frames]
// Each scene the game loads is built from host/Scenes/<name>.txt; the start loads "MainMenu".
// Each line read from standard input, "ObjectName Method [argument]", is sent with SendMessage
// to the active object of that name, as a button's UIButtonMessage would; the other lines are
// listed at Deliver.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Program
{
	public static readonly string Root = FindRoot();

	public static int Main(string[] args)
	{
		int frames = args.Length > 0 ? int.Parse(args[0]) : -1;
		UnityHost.Init(Path.Combine(Root, "Resources"), Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS"));
		if (Environment.GetEnvironmentVariable("UNITY_PLATFORM") != null) // the player's input: touch on Android (the default), keyboard on a desktop
			Application.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), Environment.GetEnvironmentVariable("UNITY_PLATFORM"));

		CreateMenuScene();

		ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
		Thread reader = new Thread(() => { string line; while ((line = Console.ReadLine()) != null) lines.Enqueue(line); });
		reader.IsBackground = true;
		reader.Start();

		System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		for (int frame = 0; frames < 0 || frame < frames; frame++)
		{
			string command;
			while (lines.TryDequeue(out command))
				Deliver(command);
			UnityHost.RunFrame();
			ReleaseKeys();
			ShowNewPopups();
			if (UnityHost.quitRequested)
			{
				Console.WriteLine("Quit");
				break;
			}
			int wait = (int)((frame + 1) * 1000L / 60 - clock.ElapsedMilliseconds);
			if (wait > 0)
				Thread.Sleep(wait);
		}
		PlayerPrefs.Save();
		return 0;
	}

	static string FindRoot()
	{
		foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
			for (string dir = start; dir != null; dir = Path.GetDirectoryName(dir))
				if (Directory.Exists(Path.Combine(dir, "host", "Scenes")))
					return dir;
		return Directory.GetCurrentDirectory();
	}

	// The start: scenes are built from their files when the engine loads them, and "MainMenu" comes first.
	public static void CreateMenuScene()
	{
		UnityHost.levelLoader = LoadScene;
		Application.LoadLevel("MainMenu");
	}

	static void LoadScene(string name, int index)
	{
		string file = Path.Combine(Root, "host", "Scenes", name + ".txt");
		if (File.Exists(file))
			UnityHost.BuildScene(file);
		Loader loader = UnityEngine.Object.FindObjectOfType<Loader>();
		Console.WriteLine("Scene: " + name + (File.Exists(file) ? "" : " (no file: empty)")
			+ (loader != null ? " | Loader: " + loader.GetSceneToLoad() + ", " + loader.GetTitle() + ", " + loader.GetIntParameter() + ", " + loader.GetStringParameter() + ", " + loader.GetBoolParameter() : ""));
	}

	// The scene's PopupBuilder with its background (it is set before the builder's Awake reads it).
	public static GameObject CreatePopupBuilder()
	{
		GameObject popups = new GameObject("PopupBuilder");
		popups.SetActive(false);
		GameObject background = new GameObject("PopupBackground");
		background.transform.parent = popups.transform;
		popups.AddComponent<PopupBuilder>().popupBackground = background;
		popups.SetActive(true);
		return popups;
	}

	static readonly HashSet<Popup> shown = new HashSet<Popup>();

	// What the screen would show: each popup that opens, by the name its buttons are sent to.
	static void ShowNewPopups()
	{
		foreach (Popup popup in UnityEngine.Object.FindObjectsOfType<Popup>())
			if (shown.Add(popup))
				Console.WriteLine("Popup: " + popup.name + " | " + (popup.title != null ? popup.title.text : "") + " | " + (popup.message != null ? popup.message.text : ""));
	}

	static readonly List<KeyCode> pressed = new List<KeyCode>();

	// A key typed is down for one frame.
	static void ReleaseKeys()
	{
		foreach (KeyCode key in pressed)
			Input.SetKey(key, false);
		pressed.Clear();
	}

	// "?" or "? Name": what the screen shows. "GUI label" clicks an IMGUI button, "GUI = text" types in its text field.
	// "Key KeyCode" presses a key for a frame; "Axis name value" and "Button name 1|0" hold what Input answers.
	// "LoadMap scene [Menu|Competition|Deathmatch] [int] [string|-] [true|false]" loads a scene through the Loader.
	// "Platform WindowsPlayer" makes the device a computer, whose player reads the keyboard (before a level loads).
	// "Pause 1|0" sends the app to the background (OnApplicationPause) and back.
	// Else "ObjectName Method [argument]" is sent to the active object of that name ("ObjectName#n": the n-th one).
	public static void Deliver(string command)
	{
		string[] words = command.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return;
		if (words[0] == "?")
		{
			Console.Write(Show(words.Length > 1 ? command.Trim().Substring(1).Trim() : null));
			return;
		}
		if (words.Length < 2)
			return;
		switch (words[0])
		{
			case "GUI":
				string rest = command.Trim().Substring(3).Trim();
				if (rest.StartsWith("="))
					UnityHost.TypeGUI(rest.Substring(1).Trim());
				else
					UnityHost.ClickGUI(rest);
				return;
			case "Key":
				KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1], true);
				ReleaseKeys();
				Input.SetKey(key, true);
				pressed.Add(key);
				return;
			case "Axis":
				Input.SetAxis(words[1], float.Parse(words[2], System.Globalization.CultureInfo.InvariantCulture));
				return;
			case "Button":
				Input.SetButton(words[1], words.Length > 2 && words[2].Trim() == "1");
				return;
			case "Platform":
				Application.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), words[1], true);
				return;
			case "Touch":
				string[] touch = command.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
				EasyTouch.FeedTouch(int.Parse(touch[1]), new Vector2(float.Parse(touch[2]), float.Parse(touch[3])), touch[4] == "1");
				return;
			case "Pause":
				UnityHost.SendApplicationPause(words[1] == "1");
				return;
			case "LoadMap":
				string[] args = command.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
				Loader.GetInstance().LoadMap(args[1], args[1], string.Empty,
					args.Length > 2 ? (Loader.LoadingTypes)Enum.Parse(typeof(Loader.LoadingTypes), args[2], true) : Loader.LoadingTypes.Menu,
					args.Length > 3 ? int.Parse(args[3]) : 0, args.Length > 4 && args[4] != "-" ? args[4] : string.Empty, args.Length > 5 && bool.Parse(args[5]));
				return;
		}
		GameObject target = FindNth(words[0]);
		if (target == null)
			Debug.LogWarning("No active object named " + words[0]);
		else if (words.Length > 2)
			target.SendMessage(words[1], Argument(words[1], words[2]), SendMessageOptions.DontRequireReceiver);
		else
			target.SendMessage(words[1], SendMessageOptions.DontRequireReceiver);
	}

	// "Name#2": the second active object of that name, as the rows of a grid share their prefab's name.
	static GameObject FindNth(string name)
	{
		int hash = name.LastIndexOf('#');
		if (hash < 0)
			return GameObject.Find(name);
		int n = int.Parse(name.Substring(hash + 1));
		foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>())
			if (go.name == name.Substring(0, hash) && --n == 0)
				return go;
		return null;
	}

	// A number is sent as an NGUI slider sends its value, a float; what is typed into a field (OnInput) stays text.
	static object Argument(string method, string text)
	{
		float number;
		if (method != "OnInput" && float.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number))
			return number;
		return text;
	}

	// The active objects under the named one (or all roots), each with its label's text, its sprite (and how full a gauge is) and
	// the clip its AudioSource plays at what volume, then the IMGUI labels and buttons drawn in the last pass.
	public static string Show(string name)
	{
		System.Text.StringBuilder text = new System.Text.StringBuilder();
		if (name != null)
		{
			GameObject top = GameObject.Find(name);
			if (top == null)
				return "No active object named " + name + "\n";
			Describe(top.transform, 0, text);
			text.Append("at " + top.transform.position + ", rotation " + top.transform.eulerAngles + "\n");
		}
		else
			foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
				if (t.parent == null)
					Describe(t, 0, text);
		string[] labels = UnityHost.guiLabels;
		if (labels.Length > 0)
			text.Append("GUI labels: \"" + string.Join("\" \"", labels).Replace("\n", "\\n") + "\"\n");
		string[] buttons = UnityHost.guiButtons;
		if (buttons.Length > 0)
			text.Append("GUI: [" + string.Join("] [", buttons) + "]\n");
		return text.ToString();
	}

	static void Describe(Transform t, int depth, System.Text.StringBuilder text)
	{
		text.Append(new string(' ', depth * 2)).Append(t.name);
		UILabel label = t.GetComponent<UILabel>();
		if (label != null && !string.IsNullOrEmpty(label.text))
			text.Append(" \"").Append(label.text.Replace("\n", "\\n")).Append('"');
		UISprite sprite = t.GetComponent<UISprite>();
		if (sprite != null && !string.IsNullOrEmpty(sprite.spriteName))
			text.Append(" [").Append(sprite.spriteName).Append(']');
		if (sprite != null && sprite.fillAmount < 1) // a gauge: the life left over a player, a score's share of the goal
			text.Append(" (filled ").Append(sprite.fillAmount.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture)).Append(')');
		AudioSource source = t.GetComponent<AudioSource>();
		if (source != null && source.isPlaying && source.clip != null)
			text.Append(" (playing ").Append(source.clip.name).Append(", volume ").Append(source.volume.ToString("0.###", System.Globalization.CultureInfo.InvariantCulture)).Append(')');
		text.Append('\n');
		foreach (Transform child in t)
			if (child.gameObject.activeSelf)
				Describe(child, depth + 1, text);
	}
}
