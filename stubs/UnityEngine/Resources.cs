// Stand-in for the Unity engine's Resources and TextAsset. Shipped data files (json, txt, bytes,
// csv) under the data root load as TextAssets; everything else (prefabs, textures, sounds, movies)
// loads as a blank placeholder (see Placeholders).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] m_bytes;

		public TextAsset() : this("")
		{
		}

		public TextAsset(string text)
		{
			m_bytes = Encoding.UTF8.GetBytes(text ?? "");
		}

		internal TextAsset(byte[] bytes)
		{
			m_bytes = bytes;
		}

		public string text
		{
			get
			{
				bool bom = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF;
				return bom ? Encoding.UTF8.GetString(m_bytes, 3, m_bytes.Length - 3) : Encoding.UTF8.GetString(m_bytes);
			}
		}

		public override string ToString() => text;
	}

	public class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	public static class Resources
	{
		static readonly string[] s_textExtensions = { ".json", ".txt", ".bytes", ".csv" };
		static readonly Dictionary<(string, Type), Object> s_cache = new Dictionary<(string, Type), Object>();
		static string s_root;

		/// <summary>
		/// What an untyped Load of a path without a data file gives: the type of the longest matching
		/// path prefix here (e.g. "Texture/" → typeof(Texture2D)), else a GameObject.
		/// </summary>
		public static readonly Dictionary<string, Type> PlaceholderTypes = new Dictionary<string, Type>();

		/// <summary>
		/// The folder that holds the shipped data. Default: the first "002_Wizard/Resources" found
		/// walking up from the program's folder.
		/// </summary>
		public static string DataRoot
		{
			get
			{
				if (s_root == null)
				{
					for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
					{
						string p = Path.Combine(d.FullName, "002_Wizard", "Resources");
						if (Directory.Exists(p))
						{
							s_root = p;
							break;
						}
					}
					s_root = s_root ?? Path.Combine(AppContext.BaseDirectory, "Resources");
				}
				return s_root;
			}
			set
			{
				s_root = value;
				s_cache.Clear();
				Placeholders.Reset();
			}
		}

		/// <summary>The data file for a resource path ("a/b" → "a/b.json" ...), or null.</summary>
		static string FindFile(string path)
		{
			string basePath = Path.Combine(DataRoot, path.Replace('\\', '/').TrimStart('/'));
			if (File.Exists(basePath))
			{
				return basePath;
			}
			foreach (string ext in s_textExtensions)
			{
				if (File.Exists(basePath + ext))
				{
					return basePath + ext;
				}
			}
			return null;
		}

		public static Object Load(string path) => Load(path, typeof(Object));

		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null)
			{
				return null;
			}
			Type type = systemTypeInstance ?? typeof(Object);
			if (s_cache.TryGetValue((path, type), out Object cached) && !(cached is null) && !cached.m_destroyed)
			{
				return cached;
			}
			Object asset = null;
			if (type.IsAssignableFrom(typeof(TextAsset)))
			{
				string file = FindFile(path);
				if (file != null)
				{
					asset = new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
				}
				else if (type == typeof(TextAsset))
				{
					Debug.LogWarning("Resources: no data file for '" + path + "'; a blank TextAsset stands in.");
				}
			}
			if (asset is null)
			{
				if (type == typeof(Object) && Placeholders.IsListedPrefab(path))
				{
					type = typeof(GameObject);
				}
				if (type == typeof(Object))
				{
					type = PlaceholderTypes.Where(kv => path.StartsWith(kv.Key, StringComparison.Ordinal))
						.OrderByDescending(kv => kv.Key.Length).Select(kv => kv.Value).FirstOrDefault() ?? typeof(GameObject);
				}
				asset = Placeholders.CreateAsset(type, Path.GetFileName(path.TrimEnd('/')), path);
			}
			s_cache[(path, systemTypeInstance ?? typeof(Object))] = asset;
			return asset;
		}

		internal static void ClearCache()
		{
			s_cache.Clear();
		}

		public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));

		public static ResourceRequest LoadAsync(string path, Type type)
		{
			ResourceRequest req = new ResourceRequest { asset = Load(path, type) };
			req.Complete();
			return req;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			op.Complete();
			return op;
		}
	}
}
