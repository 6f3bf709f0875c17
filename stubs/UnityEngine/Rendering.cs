// Stand-in for the Unity engine's rendering types: Camera (with its screen/world math), renderers,
// materials (property stores), shaders, textures, meshes, sprites, fonts, LOD groups. Nothing is
// drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		float m_aspect = -1f;

		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		Rect pixelRect => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);

		public float aspect
		{
			get { return m_aspect > 0f ? m_aspect : (pixelRect.height == 0f ? 1f : pixelRect.width / pixelRect.height); }
			set { m_aspect = value; }
		}

		public void ResetAspect()
		{
			m_aspect = -1f;
		}

		/// <summary>The first enabled camera tagged MainCamera on an active object.</summary>
		public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

		/// <summary>Half the view's height and width at distance z from the camera.</summary>
		void HalfExtents(float z, out float hw, out float hh)
		{
			hh = orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
			hw = hh * aspect;
		}

		Vector3 ViewportToWorldPoint(Vector3 v)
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

		Vector3 ViewportToScreenPoint(Vector3 v)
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
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

		/// <summary>Every shader name is found (as a blank shader of that name).</summary>
		public static Shader Find(string name)
		{
			// Unity gives null for a shader name it doesn't know; here every non-null name is
			// found, and the same cached blank Shader is returned for that name each time.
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
	}

	/// <summary>A material: a shader and a store of named properties.</summary>
	public class Material : Object
	{
		Dictionary<string, object> m_props = new Dictionary<string, object>();

		public Material(Material source)
		{
			shader = source.shader;
			m_props = new Dictionary<string, object>(source.m_props);
			name = source.name;
		}

		internal Material()
		{
			shader = Shader.Find("Standard");
		}

		internal override Object CloneAsset()
		{
			Material copy = (Material)base.CloneAsset();
			copy.m_props = new Dictionary<string, object>(m_props);
			return copy;
		}

		public Shader shader { get; set; }

		T Get<T>(string name, T fallback) => m_props.TryGetValue(name, out object v) && v is T t ? t : fallback;

		public Color color
		{
			get { return Get("_Color", Color.white); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return Get<Texture>("_MainTex", null); }
			set { SetTexture("_MainTex", value); }
		}

		public Vector2 mainTextureOffset
		{
			get { return Get("_MainTex_offset", Vector2.zero); }
			set { m_props["_MainTex_offset"] = value; }
		}

		public Vector2 mainTextureScale
		{
			get { return Get("_MainTex_scale", Vector2.one); }
			set { m_props["_MainTex_scale"] = value; }
		}

		public void SetInt(string name, int value) => m_props[name] = value;
		public void SetColor(string name, Color value) => m_props[name] = value;
		public void SetTexture(string name, Texture value) => m_props[name] = value;
	}

	public class Texture : Object
	{
		public virtual int width { get; set; } = 2;
		public virtual int height { get; set; } = 2;
	}

	/// <summary>A texture that keeps its pixels (blank white unless set).</summary>
	public class Texture2D : Texture
	{
		Color32[] m_pixels;
		int m_w;
		int m_h;

		public Texture2D(int width, int height)
		{
			Resize(width, height);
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

		void Resize(int width, int height)
		{
			m_w = Math.Max(1, width);
			m_h = Math.Max(1, height);
			m_pixels = Enumerable.Repeat(new Color32(255, 255, 255, 255), m_w * m_h).ToArray();
		}

		/// <summary>Takes the size of a PNG (its pixels stay blank); false for data that isn't a PNG.</summary>
		public bool LoadImage(byte[] data)
		{
			// Unity's LoadImage also takes JPG data and decodes the pixels; here JPG data gives
			// false, and only the PNG header's width and height are read, as big-endian ints from
			// bytes 16-19 and 20-23.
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

		internal Sprite()
		{
			texture = new Texture2D(2, 2);
			rect = new Rect(0f, 0f, 2f, 2f);
		}

		/// <summary>
		/// The pivot argument is ignored and not kept, unlike Unity, which stores it on the sprite.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, rect = rect, name = texture?.name ?? "" };
		}
	}

	public class Mesh : Object
	{
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
	}

	/// <summary>A renderer: enabled state, sorting and materials (material/materials give own copies, as the engine does).</summary>
	public class Renderer : Component
	{
		Material[] m_shared = new Material[0];
		bool m_instanced;

		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";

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
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public struct LOD
	{
		public Renderer[] renderers;
	}

	public class LODGroup : Component
	{
		readonly LOD[] m_lods = new LOD[0];

		/// <summary>
		/// Always gives an empty array, since nothing here ever fills m_lods; Unity gives the LODs
		/// set on the group.
		/// </summary>
		public LOD[] GetLODs() => (LOD[])m_lods.Clone();
	}

	public class Font : Object
	{
	}
}
