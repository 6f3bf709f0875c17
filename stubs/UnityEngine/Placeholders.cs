// Blank placeholders for the assets that can't be had (prefabs, textures, sounds, movies): a
// placeholder GameObject gets the component that the code asks of it (GetComponent on it adds the
// component), and a component added to one gets blank objects in its serialized fields, named
// after the field (GameObjects and components as children of the owner, a few levels deep; a
// field named "...prefab..." or "...original..." gets an object outside the scene, as a prefab
// is), so a screen opens
// with nothing drawn. The shipped prefab list (prefabs.txt under the data root) says, per prefab
// path, which of the game's components a prefab carries and how many blank items its serialized
// lists hold, and which of its buttons call which of the component's methods when clicked (the
// prefab's wired click events): "path<TAB>Component,Component<TAB>field=count ...<TAB>field:Method
// ..." ('#' starts a comment; '-' for an empty column; "field.inner=count" sizes the lists of
// what a field holds, "field.N.inner=count" those of its item N only; the path "*" sizes the
// lists of every placeholder component of the named type).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Placeholders
	{
		/// <summary>Placeholder objects this many levels below a loaded one get no objects in their fields.</summary>
		public const int MaxDepth = 6;

		const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		sealed class PrefabSpec
		{
			public string[] Components;
			public Dictionary<string, int> Lists = new Dictionary<string, int>();
			public Dictionary<string, string> Clicks = new Dictionary<string, string>();
			/// <summary>For path "*": list sizes per component type, for every placeholder component of it.</summary>
			public Dictionary<string, Dictionary<string, int>> TypeLists = new Dictionary<string, Dictionary<string, int>>();
		}

		/// <summary>A prefab's wired click event: a click on this object calls Method on Target.</summary>
		internal sealed class ClickBinding : MonoBehaviour
		{
			public Component Target;
			public string Method;

			public void OnClick()
			{
				MethodInfo m = Target == null ? null : Target.GetType().GetMethod(Method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				if (m == null)
				{
					Debug.LogError("prefabs.txt: no method " + Method + "() on " + (Target == null ? "null" : Target.GetType().Name));
					return;
				}
				m.Invoke(Target, null);
			}
		}

		static Dictionary<string, PrefabSpec> s_prefabs;
		static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();

		/// <summary>Forgets the prefab list (the data root changed).</summary>
		internal static void Reset()
		{
			s_prefabs = null;
		}

		static PrefabSpec FindSpec(string path)
		{
			if (s_prefabs == null)
			{
				s_prefabs = new Dictionary<string, PrefabSpec>();
				string file = Path.Combine(Resources.DataRoot, "prefabs.txt");
				if (File.Exists(file))
				{
					foreach (string raw in File.ReadAllLines(file))
					{
						string[] cols = raw.Split('#')[0].Split('\t');
						if (cols[0].Trim().Length == 0)
						{
							continue;
						}
						PrefabSpec spec = new PrefabSpec();
						spec.Components = cols.Length > 1 ? cols[1].Split(',').Select(c => c.Trim()).Where(c => c.Length > 0).ToArray() : new string[0];
						if (cols.Length > 2)
						{
							foreach (string item in cols[2].Split(' ').Where(i => i.Contains('=')))
							{
								spec.Lists[item.Split('=')[0]] = int.Parse(item.Split('=')[1]);
							}
						}
						if (cols.Length > 3)
						{
							foreach (string item in cols[3].Split(' ').Where(i => i.Contains(':')))
							{
								spec.Clicks[item.Split(':')[0]] = item.Split(':')[1];
							}
						}
						if (cols[0].Trim() == "*")
						{
							// "*<TAB>Type<TAB>field=count": every placeholder component of that type.
							PrefabSpec any = s_prefabs.TryGetValue("*", out PrefabSpec known) ? known : new PrefabSpec();
							foreach (string type in spec.Components)
							{
								any.TypeLists[type] = spec.Lists;
							}
							spec = any;
						}
						s_prefabs[cols[0].Trim()] = spec;
					}
				}
			}
			s_prefabs.TryGetValue(path.Replace('\\', '/').Trim('/'), out PrefabSpec found);
			return found;
		}

		/// <summary>Whether the prefab list names this path.</summary>
		public static bool IsListedPrefab(string path)
		{
			return FindSpec(path) != null;
		}

		/// <summary>The component type of this name in the loaded assemblies.</summary>
		static Type FindType(string name)
		{
			if (!s_types.TryGetValue(name, out Type type))
			{
				type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a =>
				{
					try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); }
				}).FirstOrDefault(t => typeof(Component).IsAssignableFrom(t) && (t.FullName == name || t.Name == name));
				s_types[name] = type;
			}
			if (type == null)
			{
				Debug.LogWarning("prefabs.txt: no component type '" + name + "'");
			}
			return type;
		}

		/// <summary>A blank asset of the asked type: a placeholder GameObject (with the component when one is asked) or a blank texture, material ...</summary>
		public static Object CreateAsset(Type type, string name) => CreateAsset(type, name, null);

		/// <summary>As above; a GameObject for a prefab path that the prefab list names gets its components and list items.</summary>
		public static Object CreateAsset(Type type, string name, string path)
		{
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				GameObject go = new GameObject(name, true) { m_placeholderDepth = 0 };
				PrefabSpec spec = path == null ? null : FindSpec(path);
				if (spec != null)
				{
					List<Component> added = new List<Component>();
					foreach (Type t in spec.Components.Select(FindType).Where(t => t != null && !t.IsAbstract))
					{
						Component c = go.AddComponent(t);
						FillLists(c, spec.Lists);
						added.Add(c);
					}
					BindClicks(go, added, spec.Clicks);
				}
				return type == typeof(GameObject) ? (Object)go : go.GetComponent(type);
			}
			if (type == typeof(Texture))
			{
				type = typeof(Texture2D);
			}
			if (type == typeof(Shader))
			{
				return Shader.Find(name);
			}
			Object o = type.IsAbstract ? null : Cloner.CreateInstance(type) as Object;
			if (!(o is null))
			{
				o.name = name;
			}
			return o;
		}

		/// <summary>Gives a component added to a placeholder blank values in its serialized fields.</summary>
		public static void Fill(Component c)
		{
			FillFields(c, c.GetType(), c.gameObject, 0);
			if (FindSpec("*") is PrefabSpec any && any.TypeLists.TryGetValue(c.GetType().Name, out Dictionary<string, int> lists))
			{
				FillLists(c, lists);
			}
		}

		/// <summary>Puts the listed number of blank items into a component's serialized lists and arrays.</summary>
		static void FillLists(Component c, Dictionary<string, int> lists)
		{
			FillLists(c, c.GetType(), c.gameObject, lists);
		}

		/// <summary>
		/// Puts the listed number of blank items into the target's serialized lists and arrays
		/// ("field=count"); "field.inner=count" does the same for the lists of what the field holds
		/// (each item of a list, or the one object).
		/// </summary>
		static void FillLists(object target, Type type, GameObject owner, Dictionary<string, int> lists)
		{
			for (Type t = type; t != null && t.Assembly != typeof(Object).Assembly && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(InstanceFields))
				{
					if (!Cloner.IsSerialized(f))
					{
						continue;
					}
					Type element = f.FieldType.IsArray ? f.FieldType.GetElementType()
						: f.FieldType.IsGenericType && typeof(IList).IsAssignableFrom(f.FieldType) ? f.FieldType.GetGenericArguments()[0] : null;
					if (element != null && lists.TryGetValue(f.Name, out int count))
					{
						IList items = f.FieldType.IsArray ? Array.CreateInstance(element, count) : (IList)Activator.CreateInstance(f.FieldType);
						for (int i = 0; i < count; i++)
						{
							object item = Blank(element, f.Name + i, owner, 0) ?? (element.IsValueType ? Activator.CreateInstance(element) : null);
							if (f.FieldType.IsArray)
							{
								items[i] = item;
							}
							else
							{
								items.Add(item);
							}
						}
						f.SetValue(target, items);
					}
					string prefix = f.Name + ".";
					Dictionary<string, int> inner = lists.Where(kv => kv.Key.StartsWith(prefix, StringComparison.Ordinal))
						.ToDictionary(kv => kv.Key.Substring(prefix.Length), kv => kv.Value);
					if (inner.Count == 0)
					{
						continue;
					}
					object value = f.GetValue(target);
					IEnumerable held = element != null ? value as IEnumerable : new[] { value };
					int index = 0;
					foreach (object item in held ?? new object[0])
					{
						// "field.N.inner=count" is for item N only and wins over "field.inner=count".
						string itemPrefix = index++ + ".";
						Dictionary<string, int> forItem = inner.Where(kv => !char.IsDigit(kv.Key[0])).ToDictionary(kv => kv.Key, kv => kv.Value);
						foreach (KeyValuePair<string, int> kv in inner.Where(kv => kv.Key.StartsWith(itemPrefix, StringComparison.Ordinal)))
						{
							forItem[kv.Key.Substring(itemPrefix.Length)] = kv.Value;
						}
						if (item is Component ic)
						{
							FillLists(ic, ic.GetType(), ic.gameObject, forItem);
						}
						else if (item != null && !(item is Object) && !item.GetType().IsValueType)
						{
							FillLists(item, item.GetType(), owner, forItem);
						}
					}
				}
			}
		}

		/// <summary>
		/// Makes a click on each listed object call the listed method of the prefab's component
		/// that has it. The object is the one a component's field of that name holds, else a new
		/// child of that name (a button the code never names).
		/// </summary>
		static void BindClicks(GameObject go, List<Component> components, Dictionary<string, string> clicks)
		{
			const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			foreach (KeyValuePair<string, string> click in clicks)
			{
				Component target = components.FirstOrDefault(c => c.GetType().GetMethod(click.Value, All, null, Type.EmptyTypes, null) != null);
				if (target is null)
				{
					Debug.LogWarning("prefabs.txt: no component of " + go.name + " has " + click.Value + "()");
					continue;
				}
				GameObject button = null;
				foreach (Component c in components)
				{
					for (Type t = c.GetType(); button is null && t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
					{
						FieldInfo f = t.GetField(click.Key, InstanceFields);
						object v = f?.GetValue(c);
						button = v is Component fc ? fc.gameObject : v as GameObject;
					}
				}
				if (button is null)
				{
					button = new GameObject(click.Key, true) { m_placeholderDepth = 1 };
					button.m_transform.m_parent = go.m_transform;
					go.m_transform.m_children.Add(button.m_transform);
				}
				ClickBinding binding = (ClickBinding)button.AddComponent(typeof(ClickBinding));
				binding.Target = target;
				binding.Method = click.Value;
			}
		}

		static void FillFields(object target, Type type, GameObject owner, int nesting)
		{
			for (Type t = type; t != null && t.Assembly != typeof(Object).Assembly && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(InstanceFields))
				{
					if (Cloner.IsSerialized(f) && f.GetValue(target) == null)
					{
						object v = Blank(f.FieldType, f.Name, owner, nesting);
						if (v != null)
						{
							f.SetValue(target, v);
						}
					}
				}
			}
		}

		static object Blank(Type type, string name, GameObject owner, int nesting)
		{
			if (type == typeof(string))
			{
				return "";
			}
			if (type.IsArray)
			{
				return Array.CreateInstance(type.GetElementType(), 0);
			}
			if (typeof(IList).IsAssignableFrom(type))
			{
				return Activator.CreateInstance(type);
			}
			if (typeof(Object).IsAssignableFrom(type))
			{
				if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
				{
					// A field of a game script's type that the owner or one of its placeholder
					// parents already carries points back at that one (parts of a prefab refer to
					// each other), rather than at a new copy.
					if (type != typeof(GameObject) && type.Assembly != typeof(Object).Assembly)
					{
						for (Transform t = owner.m_transform; !(t is null) && t.m_go.m_placeholderDepth >= 0; t = t.m_parent)
						{
							Component found = t.m_go.FindComponent(type);
							if (!(found is null))
							{
								return found;
							}
						}
					}
					if (owner.m_placeholderDepth >= MaxDepth || type.IsAbstract)
					{
						return null;
					}
					// A field named as a prefab or an original (what the code copies) gets an object outside the scene (like a loaded prefab); others a child.
					bool prefab = name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0 || name.IndexOf("original", StringComparison.OrdinalIgnoreCase) >= 0;
					GameObject child = new GameObject(name, owner.m_isAsset || prefab) { m_placeholderDepth = owner.m_placeholderDepth + 1 };
					if (!prefab)
					{
						child.m_transform.m_parent = owner.m_transform;
						owner.m_transform.m_children.Add(child.m_transform);
					}
					return type == typeof(GameObject) ? (object)child : child.GetComponent(type);
				}
				return CreateAsset(type, name);
			}
			if (!type.IsValueType && Cloner.Marked(type) && nesting < 3)
			{
				object inner = Cloner.CreateInstance(type);
				if (inner != null)
				{
					FillFields(inner, type, owner, nesting + 1);
				}
				return inner;
			}
			return null;
		}
	}
}
