// Stand-in for the Unity engine's GameObject: components, activation, tags and layers, finding,
// and SendMessage/BroadcastMessage by reflection. Placeholder objects (blank loaded assets) get
// the component that is asked of them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal Transform m_transform;
		internal bool m_activeSelf = true;
		internal bool m_dontDestroyOnLoad;
		/// <summary>An asset (a loaded prefab) lives outside the scene: no life cycle, not found.</summary>
		internal bool m_isAsset;
		/// <summary>-1 for a real object; else the depth of a blank placeholder below its loaded root.</summary>
		internal int m_placeholderDepth = -1;
		internal SceneManagement.Scene m_scene;
		/// <summary>When it was last shown, on the instance ids' count.</summary>
		internal int m_shownAt;
		string m_tag = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, false)
		{
		}

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			m_isAsset = asset;
			m_transform = new Transform();
			m_transform.m_go = this;
			m_components.Add(m_transform);
			if (!asset)
			{
				Engine.Register(this);
			}
		}

		public Transform transform
		{
			get { return m_transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return m_activeSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_transform; !(t is null); t = t.m_parent)
				{
					if (!t.m_go.m_activeSelf)
					{
						return false;
					}
				}
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (m_activeSelf == value || m_destroyed)
			{
				return;
			}
			m_activeSelf = value;
			m_shownAt = value ? System.Threading.Interlocked.Increment(ref s_nextId) : m_shownAt;
			Engine.SyncTree(this);
		}

		public string tag
		{
			get { return m_tag; }
			// This stub accepts any string, unlike Unity, which rejects a tag that is not defined
			// in the tag manager with an error.
			set { m_tag = value; }
		}

		public bool CompareTag(string tag)
		{
			// This stub only compares the strings, unlike Unity, which reports an error for a tag
			// that is not defined.
			return m_tag == tag;
		}

		/// <summary>
		/// This stub takes any int, unlike Unity, which only accepts layers 0 to 31 and logs an
		/// error for others.
		/// </summary>
		public int layer { get; set; }

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform))
			{
				return m_transform;
			}
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
				{
					if (t != null && t != componentType && !t.IsAbstract && GetComponent(t) is null)
					{
						AddComponent(t);
					}
				}
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.m_go = this;
			m_components.Add(c);
			if (m_placeholderDepth >= 0)
			{
				Placeholders.Fill(c);
			}
			Engine.OnComponentAdded(c);
			return c;
		}

		internal Component FindComponent(Type type)
		{
			foreach (Component c in m_components)
			{
				if (type.IsInstanceOfType(c) && !c.m_destroyed)
				{
					return c;
				}
			}
			return null;
		}

		/// <summary>A placeholder object gains the concrete component asked of it.</summary>
		internal Component FindOrAddOnPlaceholder(Type type)
		{
			if (m_placeholderDepth >= 0 && !m_destroyed && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.ContainsGenericParameters)
			{
				return AddComponent(type);
			}
			return null;
		}

		public T GetComponent<T>()
		{
			Component c = GetComponent(typeof(T));
			return c is null ? default(T) : (T)(object)c;
		}

		public Component GetComponent(Type type)
		{
			// Unity returns null when no such component exists; here a placeholder object adds one
			// instead.
			return FindComponent(type) ?? FindOrAddOnPlaceholder(type);
		}

		public T[] GetComponents<T>()
		{
			return m_components.Where(c => c is T && !c.m_destroyed).Cast<T>().ToArray();
		}

		/// <summary>
		/// Without includeInactive, children switched off are skipped with theirs; the object asked
		/// answers for itself and its children even where it or its parents are off.
		/// </summary>
		internal void CollectInChildren(Type type, bool includeInactive, List<Component> results, bool firstOnly)
		{
			foreach (Component c in m_components)
			{
				if (type.IsInstanceOfType(c) && !c.m_destroyed)
				{
					results.Add(c);
					if (firstOnly)
					{
						return;
					}
				}
			}
			foreach (Transform child in m_transform.m_children.ToArray())
			{
				if (includeInactive || child.m_go.activeSelf)
				{
					child.m_go.CollectInChildren(type, includeInactive, results, firstOnly);
				}
				if (firstOnly && results.Count > 0)
				{
					return;
				}
			}
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			Component c = GetComponentInChildren(typeof(T), includeInactive);
			return c is null ? default(T) : (T)(object)c;
		}

		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			List<Component> found = new List<Component>();
			CollectInChildren(type, includeInactive, found, true);
			return found.Count > 0 ? found[0] : FindOrAddOnPlaceholder(type);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<Component> found = new List<Component>();
			CollectInChildren(typeof(T), includeInactive, found, false);
			return found.Cast<T>().ToArray();
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = m_transform; !(t is null); t = t.m_parent)
			{
				if (t.m_go.activeInHierarchy)
				{
					Component c = t.m_go.FindComponent(typeof(T));
					if (!(c is null))
					{
						return (T)(object)c;
					}
				}
			}
			return default(T);
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!activeInHierarchy)
			{
				return;
			}
			if (!Messages.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		/// <summary>Finds an active object by name, or by a path from a root ("a/b/c").</summary>
		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string path = name.TrimStart('/');
				string first = path.Split('/')[0];
				string rest = path.Length > first.Length ? path.Substring(first.Length + 1) : "";
				foreach (GameObject root in Engine.LiveObjects())
				{
					if (root.m_transform.m_parent is null && root.name == first && root.activeInHierarchy)
					{
						Transform t = rest.Length == 0 ? root.m_transform : root.m_transform.Find(rest);
						if (!(t is null) && t.m_go.activeInHierarchy)
						{
							return t.m_go;
						}
					}
				}
				return null;
			}
			foreach (GameObject go in Engine.LiveObjects())
			{
				if (go.name == name && go.activeInHierarchy)
				{
					return go;
				}
			}
			return null;
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}

	/// <summary>Calls a named method on each MonoBehaviour of an object (SendMessage), starting it if it is a coroutine.</summary>
	internal static class Messages
	{
		public static bool Send(GameObject go, string methodName, object value)
		{
			bool any = false;
			foreach (Component c in go.m_components.ToArray())
			{
				if (!(c is MonoBehaviour) || c.m_destroyed)
				{
					continue;
				}
				MethodInfo m = Engine.FindMethod(c.GetType(), methodName);
				if (m == null)
				{
					continue;
				}
				any = true;
				ParameterInfo[] ps = m.GetParameters();
				object[] args = ps.Length == 0 ? null : new object[] { value };
				// A message that is a coroutine is started, as the engine does.
				if (Engine.Call(c, m, args) is System.Collections.IEnumerator routine)
				{
					((MonoBehaviour)c).StartCoroutine(routine);
				}
			}
			return any;
		}
	}
}
