// Stand-in for Unity's Resources (assets from the project's Resources/ folder) and TextAsset.
//
// Prefab text format: Resources/<path>.prefab or Resources/<path>.prefab.txt; one statement a line, a line starting
// with '#' is a comment, leading whitespace is ignored (indent freely).
//   GameObject <name>              the first one is the root, named <name>
//   GameObject <path below root>   a child, by its path below the root ("Body/Head"); its parent must come earlier
//   tag = Player   layer = 8 (or a name)   active = false   position = x y z   rotation = x y z (euler degrees)   scale = x y z
//                                  the current GameObject's values (local); they come before its first Component line
//   Component <TypeName>           adds a component (class name or full name) to the current GameObject; when the object
//                                  already has one of exactly that type (a second line, or one added by [RequireComponent]),
//                                  the lines after it set that one
//   <field> = <value>              sets a field (public or not) or a settable property of the current component
//   <field>[] = <value>            appends to an array or List field;  <field>[2] = <value> sets element 2
//   <field>.<member> = <value>     sets a member of a [Serializable] class or struct field (made when null); <field>[0].<member> too
// Values: ints, floats, true/false, enum names ("A, B" for flags), strings as they stand up to the line end ("quoted" keeps
//   outer spaces, with \n \t \" \\), a LayerMask as layer names "Default, Target", numbers separated by spaces for Vector2 "x y", Vector3 "x y z", Vector4 and Quaternion
//   "x y z w", Color "r g b [a]" (0..1), Color32 "r g b [a]" (0..255), Rect "x y w h"; null;
//   @ the root, @Body/Head the object at that path below the root (a GameObject field gets the object, a Transform or
//   component field gets that component of it); res:Path/To/Asset = Resources.Load("Path/To/Asset", field's type).
// Resources.Load gives the prefab's GameObject as an inactive "original" (not in the scene, no Awake/Update, not found by
// Find) for Instantiate to copy. Other files: .txt .json .xml .bytes .csv .html .htm .yaml -> TextAsset; art types
// (Texture2D, Texture, Material, AudioClip, Font, Shader, Sprite, AnimationClip, PhysicMaterial, Mesh) and image files -> a
// blank placeholder named after the path; nothing matching -> null. Loaded assets are cached.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] m_bytes = new byte[0];
		string m_text;
		public TextAsset() { }
		public TextAsset(string text) { m_text = text ?? ""; m_bytes = Encoding.UTF8.GetBytes(m_text); }
		internal TextAsset(string name, byte[] bytes) { this.name = name; m_bytes = bytes; }
		public string text
		{
			get
			{
				if (m_text == null)
				{
					int skip = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
					m_text = Encoding.UTF8.GetString(m_bytes, skip, m_bytes.Length - skip);
				}
				return m_text;
			}
		}
		public byte[] bytes { get { return m_bytes; } }
		public override string ToString() { return text; }
	}

	public class ResourceRequest : AsyncOperation
	{
		internal Object m_asset;
		public Object asset { get { return m_asset; } }
	}

	public static class Resources
	{
		static string s_root;
		static Dictionary<string, List<string>> s_index;
		static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
		static readonly string[] s_textExt = { ".txt", ".json", ".xml", ".bytes", ".csv", ".html", ".htm", ".yaml" };
		static readonly string[] s_imageExt = { ".png", ".jpg", ".jpeg", ".tga", ".psd", ".gif", ".bmp", ".tif", ".tiff", ".exr" };
		static readonly string[] s_audioExt = { ".wav", ".mp3", ".ogg", ".aif", ".aiff" };
		static readonly string[] s_artTypes = { "Texture2D", "Texture", "Material", "AudioClip", "Font", "Shader", "Sprite", "AnimationClip", "PhysicMaterial", "Mesh" };

		internal static void Init(string path)
		{
			s_root = path;
			s_index = null;
			s_cache.Clear();
		}
		internal static void ClearCache() { s_cache.Clear(); }

		static Dictionary<string, List<string>> Index()
		{
			if (s_index != null) return s_index;
			s_index = new Dictionary<string, List<string>>();
			if (s_root == null || !Directory.Exists(s_root)) return s_index;
			foreach (string f in Directory.GetFiles(s_root, "*", SearchOption.AllDirectories))
			{
				string rel = Path.GetRelativePath(s_root, f).Replace('\\', '/');
				string lower = rel.ToLowerInvariant();
				if (lower.EndsWith(".meta")) continue;
				string key = lower.EndsWith(".prefab.txt") ? rel.Substring(0, rel.Length - 11) : Path.ChangeExtension(rel, null);
				key = key.ToLowerInvariant();
				List<string> l;
				if (!s_index.TryGetValue(key, out l)) s_index[key] = l = new List<string>();
				l.Add(f);
			}
			return s_index;
		}

		static string Key(string path) { return (path ?? "").Replace('\\', '/').Trim('/').ToLowerInvariant(); }

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type systemTypeInstance) { return LoadKey(Key(path), systemTypeInstance ?? typeof(Object), false); }

		public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
		public static ResourceRequest LoadAsync(string path, Type type) { return new ResourceRequest { m_asset = Load(path, type), m_done = true }; }

		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		public static T[] LoadAll<T>(string path) where T : Object
		{
			Object[] all = LoadAll(path, typeof(T));
			T[] r = new T[all.Length];
			for (int i = 0; i < all.Length; i++) r[i] = (T)all[i];
			return r;
		}
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			string k = Key(path);
			List<string> keys = new List<string>();
			foreach (string key in Index().Keys) if (k.Length == 0 || key == k || key.StartsWith(k + "/")) keys.Add(key);
			keys.Sort(StringComparer.Ordinal);
			List<Object> l = new List<Object>();
			foreach (string key in keys)
			{
				Object o = LoadKey(key, systemTypeInstance ?? typeof(Object), true);
				if (o != null) l.Add(o);
			}
			return l.ToArray();
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { m_done = true }; }
		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (KeyValuePair<string, Object> kv in new List<KeyValuePair<string, Object>>(s_cache))
				if (ReferenceEquals(kv.Value, assetToUnload)) s_cache.Remove(kv.Key);
		}

		static bool HasExt(List<string> files, string[] exts, out string file)
		{
			file = null;
			if (files == null) return false;
			foreach (string f in files)
				foreach (string e in exts)
					if (f.EndsWith(e, StringComparison.OrdinalIgnoreCase)) { file = f; return true; }
			return false;
		}

		static Object LoadKey(string key, Type type, bool needFile)
		{
			string cacheKey = key + "|" + type.FullName;
			Object cached;
			if (s_cache.TryGetValue(cacheKey, out cached) && cached) return cached;
			List<string> files;
			Index().TryGetValue(key, out files);
			string name = key.Substring(key.LastIndexOf('/') + 1);
			if (files != null && files.Count > 0) name = Path.GetFileName(files[0]).Split('.')[0];
			Object result = null;
			string file;
			if ((type.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(type)) && HasExt(files, new string[] { ".prefab", ".prefab.txt" }, out file))
			{
				Object known;
				GameObject go = s_cache.TryGetValue(key + "|prefab", out known) && known ? (GameObject)known : Prefab.Load(file, name, key + "|prefab");
				result = type.IsAssignableFrom(typeof(GameObject)) ? go : (go == null ? null : go.GetComponent(type));
			}
			else if (type.IsAssignableFrom(typeof(TextAsset)) && HasExt(files, s_textExt, out file))
				result = new TextAsset(name, File.ReadAllBytes(file));
			else if (Array.IndexOf(s_artTypes, type.Name) >= 0 && type.Namespace == "UnityEngine")
			{
				if (!needFile || (files != null && !HasExt(files, s_textExt, out file) && !HasExt(files, new string[] { ".prefab", ".prefab.txt" }, out file)))
					result = Placeholder(type == typeof(Texture) ? "Texture2D" : type.Name, name);
			}
			else if (type.IsAssignableFrom(typeof(Texture2D)) && HasExt(files, s_imageExt, out file)) result = Placeholder("Texture2D", name);
			else if (type.IsAssignableFrom(typeof(AudioClip)) && HasExt(files, s_audioExt, out file)) result = Placeholder("AudioClip", name);
			else if (type.IsAssignableFrom(typeof(Material)) && HasExt(files, new string[] { ".mat" }, out file)) result = Placeholder("Material", name);
			if (result != null) s_cache[cacheKey] = result;
			return result;
		}

		// a blank art object of the named engine type (null if the stand-in has no such type)
		internal static Object Placeholder(string typeName, string name)
		{
			Type t = typeof(Object).Assembly.GetType("UnityEngine." + typeName);
			if (t == null || t.IsAbstract) return null;
			Object o = (Object)Activator.CreateInstance(t, true);
			o.name = name;
			return o;
		}

		internal static void CacheAdd(string cacheKey, Object o) { s_cache[cacheKey] = o; }
	}

	// Reads the prefab text format described at the top of this file.
	internal static class Prefab
	{
		sealed class Assign { public Component target; public string member; public string value; public int line; }

		internal static GameObject Load(string file, string name, string cacheKey)
		{
			string[] lines = File.ReadAllLines(file, Encoding.UTF8);
			GameObject root = null, current = null;
			Component comp = null;
			List<Assign> assigns = new List<Assign>();
			GameObject.s_buildingAsset = true;
			try
			{
				for (int i = 0; i < lines.Length; i++)
				{
					string line = lines[i].Trim();
					if (line.Length == 0 || line[0] == '#') continue;
					if (line.StartsWith("GameObject ") || line == "GameObject")
					{
						string path = line.Length > 11 ? line.Substring(11).Trim() : name;
						comp = null;
						if (root == null) { root = current = new GameObject(path.Length == 0 ? name : path, false); continue; }
						int slash = path.LastIndexOf('/');
						Transform parent = slash < 0 ? root.transform : root.transform.Find(path.Substring(0, slash));
						if (parent == null) { Error(file, i, "no parent for " + path); continue; }
						current = new GameObject(path.Substring(slash + 1), false);
						current.transform.m_parent = parent;
						parent.m_children.Add(current.transform);
						continue;
					}
					if (root == null) { root = current = new GameObject(name, false); }
					if (line.StartsWith("Component "))
					{
						string typeName = line.Substring(10).Trim();
						Type t = GameObject.FindType(typeName);
						if (t == null || !typeof(Component).IsAssignableFrom(t)) { Error(file, i, "unknown component " + typeName); comp = null; continue; }
						comp = ExactComponent(current, t) ?? current.AddComponentInternal(t);
						continue;
					}
					int eq = line.IndexOf('=');
					if (eq < 0) { Error(file, i, "cannot read: " + line); continue; }
					string member = line.Substring(0, eq).Trim(), value = line.Substring(eq + 1).Trim();
					if (comp == null || comp is Transform) SetObjectValue(current, member, value, file, i);
					else assigns.Add(new Assign { target = comp, member = member, value = value, line = i });
				}
			}
			finally { GameObject.s_buildingAsset = false; }
			if (root == null) return null;
			Resources.CacheAdd(cacheKey, root);
			foreach (Assign a in assigns)
			{
				try { SetMember(a.target, a.member, a.value, root); }
				catch (Exception e) { Error(file, a.line, a.member + ": " + e.Message); }
			}
			return root;
		}

		static Component ExactComponent(GameObject go, Type t)
		{
			foreach (Component c in go.m_components) if (c.GetType() == t) return c;
			return null;
		}

		static void Error(string file, int line, string message) { Debug.LogError("Prefab " + file + ":" + (line + 1) + ": " + message); }

		static void SetObjectValue(GameObject go, string member, string value, string file, int line)
		{
			switch (member)
			{
				case "tag": go.tag = value; break;
				case "layer": int layer; go.layer = int.TryParse(value, out layer) ? layer : LayerMask.NameToLayer(value); break;
				case "active": go.m_activeSelf = bool.Parse(value); break;
				case "name": go.name = value; break;
				case "position": go.transform.m_localPosition = (Vector3)Parse(value, typeof(Vector3), null); break;
				case "rotation": go.transform.m_localRotation = Quaternion.Euler((Vector3)Parse(value, typeof(Vector3), null)); break;
				case "scale": go.transform.m_localScale = (Vector3)Parse(value, typeof(Vector3), null); break;
				default: Error(file, line, "unknown GameObject value " + member); break;
			}
		}

		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		static MemberInfo FindMember(Type t, string name)
		{
			for (Type b = t; b != null; b = b.BaseType)
			{
				FieldInfo f = b.GetField(name, All | BindingFlags.DeclaredOnly);
				if (f != null) return f;
				PropertyInfo p = b.GetProperty(name, All | BindingFlags.DeclaredOnly);
				if (p != null && p.CanWrite && p.GetIndexParameters().Length == 0) return p;
			}
			throw new MissingMemberException(t.Name + " has no member " + name);
		}
		static Type MemberType(MemberInfo m) { return m is FieldInfo ? ((FieldInfo)m).FieldType : ((PropertyInfo)m).PropertyType; }
		static object Get(MemberInfo m, object o) { return m is FieldInfo ? ((FieldInfo)m).GetValue(o) : (((PropertyInfo)m).CanRead ? ((PropertyInfo)m).GetValue(o) : null); }
		static void Set(MemberInfo m, object o, object v) { if (m is FieldInfo) ((FieldInfo)m).SetValue(o, v); else ((PropertyInfo)m).SetValue(o, v); }

		static Type ElementType(Type t)
		{
			if (t.IsArray) return t.GetElementType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
			throw new ArgumentException(t.Name + " is not an array or List");
		}

		// sets target.<path> = value; returns the (possibly new, for structs) target
		static object SetMember(object target, string path, string value, GameObject root)
		{
			int dot = path.IndexOf('.');
			string seg = dot < 0 ? path : path.Substring(0, dot);
			string rest = dot < 0 ? null : path.Substring(dot + 1);
			int index = -2;	// -2: no index, -1: append
			int br = seg.IndexOf('[');
			if (br >= 0)
			{
				string inner = seg.Substring(br + 1, seg.IndexOf(']') - br - 1).Trim();
				index = inner.Length == 0 ? -1 : int.Parse(inner, CultureInfo.InvariantCulture);
				seg = seg.Substring(0, br);
			}
			MemberInfo m = FindMember(target.GetType(), seg);
			Type mt = MemberType(m);
			object cur = Get(m, target);
			if (index == -2)
			{
				if (rest == null) Set(m, target, Parse(value, mt, root));
				else Set(m, target, SetMember(cur ?? New(mt), rest, value, root));
				return target;
			}
			Type et = ElementType(mt);
			IList list = cur as IList;
			if (list == null) list = mt.IsArray ? (IList)Array.CreateInstance(et, 0) : (IList)Activator.CreateInstance(mt);
			if (index == -1) index = list.Count;
			if (mt.IsArray && index >= list.Count)
			{
				Array grown = Array.CreateInstance(et, index + 1);
				Array.Copy((Array)list, grown, list.Count);
				list = grown;
			}
			while (list.Count <= index) list.Add(et.IsValueType ? Activator.CreateInstance(et) : null);
			list[index] = rest == null ? Parse(value, et, root) : SetMember(list[index] ?? New(et), rest, value, root);
			Set(m, target, list);
			return target;
		}

		static object New(Type t)
		{
			if (t.IsValueType) return Activator.CreateInstance(t);
			return Activator.CreateInstance(t, true);
		}

		static string Unquote(string s)
		{
			if (s.Length < 2 || s[0] != '"' || s[s.Length - 1] != '"') return s;
			StringBuilder b = new StringBuilder();
			for (int i = 1; i < s.Length - 1; i++)
			{
				if (s[i] != '\\' || i + 1 >= s.Length - 1) { b.Append(s[i]); continue; }
				char c = s[++i];
				b.Append(c == 'n' ? '\n' : c == 't' ? '\t' : c);
			}
			return b.ToString();
		}

		static float[] Floats(string s)
		{
			string[] p = s.Split(new char[] { ' ', '\t', ',' }, StringSplitOptions.RemoveEmptyEntries);
			float[] f = new float[p.Length];
			for (int i = 0; i < p.Length; i++) f[i] = float.Parse(p[i].TrimEnd('f'), CultureInfo.InvariantCulture);
			return f;
		}
		static float At(float[] f, int i, float d) { return i < f.Length ? f[i] : d; }

		internal static object Parse(string value, Type t, GameObject root)
		{
			if (t == typeof(string)) return value == "null" ? null : Unquote(value);
			if (value == "null" && !t.IsValueType) return null;
			if (typeof(Object).IsAssignableFrom(t))
			{
				if (value.StartsWith("res:")) return Resources.Load(value.Substring(4).Trim(), t);
				if (value.StartsWith("@"))
				{
					string p = value.Substring(1).Trim();
					Transform tr = p.Length == 0 ? root.transform : root.transform.Find(p);
					if (tr == null) throw new ArgumentException("no object " + value);
					if (t.IsAssignableFrom(typeof(GameObject))) return tr.gameObject;
					Component c = tr.gameObject.GetComponent(t);
					if (c == null) throw new ArgumentException(value + " has no " + t.Name);
					return c;
				}
				throw new ArgumentException("a reference is written @path or res:path");
			}
			if (t == typeof(LayerMask)) return (LayerMask)LayerMask.GetMask(value.Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries));
			if (t == typeof(bool)) return value == "1" || value.Equals("true", StringComparison.OrdinalIgnoreCase);
			if (t.IsEnum) return Enum.Parse(t, value.Replace('|', ','), true);
			if (t.IsPrimitive || t == typeof(decimal)) return Convert.ChangeType(value.TrimEnd('f'), t, CultureInfo.InvariantCulture);
			float[] f = Floats(value);
			if (t == typeof(Vector2)) return new Vector2(At(f, 0, 0f), At(f, 1, 0f));
			if (t == typeof(Vector3)) return new Vector3(At(f, 0, 0f), At(f, 1, 0f), At(f, 2, 0f));
			if (t == typeof(Vector4)) return new Vector4(At(f, 0, 0f), At(f, 1, 0f), At(f, 2, 0f), At(f, 3, 0f));
			if (t == typeof(Quaternion)) return new Quaternion(At(f, 0, 0f), At(f, 1, 0f), At(f, 2, 0f), At(f, 3, 1f));
			if (t == typeof(Color)) return new Color(At(f, 0, 0f), At(f, 1, 0f), At(f, 2, 0f), At(f, 3, 1f));
			if (t == typeof(Color32)) return new Color32((byte)At(f, 0, 0f), (byte)At(f, 1, 0f), (byte)At(f, 2, 0f), (byte)At(f, 3, 255f));
			if (t == typeof(Rect)) return new Rect(At(f, 0, 0f), At(f, 1, 0f), At(f, 2, 0f), At(f, 3, 0f));
			throw new ArgumentException("cannot read a " + t.Name + " from '" + value + "'");
		}
	}
}
