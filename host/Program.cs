// The start: does the engine's part for the menu scene, and no more.
// Usage: dotnet run --project host [frames]
// Each line read from standard input, "ObjectName Method [argument]", is sent with SendMessage
// to the active object of that name, as a button's UIButtonMessage would.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		int frames = args.Length > 0 ? int.Parse(args[0]) : -1;
		string root = Directory.GetCurrentDirectory();
		while (!Directory.Exists(Path.Combine(root, "Resources")) && Path.GetDirectoryName(root) != null)
			root = Path.GetDirectoryName(root);
		UnityHost.Init(Path.Combine(root, "Resources"), Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS"));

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
			ShowNewPopups();
			if (UnityHost.quitRequested)
				break;
			int wait = (int)((frame + 1) * 1000L / 60 - clock.ElapsedMilliseconds);
			if (wait > 0)
				Thread.Sleep(wait);
		}
		PlayerPrefs.Save();
		return 0;
	}

	// The menu scene: the popups' builder, and the menu whose Start connects GameData.
	public static void CreateMenuScene()
	{
		CreatePopupBuilder();
		new GameObject("MainMenu").AddComponent<HC_MainMenu>();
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

	static readonly System.Collections.Generic.HashSet<Popup> shown = new System.Collections.Generic.HashSet<Popup>();

	// What the screen would show: each popup that opens, by the name its buttons are sent to.
	static void ShowNewPopups()
	{
		foreach (Popup popup in UnityEngine.Object.FindObjectsOfType<Popup>())
			if (shown.Add(popup))
				Console.WriteLine("Popup: " + popup.name + " | " + (popup.title != null ? popup.title.text : "") + " | " + (popup.message != null ? popup.message.text : ""));
	}

	public static void Deliver(string command)
	{
		string[] words = command.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length < 2)
			return;
		GameObject target = GameObject.Find(words[0]);
		if (target == null)
			Debug.LogWarning("No active object named " + words[0]);
		else if (words.Length > 2)
			target.SendMessage(words[1], words[2], SendMessageOptions.DontRequireReceiver);
		else
			target.SendMessage(words[1], SendMessageOptions.DontRequireReceiver);
	}
}
