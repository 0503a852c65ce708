// Stand-in for the Unity 4 engine core (Object, GameObject, Component, Transform, MonoBehaviour life cycle,
// messages, invokes, coroutines and the host's frame loop): a plain headless simulation that draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
	public enum Space { World = 0, Self = 1 }

	public class Object
	{
		static int s_nextId = 1;
		int m_instanceId = s_nextId++;
		string m_name;
		internal bool m_destroyed;

		public virtual string name { get { return m_name; } set { m_name = value; } }
		public HideFlags hideFlags { get; set; }
		public int GetInstanceID() { return m_instanceId; }
		public override string ToString() { return (IsNull(this) ? "null" : name) + " (" + GetType().FullName + ")"; }
		public override bool Equals(object other)
		{
			if (other == null) return IsNull(this);
			return ReferenceEquals(this, other);
		}
		public override int GetHashCode() { return m_instanceId; }

		internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_destroyed; }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		// ---- Instantiate ----
		public static Object Instantiate(Object original) { return Clone(original, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, true, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, false, Vector3.zero, Quaternion.identity); }

		static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if (comp != null) go = comp.gameObject;
			if (go == null)
			{
				Object copy = (Object)original.MemberwiseClone();
				copy.m_instanceId = s_nextId++;
				copy.m_destroyed = false;
				Dictionary<object, object> self = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
				self[original] = copy;
				CopyFields(original, copy, self);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject clone = CloneTree(go, null, map);
			foreach (KeyValuePair<object, object> kv in new List<KeyValuePair<object, object>>(map))
			{
				Component src = kv.Key as Component;
				if (src != null && !(src is Transform)) CopyFields(src, (Component)kv.Value, map);
			}
			clone.name = go.name + "(Clone)";
			if (place) { clone.transform.position = position; clone.transform.rotation = rotation; }
			else { clone.transform.position = go.transform.position; clone.transform.rotation = go.transform.rotation; }
			clone.AwakeTree();
			clone.ActivateTree();
			if (comp != null) return (Object)map[comp];
			return clone;
		}

		// A scene from its built asset: a copy whose top object's children become the scene's root objects, then wake.
		internal static void CloneScene(GameObject asset)
		{
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject top = CloneTree(asset, null, map);
			foreach (KeyValuePair<object, object> kv in new List<KeyValuePair<object, object>>(map))
			{
				Component src = kv.Key as Component;
				if (src != null && !(src is Transform)) CopyFields(src, (Component)kv.Value, map);
			}
			List<Transform> roots = new List<Transform>(top.transform.m_children);
			top.transform.m_children.Clear();
			foreach (Transform t in roots) t.m_parent = null;
			top.DestroyTree();
			foreach (Transform t in roots) t.m_gameObject.ActivateTree();
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			GameObject dst = new GameObject(src.name, false);
			map[src] = dst;
			map[src.transform] = dst.transform;
			dst.tag = src.tag;
			dst.layer = src.layer;
			dst.m_activeSelf = src.m_activeSelf;
			dst.hideFlags = src.hideFlags;
			Transform t = dst.transform;
			t.m_parent = parent;
			if (parent != null) parent.m_children.Add(t);
			t.m_localPosition = src.transform.m_localPosition;
			t.m_localRotation = src.transform.m_localRotation;
			t.m_localScale = src.transform.m_localScale;
			foreach (Component c in src.m_components)
			{
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				dst.Attach(n);
				Behaviour b = c as Behaviour;
				if (b != null) ((Behaviour)n).m_enabled = b.m_enabled;
				map[c] = n;
			}
			foreach (Transform child in src.transform.m_children) CloneTree(child.gameObject, t, map);
			return dst;
		}

		/// <summary>
		/// Every instance field declared below MonoBehaviour is copied, private and [NonSerialized]
		/// ones too, with arrays, lists and dictionaries deep-copied and delegates or
		/// non-serializable objects shared with the original; Unity's Instantiate copies only the
		/// fields its serializer handles, so there private fields without SerializeField,
		/// NonSerialized fields, dictionaries and delegates keep the new instance's freshly
		/// constructed values.
		/// </summary>
		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
				}
			}
		}

		static object CopyValue(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null) return null;
			object mapped;
			if (v is Object) return map.TryGetValue(v, out mapped) ? mapped : v;
			Type t = v.GetType();
			if (t.IsValueType || v is string || depth > 8) return v;
			if (map.TryGetValue(v, out mapped)) return mapped;
			if (t.IsArray)
			{
				Array a = (Array)v;
				if (a.Rank != 1) return a.Clone();
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = n;
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList l = (IList)v;
				IList n = (IList)Activator.CreateInstance(t);
				map[v] = n;
				foreach (object e in l) n.Add(CopyValue(e, map, depth + 1));
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
			{
				IDictionary d = (IDictionary)v;
				IDictionary n = (IDictionary)Activator.CreateInstance(t, t.GetProperty("Comparer").GetValue(v));
				map[v] = n;
				foreach (DictionaryEntry e in d) n[e.Key] = CopyValue(e.Value, map, depth + 1);
				return n;
			}
			// [Serializable] classes of the project, and the engine stand-in's own plain classes, are copied member by member
			if ((t.IsSerializable && t.Assembly != typeof(object).Assembly || t.Assembly == typeof(Object).Assembly) && !typeof(Delegate).IsAssignableFrom(t) && !t.IsAbstract)
			{
				// A [Serializable] class is copied with its nulls and shared references kept, so
				// two fields naming one object still name one copy; Unity serializes such classes
				// by value, so there a null field comes back as a new instance and each field gets
				// its own copy.
				object n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
				map[v] = n;
				for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
					foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue(n, CopyValue(f.GetValue(v), map, depth + 1));
				return n;
			}
			return v;
		}

		// ---- Destroy ----
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			UnityHost.s_pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}
		public static void DestroyObject(Object obj) { Destroy(obj, 0f); }
		public static void DestroyObject(Object obj, float t) { Destroy(obj, t); }
		public static void DestroyImmediate(Object obj) { DestroyNow(obj); }
		/// <summary>
		/// allowDestroyingAssets is ignored and an asset is destroyed like anything else; Unity
		/// refuses to destroy an asset, with an error, unless it is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { DestroyNow(obj); }

		internal static void DestroyNow(Object obj)
		{
			if (IsNull(obj)) return;
			GameObject go = obj as GameObject;
			if (go != null) { go.DestroyTree(); return; }
			Component c = obj as Component;
			if (c != null)
			{
				if (c is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
				c.DestroyComponent();
				c.gameObject.m_components.Remove(c);
				return;
			}
			obj.m_destroyed = true;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			if (IsNull(target)) return;
			GameObject go = target as GameObject;
			if (go == null && target is Component) go = ((Component)target).gameObject;
			if (go != null) go.m_dontDestroyOnLoad = true;
		}

		// ---- Find ----
		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in EnumerateSceneObjects(type)) return o;
			return null;
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object[] FindObjectsOfType(Type type) { return new List<Object>(EnumerateSceneObjects(type)).ToArray(); }
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> l = new List<T>();
			foreach (Object o in EnumerateSceneObjects(typeof(T))) l.Add((T)o);
			return l.ToArray();
		}
		public static Object[] FindSceneObjectsOfType(Type type) { return FindObjectsOfType(type); }

		static IEnumerable<Object> EnumerateSceneObjects(Type type)
		{
			bool wantGo = type.IsAssignableFrom(typeof(GameObject));
			foreach (GameObject go in GameObject.s_all.ToArray())
			{
				if (go.m_destroyed || !go.activeInHierarchy) continue;
				if (wantGo) yield return go;
				foreach (Component c in go.m_components.ToArray())
					if (!c.m_destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;
		internal bool m_awoken;

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject == null ? null : m_gameObject.m_transform; } }
		public override string name { get { return m_gameObject == null ? base.name : m_gameObject.name; } set { if (m_gameObject != null) m_gameObject.name = value; else base.name = value; } }
		public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }
		public bool CompareTag(string tag) { return m_gameObject.CompareTag(tag); }

		public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return m_gameObject.GetComponent<T>(); }
		public Component GetComponent(string type) { return m_gameObject.GetComponent(type); }
		public Component GetComponentInChildren(Type type) { return m_gameObject.GetComponentInChildren(type); }
		public T GetComponentInChildren<T>() where T : Component { return m_gameObject.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) where T : Component { return m_gameObject.GetComponentInChildren<T>(includeInactive); }
		public Component GetComponentInParent(Type type) { return m_gameObject.GetComponentInParent(type); }
		public T GetComponentInParent<T>() where T : Component { return m_gameObject.GetComponentInParent<T>(); }
		public Component[] GetComponents(Type type) { return m_gameObject.GetComponents(type); }
		public T[] GetComponents<T>() where T : Component { return m_gameObject.GetComponents<T>(); }
		public Component[] GetComponentsInChildren(Type type) { return m_gameObject.GetComponentsInChildren(type, false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return m_gameObject.GetComponentsInChildren(type, includeInactive); }
		public T[] GetComponentsInChildren<T>() where T : Component { return m_gameObject.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T[] GetComponentsInParent<T>() where T : Component { return m_gameObject.GetComponentsInParent<T>(false); }
		public T[] GetComponentsInParent<T>(bool includeInactive) where T : Component { return m_gameObject.GetComponentsInParent<T>(includeInactive); }

		public void SendMessage(string methodName) { m_gameObject.SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { m_gameObject.SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { m_gameObject.SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_gameObject.SendMessage(methodName, value, options); }
		public void SendMessageUpwards(string methodName) { m_gameObject.SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, object value) { m_gameObject.SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { m_gameObject.SendMessageUpwards(methodName, null, options); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { m_gameObject.SendMessageUpwards(methodName, value, options); }
		public void BroadcastMessage(string methodName) { m_gameObject.BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { m_gameObject.BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { m_gameObject.BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { m_gameObject.BroadcastMessage(methodName, parameter, options); }

		// Unity 4 shortcuts
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }

		// destruction of this component alone (its GameObject stays)
		internal virtual void DestroyComponent()
		{
			MonoBehaviour mb = this as MonoBehaviour;
			if (mb != null) mb.Shutdown();
			m_destroyed = true;
			UnityHost.s_dirty = true;
		}
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;
		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null) mb.RefreshEnabledState();
			}
		}
		public bool isActiveAndEnabled { get { return m_enabled && m_gameObject != null && m_gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_enabledState;	// OnEnable called, OnDisable not yet
		internal bool m_started;
		internal List<Coroutine> m_coroutines = new List<Coroutine>();

		public bool useGUILayout { get; set; } = true;
		public static void print(object message) { Debug.Log(message); }

		internal bool Live { get { return !m_destroyed && m_gameObject != null && m_gameObject.IsLive; } }

		internal void RefreshEnabledState()
		{
			if (m_destroyed || !m_awoken) return;
			bool want = m_enabled && m_gameObject.IsLive;
			if (want == m_enabledState) return;
			m_enabledState = want;
			Callbacks.Call(this, want ? "OnEnable" : "OnDisable");
		}

		internal void Shutdown()
		{
			if (m_enabledState) { m_enabledState = false; Callbacks.Call(this, "OnDisable"); }
			StopAllCoroutines();
			CancelInvoke();
			if (m_awoken) Callbacks.Call(this, "OnDestroy");
		}

		// ---- Invoke ----
		public void Invoke(string methodName, float time) { UnityHost.s_invokes.Add(new UnityHost.Invocation { owner = this, method = methodName, due = Time.time + time, rate = -1f }); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { UnityHost.s_invokes.Add(new UnityHost.Invocation { owner = this, method = methodName, due = Time.time + time, rate = repeatRate }); }
		public void CancelInvoke()
		{
			foreach (UnityHost.Invocation i in UnityHost.s_invokes) if (i.owner == (object)this) i.cancelled = true;
		}
		public void CancelInvoke(string methodName)
		{
			foreach (UnityHost.Invocation i in UnityHost.s_invokes) if (i.owner == (object)this && i.method == methodName) i.cancelled = true;
		}
		public bool IsInvoking()
		{
			foreach (UnityHost.Invocation i in UnityHost.s_invokes) if (i.owner == (object)this && !i.cancelled) return true;
			return false;
		}
		public bool IsInvoking(string methodName)
		{
			foreach (UnityHost.Invocation i in UnityHost.s_invokes) if (i.owner == (object)this && !i.cancelled && i.method == methodName) return true;
			return false;
		}

		// ---- Coroutines ----
		public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutineNamed(routine, null); }
		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutineNamed(routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Callbacks.FindMethod(GetType(), methodName, value);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator e = (IEnumerator)m.Invoke(this, Callbacks.Args(m, value));
			return StartCoroutineNamed(e, methodName);
		}

		internal Coroutine StartCoroutineNamed(IEnumerator routine, string name)
		{
			if (routine == null) return null;
			if (m_destroyed || m_gameObject == null || !m_gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine, name);
			m_coroutines.Add(c);
			UnityHost.s_coroutines.Add(c);
			c.Step();
			return c;
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in m_coroutines.ToArray()) if (c.m_name == methodName) c.Stop();
		}
		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine c in m_coroutines.ToArray()) if (c.m_routine == routine) c.Stop();
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null && routine.m_owner == this) routine.Stop(); }
		public void StopAllCoroutines()
		{
			foreach (Coroutine c in m_coroutines.ToArray()) c.Stop();
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_seconds;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_done;
		internal float m_progress;
		public bool isDone { get { return m_done; } }
		public float progress { get { return m_done ? 1f : m_progress; } }
		public int priority { get; set; }
		public bool allowSceneActivation { get; set; } = true;
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { Frame, Seconds, FixedUpdate, EndOfFrame, Www, Async, Child }
		internal MonoBehaviour m_owner;
		internal IEnumerator m_routine;
		internal string m_name;
		internal bool m_done;
		internal Wait m_wait;
		internal object m_waitObject;
		internal float m_resumeTime;
		internal int m_yieldFrame;
		internal int m_yieldFixedStep;
		internal bool m_yieldInEndOfFrame;
		internal List<Coroutine> m_waiters;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string name) { m_owner = owner; m_routine = routine; m_name = name; }

		internal bool Ready(UnityHost.Phase phase)
		{
			if (m_done) return false;
			switch (m_wait)
			{
				case Wait.Frame: return phase == UnityHost.Phase.Coroutines && Time.frameCount > m_yieldFrame;
				case Wait.Seconds: return phase == UnityHost.Phase.Coroutines && Time.frameCount > m_yieldFrame && Time.time >= m_resumeTime;
				case Wait.Www: return phase == UnityHost.Phase.Coroutines && Time.frameCount > m_yieldFrame && ((WWW)m_waitObject).isDone;
				case Wait.Async: return phase == UnityHost.Phase.Coroutines && Time.frameCount > m_yieldFrame && ((AsyncOperation)m_waitObject).isDone;
				case Wait.FixedUpdate: return phase == UnityHost.Phase.FixedUpdate && UnityHost.s_fixedSteps > m_yieldFixedStep;
				case Wait.EndOfFrame: return phase == UnityHost.Phase.EndOfFrame && (Time.frameCount > m_yieldFrame || !m_yieldInEndOfFrame);
			}
			return false;
		}

		internal void Step()
		{
			while (!m_done)
			{
				if (MonoBehaviour.IsNull(m_owner)) { Finish(); return; }
				bool more;
				try { more = m_routine.MoveNext(); }
				catch (Exception e) { Callbacks.Report(e); more = false; }
				if (m_done) return;	// stopped from inside
				if (!more) { Finish(); return; }
				object y = m_routine.Current;
				m_waitObject = y;
				m_yieldFrame = Time.frameCount;
				m_yieldFixedStep = UnityHost.s_fixedSteps;
				m_yieldInEndOfFrame = UnityHost.s_phase == UnityHost.Phase.EndOfFrame;
				Coroutine child = y as Coroutine;
				if (child != null)
				{
					if (child.m_done) continue;
					m_wait = Wait.Child;
					if (child.m_waiters == null) child.m_waiters = new List<Coroutine>();
					child.m_waiters.Add(this);
					return;
				}
				if (y is WaitForSeconds) { m_wait = Wait.Seconds; m_resumeTime = Time.time + ((WaitForSeconds)y).m_seconds; }
				else if (y is WaitForEndOfFrame) m_wait = Wait.EndOfFrame;
				else if (y is WaitForFixedUpdate) m_wait = Wait.FixedUpdate;
				else if (y is WWW) m_wait = Wait.Www;
				else if (y is AsyncOperation) m_wait = Wait.Async;
				else m_wait = Wait.Frame;
				return;
			}
		}

		internal void Stop()
		{
			if (m_done) return;
			m_done = true;
			m_owner.m_coroutines.Remove(this);
			m_waiters = null;
		}

		void Finish()
		{
			if (m_done) return;
			m_done = true;
			if (m_owner != null) m_owner.m_coroutines.Remove(this);
			List<Coroutine> w = m_waiters;
			m_waiters = null;
			if (w != null) foreach (Coroutine c in w) if (!c.m_done && c.m_wait == Wait.Child) c.Step();
		}
	}

	// Reflection helpers: life-cycle callbacks and messages, public or private, declared in the class or its bases.
	internal static class Callbacks
	{
		static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> s_cache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

		internal static MethodInfo[] Methods(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> d;
			if (!s_cache.TryGetValue(type, out d)) s_cache[type] = d = new Dictionary<string, MethodInfo[]>();
			MethodInfo[] ms;
			if (d.TryGetValue(name, out ms)) return ms;
			List<MethodInfo> l = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition && !l.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition())) l.Add(m);
			d[name] = ms = l.ToArray();
			return ms;
		}

		// the method to call with this argument (null value = no argument given)
		internal static MethodInfo FindMethod(Type type, string name, object value)
		{
			MethodInfo none = null, one = null;
			foreach (MethodInfo m in Methods(type, name))
			{
				ParameterInfo[] p = m.GetParameters();
				if (p.Length == 0) { if (none == null) none = m; }
				else if (one == null && (value == null || p[0].ParameterType.IsInstanceOfType(value) || Convertible(value, p[0].ParameterType))) one = m;
			}
			if (value != null) return one ?? none;
			return none ?? one;
		}

		static bool Convertible(object value, Type t)
		{
			return value is IConvertible && (t.IsPrimitive || t.IsEnum) && !(value is string);
		}

		internal static object[] Args(MethodInfo m, object value)
		{
			ParameterInfo[] p = m.GetParameters();
			if (p.Length == 0) return null;
			Type t = p[0].ParameterType;
			if (value == null) return new object[] { t.IsValueType ? Activator.CreateInstance(t) : null };
			if (!t.IsInstanceOfType(value))
			{
				try { value = t.IsEnum ? Enum.ToObject(t, value) : Convert.ChangeType(value, t); } catch (Exception) { }
			}
			return new object[] { value };
		}

		internal static Exception Unwrap(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			return e;
		}

		// calls the method (starting a coroutine when it returns one); true when a receiver exists
		internal static bool Call(MonoBehaviour target, string name, object value = null)
		{
			MethodInfo m = FindMethod(target.GetType(), name, value);
			if (m == null) return false;
			Invoke(target, m, value);
			return true;
		}

		internal static void Invoke(MonoBehaviour target, MethodInfo m, object value)
		{
			try
			{
				object r = m.Invoke(target, Args(m, value));
				IEnumerator e = r as IEnumerator;
				if (e != null) target.StartCoroutineNamed(e, m.Name);
			}
			catch (Exception e)
			{
				Report(e);
			}
		}

		// what a callback or a coroutine throws: logged, or thrown on where the tests ask for it
		internal static void Report(Exception e)
		{
			Exception x = Unwrap(e);
			if (UnityHost.rethrowExceptions) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(x).Throw();
			Debug.LogException(x);
		}

		internal static bool Has(Type type, string name) { return Methods(type, name).Length > 0; }
	}

	public sealed class GameObject : Object
	{
		internal static List<GameObject> s_all = new List<GameObject>();
		internal static bool s_buildingAsset;
		static readonly Dictionary<string, Type> s_typesByName = new Dictionary<string, Type>();

		internal List<Component> m_components = new List<Component>();
		internal Transform m_transform;
		internal bool m_activeSelf = true;
		internal bool m_isAsset;
		internal bool m_dontDestroyOnLoad;
		string m_tag = "Untagged";

		public GameObject() : this("New Game Object", false) { ActivateTree(); }
		public GameObject(string name) : this(name, false) { ActivateTree(); }
		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type t in components) if (t != typeof(Transform)) AddComponentInternal(t);
			ActivateTree();
		}
		internal GameObject(string name, bool unused)
		{
			this.name = name;
			m_isAsset = s_buildingAsset;
			m_transform = new Transform();
			Attach(m_transform);
			if (!m_isAsset) s_all.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return m_transform; } }
		/// <summary>
		/// Any int is stored; Unity takes only 0 to 31 and logs an error for other values.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string is stored as the tag; Unity throws a UnityException when the tag is not
		/// defined in the project's tag list.
		/// </summary>
		public string tag { get { return m_tag; } set { m_tag = value ?? "Untagged"; } }
		/// <summary>
		/// An undefined tag just gives false; Unity also logs an error that the tag is not defined.
		/// </summary>
		public bool CompareTag(string tag) { return m_tag == tag; }
		public bool isStatic { get; set; }

		// ---- activity ----
		public bool activeSelf { get { return m_activeSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_transform; t != null; t = t.m_parent) if (!t.m_gameObject.m_activeSelf) return false;
				return true;
			}
		}
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		internal bool IsLive { get { return !m_destroyed && !m_transform.root.m_gameObject.m_isAsset && activeInHierarchy; } }

		public void SetActive(bool value)
		{
			if (m_activeSelf == value || m_destroyed) return;
			m_activeSelf = value;
			bool parentLive = m_transform.m_parent == null ? !m_isAsset : m_transform.m_parent.m_gameObject.IsLive;
			if (!parentLive) return;
			if (value) ActivateTree(); else DeactivateTree();
		}
		public void SetActiveRecursively(bool state)
		{
			foreach (Transform c in m_transform.m_children.ToArray()) c.m_gameObject.SetActiveRecursively(state);
			SetActive(state);
		}

		// Awake for every behaviour live in this tree at first, as Unity's load queue of a copy: an earlier Awake that hides
		// an object doesn't keep that object's behaviours asleep; one that an earlier Awake destroys doesn't wake
		internal void AwakeTree()
		{
			List<MonoBehaviour> live = new List<MonoBehaviour>();
			CollectLive(live);
			foreach (MonoBehaviour mb in live)
				if (!mb.m_awoken && !mb.m_destroyed && !Doomed(mb)) { mb.m_awoken = true; Callbacks.Call(mb, "Awake"); }
		}

		static bool Doomed(MonoBehaviour mb)
		{
			return !mb.m_awoken && UnityHost.s_pendingDestroys.Exists(p => p.Key == mb && p.Value <= Time.time);
		}

		void CollectLive(List<MonoBehaviour> live)
		{
			if (!IsLive) return;
			foreach (Component c in m_components)
				if (c is MonoBehaviour) live.Add((MonoBehaviour)c);
			foreach (Transform t in m_transform.m_children)
				t.m_gameObject.CollectLive(live);
		}

		// Awake/OnEnable for the behaviours of the live objects of this tree
		internal void ActivateTree()
		{
			if (!IsLive) return;
			foreach (Component c in m_components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_destroyed || !IsLive || Doomed(mb)) continue;
				if (!mb.m_awoken) { mb.m_awoken = true; Callbacks.Call(mb, "Awake"); }
				mb.RefreshEnabledState();
			}
			foreach (Transform t in m_transform.m_children.ToArray())
				if (t.m_gameObject.m_activeSelf && IsLive) t.m_gameObject.ActivateTree();
		}

		internal void DeactivateTree()
		{
			foreach (Component c in m_components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_destroyed) continue;
				mb.StopAllCoroutines();
				if (mb.m_enabledState) { mb.m_enabledState = false; Callbacks.Call(mb, "OnDisable"); }
			}
			foreach (Transform t in m_transform.m_children.ToArray())
				if (t.m_gameObject.m_activeSelf) t.m_gameObject.DeactivateTree();
		}

		internal void DestroyTree()
		{
			if (m_destroyed) return;
			foreach (Transform t in m_transform.m_children.ToArray()) t.m_gameObject.DestroyTree();
			// as in Unity, each script hears OnDisable and OnDestroy while the object's other components are still there
			Component[] own = m_components.ToArray();
			foreach (Component c in own) if (c is MonoBehaviour) ((MonoBehaviour)c).Shutdown();
			foreach (Component c in own) if (!(c is Transform)) c.m_destroyed = true;
			if (m_transform.m_parent != null) m_transform.m_parent.m_children.Remove(m_transform);
			m_transform.m_parent = null;
			m_transform.m_destroyed = true;
			m_destroyed = true;
			UnityHost.s_dirty = true;
		}

		// ---- components ----
		internal void Attach(Component c)
		{
			c.m_gameObject = this;
			m_components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && !m_isAsset) UnityHost.s_behaviours.Add(mb);
		}

		internal Component AddComponentInternal(Type type)
		{
			if (type == null) return null;
			foreach (RequireComponent a in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type req in new Type[] { a.m_Type0, a.m_Type1, a.m_Type2 })
					if (req != null && GetComponent(req) == null) AddComponentInternal(req);
			Component c = (Component)Activator.CreateInstance(type, true);
			// as Unity's serializer does, a script's serialized arrays and lists start empty, not null
			for (Type t = type; c is MonoBehaviour && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsNotSerialized && f.GetValue(c) == null
						&& (f.FieldType.IsArray || (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))))
						f.SetValue(c, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
			Attach(c);
			return c;
		}

		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform)) return m_transform;
			int before = m_components.Count;
			Component c = AddComponentInternal(componentType);
			List<Component> added = m_components.GetRange(before, m_components.Count - before);
			foreach (Component a in added)
			{
				MonoBehaviour mb = a as MonoBehaviour;
				if (mb == null || !IsLive || mb.m_awoken || mb.m_destroyed) continue;
				mb.m_awoken = true;
				Callbacks.Call(mb, "Awake");
				mb.RefreshEnabledState();
			}
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string className)
		{
			Type t = FindType(className);
			if (t == null) { Debug.LogError("AddComponent asking for invalid class name '" + className + "'"); return null; }
			return AddComponent(t);
		}

		internal static Type FindType(string name)
		{
			Type found;
			lock (s_typesByName)
			{
				if (s_typesByName.TryGetValue(name, out found)) return found;
				foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type[] types;
					try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
					foreach (Type t in types)
					{
						if (t == null || (t.Name != name && t.FullName != name)) continue;
						if (found == null || (typeof(Object).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(found))) found = t;
					}
				}
				if (found != null) s_typesByName[name] = found;
			}
			return found;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components) if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(string type)
		{
			Type t = FindType(type);
			return t == null ? null : GetComponent(t);
		}
		public Component[] GetComponents(Type type)
		{
			List<Component> l = new List<Component>();
			foreach (Component c in m_components) if (!c.m_destroyed && type.IsInstanceOfType(c)) l.Add(c);
			return l.ToArray();
		}
		public T[] GetComponents<T>() where T : Component
		{
			List<T> l = new List<T>();
			foreach (Component c in m_components) if (!c.m_destroyed && c is T) l.Add((T)c);
			return l.ToArray();
		}

		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return null;
			Component c = GetComponent(type);
			if (c != null) return c;
			foreach (Transform t in m_transform.m_children)
			{
				c = t.m_gameObject.GetComponentInChildren(type, includeInactive);
				if (c != null) return c;
			}
			return null;
		}
		public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T), false); }
		public T GetComponentInChildren<T>(bool includeInactive) where T : Component { return (T)GetComponentInChildren(typeof(T), includeInactive); }

		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> l = new List<Component>();
			CollectInChildren(type, includeInactive, l);
			return l.ToArray();
		}
		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			List<Component> l = new List<Component>();
			CollectInChildren(typeof(T), includeInactive, l);
			T[] a = new T[l.Count];
			for (int i = 0; i < a.Length; i++) a[i] = (T)l[i];
			return a;
		}
		void CollectInChildren(Type type, bool includeInactive, List<Component> l)
		{
			if (!includeInactive && !m_activeSelf) return;
			foreach (Component c in m_components) if (!c.m_destroyed && type.IsInstanceOfType(c)) l.Add(c);
			foreach (Transform t in m_transform.m_children) t.m_gameObject.CollectInChildren(type, includeInactive, l);
		}

		public Component GetComponentInParent(Type type)
		{
			for (Transform t = m_transform; t != null; t = t.m_parent)
			{
				if (!t.m_gameObject.activeInHierarchy) continue;
				Component c = t.m_gameObject.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}
		public T GetComponentInParent<T>() where T : Component { return (T)GetComponentInParent(typeof(T)); }
		public T[] GetComponentsInParent<T>(bool includeInactive) where T : Component
		{
			List<T> l = new List<T>();
			for (Transform t = m_transform; t != null; t = t.m_parent)
				if (includeInactive || t.m_gameObject.activeInHierarchy) l.AddRange(t.m_gameObject.GetComponents<T>());
			return l.ToArray();
		}

		// Unity 4 shortcuts
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }

		// ---- messages ----
		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			bool any = false;
			for (Transform t = m_transform; t != null; t = t.m_parent) any |= t.m_gameObject.Deliver(methodName, value);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			if (!Broadcast(methodName, parameter) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}
		bool Broadcast(string methodName, object parameter)
		{
			bool any = Deliver(methodName, parameter);
			foreach (Transform t in m_transform.m_children.ToArray()) any |= t.m_gameObject.Broadcast(methodName, parameter);
			return any;
		}

		internal bool Deliver(string methodName, object value)
		{
			if (m_destroyed || !activeInHierarchy) return false;
			bool any = false;
			foreach (Component c in m_components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_destroyed) continue;
				MethodInfo m = Callbacks.FindMethod(mb.GetType(), methodName, value);
				if (m == null) continue;
				any = true;
				Callbacks.Invoke(mb, m, value);
			}
			return any;
		}

		// ---- find ----
		public static GameObject Find(string name)
		{
			if (name == null) return null;
			if (name.IndexOf('/') < 0)
			{
				foreach (GameObject go in s_all) if (!go.m_destroyed && go.name == name && go.IsLive) return go;
				return null;
			}
			bool rootOnly = name.StartsWith("/");
			string path = name.TrimStart('/');
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			string rest = slash < 0 ? null : path.Substring(slash + 1);
			foreach (GameObject go in s_all)
			{
				if (go.m_destroyed || go.name != first || (rootOnly && go.m_transform.m_parent != null) || !go.IsLive) continue;
				if (rest == null) return go;
				Transform t = go.m_transform.Find(rest);
				if (t != null && t.m_gameObject.IsLive) return t.m_gameObject;
			}
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		/// <summary>
		/// An undefined tag just finds nothing here and in FindGameObjectsWithTag; Unity throws a
		/// UnityException for it in both.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in s_all) if (!go.m_destroyed && go.m_tag == tag && go.IsLive) return go;
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> l = new List<GameObject>();
			foreach (GameObject go in s_all) if (!go.m_destroyed && go.m_tag == tag && go.IsLive) l.Add(go);
			return l.ToArray();
		}

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject go = new GameObject(type.ToString(), false);
			// A cylinder gets a MeshCollider here; Unity's cylinder primitive comes with a
			// CapsuleCollider.
			foreach (string n in new string[] { "MeshFilter", "MeshRenderer", type == PrimitiveType.Sphere ? "SphereCollider" : type == PrimitiveType.Capsule ? "CapsuleCollider" : type == PrimitiveType.Cube ? "BoxCollider" : "MeshCollider" })
			{
				Type t = FindType("UnityEngine." + n);
				if (t != null && typeof(Component).IsAssignableFrom(t)) go.AddComponentInternal(t);
			}
			go.ActivateTree();
			return go;
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal List<Transform> m_children = new List<Transform>();
		internal Vector3 m_localPosition = Vector3.zero;
		internal Quaternion m_localRotation = Quaternion.identity;
		internal Vector3 m_localScale = Vector3.one;

		internal Transform() { }

		public bool hasChanged { get; set; }
		public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; hasChanged = true; } }
		public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; hasChanged = true; } }
		public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; hasChanged = true; } }
		public Vector3 position
		{
			get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
			set { localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}
		public Vector3 lossyScale { get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); } }
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return m_localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }
		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 m = Matrix4x4.TRS(m_localPosition, m_localRotation, m_localScale);
				return m_parent == null ? m : m_parent.localToWorldMatrix * m;
			}
		}
		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = m_localRotation * Vector3.Scale(m_localScale, p) + m_localPosition;
			return m_parent == null ? v : m_parent.TransformPoint(v);
		}
		public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = m_parent == null ? p : m_parent.InverseTransformPoint(p);
			return Div(Quaternion.Inverse(m_localRotation) * (v - m_localPosition), m_localScale);
		}
		public Vector3 InverseTransformPoint(float x, float y, float z) { return InverseTransformPoint(new Vector3(x, y, z)); }
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 TransformDirection(float x, float y, float z) { return TransformDirection(new Vector3(x, y, z)); }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
		public Vector3 InverseTransformDirection(float x, float y, float z) { return InverseTransformDirection(new Vector3(x, y, z)); }
		public Vector3 TransformVector(Vector3 v) { return TransformPoint(v) - TransformPoint(Vector3.zero); }
		public Vector3 InverseTransformVector(Vector3 v) { return InverseTransformPoint(v) - InverseTransformPoint(Vector3.zero); }

		static Vector3 Div(Vector3 a, Vector3 s)
		{
			return new Vector3(s.x == 0f ? 0f : a.x / s.x, s.y == 0f ? 0f : a.y / s.y, s.z == 0f ? 0f : a.z / s.z);
		}

		public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
		public void Translate(Vector3 translation, Space relativeTo)
		{
			if (relativeTo == Space.World) position += translation;
			else position += TransformDirection(translation);
		}
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
		public void Translate(float x, float y, float z, Space relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }
		public void Translate(Vector3 translation, Transform relativeTo)
		{
			if (relativeTo != null) position += relativeTo.TransformDirection(translation); else position += translation;
		}
		public void Translate(float x, float y, float z, Transform relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }

		public void Rotate(Vector3 eulerAngles) { Rotate(eulerAngles, Space.Self); }
		public void Rotate(Vector3 eulerAngles, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulerAngles);
			if (relativeTo == Space.Self) localRotation = m_localRotation * q;
			else rotation = q * rotation;
		}
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
		public void Rotate(float x, float y, float z, Space relativeTo) { Rotate(new Vector3(x, y, z), relativeTo); }
		public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			if (relativeTo == Space.Self) localRotation = m_localRotation * Quaternion.AngleAxis(angle, axis);
			else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
		}
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void LookAt(Transform target) { if (target != null) LookAt(target.position, Vector3.up); }
		public void LookAt(Transform target, Vector3 worldUp) { if (target != null) LookAt(target.position, worldUp); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, worldUp);
		}

		// ---- hierarchy ----
		public Transform parent { get { return m_parent; } set { SetParent(value, true); } }
		public void SetParent(Transform newParent) { SetParent(newParent, true); }
		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			if (newParent == m_parent) return;
			for (Transform t = newParent; t != null; t = t.m_parent) if (t == this) { Debug.LogError("Cannot parent a transform to its own child."); return; }
			bool wasLive = m_gameObject.IsLive;
			Vector3 p = position, s = lossyScale;
			Quaternion r = rotation;
			if (m_parent != null) m_parent.m_children.Remove(this);
			m_parent = IsNull(newParent) ? null : newParent;
			if (m_parent != null) m_parent.m_children.Add(this);
			if (worldPositionStays)
			{
				position = p;
				rotation = r;
				localScale = m_parent == null ? s : Div(s, m_parent.lossyScale);
			}
			bool live = m_gameObject.IsLive;
			if (live && !wasLive) m_gameObject.ActivateTree();
			else if (!live && wasLive) m_gameObject.DeactivateTree();
		}
		public Transform root { get { Transform t = this; while (t.m_parent != null) t = t.m_parent; return t; } }
		public int childCount { get { return m_children.Count; } }
		/// <summary>
		/// An index out of range throws the list's ArgumentOutOfRangeException; Unity throws a
		/// UnityException saying the transform child is out of bounds.
		/// </summary>
		public Transform GetChild(int index) { return m_children[index]; }
		public void DetachChildren() { foreach (Transform c in m_children.ToArray()) c.SetParent(null, true); }
		public bool IsChildOf(Transform parent)
		{
			for (Transform t = this; t != null; t = t.m_parent) if (t == parent) return true;
			return false;
		}
		public int GetSiblingIndex() { return m_parent == null ? 0 : m_parent.m_children.IndexOf(this); }
		public void SetSiblingIndex(int index)
		{
			if (m_parent == null) return;
			m_parent.m_children.Remove(this);
			m_parent.m_children.Insert(Math.Max(0, Math.Min(index, m_parent.m_children.Count)), this);
		}
		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

		public Transform Find(string name)
		{
			if (name == null) return null;
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				if (part.Length == 0) continue;
				if (part == "..") { t = t.m_parent; if (t == null) return null; continue; }
				Transform found = null;
				foreach (Transform c in t.m_children) if (c.m_gameObject.name == part) { found = c; break; }
				if (found == null) return null;
				t = found;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }

		/// <summary>
		/// Iterates a copy of the child list, so changing parents inside a foreach still visits
		/// each child; Unity walks the live children by index, so setting each child's parent to
		/// null in such a loop skips every second one.
		/// </summary>
		public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }
	}
}
