// Stand-in for the Unity 4 engine's rendering, animation, audio, physics, camera and IMGUI types: plain holders
// for a headless run. Values set are read back; nothing is drawn or heard. Physics is boxes only: raycasts and
// triggers use the colliders' world bounds, a NavMeshAgent walks straight to its destination, and a rigidbody moves
// by its velocity until a collider's bounds stop it.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	// ---------- assets ----------

	public class Shader : Object
	{
		public Shader() { }
		/// <summary>
		/// Any name gives a new shader in this stub, unlike Unity, whose Shader.Find returns null
		/// when no shader of that name exists.
		/// </summary>
		public static Shader Find(string name) { Shader s = new Shader(); s.name = name; return s; }
		public int maximumLOD { get; set; }
		/// <summary>
		/// Always true in this stub; Unity reports whether the shader can run on the current
		/// graphics hardware.
		/// </summary>
		public bool isSupported { get { return true; } }
		public static int PropertyToID(string name) { return name == null ? 0 : name.GetHashCode(); }
	}

	public class Texture : Object
	{
		public Texture() { }
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode { get; set; }
		public TextureWrapMode wrapMode { get; set; }
		public int anisoLevel { get; set; }
		public float mipMapBias { get; set; }
	}

	public class Texture2D : Texture
	{
		Color[] pixels;
		int w, h;

		public Texture2D() : this(0, 0) { }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { w = width; h = height; this.format = format; pixels = new Color[w * h]; }

		public override int width { get { return w; } set { } }
		public override int height { get { return h; } set { } }
		public TextureFormat format { get; private set; }
		/// <summary>
		/// Fixed at 1 here, even for a texture made with mipmaps, where Unity counts every mip
		/// level.
		/// </summary>
		public int mipmapCount { get { return 1; } }

		public Color GetPixel(int x, int y)
		{
			if (w == 0 || h == 0) return Color.clear;
			// Coordinates outside the texture are always clamped to the edge in this stub; Unity
			// clamps or repeats them according to wrapMode, so a Repeat texture gives other pixels
			// there.
			x = Mathf.Clamp(x, 0, w - 1); y = Mathf.Clamp(y, 0, h - 1);
			return pixels[y * w + x];
		}
		public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < w && y < h) pixels[y * w + x] = color; }
		public Color[] GetPixels() { return (Color[])pixels.Clone(); }
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			Color[] r = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++) for (int i = 0; i < blockWidth; i++) r[j * blockWidth + i] = GetPixel(x + i, y + j);
			return r;
		}
		public void SetPixels(Color[] colors) { if (colors != null) Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length)); }
		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			for (int j = 0; j < blockHeight; j++) for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
		}
		public Color32[] GetPixels32()
		{
			Color32[] r = new Color32[pixels.Length];
			for (int i = 0; i < r.Length; i++) r[i] = pixels[i];
			return r;
		}
		public void SetPixels32(Color32[] colors) { for (int i = 0; i < colors.Length && i < pixels.Length; i++) pixels[i] = colors[i]; }
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
		public bool Resize(int width, int height) { w = width; h = height; pixels = new Color[w * h]; return true; }
		public bool Resize(int width, int height, TextureFormat format, bool hasMipMap) { this.format = format; return Resize(width, height); }
		// reads the size from a PNG or JPEG header; the pixels stay blank
		public bool LoadImage(byte[] data)
		{
			int iw, ih;
			if (!ImageSize(data, out iw, out ih)) return false;
			Resize(iw, ih);
			return true;
		}
		/// <summary>
		/// Leaves the texture unchanged in this stub, unlike Unity, which copies the pixels of the
		/// active render target into it.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }

		static bool ImageSize(byte[] d, out int width, out int height)
		{
			width = height = 0;
			if (d == null || d.Length < 24) return false;
			if (d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
			{
				width = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
				height = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
				return true;
			}
			if (d[0] == 0xFF && d[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < d.Length)
				{
					if (d[i] != 0xFF) { i++; continue; }
					byte m = d[i + 1];
					int len = (d[i + 2] << 8) | d[i + 3];
					if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
					{
						height = (d[i + 5] << 8) | d[i + 6];
						width = (d[i + 7] << 8) | d[i + 8];
						return true;
					}
					i += 2 + len;
				}
			}
			return false;
		}
	}

	public class RenderTexture : Texture
	{
		public RenderTexture() { }
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
		public int depth { get; set; }
		public bool isPowerOfTwo { get; set; }
		public static RenderTexture active { get; set; }
		public bool Create() { return true; }
		public void Release() { }
		/// <summary>
		/// True here even before Create is called, while Unity reports false until the texture has
		/// been created.
		/// </summary>
		public bool IsCreated() { return true; }
		public static RenderTexture GetTemporary(int width, int height) { return new RenderTexture(width, height, 0); }
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer) { return new RenderTexture(width, height, depthBuffer); }
		public static void ReleaseTemporary(RenderTexture temp) { }
	}

	// property tables are replaced, never changed in place, so that copies made by Instantiate share nothing mutable
	static class Cow
	{
		internal static Dictionary<K, V> With<K, V>(Dictionary<K, V> d, K key, V value) { Dictionary<K, V> n = new Dictionary<K, V>(d); n[key] = value; return n; }
	}

	public class Material : Object
	{
		internal Renderer instanceOwner;
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Dictionary<string, float> floats = new Dictionary<string, float>();
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();

		public Material() { }
		/// <summary>
		/// The shader source is ignored here and an empty shader is used; Unity 4 compiles the
		/// given source into the material's shader.
		/// </summary>
		public Material(string contents) { shader = new Shader(); }
		public Material(Shader shader) { this.shader = shader; name = ""; }
		public Material(Material source) { CopyPropertiesFromMaterial(source); }

		public Shader shader { get; set; }
		public int renderQueue { get; set; }
		public string[] shaderKeywords { get; set; }
		/// <summary>
		/// Always 1 in this stub; Unity gives the pass count of the material's shader.
		/// </summary>
		public int passCount { get { return 1; } }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

		public void CopyPropertiesFromMaterial(Material mat)
		{
			if (mat == null) return;
			name = mat.name; shader = mat.shader; renderQueue = mat.renderQueue; shaderKeywords = mat.shaderKeywords;
			colors = mat.colors; floats = mat.floats; textures = mat.textures;
			vectors = mat.vectors; offsets = mat.offsets; scales = mat.scales;
		}

		public bool HasProperty(string propertyName)
		{
			// In this stub _Color and _MainTex always count as present, and any other name counts
			// once a color, float, texture or vector has been set under it; Unity answers from the
			// properties the shader declares, so setting a name the shader lacks does not make it
			// present.
			return propertyName == "_Color" || propertyName == "_MainTex" || colors.ContainsKey(propertyName) || floats.ContainsKey(propertyName)
				|| textures.ContainsKey(propertyName) || vectors.ContainsKey(propertyName);
		}
		public void SetColor(string propertyName, Color color) { colors = Cow.With(colors, propertyName, color); }
		public Color GetColor(string propertyName) { Color c; return colors.TryGetValue(propertyName, out c) ? c : (propertyName == "_Color" ? Color.white : Color.clear); }
		public void SetFloat(string propertyName, float value) { floats = Cow.With(floats, propertyName, value); }
		public float GetFloat(string propertyName) { float f; floats.TryGetValue(propertyName, out f); return f; }
		public void SetInt(string propertyName, int value) { SetFloat(propertyName, value); }
		public int GetInt(string propertyName) { return (int)GetFloat(propertyName); }
		public void SetTexture(string propertyName, Texture texture) { textures = Cow.With(textures, propertyName, texture); }
		public Texture GetTexture(string propertyName) { Texture t; textures.TryGetValue(propertyName, out t); return t; }
		public void SetVector(string propertyName, Vector4 vector) { vectors = Cow.With(vectors, propertyName, vector); }
		public Vector4 GetVector(string propertyName) { Vector4 v; vectors.TryGetValue(propertyName, out v); return v; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets = Cow.With(offsets, propertyName, offset); }
		public Vector2 GetTextureOffset(string propertyName) { Vector2 v; offsets.TryGetValue(propertyName, out v); return v; }
		public void SetTextureScale(string propertyName, Vector2 scale) { scales = Cow.With(scales, propertyName, scale); }
		public Vector2 GetTextureScale(string propertyName) { Vector2 v; return scales.TryGetValue(propertyName, out v) ? v : Vector2.one; }
		public void Lerp(Material start, Material end, float t)
		{
			foreach (KeyValuePair<string, Color> kv in start.colors)
				if (end.colors.ContainsKey(kv.Key)) SetColor(kv.Key, Color.Lerp(kv.Value, end.colors[kv.Key], t));
			foreach (KeyValuePair<string, float> kv in start.floats)
				if (end.floats.ContainsKey(kv.Key)) SetFloat(kv.Key, Mathf.Lerp(kv.Value, end.floats[kv.Key], t));
		}
		public bool SetPass(int pass) { return true; }
	}

	public class Mesh : Object
	{
		public Mesh() { name = ""; vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; triangles = new int[0]; colors = new Color[0]; tangents = new Vector4[0]; }
		public Vector3[] vertices { get; set; }
		public Vector3[] normals { get; set; }
		public Vector4[] tangents { get; set; }
		public Vector2[] uv { get; set; }
		public Vector2[] uv2 { get; set; }
		public Color[] colors { get; set; }
		public int[] triangles { get; set; }
		public Bounds bounds { get; set; }
		public int vertexCount { get { return vertices.Length; } }
		public int subMeshCount { get; set; }
		public Matrix4x4[] bindposes { get; set; }
		public void Clear() { vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; triangles = new int[0]; colors = new Color[0]; tangents = new Vector4[0]; }
		public void RecalculateBounds()
		{
			if (vertices.Length == 0) { bounds = new Bounds(); return; }
			Bounds b = new Bounds(vertices[0], Vector3.zero);
			foreach (Vector3 v in vertices) b.Encapsulate(v);
			bounds = b;
		}
		/// <summary>
		/// Fills the normals with zero vectors in this stub, unlike Unity, which computes them from
		/// the triangles.
		/// </summary>
		public void RecalculateNormals() { normals = new Vector3[vertices.Length]; }
		public void Optimize() { }
		public void MarkDynamic() { }
		/// <summary>
		/// The submesh index is ignored here, so every submesh reads the one triangle list, where
		/// Unity keeps a separate list per submesh.
		/// </summary>
		public int[] GetTriangles(int submesh) { return triangles; }
		/// <summary>
		/// Replaces the whole triangle list whatever the submesh, where Unity sets only that
		/// submesh's triangles.
		/// </summary>
		public void SetTriangles(int[] triangles, int submesh) { this.triangles = triangles; }
		public void CombineMeshes(CombineInstance[] combine) { CombineMeshes(combine, true, true); }
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes) { CombineMeshes(combine, mergeSubMeshes, true); }
		/// <summary>
		/// In this stub mergeSubMeshes and subMeshIndex are ignored, and only positions, normals,
		/// uv and triangles are rebuilt, so the inputs' colors, tangents and uv2 are not carried
		/// over; Unity carries those over and can keep submeshes apart.
		/// </summary>
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
		{
			List<Vector3> v = new List<Vector3>(); List<Vector3> n = new List<Vector3>(); List<Vector2> u = new List<Vector2>(); List<int> t = new List<int>();
			foreach (CombineInstance ci in combine)
			{
				if (ci.mesh == null) continue;
				int offset = v.Count;
				foreach (Vector3 p in ci.mesh.vertices) v.Add(useMatrices ? ci.transform.MultiplyPoint3x4(p) : p);
				foreach (Vector3 p in ci.mesh.normals) n.Add(useMatrices ? ci.transform.MultiplyVector(p).normalized : p);
				u.AddRange(ci.mesh.uv);
				foreach (int i in ci.mesh.triangles) t.Add(i + offset);
			}
			vertices = v.ToArray(); normals = n.ToArray(); uv = u.ToArray(); triangles = t.ToArray();
			RecalculateBounds();
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh { get; set; }
		public int subMeshIndex { get; set; }
		public Matrix4x4 transform { get; set; }
	}

	public class Font : Object
	{
		public Font() { }
		public Material material { get; set; }
		/// <summary>
		/// Always true here; Unity checks the font's character set.
		/// </summary>
		public bool HasCharacter(char c) { return true; }
	}

	public class AnimationClip : Object
	{
		public AnimationClip() { }
		public float length { get; set; }
		public float frameRate { get; set; }
		public WrapMode wrapMode { get; set; }
		public Bounds localBounds { get; set; }
		public void ClearCurves() { }
	}

	public class RuntimeAnimatorController : Object
	{
		public RuntimeAnimatorController() { }
	}

	public class Avatar : Object
	{
		public Avatar() { }
		/// <summary>
		/// Both flags are fixed at true in this stub; Unity reports them from the avatar asset.
		/// </summary>
		public bool isValid { get { return true; } }
		public bool isHuman { get { return true; } }
	}

	public class AudioClip : Object
	{
		float[] data = new float[0];

		// a blank placeholder clip (Resources) is one second of silence, so that a source plays it for that long
		public AudioClip() { frequency = 44100; channels = 1; data = new float[44100]; }

		public int samples { get { return channels > 0 ? data.Length / channels : 0; } }
		public int channels { get; private set; }
		public int frequency { get; private set; }
		public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }
		public bool isReadyToPlay { get { return true; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			AudioClip c = new AudioClip();
			c.name = name; c.channels = channels; c.frequency = frequency;
			c.data = new float[lengthSamples * channels];
			return c;
		}
		public bool GetData(float[] data, int offsetSamples)
		{
			int start = offsetSamples * channels;
			for (int i = 0; i < data.Length; i++) data[i] = start + i < this.data.Length ? this.data[start + i] : 0f;
			return true;
		}
		public bool SetData(float[] data, int offsetSamples)
		{
			int start = offsetSamples * channels;
			for (int i = 0; i < data.Length && start + i < this.data.Length; i++) this.data[start + i] = data[i];
			return true;
		}
	}

	// ---------- rendering components ----------

	public class Renderer : Component
	{
		Material[] shared = new Material[0];

		public bool enabled { get; set; } = true;
		public bool castShadows { get; set; } = true;
		public bool receiveShadows { get; set; } = true;
		public int sortingOrder { get; set; }
		public int sortingLayerID { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public int lightmapIndex { get; set; } = -1;
		public bool useLightProbes { get; set; }
		/// <summary>
		/// Always false in this stub, as nothing is drawn; Unity gives true while any camera sees
		/// the renderer.
		/// </summary>
		public bool isVisible { get { return false; } }
		/// <summary>
		/// A zero-size box at the object's position in this stub, unlike Unity, which gives the
		/// world bounding box of the rendered geometry.
		/// </summary>
		public virtual Bounds bounds { get { return new Bounds(transform != null ? transform.position : Vector3.zero, Vector3.zero); } }
		public Matrix4x4 localToWorldMatrix { get { return transform != null ? transform.localToWorldMatrix : Matrix4x4.identity; } }

		public Material sharedMaterial
		{
			get { return shared.Length > 0 ? shared[0] : null; }
			set { Material[] n = shared.Length == 0 ? new Material[1] : (Material[])shared.Clone(); n[0] = value; shared = n; }
		}
		public Material[] sharedMaterials { get { return (Material[])shared.Clone(); } set { shared = value == null ? new Material[0] : (Material[])value.Clone(); } }

		// like Unity, reading material(s) gives this renderer its own copies of the materials it doesn't own yet
		public Material material
		{
			get { Instance(); return shared.Length > 0 ? shared[0] : null; }
			set { sharedMaterial = value; if (value != null) value.instanceOwner = this; }
		}
		public Material[] materials
		{
			get { Instance(); return (Material[])shared.Clone(); }
			set { sharedMaterials = value; foreach (Material m in shared) if (m != null) m.instanceOwner = this; }
		}

		void Instance()
		{
			Material[] n = null;
			for (int i = 0; i < shared.Length; i++)
			{
				if (shared[i] == null || ReferenceEquals(shared[i].instanceOwner, this)) continue;
				if (n == null) n = (Material[])shared.Clone();
				Material m = new Material(shared[i]);
				m.name = shared[i].name + " (Instance)";
				m.instanceOwner = this;
				n[i] = m;
			}
			if (n != null) shared = n;
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
		public Transform[] bones { get; set; }
		public Transform rootBone { get; set; }
		public bool updateWhenOffscreen { get; set; }
		public Bounds localBounds { get; set; }
		/// <summary>
		/// Leaves the mesh untouched here, unlike Unity, which fills it with the current skinned
		/// pose.
		/// </summary>
		public void BakeMesh(Mesh mesh) { }
	}

	public class TrailRenderer : Renderer
	{
		public float time { get; set; } = 5f;
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;
		public bool autodestruct { get; set; }
	}

	public class MeshFilter : Component
	{
		Mesh m_Mesh;
		bool own;
		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; own = false; } }
		public Mesh mesh
		{
			get
			{
				// The copy is built through CombineMeshes, so only positions, normals, uv and
				// triangles reach it; Unity's mesh getter duplicates the whole mesh, colors and
				// tangents included.
				if (!own && m_Mesh != null) { Mesh c = new Mesh(); c.CombineMeshes(new CombineInstance[] { new CombineInstance { mesh = m_Mesh } }, true, false); c.name = m_Mesh.name + " Instance"; m_Mesh = c; }
				if (m_Mesh == null) m_Mesh = new Mesh();
				own = true;
				return m_Mesh;
			}
			set { m_Mesh = value; own = true; }
		}
	}

	public class GUILayer : Behaviour
	{
		/// <summary>
		/// Always null in this stub; Unity returns the GUIElement under the screen point.
		/// </summary>
		public GUIElement HitTest(Vector3 screenPosition) { return null; }
	}

	public class GUIElement : Behaviour
	{
		/// <summary>
		/// Always false here, and GetScreenRect gives an empty rect, where Unity tests against and
		/// returns the element's screen area.
		/// </summary>
		public bool HitTest(Vector3 screenPosition) { return false; }
		public Rect GetScreenRect() { return new Rect(); }
	}

	public class GUIText : GUIElement
	{
		public string text { get; set; }
		public Material material { get; set; }
		public Font font { get; set; }
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
		public Vector2 pixelOffset { get; set; }
		public TextAnchor anchor { get; set; }
		public TextAlignment alignment { get; set; }
		public float lineSpacing { get; set; } = 1f;
		public float tabSize { get; set; } = 4f;
		public bool richText { get; set; } = true;
		public Color color { get; set; } = Color.white;
	}

	public class GUITexture : GUIElement
	{
		public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Texture texture { get; set; }
		public Rect pixelInset { get; set; }
		public RectOffset border { get; set; } = new RectOffset();
	}

	public class Light : Behaviour
	{
		public LightType type { get; set; } = LightType.Point;
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1f;
		public float range { get; set; } = 10f;
		public float spotAngle { get; set; } = 30f;
		public LightShadows shadows { get; set; }
		public float shadowStrength { get; set; } = 1f;
		public int cullingMask { get; set; } = -1;
		public Texture cookie { get; set; }
		public LightRenderMode renderMode { get; set; }
	}

	public sealed class Graphics
	{
		/// <summary>
		/// Blits do nothing in this stub, so the destination keeps its contents; Unity copies the
		/// source into it, through the material when one is given.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
		public static void DrawTexture(Rect screenRect, Texture texture) { }
		public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer) { }
	}

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public sealed class Handheld
	{
		public static void Vibrate() { }
		public static bool PlayFullScreenMovie(string path) { return false; }
		public static void StartActivityIndicator() { }
		public static void StopActivityIndicator() { }
	}

	// ---------- camera ----------

	public class Camera : Behaviour
	{
		static readonly List<Camera> cameras = new List<Camera>();

		public Camera()
		{
			lock (cameras) { cameras.RemoveAll(c => !c); cameras.Add(this); }
		}

		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public int eventMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.475f, 0.02f);
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public RenderTexture targetTexture { get; set; }
		public RenderingPath renderingPath { get; set; }
		public DepthTextureMode depthTextureMode { get; set; }
		public bool useOcclusionCulling { get; set; } = true;
		public bool hdr { get; set; }
		public float[] layerCullDistances { get; set; } = new float[32];

		float m_Aspect = -1f;
		public float aspect { get { if (m_Aspect > 0f) return m_Aspect; Rect p = pixelRect; return p.height > 0f ? p.width / p.height : 1f; } set { m_Aspect = value; } }
		public void ResetAspect() { m_Aspect = -1f; }

		public Rect pixelRect
		{
			get
			{
				float sw = targetTexture != null ? targetTexture.width : Screen.width, sh = targetTexture != null ? targetTexture.height : Screen.height;
				Rect r = rect;
				return new Rect(r.x * sw, r.y * sh, r.width * sw, r.height * sh);
			}
			set
			{
				float sw = targetTexture != null ? targetTexture.width : Screen.width, sh = targetTexture != null ? targetTexture.height : Screen.height;
				rect = new Rect(value.x / sw, value.y / sh, value.width / sw, value.height / sh);
			}
		}
		public float pixelWidth { get { return pixelRect.width; } }
		public float pixelHeight { get { return pixelRect.height; } }

		static bool Usable(Camera c) { return c && c.enabled && c.gameObject != null && c.gameObject.IsLive; }

		public static Camera main
		{
			get
			{
				lock (cameras)
				{
					foreach (Camera c in cameras) if (Usable(c) && c.gameObject.tag == "MainCamera") return c;
				}
				return null;
			}
		}
		/// <summary>
		/// Always null here, as nothing renders; Unity sets it to the camera being rendered during
		/// rendering callbacks.
		/// </summary>
		public static Camera current { get { return null; } }
		public static Camera[] allCameras
		{
			get
			{
				List<Camera> l = new List<Camera>();
				lock (cameras) { foreach (Camera c in cameras) if (Usable(c)) l.Add(c); }
				l.Sort((a, b) => a.depth.CompareTo(b.depth));
				return l.ToArray();
			}
		}
		public static int allCamerasCount { get { return allCameras.Length; } }

		public void Render() { }
		public void RenderWithShader(Shader shader, string replacementTag) { }
		public void SetReplacementShader(Shader shader, string replacementTag) { }
		public void ResetReplacementShader() { }

		Vector3 Pos { get { return transform != null ? transform.position : Vector3.zero; } }
		Quaternion Rot { get { return transform != null ? transform.rotation : Quaternion.identity; } }

		// half sizes of the view at distance z in front of the camera
		void HalfSize(float z, out float hw, out float hh)
		{
			hh = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z;
			hw = hh * aspect;
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float hw, hh;
			HalfSize(position.z, out hw, out hh);
			Vector3 local = new Vector3((position.x - 0.5f) * 2f * hw, (position.y - 0.5f) * 2f * hh, position.z);
			return Pos + Rot * local;
		}
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(Rot) * (position - Pos);
			float hw, hh;
			HalfSize(Mathf.Abs(local.z), out hw, out hh);
			if (hw == 0f || hh == 0f) return new Vector3(0.5f, 0.5f, local.z);
			return new Vector3(local.x / (2f * hw) + 0.5f, local.y / (2f * hh) + 0.5f, local.z);
		}
		public Vector3 ViewportToScreenPoint(Vector3 position) { Rect p = pixelRect; return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z); }
		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3(p.width != 0f ? (position.x - p.x) / p.width : 0f, p.height != 0f ? (position.y - p.y) / p.height : 0f, position.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			if (orthographic) return new Ray(near, Rot * Vector3.forward);
			return new Ray(near, near - Pos);
		}
		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
		public Matrix4x4 worldToCameraMatrix
		{
			get { return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * Matrix4x4.TRS(Pos, Rot, Vector3.one).inverse; }
		}
		public Matrix4x4 cameraToWorldMatrix { get { return worldToCameraMatrix.inverse; } }
		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (orthographic) return Matrix4x4.Ortho(-orthographicSize * aspect, orthographicSize * aspect, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane);
				return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
			}
		}
	}

	// ---------- audio ----------

	public class AudioSource : Behaviour
	{
		float startTime;      // Time.time at which the clip's time 0 would have been, for the pitch in force
		float pausedAt = -1f; // clip time when paused
		bool playing;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public int priority { get; set; } = 128;
		public float panLevel { get; set; } = 1f;
		public float pan { get; set; }
		public float spread { get; set; }
		public float dopplerLevel { get; set; } = 1f;
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;
		public AudioRolloffMode rolloffMode { get; set; }
		public bool bypassEffects { get; set; }
		public bool bypassListenerEffects { get; set; }
		public bool bypassReverbZones { get; set; }
		public bool ignoreListenerVolume { get; set; }
		public bool ignoreListenerPause { get; set; }
		public AudioVelocityUpdateMode velocityUpdateMode { get; set; }

		float Length { get { return clip != null ? clip.length : 0f; } }
		float Rate { get { return Mathf.Abs(pitch) > 0f ? Mathf.Abs(pitch) : 1f; } }

		public bool isPlaying
		{
			get
			{
				if (!playing || pausedAt >= 0f || clip == null) return false;
				if (loop) return true;
				return (Time.time - startTime) * Rate < Length;
			}
		}

		public float time
		{
			get
			{
				if (clip == null) return 0f;
				float t = pausedAt >= 0f ? pausedAt : (playing ? (Time.time - startTime) * Rate : 0f);
				if (Length <= 0f) return 0f;
				if (loop) return Mathf.Repeat(t, Length);
				return Mathf.Min(t, Length);
			}
			set
			{
				if (pausedAt >= 0f) pausedAt = value;
				else startTime = Time.time - value / Rate;
			}
		}
		public int timeSamples
		{
			get { return clip != null ? (int)(time * clip.frequency) : 0; }
			set { if (clip != null && clip.frequency > 0) time = (float)value / clip.frequency; }
		}

		public void Play()
		{
			if (pausedAt >= 0f) { startTime = Time.time - pausedAt / Rate; pausedAt = -1f; playing = true; return; }
			startTime = Time.time; playing = true;
		}
		public void Play(ulong delay) { Play(); startTime += clip != null && clip.frequency > 0 ? (float)delay / 44100f : 0f; }
		public void PlayDelayed(float delay) { Play(); startTime += delay; }
		/// <summary>
		/// Starts at once in this stub, ignoring the scheduled time, where Unity starts at that
		/// point of dspTime; the two SetScheduled calls below have no effect either.
		/// </summary>
		public void PlayScheduled(double time) { Play(); }
		public void SetScheduledStartTime(double time) { }
		public void SetScheduledEndTime(double time) { }
		public void Stop() { playing = false; pausedAt = -1f; }
		public void Pause() { if (playing && pausedAt < 0f) pausedAt = (Time.time - startTime) * Rate; }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
		/// <summary>
		/// Always silence (all zeros) here, where Unity returns the samples or spectrum currently
		/// playing.
		/// </summary>
		public void GetOutputData(float[] samples, int channel) { Array.Clear(samples, 0, samples.Length); }
		public void GetSpectrumData(float[] samples, int channel, FFTWindow window) { Array.Clear(samples, 0, samples.Length); }
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
		public AudioVelocityUpdateMode velocityUpdateMode { get; set; }
	}

	public sealed class AudioSettings
	{
		public static int outputSampleRate { get; set; } = 44100;
		public static double dspTime { get { return Time.realtimeSinceStartup; } }
		public static void GetDSPBufferSize(out int bufferLength, out int numBuffers) { bufferLength = 1024; numBuffers = 4; }
	}

	// ---------- animation ----------

	[Serializable]
	public class AnimationState
	{
		internal float startTime;
		internal float pausedTime = -1f;
		internal AnimationState(Animation owner, AnimationClip clip, string name) { animation = owner; this.clip = clip; this.name = name; wrapMode = WrapMode.Default; speed = 1f; }

		internal Animation animation;
		public AnimationClip clip { get; private set; }
		public string name { get; set; }
		public bool enabled { get; set; }
		public float weight { get; set; }
		public float speed { get; set; }
		public int layer { get; set; }
		public WrapMode wrapMode { get; set; }
		public AnimationBlendMode blendMode { get; set; }
		public float length { get { return clip != null ? clip.length : 0f; } }

		WrapMode Wrap { get { WrapMode w = wrapMode; if (w == WrapMode.Default) w = animation.wrapMode; if (w == WrapMode.Default && clip != null) w = clip.wrapMode; return w; } }
		internal bool Loops { get { WrapMode w = Wrap; return w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever; } }

		public float time
		{
			get { return enabled ? (Time.time - startTime) * speed : 0f; }
			set { startTime = speed != 0f ? Time.time - value / speed : Time.time; }
		}
		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}
		internal bool Running { get { return enabled && (Loops || time < length || (speed < 0f && time > 0f)); } }

		public void AddMixingTransform(Transform mix) { }
		public void AddMixingTransform(Transform mix, bool recursive) { }
		public void RemoveMixingTransform(Transform mix) { }
	}

	public class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> states = new List<AnimationState>();
		AnimationClip m_Clip;

		public AnimationClip clip { get { return m_Clip; } set { m_Clip = value; if (value != null && GetState(value.name) == null) AddClip(value, value.name); } }
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }
		public bool animatePhysics { get; set; }
		public AnimationCullingType cullingType { get; set; }
		public Bounds localBounds { get; set; }

		public AnimationState this[string name] { get { return GetState(name); } }
		public int GetClipCount() { return states.Count; }

		AnimationState GetState(string name)
		{
			foreach (AnimationState s in states) if (s.name == name) return s;
			return null;
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState s = GetState(newName);
			if (s != null) states.Remove(s);
			states.Add(new AnimationState(this, clip, newName));
		}
		public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame) { AddClip(clip, newName); }
		public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame, bool addLoopFrame) { AddClip(clip, newName); }
		public void RemoveClip(string clipName) { AnimationState s = GetState(clipName); if (s != null) states.Remove(s); }
		public void RemoveClip(AnimationClip clip) { states.RemoveAll(s => s.clip == clip); }
		public AnimationClip GetClip(string name) { AnimationState s = GetState(name); return s != null ? s.clip : null; }

		public bool isPlaying { get { foreach (AnimationState s in states) if (s.Running) return true; return false; } }
		public bool IsPlaying(string name) { AnimationState s = GetState(name); return s != null && s.Running; }

		public bool Play() { return m_Clip != null && Play(m_Clip.name); }
		public bool Play(PlayMode mode) { return Play(); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		public bool Play(string animation, PlayMode mode)
		{
			AnimationState s = GetState(animation);
			if (s == null) return false;
			foreach (AnimationState o in states)
				if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) { o.enabled = false; o.weight = 0f; }
			Start(s, 1f);
			return true;
		}
		void Start(AnimationState s, float weight)
		{
			if (!s.Running) { s.enabled = true; s.time = 0f; }
			s.weight = weight;
		}
		/// <summary>
		/// CrossFade switches at once with no fade in this stub, just as Play does; Unity blends
		/// the weights over fadeLength.
		/// </summary>
		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }
		/// <summary>
		/// The clip starts at once in this stub instead of after the current one ends, and the
		/// state returned is the shared one, where Unity queues and returns a new copy of the
		/// state.
		/// </summary>
		public AnimationState CrossFadeQueued(string animation) { Play(animation); return GetState(animation); }
		public AnimationState CrossFadeQueued(string animation, float fadeLength) { return CrossFadeQueued(animation); }
		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue) { return CrossFadeQueued(animation); }
		public AnimationState PlayQueued(string animation) { return CrossFadeQueued(animation); }
		public AnimationState PlayQueued(string animation, QueueMode queue) { return CrossFadeQueued(animation); }
		public void Blend(string animation) { Blend(animation, 1f); }
		/// <summary>
		/// Sets the target weight at once in this stub; Unity fades the weight toward it over the
		/// fade length.
		/// </summary>
		public void Blend(string animation, float targetWeight) { AnimationState s = GetState(animation); if (s != null) Start(s, targetWeight); }
		public void Blend(string animation, float targetWeight, float fadeLength) { Blend(animation, targetWeight); }
		public void Stop() { foreach (AnimationState s in states) { s.enabled = false; s.weight = 0f; } }
		public void Stop(string name) { AnimationState s = GetState(name); if (s != null) { s.enabled = false; s.weight = 0f; } }
		public void Rewind() { foreach (AnimationState s in states) s.time = 0f; }
		public void Rewind(string name) { AnimationState s = GetState(name); if (s != null) s.time = 0f; }
		/// <summary>
		/// Does nothing here, so no pose is ever applied to the transforms, unlike Unity.
		/// </summary>
		public void Sample() { }
		public void SyncLayer(int layer) { }

		public IEnumerator GetEnumerator() { return new List<AnimationState>(states).GetEnumerator(); }
	}

	public struct AnimatorStateInfo
	{
		internal int m_Name;
		internal float m_Time;
		internal float m_Length;
		internal bool m_Loop;
		internal int m_Tag;

		public bool IsName(string name) { return Animator.StringToHash(name) == m_Name; }
		public bool IsTag(string tag) { return Animator.StringToHash(tag) == m_Tag; }
		public int nameHash { get { return m_Name; } }
		public int tagHash { get { return m_Tag; } }
		public float normalizedTime { get { return m_Time; } }
		public float length { get { return m_Length; } }
		public bool loop { get { return m_Loop; } }
	}

	public struct AnimatorTransitionInfo
	{
		internal int m_Name;
		internal float m_Time;
		public bool IsName(string name) { return Animator.StringToHash(name) == m_Name; }
		public int nameHash { get { return m_Name; } }
		public float normalizedTime { get { return m_Time; } }
	}

	public class Animator : Behaviour
	{
		// tables are replaced on write (see Cow), IK values are arrays: Instantiate's copies share nothing mutable
		Dictionary<int, float> floats = new Dictionary<int, float>();
		Dictionary<int, int> ints = new Dictionary<int, int>();
		Dictionary<int, bool> bools = new Dictionary<int, bool>();
		Dictionary<int, float> layerWeights = new Dictionary<int, float>();
		Dictionary<int, int> layerStates = new Dictionary<int, int>();
		Dictionary<int, float> layerStart = new Dictionary<int, float>();
		Vector3[] ikPos = new Vector3[4];
		Quaternion[] ikRot = { Quaternion.identity, Quaternion.identity, Quaternion.identity, Quaternion.identity };
		float[] ikPosW = new float[4];
		float[] ikRotW = new float[4];

		public float speed { get; set; } = 1f;
		public bool applyRootMotion { get; set; }
		public bool animatePhysics { get; set; }
		public AnimatorCullingMode cullingMode { get; set; }
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public Avatar avatar { get; set; }
		public int layerCount { get { int n = 1; foreach (int k in layerWeights.Keys) n = Math.Max(n, k + 1); foreach (int k in layerStates.Keys) n = Math.Max(n, k + 1); return n; } }
		public bool isHuman { get { return avatar != null; } }
		public bool hasRootMotion { get { return false; } }
		/// <summary>
		/// Root motion is always zero in this stub, so with applyRootMotion the object never moves,
		/// unlike Unity.
		/// </summary>
		public Vector3 deltaPosition { get { return Vector3.zero; } }
		public Quaternion deltaRotation { get { return Quaternion.identity; } }
		public Vector3 rootPosition { get { return transform != null ? transform.position : Vector3.zero; } set { } }
		public Quaternion rootRotation { get { return transform != null ? transform.rotation : Quaternion.identity; } set { } }
		public Vector3 bodyPosition { get; set; }
		public Quaternion bodyRotation { get; set; }
		public float humanScale { get { return 1f; } }
		public float gravityWeight { get { return 0f; } }
		public Vector3 lookAtPosition { get; private set; }
		public float lookAtWeight { get; private set; }
		public bool stabilizeFeet { get; set; }
		public float feetPivotActive { get; set; }
		public bool logWarnings { get; set; } = true;

		public static int StringToHash(string name)
		{
			// a stable 32-bit hash of the name (CRC-32, as the engine's hashes are)
			uint crc = 0xFFFFFFFFu;
			foreach (char ch in name ?? "")
			{
				crc ^= (byte)ch;
				for (int k = 0; k < 8; k++) crc = (crc & 1u) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
			}
			return unchecked((int)~crc);
		}

		public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
		public float GetFloat(int id) { float v; floats.TryGetValue(id, out v); return v; }
		public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
		public void SetFloat(int id, float value) { floats = Cow.With(floats, id, value); }
		/// <summary>
		/// The damping arguments are ignored here and the value is set at once; Unity moves the
		/// parameter toward it over dampTime.
		/// </summary>
		public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(name, value); }
		public void SetFloat(int id, float value, float dampTime, float deltaTime) { SetFloat(id, value); }
		public bool GetBool(string name) { return GetBool(StringToHash(name)); }
		public bool GetBool(int id) { bool v; bools.TryGetValue(id, out v); return v; }
		public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
		public void SetBool(int id, bool value) { bools = Cow.With(bools, id, value); }
		public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
		public int GetInteger(int id) { int v; ints.TryGetValue(id, out v); return v; }
		public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
		public void SetInteger(int id, int value) { ints = Cow.With(ints, id, value); }
		/// <summary>
		/// A trigger is a plain bool in this stub and stays set until ResetTrigger; Unity clears it
		/// when a transition consumes it.
		/// </summary>
		public void SetTrigger(string name) { SetBool(name, true); }
		public void SetTrigger(int id) { SetBool(id, true); }
		public void ResetTrigger(string name) { SetBool(name, false); }
		public void ResetTrigger(int id) { SetBool(id, false); }
		public bool IsParameterControlledByCurve(string name) { return false; }

		public float GetLayerWeight(int layerIndex) { float w; return layerWeights.TryGetValue(layerIndex, out w) ? w : (layerIndex == 0 ? 1f : 0f); }
		public void SetLayerWeight(int layerIndex, float weight) { layerWeights = Cow.With(layerWeights, layerIndex, weight); }
		public string GetLayerName(int layerIndex) { return layerIndex == 0 ? "Base Layer" : "Layer " + layerIndex; }

		public void Play(string stateName) { Play(StringToHash(stateName), -1, 0f); }
		public void Play(string stateName, int layer) { Play(StringToHash(stateName), layer, 0f); }
		public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName), layer, normalizedTime); }
		public void Play(int stateNameHash) { Play(stateNameHash, -1, 0f); }
		public void Play(int stateNameHash, int layer) { Play(stateNameHash, layer, 0f); }
		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			if (layer < 0) layer = 0;
			layerStates = Cow.With(layerStates, layer, stateNameHash);
			layerStart = Cow.With(layerStart, layer, Time.time - (float.IsInfinity(normalizedTime) ? 0f : normalizedTime));
		}
		public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }
		public void CrossFade(string stateName, float transitionDuration, int layer) { Play(stateName, layer); }
		public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) { Play(stateName, layer, normalizedTime); }
		public void CrossFade(int stateNameHash, float transitionDuration) { Play(stateNameHash); }
		public void CrossFade(int stateNameHash, float transitionDuration, int layer) { Play(stateNameHash, layer); }
		public void CrossFade(int stateNameHash, float transitionDuration, int layer, float normalizedTime) { Play(stateNameHash, layer, normalizedTime); }

		/// <summary>
		/// Each played state reports a length of 1 in this stub, so normalizedTime is the seconds
		/// since Play times speed (2.5 s after Play at speed 1 gives 2.5); a layer never played
		/// gives hash 0, where Unity reports the layer's default state and the real clip length.
		/// </summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			AnimatorStateInfo info = new AnimatorStateInfo();
			int h;
			if (layerStates.TryGetValue(layerIndex, out h))
			{
				info.m_Name = h;
				info.m_Length = 1f;
				info.m_Time = (Time.time - layerStart[layerIndex]) * speed;
			}
			return info;
		}
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
		public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex) { return new AnimatorTransitionInfo(); }
		/// <summary>
		/// Never in a transition in this stub, since CrossFade switches at once.
		/// </summary>
		public bool IsInTransition(int layerIndex) { return false; }

		public Vector3 GetIKPosition(AvatarIKGoal goal) { return ikPos[(int)goal]; }
		public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { ikPos[(int)goal] = goalPosition; }
		public Quaternion GetIKRotation(AvatarIKGoal goal) { return ikRot[(int)goal]; }
		public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) { ikRot[(int)goal] = goalRotation; }
		public float GetIKPositionWeight(AvatarIKGoal goal) { return ikPosW[(int)goal]; }
		public void SetIKPositionWeight(AvatarIKGoal goal, float value) { ikPosW[(int)goal] = value; }
		public float GetIKRotationWeight(AvatarIKGoal goal) { return ikRotW[(int)goal]; }
		public void SetIKRotationWeight(AvatarIKGoal goal, float value) { ikRotW[(int)goal] = value; }
		public void SetLookAtPosition(Vector3 lookAtPosition) { this.lookAtPosition = lookAtPosition; }
		public void SetLookAtWeight(float weight) { lookAtWeight = weight; }
		public void SetLookAtWeight(float weight, float bodyWeight) { lookAtWeight = weight; }
		public void SetLookAtWeight(float weight, float bodyWeight, float headWeight) { lookAtWeight = weight; }
		public void SetLookAtWeight(float weight, float bodyWeight, float headWeight, float eyesWeight) { lookAtWeight = weight; }
		public void SetLookAtWeight(float weight, float bodyWeight, float headWeight, float eyesWeight, float clampWeight) { lookAtWeight = weight; }
		/// <summary>
		/// Always null in this stub; Unity returns the bone's transform for a humanoid avatar.
		/// </summary>
		public Transform GetBoneTransform(HumanBodyBones humanBoneId) { return null; }
		public void MatchTarget(Vector3 matchPosition, Quaternion matchRotation, AvatarTarget targetBodyPart, MatchTargetWeightMask weightMask, float startNormalizedTime) { }
		public void InterruptMatchTarget() { }
		public void Rebind() { }
		public void Update(float deltaTime) { }
	}

	public struct MatchTargetWeightMask
	{
		public MatchTargetWeightMask(Vector3 positionXYZWeight, float rotationWeight) { this.positionXYZWeight = positionXYZWeight; this.rotationWeight = rotationWeight; }
		public Vector3 positionXYZWeight { get; set; }
		public float rotationWeight { get; set; }
	}

	// ---------- particles ----------

	public class ParticleSystem : Component
	{
		bool playing, paused;
		float startTime;

		public float startDelay { get; set; }
		public bool loop { get; set; } = true;
		public bool playOnAwake { get; set; } = true;
		public float duration { get; set; } = 5f;
		public float playbackSpeed { get; set; } = 1f;
		public bool enableEmission { get; set; } = true;
		public float emissionRate { get; set; } = 10f;
		public float startSpeed { get; set; } = 5f;
		public float startSize { get; set; } = 1f;
		public Color startColor { get; set; } = Color.white;
		public float startRotation { get; set; }
		public float startLifetime { get; set; } = 5f;
		public float gravityModifier { get; set; }
		public int maxParticles { get; set; } = 1000;
		public ParticleSystemSimulationSpace simulationSpace { get; set; }
		public int randomSeed { get; set; }
		/// <summary>
		/// Only Emit and Clear change this count: playing emits nothing in this stub, where Unity
		/// spawns particles at emissionRate and lets them expire.
		/// </summary>
		public int particleCount { get; private set; }
		public bool isPlaying { get { return playing && !paused && (loop || (Time.time - startTime) * playbackSpeed < duration + startDelay); } }
		public bool isStopped { get { return !playing; } }
		public bool isPaused { get { return paused; } }
		public float time { get { return playing ? (Time.time - startTime) * playbackSpeed : 0f; } set { startTime = Time.time - value / (playbackSpeed != 0f ? playbackSpeed : 1f); } }

		IEnumerable<ParticleSystem> Systems(bool withChildren)
		{
			yield return this;
			if (withChildren && gameObject != null)
				foreach (ParticleSystem p in gameObject.GetComponentsInChildren<ParticleSystem>(true))
					if (p != this) yield return p;
		}

		public void Play() { Play(true); }
		public void Play(bool withChildren) { foreach (ParticleSystem p in Systems(withChildren)) { if (!p.paused) p.startTime = Time.time; p.playing = true; p.paused = false; } }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { foreach (ParticleSystem p in Systems(withChildren)) { p.playing = false; p.paused = false; } }
		public void Pause() { Pause(true); }
		public void Pause(bool withChildren) { foreach (ParticleSystem p in Systems(withChildren)) if (p.playing) p.paused = true; }
		public void Clear() { Clear(true); }
		public void Clear(bool withChildren) { foreach (ParticleSystem p in Systems(withChildren)) p.particleCount = 0; }
		public bool IsAlive() { return IsAlive(true); }
		public bool IsAlive(bool withChildren) { foreach (ParticleSystem p in Systems(withChildren)) if (p.isPlaying || p.particleCount > 0) return true; return false; }
		/// <summary>
		/// Does nothing in this stub; Unity advances the system by t seconds.
		/// </summary>
		public void Simulate(float t) { }
		public void Simulate(float t, bool withChildren) { }
		public void Simulate(float t, bool withChildren, bool restart) { }
		public void Emit(int count) { particleCount = Math.Min(maxParticles, particleCount + Math.Max(0, count)); }
		public void Emit(Vector3 position, Vector3 velocity, float size, float lifetime, Color32 color) { Emit(1); }
	}

	// ---------- physics ----------

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public bool freezeRotation { get; set; }
		public bool detectCollisions { get; set; } = true;
		public RigidbodyConstraints constraints { get; set; }
		public RigidbodyInterpolation interpolation { get; set; }
		public CollisionDetectionMode collisionDetectionMode { get; set; }
		public Vector3 centerOfMass { get; set; }
		public Vector3 worldCenterOfMass { get { return position + centerOfMass; } }
		public Vector3 inertiaTensor { get; set; } = Vector3.one;
		public float maxAngularVelocity { get; set; } = 7f;
		public float sleepVelocity { get; set; }
		public float sleepAngularVelocity { get; set; }
		public int solverIterationCount { get; set; } = 6;
		public Vector3 position { get { return transform != null ? transform.position : Vector3.zero; } set { if (transform != null) transform.position = value; } }
		public Quaternion rotation { get { return transform != null ? transform.rotation : Quaternion.identity; } set { if (transform != null) transform.rotation = value; } }

		bool sleeping;
		public bool IsSleeping() { return sleeping; }
		public void Sleep() { sleeping = true; }
		public void WakeUp() { sleeping = false; }

		Vector3 DeltaV(Vector3 force, ForceMode mode)
		{
			float dt = Time.fixedDeltaTime;
			switch (mode)
			{
				case ForceMode.Force: return force * dt / mass;
				case ForceMode.Acceleration: return force * dt;
				case ForceMode.Impulse: return force / mass;
				default: return force;
			}
		}
		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode) { if (!isKinematic) { velocity += DeltaV(force, mode); sleeping = false; } }
		public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }
		public void AddForce(float x, float y, float z, ForceMode mode) { AddForce(new Vector3(x, y, z), mode); }
		public void AddRelativeForce(Vector3 force) { AddForce(rotation * force); }
		public void AddRelativeForce(Vector3 force, ForceMode mode) { AddForce(rotation * force, mode); }
		public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }
		public void AddTorque(Vector3 torque, ForceMode mode) { if (!isKinematic) angularVelocity += DeltaV(torque, mode); }
		public void AddRelativeTorque(Vector3 torque) { AddTorque(rotation * torque); }
		public void AddRelativeTorque(Vector3 torque, ForceMode mode) { AddTorque(rotation * torque, mode); }
		/// <summary>
		/// The point is ignored in this stub, so no torque results; Unity also spins the body when
		/// the point is off its center of mass.
		/// </summary>
		public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForce(force); }
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode) { AddForce(force, mode); }
		/// <summary>
		/// Applied as an impulse in this stub, where Unity's three-argument form uses
		/// ForceMode.Force; the push falls off linearly, so radius 10 at distance 4 gives 60% of
		/// explosionForce, and a body exactly at the centre gets no push because its direction is
		/// zero.
		/// </summary>
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
		{
			Vector3 d = position - explosionPosition;
			if (d.magnitude > explosionRadius) return;
			AddForce(d.normalized * explosionForce * (1f - d.magnitude / Mathf.Max(explosionRadius, 0.0001f)), ForceMode.Impulse);
		}
		public void MovePosition(Vector3 position) { this.position = position; }
		public void MoveRotation(Quaternion rot) { rotation = rot; }
		public Vector3 GetPointVelocity(Vector3 worldPoint) { return velocity + Vector3.Cross(angularVelocity, worldPoint - worldCenterOfMass); }
		public Vector3 GetRelativePointVelocity(Vector3 relativePoint) { return GetPointVelocity(position + rotation * relativePoint); }
		/// <summary>
		/// Sweep tests always miss in this stub; Unity sweeps the body's colliders along the
		/// direction.
		/// </summary>
		public bool SweepTest(Vector3 direction, out RaycastHit hitInfo) { hitInfo = new RaycastHit(); return false; }
		public bool SweepTest(Vector3 direction, out RaycastHit hitInfo, float distance) { hitInfo = new RaycastHit(); return false; }
		public RaycastHit[] SweepTestAll(Vector3 direction) { return new RaycastHit[0]; }
		/// <summary>
		/// Mass is left unchanged here, unlike Unity, which sets it from the density and the
		/// colliders' volume.
		/// </summary>
		public void SetDensity(float density) { }
	}

	public class PhysicMaterial : Object
	{
		public PhysicMaterial() { }
		public PhysicMaterial(string name) { this.name = name; }
		public float dynamicFriction { get; set; } = 0.6f;
		public float staticFriction { get; set; } = 0.6f;
		public float bounciness { get; set; }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public PhysicMaterial material { get; set; }
		public PhysicMaterial sharedMaterial { get; set; }
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody r = t.GetComponent<Rigidbody>();
					if (r) return r;
				}
				return null;
			}
		}
		public virtual Bounds bounds { get { return new Bounds(transform != null ? transform.position : Vector3.zero, Vector3.zero); } }
		/// <summary>
		/// Always misses in this stub, even though Physics.Raycast tests the same bounds; Unity's
		/// Collider.Raycast tests this one collider.
		/// </summary>
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { hitInfo = new RaycastHit(); return false; }
		public Vector3 ClosestPointOnBounds(Vector3 position)
		{
			Bounds b = bounds;
			return Vector3.Max(b.min, Vector3.Min(b.max, position));
		}
		protected Vector3 WorldScale { get { return transform != null ? transform.lossyScale : Vector3.one; } }
		protected Bounds LocalBox(Vector3 center, Vector3 size)
		{
			if (transform == null) return new Bounds(center, size);
			Matrix4x4 m = transform.localToWorldMatrix;
			Bounds b = new Bounds(m.MultiplyPoint3x4(center), Vector3.zero);
			for (int i = 0; i < 8; i++)
			{
				Vector3 c = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1f : 1f, (i & 2) == 0 ? -1f : 1f, (i & 4) == 0 ? -1f : 1f));
				b.Encapsulate(m.MultiplyPoint3x4(c));
			}
			return b;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		public Vector3 extents { get { return size * 0.5f; } set { size = value * 2f; } }
		public override Bounds bounds { get { return LocalBox(center, size); } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public override Bounds bounds { get { return LocalBox(center, Vector3.one * radius * 2f); } }
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public int direction { get; set; } = 1;
		public override Bounds bounds
		{
			get
			{
				Vector3 s = Vector3.one * radius * 2f;
				s[direction] = Mathf.Max(height, radius * 2f);
				return LocalBox(center, s);
			}
		}
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }
		public bool convex { get; set; }
		public bool smoothSphereCollisions { get; set; }
		public override Bounds bounds { get { return sharedMesh != null ? LocalBox(sharedMesh.bounds.center, sharedMesh.bounds.size) : base.bounds; } }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public Vector3 barycentricCoordinate { get; set; }
		public float distance { get; set; }
		/// <summary>
		/// Fixed values in this stub; Unity fills the triangle index and texture coordinates for
		/// MeshCollider hits.
		/// </summary>
		public int triangleIndex { get { return -1; } }
		public Vector2 textureCoord { get { return Vector2.zero; } }
		public Vector2 textureCoord2 { get { return Vector2.zero; } }
		public Vector2 lightmapCoord { get { return Vector2.zero; } }
		public Collider collider { get; set; }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
		public Transform transform
		{
			get
			{
				Rigidbody r = rigidbody;
				if (r != null) return r.transform;
				return collider != null ? collider.transform : null;
			}
		}
	}

	public struct ContactPoint
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public Collider thisCollider { get; set; }
		public Collider otherCollider { get; set; }
	}

	public class Collision
	{
		public Vector3 relativeVelocity { get; set; }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
		public Collider collider { get; set; }
		public Transform transform { get { Rigidbody r = rigidbody; if (r != null) return r.transform; return collider != null ? collider.transform : null; } }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
		public ContactPoint[] contacts { get; set; } = new ContactPoint[0];
		public IEnumerator GetEnumerator() { return contacts.GetEnumerator(); }
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 4;
		public const int DefaultRaycastLayers = -5;
		public const int AllLayers = -1;
		static readonly HashSet<long> ignoredLayers = new HashSet<long>();

		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
		public static float bounceThreshold { get; set; } = 2f;
		public static float sleepVelocity { get; set; } = 0.15f;
		public static float sleepAngularVelocity { get; set; } = 0.14f;
		public static int solverIterationCount { get; set; } = 6;
		public static float minPenetrationForPenalty { get; set; } = 0.01f;

		// casts meet the enabled, non-trigger colliders of active objects as their world bounds, except those they start in
		public static bool Raycast(Vector3 origin, Vector3 direction) { RaycastHit h; return Raycast(new Ray(origin, direction), out h, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance) { RaycastHit h; return Raycast(new Ray(origin, direction), out h, distance, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask) { RaycastHit h; return Raycast(new Ray(origin, direction), out h, distance, layerMask); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Raycast(new Ray(origin, direction), out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance) { return Raycast(new Ray(origin, direction), out hitInfo, distance, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask) { return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask); }
		public static bool Raycast(Ray ray) { RaycastHit h; return Raycast(ray, out h, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, float distance) { RaycastHit h; return Raycast(ray, out h, distance, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, float distance, int layerMask) { RaycastHit h; return Raycast(ray, out h, distance, layerMask); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { return Raycast(ray, out hitInfo, distance, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				Bounds b = c.bounds;
				float d;
				if (!c.enabled || c.isTrigger || (layerMask & (1 << c.gameObject.layer)) == 0 || b.Contains(ray.origin)
					|| !b.IntersectRay(ray, out d) || d > distance || (hitInfo.collider != null && d >= hitInfo.distance))
					continue;
				Vector3 point = ray.GetPoint(d), q = point - b.center, normal = Vector3.zero;
				int axis = 0;
				for (int i = 1; i < 3; i++)
					if (Mathf.Abs(q[i]) * b.extents[axis] > Mathf.Abs(q[axis]) * b.extents[i]) axis = i;
				normal[axis] = Mathf.Sign(q[axis]);
				hitInfo = new RaycastHit { point = point, normal = normal, distance = d, collider = c };
			}
			return hitInfo.collider != null;
		}
		/// <summary>
		/// Of the cast and overlap queries only Raycast looks at colliders in this stub;
		/// RaycastAll, Linecast, SphereCast, SphereCastAll, CapsuleCast, CheckSphere, CheckCapsule
		/// and OverlapSphere always report nothing, unlike Unity.
		/// </summary>
		public static RaycastHit[] RaycastAll(Ray ray) { return new RaycastHit[0]; }
		public static RaycastHit[] RaycastAll(Ray ray, float distance) { return new RaycastHit[0]; }
		public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask) { return new RaycastHit[0]; }
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction) { return new RaycastHit[0]; }
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance) { return new RaycastHit[0]; }
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance, int layermask) { return new RaycastHit[0]; }
		public static bool Linecast(Vector3 start, Vector3 end) { return false; }
		public static bool Linecast(Vector3 start, Vector3 end, int layerMask) { return false; }
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo) { hitInfo = new RaycastHit(); return false; }
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask) { hitInfo = new RaycastHit(); return false; }
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo) { hitInfo = new RaycastHit(); return false; }
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float distance) { hitInfo = new RaycastHit(); return false; }
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask) { hitInfo = new RaycastHit(); return false; }
		public static bool SphereCast(Ray ray, float radius) { return false; }
		public static bool SphereCast(Ray ray, float radius, float distance) { return false; }
		public static bool SphereCast(Ray ray, float radius, float distance, int layerMask) { return false; }
		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo) { hitInfo = new RaycastHit(); return false; }
		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float distance) { hitInfo = new RaycastHit(); return false; }
		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float distance, int layerMask) { hitInfo = new RaycastHit(); return false; }
		public static RaycastHit[] SphereCastAll(Ray ray, float radius) { return new RaycastHit[0]; }
		public static RaycastHit[] SphereCastAll(Ray ray, float radius, float distance) { return new RaycastHit[0]; }
		public static RaycastHit[] SphereCastAll(Ray ray, float radius, float distance, int layerMask) { return new RaycastHit[0]; }
		public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction) { return false; }
		public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float distance) { hitInfo = new RaycastHit(); return false; }
		public static bool CheckSphere(Vector3 position, float radius) { return false; }
		public static bool CheckSphere(Vector3 position, float radius, int layerMask) { return false; }
		public static bool CheckCapsule(Vector3 start, Vector3 end, float radius) { return false; }
		public static Collider[] OverlapSphere(Vector3 position, float radius) { return new Collider[0]; }
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) { return new Collider[0]; }
		/// <summary>
		/// Has no effect in this stub, so MoveBodies still blocks on the pair, where in Unity the
		/// two colliders pass through each other.
		/// </summary>
		public static void IgnoreCollision(Collider collider1, Collider collider2) { }
		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore) { }
		public static void IgnoreLayerCollision(int layer1, int layer2) { IgnoreLayerCollision(layer1, layer2, true); }
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
		{
			long key = Math.Min(layer1, layer2) * 32L + Math.Max(layer1, layer2);
			lock (ignoredLayers) { if (ignore) ignoredLayers.Add(key); else ignoredLayers.Remove(key); }
		}
		public static bool GetIgnoreLayerCollision(int layer1, int layer2)
		{
			long key = Math.Min(layer1, layer2) * 32L + Math.Max(layer1, layer2);
			lock (ignoredLayers) return ignoredLayers.Contains(key);
		}

		// a rigidbody that is not kinematic moves by its velocity (gravity added when it uses it), axis by axis; an axis whose move
		// would make a collider of the body overlap another (not a trigger, not of the same body) is not moved, and its speed drops to 0
		static void MoveBodies()
		{
			// Drag, angular velocity, constraints and Sleep are not applied in this stub, so a
			// body keeps its speed until blocked and never turns, unlike Unity.
			foreach (Rigidbody r in Object.FindObjectsOfType<Rigidbody>())
			{
				if (r.isKinematic) continue;
				if (r.useGravity) r.velocity += gravity * Time.fixedDeltaTime;
				Vector3 v = r.velocity;
				for (int axis = 0; axis < 3; axis++)
				{
					Vector3 move = Vector3.zero;
					move[axis] = v[axis] * Time.fixedDeltaTime;
					if (move[axis] == 0f) continue;
					r.position += move;
					if (Blocked(r)) { r.position -= move; v[axis] = 0f; }
				}
				r.velocity = v;
			}
		}

		static bool Blocked(Rigidbody r)
		{
			Collider[] all = Object.FindObjectsOfType<Collider>();
			foreach (Collider own in r.GetComponentsInChildren<Collider>())
				foreach (Collider c in all)
				{
					if (!own.enabled || own.isTrigger || !c.enabled || c.isTrigger || c.attachedRigidbody == r || GetIgnoreLayerCollision(own.gameObject.layer, c.gameObject.layer)) continue;
					Bounds a = own.bounds, b = c.bounds;
					if (a.min.x < b.max.x - 1e-4f && a.max.x > b.min.x + 1e-4f && a.min.y < b.max.y - 1e-4f && a.max.y > b.min.y + 1e-4f && a.min.z < b.max.z - 1e-4f && a.max.z > b.min.z + 1e-4f) return true;
				}
			return false;
		}

		static HashSet<KeyValuePair<Collider, Collider>> s_touching = new HashSet<KeyValuePair<Collider, Collider>>();

		// each fixed step: a trigger and another collider whose bounds overlap, one of them with a rigidbody, get
		// OnTriggerEnter, then OnTriggerStay, then OnTriggerExit once apart; the agents walk
		internal static void Step()
		{
			// No collision messages are sent in this stub, so touching solid colliders only block
			// movement, where Unity sends OnCollisionEnter, OnCollisionStay and OnCollisionExit.
			MoveBodies();
			Collider[] all = Object.FindObjectsOfType<Collider>();
			HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
			foreach (Collider t in all)
				if (t.enabled && t.isTrigger)
					foreach (Collider o in all)
						if (o.enabled && !o.isTrigger && (t.attachedRigidbody != null || o.attachedRigidbody != null) && t.bounds.Intersects(o.bounds))
							now.Add(new KeyValuePair<Collider, Collider>(t, o));
			foreach (KeyValuePair<Collider, Collider> pair in now)
				SendTrigger(pair, s_touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
			foreach (KeyValuePair<Collider, Collider> pair in s_touching)
				if (!now.Contains(pair) && pair.Key != null && pair.Value != null)
					SendTrigger(pair, "OnTriggerExit");
			s_touching = now;
			foreach (NavMeshAgent agent in Object.FindObjectsOfType<NavMeshAgent>())
				agent.Step(Time.deltaTime);
		}

		static void SendTrigger(KeyValuePair<Collider, Collider> pair, string message)
		{
			pair.Key.gameObject.SendMessage(message, pair.Value, SendMessageOptions.DontRequireReceiver);
			if (pair.Value != null && pair.Key != null)
				pair.Value.gameObject.SendMessage(message, pair.Key, SendMessageOptions.DontRequireReceiver);
		}
	}

	// ---------- navigation ----------

	public class NavMeshAgent : Behaviour
	{
		Vector3 m_Destination;
		bool m_HasPath;
		bool m_Stopped;

		public Vector3 destination { get { return m_Destination; } set { SetDestination(value); } }
		public bool SetDestination(Vector3 target) { m_Destination = target; m_HasPath = true; m_Stopped = false; return true; }
		public float speed { get; set; } = 3.5f;
		public float angularSpeed { get; set; } = 120f;
		public float acceleration { get; set; } = 8f;
		public float stoppingDistance { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public float baseOffset { get; set; }
		public bool autoTraverseOffMeshLink { get; set; } = true;
		public bool autoBraking { get; set; } = true;
		public bool autoRepath { get; set; } = true;
		public bool updatePosition { get; set; } = true;
		public bool updateRotation { get; set; } = true;
		public int walkableMask { get; set; } = -1;
		public int avoidancePriority { get; set; } = 50;
		public ObstacleAvoidanceType obstacleAvoidanceType { get; set; }
		public Vector3 velocity { get; set; }
		/// <summary>
		/// Always zero in this stub; Unity gives the velocity the agent is steering toward.
		/// </summary>
		public Vector3 desiredVelocity { get { return Vector3.zero; } }
		public Vector3 nextPosition { get { return transform != null ? transform.position : Vector3.zero; } set { } }
		public Vector3 steeringTarget { get { return m_Destination; } }
		public bool hasPath { get { return m_HasPath; } }
		public bool pathPending { get { return false; } }
		public bool isPathStale { get { return false; } }
		public bool isOnOffMeshLink { get { return false; } }
		public float remainingDistance
		{
			get { return m_HasPath && transform != null ? Vector3.Distance(transform.position, m_Destination) : 0f; }
		}
		public void Stop() { m_Stopped = true; velocity = Vector3.zero; }
		public void Stop(bool stopUpdates) { Stop(); }
		public void Resume() { m_Stopped = false; }
		public void ResetPath() { m_HasPath = false; }
		public bool Warp(Vector3 newPosition) { if (transform != null) transform.position = newPosition; return true; }
		public void Move(Vector3 offset) { if (transform != null) transform.position += offset; }
		public void CompleteOffMeshLink() { }
		internal void Step(float deltaTime)
		{
			// Ignores stoppingDistance, acceleration, angularSpeed and updatePosition, so the
			// agent moves at full speed right onto the destination and never turns, unlike Unity.
			if (!enabled || !m_HasPath || m_Stopped || transform == null) return;
			Vector3 next = Vector3.MoveTowards(transform.position, m_Destination, speed * deltaTime);
			velocity = deltaTime > 0f ? (next - transform.position) / deltaTime : Vector3.zero;
			transform.position = next;
		}
	}

	// ---------- gizmos and IMGUI (nothing is drawn) ----------

	public sealed class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawRay(Ray r) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawIcon(Vector3 center, string name) { }
		public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
		public static void DrawGUITexture(Rect screenRect, Texture texture) { }
	}

	public sealed class GUILayoutOption
	{
		internal GUILayoutOption(string kind, object value) { this.kind = kind; this.value = value; }
		internal string kind;
		internal object value;
	}

	public class GUIContent
	{
		public GUIContent() { text = ""; }
		public GUIContent(string text) { this.text = text; }
		public GUIContent(Texture image) { this.image = image; text = ""; }
		public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
		public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
		public GUIContent(GUIContent src) { text = src.text; image = src.image; tooltip = src.tooltip; }
		public string text { get; set; }
		public Texture image { get; set; }
		public string tooltip { get; set; }
		public static GUIContent none { get { return new GUIContent(""); } }
	}

	public class GUIStyleState
	{
		public Texture2D background { get; set; }
		public Color textColor { get; set; } = Color.black;
	}

	public class RectOffset
	{
		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
		public int left { get; set; }
		public int right { get; set; }
		public int top { get; set; }
		public int bottom { get; set; }
		public int horizontal { get { return left + right; } }
		public int vertical { get { return top + bottom; } }
	}

	public class GUIStyle
	{
		public GUIStyle() { }
		public GUIStyle(GUIStyle other)
		{
			if (other == null) return;
			// Only these fields are copied in this stub; padding, margin, border, the hover,
			// active and focused states and the stretch flags start fresh, where Unity's copy
			// constructor copies them all.
			name = other.name; font = other.font; fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment;
			wordWrap = other.wordWrap; richText = other.richText; fixedWidth = other.fixedWidth; fixedHeight = other.fixedHeight;
			normal.textColor = other.normal.textColor; normal.background = other.normal.background;
		}
		public string name { get; set; } = "";
		public Font font { get; set; }
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
		public TextAnchor alignment { get; set; }
		public bool wordWrap { get; set; }
		public bool richText { get; set; } = true;
		public bool stretchWidth { get; set; }
		public bool stretchHeight { get; set; }
		public float fixedWidth { get; set; }
		public float fixedHeight { get; set; }
		public GUIStyleState normal { get; set; } = new GUIStyleState();
		public GUIStyleState hover { get; set; } = new GUIStyleState();
		public GUIStyleState active { get; set; } = new GUIStyleState();
		public GUIStyleState focused { get; set; } = new GUIStyleState();
		public RectOffset padding { get; set; } = new RectOffset();
		public RectOffset margin { get; set; } = new RectOffset();
		public RectOffset border { get; set; } = new RectOffset();
		public float lineHeight { get { return fontSize > 0 ? fontSize : 16f; } }
		public static GUIStyle none { get { return new GUIStyle(); } }
		public Vector2 CalcSize(GUIContent content)
		{
			// rough: half the line height per character, one line
			string t = content != null && content.text != null ? content.text : "";
			return new Vector2(t.Length * lineHeight * 0.5f + padding.horizontal, lineHeight + padding.vertical);
		}
		public float CalcHeight(GUIContent content, float width) { return CalcSize(content).y; }
		public static implicit operator GUIStyle(string str) { GUIStyle s = new GUIStyle(); s.name = str; return s; }
	}

	public sealed class GUISkin : Object
	{
		public GUISkin() { }
		public Font font { get; set; }
		public GUIStyle box { get; set; } = new GUIStyle();
		public GUIStyle label { get; set; } = new GUIStyle();
		public GUIStyle textField { get; set; } = new GUIStyle();
		public GUIStyle textArea { get; set; } = new GUIStyle();
		public GUIStyle button { get; set; } = new GUIStyle();
		public GUIStyle toggle { get; set; } = new GUIStyle();
		public GUIStyle window { get; set; } = new GUIStyle();
		public GUIStyle horizontalSlider { get; set; } = new GUIStyle();
		public GUIStyle horizontalSliderThumb { get; set; } = new GUIStyle();
		public GUIStyle verticalSlider { get; set; } = new GUIStyle();
		public GUIStyle verticalSliderThumb { get; set; } = new GUIStyle();
		public GUIStyle horizontalScrollbar { get; set; } = new GUIStyle();
		public GUIStyle verticalScrollbar { get; set; } = new GUIStyle();
		public GUIStyle scrollView { get; set; } = new GUIStyle();
		public GUIStyle GetStyle(string styleName) { GUIStyle s = new GUIStyle(); s.name = styleName; return s; }
		/// <summary>
		/// Gives a new blank style for any name in this stub, where Unity's FindStyle returns null
		/// when the skin has no style of that name.
		/// </summary>
		public GUIStyle FindStyle(string styleName) { return GetStyle(styleName); }
	}

	public class Event
	{
		public Event() { type = EventType.Ignore; }
		public static Event current { get; set; }
		public EventType type { get; set; }
		public Vector2 mousePosition { get; set; }
		public Vector2 delta { get; set; }
		public int button { get; set; }
		public int clickCount { get; set; }
		public char character { get; set; }
		public KeyCode keyCode { get; set; }
		public bool shift { get; set; }
		public bool control { get; set; }
		public bool alt { get; set; }
		public bool command { get; set; }
		public bool isKey { get { return type == EventType.KeyDown || type == EventType.KeyUp; } }
		public bool isMouse { get { return type == EventType.MouseDown || type == EventType.MouseUp || type == EventType.MouseMove || type == EventType.MouseDrag; } }
		public void Use() { type = EventType.Used; }
	}

	public class GUI
	{
		public delegate void WindowFunction(int id);

		public static Color color { get; set; } = Color.white;
		public static Color backgroundColor { get; set; } = Color.white;
		public static Color contentColor { get; set; } = Color.white;
		public static bool enabled { get; set; } = true;
		public static bool changed { get; set; }
		public static int depth { get; set; }
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static string tooltip { get; set; } = "";
		public static GUISkin skin { get { if (s_Skin == null) s_Skin = new GUISkin(); return s_Skin; } set { s_Skin = value; } }
		static GUISkin s_Skin;

		// The host's side (UnityHost.ClickGUI/TypeGUI): the button of the clicked label answers true once, the next text
		// field drawn gives the typed text once; the labels of the buttons and the text labels drawn in the last pass are kept.
		internal static string s_click, s_typed;
		internal static List<string> s_drawn = new List<string>(), s_labels = new List<string>();
		internal static void BeginPass() { s_drawn.Clear(); s_labels.Clear(); }
		internal static bool Pressed(string label)
		{
			s_drawn.Add(label ?? "");
			if (s_click == null || s_click != label) return false;
			s_click = null;
			return true;
		}
		internal static string Typed(string text)
		{
			if (s_typed == null) return text;
			string typed = s_typed;
			s_typed = null;
			return typed;
		}

		public static void Label(Rect position, string text) { s_labels.Add(text); }
		public static void Label(Rect position, string text, GUIStyle style) { s_labels.Add(text); }
		public static void Label(Rect position, Texture image) { }
		public static void Label(Rect position, GUIContent content) { s_labels.Add(content != null ? content.text : ""); }
		public static void Label(Rect position, GUIContent content, GUIStyle style) { s_labels.Add(content != null ? content.text : ""); }
		public static void Box(Rect position, string text) { }
		public static void Box(Rect position, string text, GUIStyle style) { }
		public static void Box(Rect position, GUIContent content) { }
		public static void DrawTexture(Rect position, Texture image) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { }
		public static bool Button(Rect position, string text) { return Pressed(text); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Pressed(text); }
		public static bool Button(Rect position, Texture image) { return Pressed(image != null ? image.name : ""); }
		public static bool Button(Rect position, Texture image, GUIStyle style) { return Pressed(image != null ? image.name : ""); }
		public static bool Button(Rect position, GUIContent content) { return Pressed(content != null ? content.text : ""); }
		public static bool Button(Rect position, GUIContent content, GUIStyle style) { return Pressed(content != null ? content.text : ""); }
		public static bool RepeatButton(Rect position, string text) { return Pressed(text); }
		/// <summary>
		/// Toggles, toolbars, selection grids, sliders and scrollbars return the value given, since
		/// no input reaches them in this stub, and GUI.changed is never set by them, unlike Unity.
		/// </summary>
		public static bool Toggle(Rect position, bool value, string text) { return value; }
		public static bool Toggle(Rect position, bool value, string text, GUIStyle style) { return value; }
		public static bool Toggle(Rect position, bool value, GUIContent content) { return value; }
		public static int Toolbar(Rect position, int selected, string[] texts) { return selected; }
		public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount) { return selected; }
		public static string TextField(Rect position, string text) { return Typed(text); }
		public static string TextField(Rect position, string text, int maxLength) { return Typed(text); }
		public static string TextField(Rect position, string text, GUIStyle style) { return Typed(text); }
		public static string TextArea(Rect position, string text) { return Typed(text); }
		public static string PasswordField(Rect position, string password, char maskChar) { return Typed(password); }
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) { return value; }
		public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue) { return value; }
		public static float HorizontalScrollbar(Rect position, float value, float size, float leftValue, float rightValue) { return value; }
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) { if (func != null) func(id); return clientRect; }
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style) { if (func != null) func(id); return clientRect; }
		public static Rect Window(int id, Rect clientRect, WindowFunction func, GUIContent content) { if (func != null) func(id); return clientRect; }
		public static Rect ModalWindow(int id, Rect clientRect, WindowFunction func, string text) { if (func != null) func(id); return clientRect; }
		public static void DragWindow() { }
		public static void DragWindow(Rect position) { }
		public static void BringWindowToFront(int windowID) { }
		public static void FocusWindow(int windowID) { }
		public static void UnfocusWindow() { }
		public static void BeginGroup(Rect position) { }
		public static void BeginGroup(Rect position, string text) { }
		public static void EndGroup() { }
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return scrollPosition; }
		public static void EndScrollView() { }
		public static void SetNextControlName(string name) { }
		public static string GetNameOfFocusedControl() { return ""; }
		public static void FocusControl(string name) { }
	}

	public class GUILayout
	{
		public static GUILayoutOption Width(float width) { return new GUILayoutOption("Width", width); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption("Height", height); }
		public static GUILayoutOption MinWidth(float minWidth) { return new GUILayoutOption("MinWidth", minWidth); }
		public static GUILayoutOption MaxWidth(float maxWidth) { return new GUILayoutOption("MaxWidth", maxWidth); }
		public static GUILayoutOption MinHeight(float minHeight) { return new GUILayoutOption("MinHeight", minHeight); }
		public static GUILayoutOption MaxHeight(float maxHeight) { return new GUILayoutOption("MaxHeight", maxHeight); }
		public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption("ExpandWidth", expand); }
		public static GUILayoutOption ExpandHeight(bool expand) { return new GUILayoutOption("ExpandHeight", expand); }

		public static void Label(string text, params GUILayoutOption[] options) { GUI.s_labels.Add(text); }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.s_labels.Add(text); }
		public static void Label(Texture image, params GUILayoutOption[] options) { }
		public static void Label(GUIContent content, params GUILayoutOption[] options) { GUI.s_labels.Add(content != null ? content.text : ""); }
		public static void Label(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { GUI.s_labels.Add(content != null ? content.text : ""); }
		public static void Box(string text, params GUILayoutOption[] options) { }
		public static void Box(string text, GUIStyle style, params GUILayoutOption[] options) { }
		public static void Box(GUIContent content, params GUILayoutOption[] options) { }
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Pressed(text); }
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Pressed(text); }
		public static bool Button(Texture image, params GUILayoutOption[] options) { return GUI.Pressed(image != null ? image.name : ""); }
		public static bool Button(GUIContent content, params GUILayoutOption[] options) { return GUI.Pressed(content != null ? content.text : ""); }
		public static bool RepeatButton(string text, params GUILayoutOption[] options) { return GUI.Pressed(text); }
		public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return value; }
		public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options) { return value; }
		public static int Toolbar(int selected, string[] texts, params GUILayoutOption[] options) { return selected; }
		public static int Toolbar(int selected, string[] texts, GUIStyle style, params GUILayoutOption[] options) { return selected; }
		public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options) { return selected; }
		public static string TextField(string text, params GUILayoutOption[] options) { return GUI.Typed(text); }
		public static string TextField(string text, int maxLength, params GUILayoutOption[] options) { return GUI.Typed(text); }
		public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Typed(text); }
		public static string TextArea(string text, params GUILayoutOption[] options) { return GUI.Typed(text); }
		public static string PasswordField(string password, char maskChar, params GUILayoutOption[] options) { return GUI.Typed(password); }
		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) { return value; }
		public static float VerticalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) { return value; }
		public static void Space(float pixels) { }
		public static void FlexibleSpace() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void BeginArea(Rect screenRect) { }
		public static void BeginArea(Rect screenRect, string text) { }
		public static void BeginArea(Rect screenRect, GUIStyle style) { }
		public static void EndArea() { }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style, params GUILayoutOption[] options) { return scrollPosition; }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
		public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options) { if (func != null) func(id); return screenRect; }
	}

	public class GUIUtility
	{
		public static int hotControl { get; set; }
		public static int keyboardControl { get; set; }
		/// <summary>
		/// Returns the point unchanged in this stub; Unity applies GUI.matrix and the offsets of
		/// the open groups.
		/// </summary>
		public static Vector2 GUIToScreenPoint(Vector2 guiPoint) { return guiPoint; }
		public static Vector2 ScreenToGUIPoint(Vector2 screenPoint) { return screenPoint; }
	}

	// ---------- device ----------

	public sealed class Gyroscope
	{
		public bool enabled { get; set; }
		public float updateInterval { get; set; } = 0.0167f;
		public Vector3 rotationRate { get; set; }
		public Vector3 rotationRateUnbiased { get; set; }
		public Vector3 gravity { get; set; } = new Vector3(0f, -1f, 0f);
		public Vector3 userAcceleration { get; set; }
		public Quaternion attitude { get; set; } = Quaternion.identity;
	}

	// Java bridge: there is no Java VM in the stand-in; calls do nothing and return default values
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { this.className = className; }
		internal string className;
		public void Call(string methodName, params object[] args) { }
		public T Call<T>(string methodName, params object[] args) { return default(T); }
		public void CallStatic(string methodName, params object[] args) { }
		public T CallStatic<T>(string methodName, params object[] args) { return default(T); }
		public T Get<T>(string fieldName) { return default(T); }
		public void Set<T>(string fieldName, T val) { }
		public T GetStatic<T>(string fieldName) { return default(T); }
		public void SetStatic<T>(string fieldName, T val) { }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	// network ping: with no network in the stand-in only the loopback address answers
	public sealed class Ping
	{
		public Ping(string address)
		{
			ip = address;
			System.Net.IPAddress a;
			bool loop = address == "localhost" || (System.Net.IPAddress.TryParse(address, out a) && System.Net.IPAddress.IsLoopback(a));
			time = loop ? 0 : -1;
		}
		public string ip { get; private set; }
		public bool isDone { get { return true; } }
		public int time { get; private set; }
		public void DestroyPing() { }
	}
}
