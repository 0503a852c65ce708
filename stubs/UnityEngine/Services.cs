// Stand-in for the Unity 4 engine services (the host's frame loop, Time, Input, Screen, PlayerPrefs, Debug, SystemInfo,
// Application): plain headless state that a host program or a test drives and reads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Keeps the engine's services as plain static state that a host sets and reads, with no
	/// window, device or real clock behind them. UnityHost.RunFrame first advances Time and Input,
	/// then calls the behaviours in a fixed order: Start for new ones, then FixedUpdate with
	/// Physics.Step in as many fixedDeltaTime steps as fit the elapsed time, then Update, due
	/// coroutines and Invokes, LateUpdate, OnGUI, due destroys, end-of-frame coroutines and any
	/// queued level load. A press or release set through Input between frames shows as Down or Up
	/// during the next frame only. PlayerPrefs lives in a tab-separated text file, and Debug keeps
	/// each line in logLines and passes it to the callback registered with Application.
	/// UnityHost.Reset clears this state between runs.
	/// </summary>
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5, WindowsEditor = 7, IPhonePlayer = 8, XBOX360 = 10, PS3 = 9, Android = 11, LinuxPlayer = 13, WP8Player = 18 }
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
	public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown, Hungarian = 18 }
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }
	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }
	public enum DeviceType { Unknown, Handheld, Console, Desktop }
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	// The host's side: drives frames and resets the state between tests.
	public static class UnityHost
	{
		internal enum Phase { Idle, Start, FixedUpdate, Update, Coroutines, Invokes, LateUpdate, EndOfFrame, Destroy }
		internal sealed class Invocation { public MonoBehaviour owner; public string method; public float due; public float rate; public bool cancelled; }

		internal static List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		internal static List<Coroutine> s_coroutines = new List<Coroutine>();
		internal static List<Invocation> s_invokes = new List<Invocation>();
		internal static List<KeyValuePair<Object, float>> s_pendingDestroys = new List<KeyValuePair<Object, float>>();
		internal static Phase s_phase = Phase.Idle;
		internal static int s_fixedSteps;
		internal static bool s_dirty;
		// hooks for the engine stand-in's own parts (physics, animation, audio ...): after each fixed step, and each frame before LateUpdate
		internal static Action s_afterFixedStep;
		internal static Action s_beforeLateUpdate;

		static bool s_quitRequested;
		public static bool quitRequested { get { return s_quitRequested; } internal set { s_quitRequested = value; } }
		// when true, an exception thrown by a script callback is rethrown to the host instead of being logged
		public static bool rethrowExceptions;
		// the same rule for a plug-in's own callbacks (Photon's)
		public static void Report(Exception e) { Callbacks.Report(e); }
		// called when a level loads (after the old objects are gone, before OnLevelWasLoaded): the host may build the level's objects
		public static Action<string, int> levelLoader;

		public static void Init(string resourcesPath, string playerPrefsPath = null)
		{
			Resources.Init(resourcesPath);
			PlayerPrefs.Init(playerPrefsPath ?? Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS") ?? Path.Combine(".", "PlayerPrefs.txt"));
		}

		// Builds a scene from a file in the prefab format of Resources.cs: its top object's children become the scene's roots.
		public static void BuildScene(string file)
		{
			GameObject asset = Prefab.Load(file, Path.GetFileNameWithoutExtension(file), "scene|" + file);
			if (asset != null) Object.CloneScene(asset);
		}

		// IMGUI as the host types it: the button of that label answers true once; the next text field drawn gives the text
		public static void ClickGUI(string label) { GUI.s_click = label; }
		public static void TypeGUI(string text) { GUI.s_typed = text; }
		// the labels of the IMGUI buttons drawn in the last OnGUI pass
		public static string[] guiButtons { get { return GUI.s_drawn.ToArray(); } }
		// the text labels drawn in that pass
		public static string[] guiLabels { get { return GUI.s_labels.ToArray(); } }

		public static void RunFrames(int count, float deltaTime = 1f / 60f)
		{
			for (int i = 0; i < count; i++) RunFrame(deltaTime);
		}

		public static bool RunUntil(Func<bool> condition, int maxFrames = 10000, float deltaTime = 1f / 60f)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition()) return true;
				RunFrame(deltaTime);
			}
			return condition();
		}

		public static void RunFrame(float deltaTime = 1f / 60f)
		{
			WWW.WaitInFlight();
			Time.Advance(deltaTime);
			Input.NextFrame();
			MonoBehaviour[] all = s_behaviours.ToArray();

			s_phase = Phase.Start;
			foreach (MonoBehaviour b in all)
				if (!b.m_started && b.m_enabledState && !b.m_destroyed) { b.m_started = true; Callbacks.Call(b, "Start"); }

			s_phase = Phase.FixedUpdate;
			float frameDelta = Time.deltaTime;
			// The fixed steps catch up on all the time that has elapsed, with no cap. A single
			// long deltaTime, such as 1 second, therefore runs 50 FixedUpdates at the default
			// 0.02. Unity would stop that catch-up at maximumDeltaTime.
			while (Time.fixedDeltaTime > 0f && Time.s_fixedTime + Time.fixedDeltaTime <= Time.s_time + 1e-5f)
			{
				Time.s_fixedTime += Time.fixedDeltaTime;
				Time.s_deltaTime = Time.fixedDeltaTime;
				s_fixedSteps++;
				CallAll(all, "FixedUpdate");
				Physics.Step();
				if (s_afterFixedStep != null) s_afterFixedStep();
				ResumeCoroutines(Phase.FixedUpdate);
			}
			Time.s_deltaTime = frameDelta;

			s_phase = Phase.Update;
			CallAll(all, "Update");
			s_phase = Phase.Coroutines;
			ResumeCoroutines(Phase.Coroutines);
			s_phase = Phase.Invokes;
			RunInvokes();
			if (s_beforeLateUpdate != null) s_beforeLateUpdate();
			s_phase = Phase.LateUpdate;
			CallAll(all, "LateUpdate");
			GUI.BeginPass();
			CallAll(all, "OnGUI");
			RunDestroys(); // as in Unity, objects destroyed this frame are gone before the end-of-frame coroutines
			s_phase = Phase.EndOfFrame;
			ResumeCoroutines(Phase.EndOfFrame);
			s_phase = Phase.Destroy;
			RunDestroys();
			Application.RunPendingLoad();
			Compact();
			s_phase = Phase.Idle;
		}

		static void CallAll(MonoBehaviour[] all, string method)
		{
			foreach (MonoBehaviour b in all)
				if (b.m_started && b.m_enabledState && !b.m_destroyed) Callbacks.Call(b, method);
		}

		static void ResumeCoroutines(Phase phase)
		{
			foreach (Coroutine c in s_coroutines.ToArray())
				if (c.Ready(phase)) c.Step();
		}

		static void RunInvokes()
		{
			foreach (Invocation i in s_invokes.ToArray())
			{
				if (i.cancelled) continue;
				if (Object.IsNull(i.owner)) { i.cancelled = true; continue; }
				if (i.due > Time.time) continue;
				if (i.rate < 0f) i.cancelled = true;
				else i.due = Math.Max(i.due + i.rate, i.rate > 0f ? i.due : Time.time + 1e-6f);
				System.Reflection.MethodInfo m = Callbacks.FindMethod(i.owner.GetType(), i.method, null);
				if (m == null) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
				else Callbacks.Invoke(i.owner, m, null);
			}
			s_invokes.RemoveAll(x => x.cancelled);
		}

		static void RunDestroys()
		{
			for (int guard = 0; guard < 100 && s_pendingDestroys.Count > 0; guard++)
			{
				List<KeyValuePair<Object, float>> due = new List<KeyValuePair<Object, float>>();
				List<KeyValuePair<Object, float>> keep = new List<KeyValuePair<Object, float>>();
				foreach (KeyValuePair<Object, float> kv in s_pendingDestroys) (kv.Value <= Time.time ? due : keep).Add(kv);
				if (due.Count == 0) break;
				s_pendingDestroys = keep;
				foreach (KeyValuePair<Object, float> kv in due) Object.DestroyNow(kv.Key);
			}
		}

		internal static void Compact()
		{
			s_coroutines.RemoveAll(c => c.m_done);
			if (!s_dirty) return;
			s_dirty = false;
			s_behaviours.RemoveAll(b => b.m_destroyed);
			GameObject.s_all.RemoveAll(g => g.m_destroyed);
		}

		// OnApplicationPause(paused) to every live behaviour
		public static void SendApplicationPause(bool paused) { SendToAll("OnApplicationPause", paused); }
		public static void SendApplicationFocus(bool focus) { SendToAll("OnApplicationFocus", focus); }

		internal static void SendToAll(string method, object value)
		{
			foreach (MonoBehaviour b in s_behaviours.ToArray())
				if (b.Live) Callbacks.Call(b, method, value);
		}

		public static void Reset()
		{
			foreach (GameObject go in GameObject.s_all.ToArray())
				if (!go.m_destroyed && go.transform.m_parent == null) go.DestroyTree();
			s_behaviours.Clear();
			GameObject.s_all.Clear();
			s_coroutines.Clear();
			s_invokes.Clear();
			s_pendingDestroys.Clear();
			s_phase = Phase.Idle;
			s_fixedSteps = 0;
			s_dirty = false;
			s_quitRequested = false;
			Time.Reset();
			Input.Reset();
			Screen.Reset();
			Application.Reset();
			PlayerPrefs.ResetMemory();
			Resources.ClearCache();
			Debug.logLines.Clear();
			GUI.s_click = GUI.s_typed = null;
			GUI.BeginPass();
		}
	}

	public static class Time
	{
		internal static int s_frameCount;
		internal static float s_time, s_deltaTime, s_unscaledDeltaTime, s_fixedTime, s_realtime, s_levelLoadTime, s_unscaledTime;
		public static int frameCount { get { return s_frameCount; } }
		public static float time { get { return s_time; } }
		public static float deltaTime { get { return s_deltaTime; } }
		/// <summary>
		/// This returns the last deltaTime as it is, where Unity returns a smoothed value over
		/// recent frames.
		/// </summary>
		public static float smoothDeltaTime { get { return s_deltaTime; } }
		public static float unscaledDeltaTime { get { return s_unscaledDeltaTime; } }
		public static float unscaledTime { get { return s_unscaledTime; } }
		public static float fixedTime { get { return s_fixedTime; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		/// <summary>
		/// This is only stored: Advance doesn't clamp deltaTime to it as Unity does.
		/// </summary>
		public static float maximumDeltaTime { get; set; } = 0.3333333f;
		public static float timeScale { get; set; } = 1f;
		// simulated: the sum of the frames' real (unscaled) durations
		public static float realtimeSinceStartup { get { return s_realtime; } }
		public static float timeSinceLevelLoad { get { return s_time - s_levelLoadTime; } }
		/// <summary>
		/// This is only stored and has no effect here. In Unity, setting it makes time advance by a
		/// fixed amount each frame; here the host's deltaTime decides.
		/// </summary>
		public static int captureFramerate { get; set; }

		internal static void Advance(float dt)
		{
			s_frameCount++;
			s_unscaledDeltaTime = dt;
			s_unscaledTime += dt;
			s_realtime += dt;
			s_deltaTime = dt * timeScale;
			s_time += s_deltaTime;
		}

		internal static void Reset()
		{
			s_frameCount = 0;
			s_time = s_deltaTime = s_unscaledDeltaTime = s_fixedTime = s_realtime = s_levelLoadTime = s_unscaledTime = 0f;
			fixedDeltaTime = 0.02f;
			timeScale = 1f;
		}
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	// Input state is set by the host or a test (SetKey, SetButton, SetAxis, SetMouseButton, SetTouches, mousePosition ...);
	// a press or release set between frames shows as Down/Up during the next frame.
	public static class Input
	{
		sealed class Pressable
		{
			public HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>(), nextDown = new HashSet<string>(), nextUp = new HashSet<string>();
			public void Set(string k, bool pressed)
			{
				if (pressed && held.Add(k)) nextDown.Add(k);
				if (!pressed && held.Remove(k)) nextUp.Add(k);
			}
			public void Next()
			{
				HashSet<string> d = down, u = up;
				down = nextDown; up = nextUp;
				d.Clear(); u.Clear();
				nextDown = d; nextUp = u;
			}
		}

		static Pressable s_keys = new Pressable(), s_buttons = new Pressable(), s_mouse = new Pressable();
		static Dictionary<string, float> s_axes = new Dictionary<string, float>();
		static Touch[] s_touches = new Touch[0];
		static Gyroscope s_gyro = new Gyroscope();

		public static Vector3 mousePosition { get; set; }
		public static Vector3 acceleration { get; set; }
		public static bool multiTouchEnabled { get; set; } = true;
		public static bool simulateMouseWithTouches { get; set; } = true;
		public static bool compensateSensors { get; set; } = true;
		public static DeviceOrientation deviceOrientation { get; set; } = DeviceOrientation.LandscapeLeft;
		public static string inputString { get; set; } = "";
		public static Gyroscope gyro { get { return s_gyro; } }
		public static Touch[] touches { get { return (Touch[])s_touches.Clone(); } }
		public static int touchCount { get { return s_touches.Length; } }
		public static Touch GetTouch(int index) { return s_touches[index]; }
		public static bool anyKey { get { return s_keys.held.Count > 0 || s_mouse.held.Count > 0; } }
		public static bool anyKeyDown { get { return s_keys.down.Count > 0 || s_mouse.down.Count > 0; } }

		static string Key(KeyCode k) { return k.ToString().ToLowerInvariant(); }
		static string Key(string name)
		{
			string n = name.Replace(" ", "").ToLowerInvariant();
			switch (n)
			{
				case "up": return "uparrow";
				case "down": return "downarrow";
				case "left": return "leftarrow";
				case "right": return "rightarrow";
				case "enter": return "keypadenter";
				case "[+]": return "keypadplus";
				case "[-]": return "keypadminus";
				case "leftctrl": return "leftcontrol";
				case "rightctrl": return "rightcontrol";
			}
			if (n.Length == 1 && char.IsDigit(n[0])) return "alpha" + n;
			if (n.StartsWith("mouse") && n.Length == 6 && char.IsDigit(n[5])) return n;
			return n;
		}

		public static void SetKey(KeyCode key, bool pressed) { s_keys.Set(Key(key), pressed); }
		public static void SetKey(string name, bool pressed) { s_keys.Set(Key(name), pressed); }
		public static bool GetKey(KeyCode key) { return s_keys.held.Contains(Key(key)); }
		/// <summary>
		/// Any name is accepted here, and a name never set simply gives false. Unity instead throws
		/// an ArgumentException for a key name it doesn't know.
		/// </summary>
		public static bool GetKey(string name) { return s_keys.held.Contains(Key(name)); }
		public static bool GetKeyDown(KeyCode key) { return s_keys.down.Contains(Key(key)); }
		public static bool GetKeyDown(string name) { return s_keys.down.Contains(Key(name)); }
		public static bool GetKeyUp(KeyCode key) { return s_keys.up.Contains(Key(key)); }
		public static bool GetKeyUp(string name) { return s_keys.up.Contains(Key(name)); }

		public static void SetButton(string buttonName, bool pressed) { s_buttons.Set(buttonName, pressed); }
		/// <summary>
		/// A button name never set gives false here, where Unity throws an ArgumentException for a
		/// button not defined in its input settings.
		/// </summary>
		public static bool GetButton(string buttonName) { return s_buttons.held.Contains(buttonName); }
		public static bool GetButtonDown(string buttonName) { return s_buttons.down.Contains(buttonName); }
		public static bool GetButtonUp(string buttonName) { return s_buttons.up.Contains(buttonName); }

		public static void SetAxis(string axisName, float value) { s_axes[axisName] = value; }
		/// <summary>
		/// An axis never set gives 0 here, where Unity throws for an axis not set up. The value
		/// also comes back exactly as set, without Unity's smoothing toward it.
		/// </summary>
		public static float GetAxis(string axisName) { float v; return s_axes.TryGetValue(axisName, out v) ? v : 0f; }
		/// <summary>
		/// This only ever gives -1, 0 or 1; for example, 0.3 gives 1. Unity's raw value for an
		/// analog axis such as a joystick can lie in between.
		/// </summary>
		public static float GetAxisRaw(string axisName) { float v = GetAxis(axisName); return v > 0f ? 1f : v < 0f ? -1f : 0f; }

		public static void SetMouseButton(int button, bool pressed) { s_mouse.Set(button.ToString(), pressed); s_keys.Set("mouse" + button, pressed); }
		public static bool GetMouseButton(int button) { return s_mouse.held.Contains(button.ToString()); }
		public static bool GetMouseButtonDown(int button) { return s_mouse.down.Contains(button.ToString()); }
		public static bool GetMouseButtonUp(int button) { return s_mouse.up.Contains(button.ToString()); }

		public static void SetTouches(Touch[] touches) { s_touches = touches == null ? new Touch[0] : (Touch[])touches.Clone(); }
		public static void ResetInputAxes() { s_axes.Clear(); }

		internal static void NextFrame() { s_keys.Next(); s_buttons.Next(); s_mouse.Next(); }
		internal static void Reset()
		{
			s_keys = new Pressable(); s_buttons = new Pressable(); s_mouse = new Pressable();
			s_axes.Clear();
			s_touches = new Touch[0];
			s_gyro = new Gyroscope();
			mousePosition = Vector3.zero;
			acceleration = Vector3.zero;
		}
	}

	/// <summary>
	/// This is a class here, while Unity's Resolution is a struct, so assigning one variable to
	/// another shares the object instead of copying it.
	/// </summary>
	public sealed class Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		public static bool fullScreen { get; set; } = true;
		public static float dpi { get; set; } = 320f;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static int sleepTimeout { get; set; } = -2;
		public static bool showCursor { get; set; } = true;
		public static bool lockCursor { get; set; }
		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;
		/// <summary>
		/// The refresh rate is fixed at 60, and resolutions lists only the current size rather than
		/// the display's real modes.
		/// </summary>
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
		public static Resolution[] resolutions { get { return new Resolution[] { currentResolution }; } }
		public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; fullScreen = fullscreen; }
		/// <summary>
		/// The preferred refresh rate is ignored here.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate) { SetResolution(width, height, fullscreen); }
		internal static void Reset() { width = 1280; height = 720; orientation = ScreenOrientation.LandscapeLeft; sleepTimeout = -2; lockCursor = false; showCursor = true; }
	}

	// Kept in a text file, one "type<TAB>key<TAB>value" line each (type i, f or s; \\, \t, \n escaped), loaded at Init, written on Set and Save.
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();
		static string s_path;

		internal static void Init(string path)
		{
			s_path = path;
			s_values.Clear();
			if (!File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
			{
				string[] p = line.Split('\t');
				if (p.Length != 3) continue;
				string key = Unescape(p[1]), v = Unescape(p[2]);
				try
				{
					if (p[0] == "i") s_values[key] = int.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
					else if (p[0] == "f") s_values[key] = float.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
					else s_values[key] = v;
				}
				catch (FormatException) { }
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 >= s.Length) { b.Append(s[i]); continue; }
				char c = s[++i];
				b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return b.ToString();
		}

		public static void Save()
		{
			if (s_path == null) return;
			StringBuilder b = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in s_values)
			{
				string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string v = kv.Value is float ? ((float)kv.Value).ToString("R", System.Globalization.CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, System.Globalization.CultureInfo.InvariantCulture);
				b.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(v)).Append('\n');
			}
			string dir = Path.GetDirectoryName(Path.GetFullPath(s_path));
			if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
			File.WriteAllText(s_path, b.ToString(), new UTF8Encoding(false));
		}

		/// <summary>
		/// Each Set rewrites the whole file at once, whereas Unity keeps changes in memory until
		/// Save or a normal quit.
		/// </summary>
		public static void SetInt(string key, int value) { s_values[key] = value; Save(); }
		public static void SetFloat(string key, float value) { s_values[key] = value; Save(); }
		public static void SetString(string key, string value) { s_values[key] = value ?? ""; Save(); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return s_values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { object v; return s_values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { object v; return s_values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static bool HasKey(string key) { return s_values.ContainsKey(key); }
		public static void DeleteKey(string key) { if (s_values.Remove(key)) Save(); }
		public static void DeleteAll() { s_values.Clear(); Save(); }
		internal static void ResetMemory() { s_values.Clear(); }
	}

	// Writes to the console (when echo is on) and keeps every line in logLines ("Log: ...", "Warning: ...", "Error: ...", "Exception: ...").
	public static class Debug
	{
		public static readonly List<string> logLines = new List<string>();
		public static bool echo = true;
		public static bool isDebugBuild { get; set; }
		public static bool developerConsoleVisible { get; set; }

		internal static void Write(LogType type, string message, string stackTrace)
		{
			string line = type + ": " + message;
			lock (logLines) logLines.Add(line);
			if (echo) { if (type == LogType.Log) Console.WriteLine(line); else Console.Error.WriteLine(type == LogType.Exception ? line + "\n" + stackTrace : line); }
			Application.Notify(message, stackTrace ?? "", type);
		}

		public static void Log(object message) { Write(LogType.Log, Str(message), null); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Write(LogType.Warning, Str(message), null); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Write(LogType.Error, Str(message), null); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace); }
		public static void LogException(Exception exception, Object context) { LogException(exception); }
		public static void Break() { }
		public static void ClearDeveloperConsole() { }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }

		static string Str(object message) { return message == null ? "Null" : message.ToString(); }
	}

	public static class SystemInfo
	{
		static string s_id;
		public static string deviceUniqueIdentifier
		{
			get
			{
				if (s_id == null)
				{
					string seed = Environment.MachineName + "/" + Environment.UserName;
					try { if (File.Exists("/etc/machine-id")) seed += "/" + File.ReadAllText("/etc/machine-id").Trim(); } catch (IOException) { }
					using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
						s_id = BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(seed))).Replace("-", "").ToLowerInvariant();
				}
				return s_id;
			}
		}
		public static string deviceModel { get; set; } = "Headless stand-in";
		public static string deviceName { get; set; } = Environment.MachineName;
		public static DeviceType deviceType { get; set; } = DeviceType.Handheld;
		public static string operatingSystem { get; set; } = System.Runtime.InteropServices.RuntimeInformation.OSDescription;
		public static int systemMemorySize { get; set; } = 2048;
		public static int graphicsMemorySize { get; set; } = 512;
		public static string graphicsDeviceName { get; set; } = "Null device";
		public static string graphicsDeviceVendor { get; set; } = "None";
		public static string graphicsDeviceVersion { get; set; } = "Null";
		public static int graphicsShaderLevel { get; set; } = 30;
		public static int processorCount { get; set; } = Environment.ProcessorCount;
		public static string processorType { get; set; } = System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture.ToString();
		public static bool supportsGyroscope { get; set; }
		public static bool supportsAccelerometer { get; set; } = true;
		public static bool supportsVibration { get; set; } = true;
		public static bool supportsLocationService { get; set; }
		public static bool supportsImageEffects { get; set; }
		public static bool supportsRenderTextures { get; set; }
		public static bool supportsShadows { get; set; }
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		static LogCallback s_logCallback;
		static string s_pendingLevel;
		static int s_pendingIndex;
		static bool s_pendingAdditive;
		static List<AsyncOperation> s_pendingOps = new List<AsyncOperation>();
		// level names by index; LoadLevel(name) appends an unknown name
		public static List<string> levelNames = new List<string>();
		static string s_root = Path.Combine(Path.GetTempPath(), "unity-stand-in");

		public static string loadedLevelName { get; private set; } = "";
		public static int loadedLevel { get; private set; }
		public static int levelCount { get { return levelNames.Count; } }
		public static bool isLoadingLevel { get { return s_pendingLevel != null; } }
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isWebPlayer { get { return false; } }
		public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer || platform == RuntimePlatform.WP8Player; } }
		public static string version { get; set; } = "1.0";
		public static string unityVersion { get { return "4.6.0f1"; } }
		public static string bundleIdentifier { get; set; } = "com.company.product";
		public static string companyName { get; set; } = "company";
		public static string productName { get; set; } = "product";
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static string persistentDataPath { get { return Dir("persistent"); } }
		public static string dataPath { get { return Dir("data"); } }
		public static string temporaryCachePath { get { return Dir("cache"); } }
		public static string streamingAssetsPath { get { return Dir("data/StreamingAssets"); } }
		public static string lastOpenedURL { get; private set; }

		static string Dir(string sub)
		{
			string d = Path.Combine(s_root, sub);
			Directory.CreateDirectory(d);
			return d;
		}

		public static void LoadLevel(int index) { Queue(index, false); }
		public static void LoadLevel(string name) { Queue(name, false); }
		public static void LoadLevelAdditive(int index) { Queue(index, true); }
		public static void LoadLevelAdditive(string name) { Queue(name, true); }
		public static AsyncOperation LoadLevelAsync(int index) { LoadLevel(index); return Op(); }
		public static AsyncOperation LoadLevelAsync(string name) { LoadLevel(name); return Op(); }
		public static AsyncOperation LoadLevelAdditiveAsync(int index) { LoadLevelAdditive(index); return Op(); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { LoadLevelAdditive(name); return Op(); }

		static AsyncOperation Op() { AsyncOperation op = new AsyncOperation(); s_pendingOps.Add(op); return op; }
		static void Queue(string name, bool additive)
		{
			int i = levelNames.IndexOf(name);
			// An unknown name is added and loaded here as an empty level, or as whatever
			// levelLoader builds. Unity would log an error and load nothing for a level missing
			// from its build settings.
			if (i < 0) { levelNames.Add(name); i = levelNames.Count - 1; }
			s_pendingLevel = name;
			s_pendingIndex = i;
			s_pendingAdditive = additive;
		}
		static void Queue(int index, bool additive)
		{
			while (levelNames.Count <= index) levelNames.Add("Level" + levelNames.Count);
			Queue(levelNames[index], additive);
		}

		// at the end of the frame: the old objects go (unless kept), the level (empty, or built by UnityHost.levelLoader) comes
		internal static void RunPendingLoad()
		{
			if (s_pendingLevel == null) return;
			foreach (AsyncOperation op in s_pendingOps) if (!op.allowSceneActivation) { op.m_progress = 0.9f; return; }
			string name = s_pendingLevel;
			int index = s_pendingIndex;
			bool additive = s_pendingAdditive;
			s_pendingLevel = null;
			if (!additive)
			{
				foreach (GameObject go in GameObject.s_all.ToArray())
				{
					if (go.m_destroyed || go.transform.m_parent != null || go.m_dontDestroyOnLoad) continue;
					List<Transform> kept = new List<Transform>();
					FindKept(go.transform, kept);
					foreach (Transform t in kept) t.SetParent(null, true);
					go.DestroyTree();
				}
				loadedLevelName = name;
				loadedLevel = index;
				Time.s_levelLoadTime = Time.time;
			}
			if (UnityHost.levelLoader != null) UnityHost.levelLoader(name, index);
			UnityHost.SendToAll("OnLevelWasLoaded", index);
			foreach (AsyncOperation op in s_pendingOps) op.m_done = true;
			s_pendingOps.Clear();
		}

		static void FindKept(Transform t, List<Transform> kept)
		{
			foreach (Transform c in t.m_children)
			{
				if (c.gameObject.m_dontDestroyOnLoad) kept.Add(c);
				else FindKept(c, kept);
			}
		}

		public static void Quit()
		{
			// This only raises the flag and sends OnApplicationQuit at once. Frames keep running
			// until the host checks quitRequested, whereas Unity's player would actually quit.
			UnityHost.quitRequested = true;
			UnityHost.SendToAll("OnApplicationQuit", null);
		}
		public static void CancelQuit() { UnityHost.quitRequested = false; }
		/// <summary>
		/// This records and logs the address only; no browser opens as it would in Unity.
		/// </summary>
		public static void OpenURL(string url) { lastOpenedURL = url; Debug.Log("OpenURL: " + url); }
		/// <summary>
		/// This writes no file, where Unity would save a PNG screenshot.
		/// </summary>
		public static void CaptureScreenshot(string filename) { }
		public static void CaptureScreenshot(string filename, int superSize) { }
		public static void ExternalCall(string functionName, params object[] args) { }
		public static void RegisterLogCallback(LogCallback handler) { s_logCallback = handler; }
		public static void RegisterLogCallbackThreaded(LogCallback handler) { s_logCallback = handler; }

		internal static void Notify(string message, string stackTrace, LogType type)
		{
			LogCallback cb = s_logCallback;
			if (cb == null) return;
			s_logCallback = null;	// no recursion when the handler logs
			try { cb(message, stackTrace, type); } finally { if (s_logCallback == null) s_logCallback = cb; }
		}

		internal static void Reset()
		{
			s_pendingLevel = null;
			s_pendingOps.Clear();
			loadedLevelName = "";
			loadedLevel = 0;
			platform = RuntimePlatform.Android;
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			s_logCallback = null;
			lastOpenedURL = null;
		}
	}
}
