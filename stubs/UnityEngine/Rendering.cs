// Stand-in for the Unity engine's rendering types: Camera (with its screen/world math), renderers,
// materials and shaders (property stores), textures, meshes, sprites, fonts, LOD groups. Nothing
// is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		Color = 2,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4
	}

	public class Camera : Behaviour
	{
		float m_aspect = -1f;

		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public RenderTexture targetTexture { get; set; }
		public bool useOcclusionCulling { get; set; } = true;

		public Rect pixelRect => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);
		public int pixelWidth => (int)pixelRect.width;
		public int pixelHeight => (int)pixelRect.height;

		public float aspect
		{
			get { return m_aspect > 0f ? m_aspect : (pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight); }
			set { m_aspect = value; }
		}

		public void ResetAspect()
		{
			m_aspect = -1f;
		}

		/// <summary>The first enabled camera tagged MainCamera on an active object.</summary>
		public static Camera main => allCameras.FirstOrDefault(c => c.CompareTag("MainCamera"));

		public static Camera[] allCameras => Object.FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray();

		public static int allCamerasCount => allCameras.Length;

		/// <summary>Half the view's height and width at distance z from the camera.</summary>
		void HalfExtents(float z, out float hw, out float hh)
		{
			hh = orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
			hw = hh * aspect;
		}

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			HalfExtents(v.z, out float hw, out float hh);
			Vector3 local = new Vector3((v.x - 0.5f) * 2f * hw, (v.y - 0.5f) * 2f * hh, v.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			HalfExtents(local.z, out float hw, out float hh);
			if (hw == 0f || hh == 0f)
			{
				return new Vector3(0.5f, 0.5f, local.z);
			}
			return new Vector3(local.x / (2f * hw) + 0.5f, local.y / (2f * hh) + 0.5f, local.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 s)
		{
			Rect r = pixelRect;
			return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z);
		}

		public Vector3 ViewportToScreenPoint(Vector3 v)
		{
			Rect r = pixelRect;
			return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(ScreenToViewportPoint(s));

		public Vector3 WorldToScreenPoint(Vector3 p) => ViewportToScreenPoint(WorldToViewportPoint(p));

		public Ray ScreenPointToRay(Vector3 s)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane));
			Vector3 dir = orthographic ? transform.forward : (near - transform.position).normalized;
			return new Ray(near, dir);
		}

		public Ray ViewportPointToRay(Vector3 v) => ScreenPointToRay(ViewportToScreenPoint(v));

		public void Render()
		{
		}
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();
		static readonly Dictionary<string, int> s_ids = new Dictionary<string, int>();
		static readonly Dictionary<int, object> s_globals = new Dictionary<int, object>();

		/// <summary>Every shader name is found (as a blank shader of that name).</summary>
		public static Shader Find(string name)
		{
			if (name == null)
			{
				return null;
			}
			if (!s_shaders.TryGetValue(name, out Shader s))
			{
				s = new Shader { name = name };
				s_shaders[name] = s;
			}
			return s;
		}

		public static int PropertyToID(string name)
		{
			if (!s_ids.TryGetValue(name, out int id))
			{
				id = s_ids.Count + 1;
				s_ids[name] = id;
			}
			return id;
		}

		public bool isSupported => true;
		public int renderQueue => 2000;

		public static void SetGlobalFloat(string name, float value) => s_globals[PropertyToID(name)] = value;
		public static void SetGlobalFloat(int id, float value) => s_globals[id] = value;
		public static void SetGlobalColor(string name, Color value) => s_globals[PropertyToID(name)] = value;
		public static void SetGlobalVector(string name, Vector4 value) => s_globals[PropertyToID(name)] = value;
		public static void SetGlobalTexture(string name, Texture value) => s_globals[PropertyToID(name)] = value;
		public static float GetGlobalFloat(string name) => s_globals.TryGetValue(PropertyToID(name), out object v) && v is float f ? f : 0f;
	}

	/// <summary>A material: a shader and a store of named properties.</summary>
	public class Material : Object
	{
		Dictionary<string, object> m_props = new Dictionary<string, object>();

		public Material(Shader shader)
		{
			this.shader = shader;
			name = "";
		}

		public Material(Material source)
		{
			shader = source.shader;
			m_props = new Dictionary<string, object>(source.m_props);
			renderQueue = source.renderQueue;
			name = source.name;
		}

		internal Material() : this(Shader.Find("Standard"))
		{
		}

		internal override Object CloneAsset()
		{
			Material copy = (Material)base.CloneAsset();
			copy.m_props = new Dictionary<string, object>(m_props);
			return copy;
		}

		public Shader shader { get; set; }
		public int renderQueue { get; set; } = 2000;
		public string[] shaderKeywords { get; set; } = new string[0];

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public Vector2 mainTextureOffset
		{
			get { return GetTextureOffset("_MainTex"); }
			set { SetTextureOffset("_MainTex", value); }
		}

		public Vector2 mainTextureScale
		{
			get { return GetTextureScale("_MainTex"); }
			set { SetTextureScale("_MainTex", value); }
		}

		T Get<T>(string name, T fallback) => m_props.TryGetValue(name, out object v) && v is T t ? t : fallback;

		public bool HasProperty(string name) => true;
		public void SetFloat(string name, float value) => m_props[name] = value;
		public void SetFloat(int id, float value) => m_props["#" + id] = value;
		public float GetFloat(string name) => Get(name, 0f);
		public void SetInt(string name, int value) => m_props[name] = (float)value;
		public int GetInt(string name) => (int)Get(name, 0f);
		public void SetColor(string name, Color value) => m_props[name] = value;
		public void SetColor(int id, Color value) => m_props["#" + id] = value;
		public Color GetColor(string name) => Get(name, Color.white);
		public void SetVector(string name, Vector4 value) => m_props[name] = value;
		public Vector4 GetVector(string name) => Get(name, Vector4.zero);
		public void SetTexture(string name, Texture value) => m_props[name] = value;
		public void SetTexture(int id, Texture value) => m_props["#" + id] = value;
		public Texture GetTexture(string name) => Get<Texture>(name, null);
		public void SetTextureOffset(string name, Vector2 value) => m_props[name + "_ST_offset"] = value;
		public Vector2 GetTextureOffset(string name) => Get(name + "_ST_offset", Vector2.zero);
		public void SetTextureScale(string name, Vector2 value) => m_props[name + "_ST_scale"] = value;
		public Vector2 GetTextureScale(string name) => Get(name + "_ST_scale", Vector2.one);
		public void EnableKeyword(string keyword) => m_props["kw:" + keyword] = true;
		public void DisableKeyword(string keyword) => m_props.Remove("kw:" + keyword);
		public bool IsKeywordEnabled(string keyword) => m_props.ContainsKey("kw:" + keyword);
		public void CopyPropertiesFromMaterial(Material mat) => m_props = new Dictionary<string, object>(mat.m_props);
	}

	public enum TextureFormat
	{
		Alpha8 = 1,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5
	}

	public enum TextureWrapMode
	{
		Repeat,
		Clamp
	}

	public enum FilterMode
	{
		Point,
		Bilinear,
		Trilinear
	}

	public class Texture : Object
	{
		public virtual int width { get; set; } = 2;
		public virtual int height { get; set; } = 2;
		public TextureWrapMode wrapMode { get; set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public int anisoLevel { get; set; } = 1;
		public Vector2 texelSize => new Vector2(1f / width, 1f / height);
	}

	/// <summary>A texture that keeps its pixels (blank white unless set).</summary>
	public class Texture2D : Texture
	{
		Color32[] m_pixels;
		int m_w;
		int m_h;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipmap)
		{
			Resize(width, height);
			format = textureFormat;
		}

		internal Texture2D() : this(2, 2)
		{
		}

		internal override Object CloneAsset()
		{
			Texture2D copy = (Texture2D)base.CloneAsset();
			copy.m_pixels = (Color32[])m_pixels.Clone();
			return copy;
		}

		public TextureFormat format { get; private set; }

		public override int width
		{
			get { return m_w; }
			set { }
		}

		public override int height
		{
			get { return m_h; }
			set { }
		}

		public bool Resize(int width, int height)
		{
			m_w = Math.Max(1, width);
			m_h = Math.Max(1, height);
			m_pixels = Enumerable.Repeat(new Color32(255, 255, 255, 255), m_w * m_h).ToArray();
			return true;
		}

		public Color GetPixel(int x, int y) => m_pixels[Mathf.Clamp(y, 0, m_h - 1) * m_w + Mathf.Clamp(x, 0, m_w - 1)];

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < m_w && y < m_h)
			{
				m_pixels[y * m_w + x] = color;
			}
		}

		public Color[] GetPixels() => m_pixels.Select(p => (Color)p).ToArray();
		public void SetPixels(Color[] colors) => m_pixels = colors.Select(c => (Color32)c).ToArray();
		public Color32[] GetPixels32() => (Color32[])m_pixels.Clone();
		public void SetPixels32(Color32[] colors) => m_pixels = (Color32[])colors.Clone();

		public void Apply()
		{
		}

		public void Apply(bool updateMipmaps)
		{
		}

		public void ReadPixels(Rect source, int destX, int destY)
		{
		}

		/// <summary>Takes the size of a PNG (its pixels stay blank); false for data that isn't a PNG.</summary>
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
			{
				return false;
			}
			Resize(data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19], data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23]);
			return true;
		}

		/// <summary>Encodes the pixels as a PNG image (RGBA, 8 bit).</summary>
		public byte[] EncodeToPNG()
		{
			MemoryStream raw = new MemoryStream();
			for (int y = m_h - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < m_w; x++)
				{
					Color32 c = m_pixels[y * m_w + x];
					raw.Write(new[] { c.r, c.g, c.b, c.a }, 0, 4);
				}
			}
			MemoryStream z = new MemoryStream();
			using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true))
			{
				raw.Position = 0;
				raw.CopyTo(zs);
			}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] ihdr = new byte[13];
			WriteBE(ihdr, 0, (uint)m_w);
			WriteBE(ihdr, 4, (uint)m_h);
			ihdr[8] = 8;
			ihdr[9] = 6;
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void WriteBE(byte[] b, int at, uint v)
		{
			b[at] = (byte)(v >> 24);
			b[at + 1] = (byte)(v >> 16);
			b[at + 2] = (byte)(v >> 8);
			b[at + 3] = (byte)v;
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] head = new byte[8];
			WriteBE(head, 0, (uint)data.Length);
			for (int i = 0; i < 4; i++)
			{
				head[4 + i] = (byte)type[i];
			}
			s.Write(head, 0, 8);
			s.Write(data, 0, data.Length);
			uint crc = 0xffffffff;
			foreach (byte b in head.Skip(4).Concat(data))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
				{
					crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
				}
			}
			byte[] tail = new byte[4];
			WriteBE(tail, 0, ~crc);
			s.Write(tail, 0, 4);
		}
	}

	public enum RenderTextureFormat
	{
		ARGB32 = 0,
		Depth = 1,
		Default = 7
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
		}

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth)
		{
		}

		public static RenderTexture active { get; set; }

		public bool Create() => true;

		public void Release()
		{
		}
	}

	/// <summary>A movie texture that plays nothing but keeps its state.</summary>
	public class MovieTexture : Texture
	{
		public float duration { get; set; } = 1f;
		public bool isPlaying { get; private set; }
		public bool isReadyToPlay => true;
		public bool loop { get; set; }
		public void Play() => isPlaying = true;
		public void Pause() => isPlaying = false;
		public void Stop() => isPlaying = false;
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Rect textureRect => rect;
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100f;
		public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f));

		internal Sprite()
		{
			texture = new Texture2D(2, 2);
			rect = new Rect(0f, 0f, 2f, 2f);
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return Create(texture, rect, pivot, 100f);
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture?.name ?? "" };
		}
	}

	public struct Bounds
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; }

		public Bounds(Vector3 center, Vector3 size)
		{
			this.center = center;
			this.size = size;
		}

		public Vector3 extents => size * 0.5f;
		public Vector3 min => center - extents;
		public Vector3 max => center + extents;

		public bool Contains(Vector3 p) => p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z;

		public void Encapsulate(Vector3 p)
		{
			Vector3 lo = Vector3.Min(min, p), hi = Vector3.Max(max, p);
			center = (lo + hi) * 0.5f;
			size = hi - lo;
		}
	}

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Color[] colors { get; set; } = new Color[0];
		public Color32[] colors32 { get; set; } = new Color32[0];
		public int[] triangles { get; set; } = new int[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public int vertexCount => vertices.Length;
		public Bounds bounds { get; set; }

		public void Clear()
		{
			vertices = new Vector3[0];
			uv = new Vector2[0];
			colors = new Color[0];
			triangles = new int[0];
		}

		public void RecalculateBounds()
		{
		}

		public void RecalculateNormals()
		{
		}

		public void MarkDynamic()
		{
		}
	}

	public class MeshFilter : Component
	{
		Mesh m_mesh;

		public Mesh sharedMesh { get; set; }

		public Mesh mesh
		{
			get
			{
				if (m_mesh is null)
				{
					m_mesh = sharedMesh is null ? new Mesh() : (Mesh)Instantiate(sharedMesh);
				}
				return m_mesh;
			}
			set { m_mesh = value; }
		}
	}

	/// <summary>A renderer: enabled state, sorting and materials (material/materials give own copies, as the engine does).</summary>
	public class Renderer : Component
	{
		Material[] m_shared = new Material[0];
		bool m_instanced;

		public bool enabled { get; set; } = true;
		public bool isVisible => enabled && gameObject.activeInHierarchy;
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public int sortingLayerID { get; set; }
		public bool receiveShadows { get; set; } = true;
		public bool castShadows { get; set; } = true;
		public Bounds bounds => new Bounds(transform.position, Vector3.zero);

		public Material[] sharedMaterials
		{
			get { return (Material[])m_shared.Clone(); }
			set
			{
				m_shared = value == null ? new Material[0] : (Material[])value.Clone();
				m_instanced = false;
			}
		}

		public Material sharedMaterial
		{
			get { return m_shared.Length > 0 ? m_shared[0] : null; }
			set { sharedMaterials = new[] { value }; }
		}

		public Material[] materials
		{
			get
			{
				if (!m_instanced)
				{
					m_shared = m_shared.Select(m => m is null ? null : new Material(m)).ToArray();
					m_instanced = true;
				}
				return (Material[])m_shared.Clone();
			}
			set { sharedMaterials = value; }
		}

		public Material material
		{
			get
			{
				if (m_shared.Length == 0)
				{
					m_shared = new[] { new Material() };
				}
				return materials[0];
			}
			set { sharedMaterial = value; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
		public Transform[] bones { get; set; } = new Transform[0];
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }
		public bool flipY { get; set; }
	}

	public class LineRenderer : Renderer
	{
	}

	public struct LOD
	{
		public float screenRelativeTransitionHeight;
		public float fadeTransitionWidth;
		public Renderer[] renderers;

		public LOD(float screenRelativeTransitionHeight, Renderer[] renderers)
		{
			this.screenRelativeTransitionHeight = screenRelativeTransitionHeight;
			this.renderers = renderers;
			fadeTransitionWidth = 0f;
		}
	}

	public class LODGroup : Component
	{
		LOD[] m_lods = new LOD[0];

		public bool enabled { get; set; } = true;
		public int lodCount => m_lods.Length;
		public LOD[] GetLODs() => (LOD[])m_lods.Clone();
		public void SetLODs(LOD[] lods) => m_lods = (LOD[])lods.Clone();

		public void RecalculateBounds()
		{
		}

		public void ForceLOD(int index)
		{
		}
	}

	public class Font : Object
	{
		public Material material { get; set; } = new Material();
		public int fontSize { get; set; } = 16;
		public bool dynamic => true;

		public Font()
		{
		}

		public Font(string name)
		{
			this.name = name;
		}

		public void RequestCharactersInTexture(string characters, int size, FontStyle style)
		{
		}

		public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style)
		{
			info = new CharacterInfo { advance = size / 2, glyphWidth = size / 2, glyphHeight = size, size = size, style = style };
			return true;
		}
	}

	public enum FontStyle
	{
		Normal,
		Bold,
		Italic,
		BoldAndItalic
	}

	public struct CharacterInfo
	{
		public int advance;
		public int glyphWidth;
		public int glyphHeight;
		public int size;
		public FontStyle style;
	}
}
