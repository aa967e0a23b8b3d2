// Stand-in for the Unity engine (UnityEngine.dll): Camera, Physics (rays against box colliders), colliders, renderers, materials, shaders, textures (state only; nothing is drawn). Not Unity's code; written from the game's calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
		/// <summary>
		/// Knows only the Default and UI layers here; any other name gives -1 and any other layer
		/// an empty name, even ones a Unity project defines.
		/// </summary>
		public static int NameToLayer(string layerName) { return layerName == "Default" ? 0 : layerName == "UI" ? 5 : -1; }
		public static string LayerToName(int layer) { return layer == 0 ? "Default" : layer == 5 ? "UI" : ""; }
		public static int GetMask(params string[] names) { int m = 0; foreach (string n in names) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; } return m; }
	}

	public sealed class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				var cams = allCameras;
				// Falls back to the first enabled camera when none is tagged MainCamera; Unity
				// returns null then.
				return cams.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? cams.FirstOrDefault();
			}
		}
		public static Camera current { get { return main; } }
		public static Camera[] allCameras { get { return Object.FindObjectsOfType<Camera>().Where(c => c.enabled).OrderBy(c => c.depth).ToArray(); } }
		public static int allCamerasCount { get { return allCameras.Length; } }

		/// <summary>
		/// These defaults differ from a new Unity camera, which is perspective with clip planes at
		/// 0.3 and 1000.
		/// </summary>
		public bool orthographic { get; set; } = true;
		public float orthographicSize { get; set; } = 1f;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = -10f;
		public float farClipPlane { get; set; } = 10f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public int eventMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Depth;
		public Color backgroundColor { get; set; } = Color.black;
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }
		public RenderTexture targetTexture { get; set; }
		public bool useOcclusionCulling { get; set; }
		public int pixelWidth { get { return (int)pixelRect.width; } }
		public int pixelHeight { get { return (int)pixelRect.height; } }
		public float aspect { get { return pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight; } }
		public void Render() { }

		// An orthographic view of transform.position ± orthographicSize (height) × aspect (width).
		public Vector3 ScreenToViewportPoint(Vector3 p) { Rect r = pixelRect; return new Vector3((p.x - r.x) / r.width, (p.y - r.y) / r.height, p.z); }
		public Vector3 ViewportToScreenPoint(Vector3 p) { Rect r = pixelRect; return new Vector3(r.x + p.x * r.width, r.y + p.y * r.height, p.z); }
		public Vector3 ViewportToWorldPoint(Vector3 p)
		{
			// Uses the orthographic mapping whatever orthographic and fieldOfView hold, and takes
			// z as a local offset; Unity projects by perspective when the camera is not
			// orthographic and treats z as a distance from the camera.
			float h = orthographicSize, w = h * aspect;
			return transform.TransformPoint(new Vector3((p.x * 2f - 1f) * w / Nz(transform.lossyScale.x), (p.y * 2f - 1f) * h / Nz(transform.lossyScale.y), p.z / Nz(transform.lossyScale.z)));
		}
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = transform.InverseTransformPoint(p);
			Vector3 s = transform.lossyScale;
			float h = orthographicSize, w = h * aspect;
			return new Vector3((l.x * s.x / w + 1f) * 0.5f, (l.y * s.y / h + 1f) * 0.5f, l.z * s.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(ScreenToViewportPoint(p)); }
		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
		public Ray ViewportPointToRay(Vector3 p) { return new Ray(ViewportToWorldPoint(new Vector3(p.x, p.y, 0f)), transform.forward); }
		public Ray ScreenPointToRay(Vector3 p) { return ViewportPointToRay(ScreenToViewportPoint(p)); }
		static float Nz(float f) { return f == 0f ? 1f : f; }
	}

	public struct Ray
	{
		Vector3 _direction;
		public Vector3 origin { get; set; }
		public Vector3 direction { get { return _direction; } set { _direction = value.normalized; } }
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; _direction = direction.normalized; }
		public Vector3 GetPoint(float distance) { return origin + direction * distance; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; set; }
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider != null ? collider.GetComponent<Rigidbody>() : null; } }
	}

	// No physics scene here: rays hit nothing.
	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;
		public static bool Raycast(Ray ray) { return Raycast(ray, out RaycastHit hit); }
		// Box colliders of active objects, as axis-aligned boxes (center and size scaled by the object's scale, no
		// rotation); the nearest one along the ray is hit (one that holds the ray's origin at distance 0).
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			float best = float.MaxValue;
			foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
			{
				if (!box.enabled || !box.gameObject.activeInHierarchy) continue;
				Vector3 c = box.transform.TransformPoint(box.center), s = box.transform.lossyScale;
				Vector3 half = new Vector3(Mathf.Abs(box.size.x * s.x), Mathf.Abs(box.size.y * s.y), Mathf.Abs(box.size.z * s.z)) * 0.5f;
				float tMin = 0f, tMax = float.MaxValue;
				bool hit = true;
				for (int i = 0; i < 3 && hit; i++)
				{
					float o = ray.origin[i], d = ray.direction[i], lo = c[i] - half[i], hi = c[i] + half[i];
					if (Mathf.Abs(d) < 1e-6f) { hit = o >= lo && o <= hi; continue; }
					float t1 = (lo - o) / d, t2 = (hi - o) / d;
					tMin = Mathf.Max(tMin, Mathf.Min(t1, t2));
					tMax = Mathf.Min(tMax, Mathf.Max(t1, t2));
					hit = tMin <= tMax;
				}
				if (hit && tMin < best)
				{
					best = tMin;
					// normal stays zero here, and a ray starting inside a box hits it at distance
					// 0; Unity fills in the surface normal and does not report colliders that
					// contain the ray's origin.
					hitInfo = new RaycastHit { collider = box, point = ray.origin + ray.direction * tMin, distance = tMin };
				}
			}
			return hitInfo.collider != null;
		}
		/// <summary>
		/// These overloads and RaycastAll always report no hit, whatever the scene holds; Unity
		/// tests colliders for them too.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction) { return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = new RaycastHit(); return false; }
		public static RaycastHit[] RaycastAll(Ray ray) { return new RaycastHit[0]; }
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) { return new RaycastHit[0]; }
	}

	public class Rigidbody : Component
	{
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public Vector3 velocity { get; set; }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		/// <summary>
		/// A zero-size box at the object's position, here and on Renderer; Unity gives the
		/// world-space extents.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}
	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
	}
	public class Collider2D : Behaviour { public bool isTrigger { get; set; } }
	public class BoxCollider2D : Collider2D { public Vector2 size { get; set; } = Vector2.one; public Vector2 offset { get; set; } }

	public class Renderer : Component
	{
		Material _material;
		public bool enabled { get; set; } = true;
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		public Material sharedMaterial { get; set; }
		// Unity gives each renderer its own copy of the shared material on first access.
		public Material material
		{
			// The copy keeps the source's name, where Unity adds " (Instance)".
			get { if (_material == null && sharedMaterial != null) _material = sharedMaterial = new Material(sharedMaterial); return _material ?? sharedMaterial; }
			set { _material = sharedMaterial = value; }
		}
		/// <summary>
		/// Holds a single material: setting an array keeps only its first entry, where Unity keeps
		/// them all.
		/// </summary>
		public Material[] sharedMaterials { get { return sharedMaterial != null ? new[] { sharedMaterial } : new Material[0]; } set { sharedMaterial = value != null && value.Length > 0 ? value[0] : null; } }
		public Material[] materials { get { return material != null ? new[] { material } : new Material[0]; } set { material = value != null && value.Length > 0 ? value[0] : null; } }
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}
	public class MeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer { public Color color { get; set; } = Color.white; }

	public sealed class LineRenderer : Renderer
	{
		Vector3[] _positions = new Vector3[2];
		public bool useWorldSpace { get; set; } = true;
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;
		public Color startColor { get; set; } = Color.white;
		public Color endColor { get; set; } = Color.white;
		public int positionCount { get { return _positions.Length; } set { Array.Resize(ref _positions, Math.Max(0, value)); } }
		public int numPositions { get { return positionCount; } set { positionCount = value; } }
		public void SetVertexCount(int count) { positionCount = count; }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
		public void SetPosition(int index, Vector3 position) { _positions[index] = position; }
		public Vector3 GetPosition(int index) { return _positions[index]; }
		public void SetPositions(Vector3[] positions) { _positions = (Vector3[])positions.Clone(); }
	}

	public sealed class Shader : Object
	{
		public bool isSupported { get { return true; } }
		public int maximumLOD { get; set; }
		// No shader files here: every name gives a placeholder shader carrying that name.
		public static Shader Find(string name) { return new Shader { name = name }; }
		public static int PropertyToID(string name) { return name.GetHashCode(); }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> _props = new Dictionary<string, object>();
		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
		public Material(Material source) { shader = source.shader; name = source.name; renderQueue = source.renderQueue; foreach (var kv in source._props) _props[kv.Key] = kv.Value; }
		public Shader shader { get; set; }
		public int renderQueue { get; set; } = 3000;
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get; set; }
		public Vector2 mainTextureScale { get; set; } = Vector2.one;
		public int passCount { get { return 1; } }
		/// <summary>
		/// True only for properties set on this material; Unity checks the shader's properties.
		/// </summary>
		public bool HasProperty(string n) { return _props.ContainsKey(n); }
		T Get<T>(string n) { return _props.TryGetValue(n, out object v) && v is T t ? t : default(T); }
		public void SetFloat(string n, float v) { _props[n] = v; }
		public float GetFloat(string n) { return Get<float>(n); }
		public void SetInt(string n, int v) { _props[n] = (float)v; }
		public int GetInt(string n) { return (int)Get<float>(n); }
		public void SetColor(string n, Color v) { _props[n] = v; }
		public Color GetColor(string n) { return _props.TryGetValue(n, out object v) && v is Color c ? c : Color.white; }
		public void SetVector(string n, Vector4 v) { _props[n] = v; }
		public Vector4 GetVector(string n) { return Get<Vector4>(n); }
		public void SetTexture(string n, Texture v) { _props[n] = v; }
		public Texture GetTexture(string n) { return Get<Texture>(n); }
		internal override Object CloneAsset() { return new Material(this) { name = name + "(Clone)" }; }
	}

	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, ETC_RGB4 = 34 }
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7 }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
		public int anisoLevel { get; set; } = 1;
	}

	// Pixels are kept only as the bytes given (LoadImage) and the size (read from a PNG/JPEG header).
	public sealed class Texture2D : Texture
	{
		byte[] _data = new byte[0];
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { this.format = format; }
		public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
		public static Texture2D whiteTexture { get { return new Texture2D(4, 4) { name = "white" }; } }
		public static Texture2D blackTexture { get { return new Texture2D(4, 4) { name = "black" }; } }
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24) return false;
			_data = (byte[])data.Clone();
			if (data[0] == 0x89 && data[1] == 0x50) { width = BE(data, 16); height = BE(data, 20); return true; }
			if (data[0] == 0xFF && data[1] == 0xD8)
				for (int i = 2; i + 9 < data.Length;)
				{
					if (data[i] != 0xFF) break;
					int marker = data[i + 1], len = (data[i + 2] << 8) | data[i + 3];
					if (marker >= 0xC0 && marker <= 0xC3) { height = (data[i + 5] << 8) | data[i + 6]; width = (data[i + 7] << 8) | data[i + 8]; return true; }
					i += 2 + len;
				}
			width = height = 8;   // unknown format: Unity shows its 8x8 "?" texture
			return false;
		}
		static int BE(byte[] d, int i) { return (d[i] << 24) | (d[i + 1] << 16) | (d[i + 2] << 8) | d[i + 3]; }
		/// <summary>
		/// Returns a copy of the bytes last given to LoadImage, PNG or not (empty for a new
		/// texture); Unity encodes the current pixels as PNG.
		/// </summary>
		public byte[] EncodeToPNG() { return (byte[])_data.Clone(); }
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		/// <summary>
		/// Pixel writes are dropped and every read gives white.
		/// </summary>
		public void SetPixel(int x, int y, Color c) { }
		public Color GetPixel(int x, int y) { return Color.white; }
		public void Resize(int w, int h) { width = w; height = h; }
	}

	public sealed class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { }
		public int depth { get; set; }
		public static RenderTexture active { get; set; }
		public static RenderTexture GetTemporary(int width, int height) { return new RenderTexture(width, height, 0); }
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer) { return new RenderTexture(width, height, depthBuffer); }
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format) { return new RenderTexture(width, height, depthBuffer); }
		public static void ReleaseTemporary(RenderTexture temp) { }
		public bool Create() { return true; }
		public void Release() { }
		public void DiscardContents() { }
		public void DiscardContents(bool discardColor, bool discardDepth) { }
		public bool IsCreated() { return true; }
	}

	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
		public static void Blit(Texture source, Material mat) { }
	}

	public sealed class Sprite : Object
	{
		public Texture2D texture { get; set; }
		public Rect rect { get; set; }
	}
	public sealed class Font : Object
	{
		public Material material { get; set; }
	}
	public sealed class Mesh : Object { }
}
