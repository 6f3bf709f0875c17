// Blank placeholders for the assets that can't be had (prefabs, textures, sounds, movies): a
// placeholder GameObject gets the component that the code asks of it (GetComponent on it adds the
// component), and a component added to one gets blank objects in its serialized fields, named
// after the field (GameObjects and components as children of the owner, a few levels deep; a
// field named "...prefab..." or "...original..." gets an object outside the scene, as a prefab
// is; a field of a game script type that the owner or a parent carries gets that one), so a
// screen opens with nothing drawn. The shipped prefab list (prefabs.txt under the data root)
// says, per prefab path, which of the game's components a prefab carries, how many blank items
// its serialized lists hold, and which of its buttons call which methods when clicked (the
// prefab's wired click events): "path<TAB>Component,Component<TAB>field=count ...<TAB>field:Method
// ..." ('#' starts a comment; '-' for an empty column). "field.inner=count" sizes the lists of
// what a field holds, "field.N.inner=count" those of its item N only ("field=N" sets an enum
// field to value N); the path "*" sizes the lists of every placeholder component of the type
// named; "field:Type.Method" calls the Type component found on the button or its parents when
// clicked; "field@Parent" puts the field's object under a child of the root named Parent
// ("field@" takes it out of the tree: a prefab of its own that the field refers to); "Child+Type"
// gives the root a child of that name with a component of that type (in both, a first path part
// naming a field of the root's components is the object that field holds: "field/child+Type");
// "a.b,c@Parent" moves the fields b and c of what a holds; "!path" starts that object inactive.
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
			/// <summary>"field@Parent": the field's object sits under a child of the root named Parent.</summary>
			public Dictionary<string, string> Parents = new Dictionary<string, string>();
			/// <summary>"Child+Type": the object a field of that name holds (e.g. a prefab), else a child of the root of that name, carries a component of that type.</summary>
			public List<KeyValuePair<string, string>> Children = new List<KeyValuePair<string, string>>();
			/// <summary>"!path": the object at that path starts inactive (a part the code shows when opened).</summary>
			public List<string> Inactive = new List<string>();
			/// <summary>For path "*": list sizes per component type, for every placeholder component of it.</summary>
			public Dictionary<string, Dictionary<string, int>> TypeLists = new Dictionary<string, Dictionary<string, int>>();
			/// <summary>For path "*": the children's components, parents and clicks per component type, for every placeholder component of it.</summary>
			public Dictionary<string, PrefabSpec> TypeSpecs = new Dictionary<string, PrefabSpec>();
		}

		/// <summary>
		/// A prefab's wired click event: a click on this object calls Method on Target, or, with
		/// TargetType, on the component of that type this object or a parent carries when clicked.
		/// </summary>
		internal sealed class ClickBinding : MonoBehaviour
		{
			public Component Target;
			public string TargetType;
			public string Method;

			public void OnClick()
			{
				if (!string.IsNullOrEmpty(TargetType))
				{
					for (Transform t = transform; Target == null && !(t is null); t = t.m_parent)
					{
						Target = t.m_go.m_components.FirstOrDefault(c => c.GetType().Name == TargetType && !c.m_destroyed);
					}
				}
				MethodInfo m = Target == null ? null : ClickMethod(Target.GetType(), Method);
				if (m == null)
				{
					Debug.LogError("prefabs.txt: no method " + Method + "() on " + (Target == null ? "null" : Target.GetType().Name));
					return;
				}
				// A handler of one GameObject (a listener's click) gets the button clicked.
				m.Invoke(Target, m.GetParameters().Length == 0 ? null : new object[] { gameObject });
			}
		}

		/// <summary>The click handler of that name: one without parameters, else one of the GameObject clicked.</summary>
		static MethodInfo ClickMethod(Type type, string method)
		{
			const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			return type.GetMethod(method, All, null, Type.EmptyTypes, null) ?? type.GetMethod(method, All, null, new[] { typeof(GameObject) }, null);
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
						spec.Components = cols.Length > 1 ? cols[1].Split(',').Select(c => c.Trim()).Where(c => c.Length > 0 && c != "-").ToArray() : new string[0];
						if (cols.Length > 2)
						{
							foreach (string item in cols[2].Split(' ').Where(i => i.Contains('=')))
							{
								spec.Lists[item.Split('=')[0]] = int.Parse(item.Split('=')[1]);
							}
							foreach (string item in cols[2].Split(' ').Where(i => i.Contains('@')))
							{
								// "a.b,c@Parent": the fields b and c of what a holds, under one parent.
								string key = item.Split('@')[0], holder = key.Substring(0, key.LastIndexOf('.') + 1);
								foreach (string field in key.Substring(holder.Length).Split(','))
								{
									spec.Parents[holder + field] = item.Split('@')[1];
								}
							}
							foreach (string item in cols[2].Split(' ').Where(i => i.Contains('+')))
							{
								spec.Children.Add(new KeyValuePair<string, string>(item.Split('+')[0], item.Split('+')[1]));
							}
							spec.Inactive.AddRange(cols[2].Split(' ').Where(i => i.StartsWith("!")).Select(i => i.Substring(1)));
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
								any.TypeSpecs[type] = spec;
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

		/// <summary>
		/// The object at a path below the root ("a/b"); a first part that names a field of the
		/// root's components stands for the object that field holds (a prefab of its own, such as
		/// an original the code copies).
		/// </summary>
		static GameObject ChildOf(GameObject go, List<Component> added, string path)
		{
			string first = path.Split('/')[0];
			foreach (Component c in added)
			{
				for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					FieldInfo f = t.GetField(first, InstanceFields);
					object held = f == null ? null : f.GetValue(c);
					GameObject heldObject = held is Component hc ? hc.gameObject : held as GameObject;
					if (!(heldObject is null))
					{
						return path.Length == first.Length ? heldObject : heldObject.m_transform.Find(path.Substring(first.Length + 1)).m_go;
					}
				}
			}
			return go.m_transform.Find(path).m_go;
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
					Build(go, added, spec);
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

		/// <summary>The listed children's components, the parents and the clicks of a prefab whose components are added.</summary>
		static void Build(GameObject go, List<Component> added, PrefabSpec spec)
		{
			foreach (KeyValuePair<string, string> child in spec.Children)
			{
				Type childType = FindType(child.Value);
				if (childType != null)
				{
					// Its fields count as the prefab's: listed buttons, parents and lists are looked up there too.
					Component c = ChildOf(go, added, child.Key).AddComponent(childType);
					FillLists(c, spec.Lists);
					added.Add(c);
				}
			}
			PlaceUnderParents(go, added, spec.Parents);
			BindClicks(go, added, spec.Clicks);
			foreach (string path in spec.Inactive)
			{
				ChildOf(go, added, path).SetActive(false);
			}
		}

		/// <summary>Gives a component added to a placeholder blank values in its serialized fields.</summary>
		public static void Fill(Component c)
		{
			FillFields(c, c.GetType(), c.gameObject, 0);
			if (FindSpec("*") is PrefabSpec any && any.TypeLists.TryGetValue(c.GetType().Name, out Dictionary<string, int> lists))
			{
				FillLists(c, lists);
				Build(c.gameObject, new List<Component> { c }, any.TypeSpecs[c.GetType().Name]);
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
						// The blank items a list got before (from its type's sizes) leave the tree.
						foreach (object old in (f.GetValue(target) as IEnumerable) ?? new object[0])
						{
							GameObject oldObject = old is Component oc ? oc.gameObject : old as GameObject;
							if (!(oldObject is null) && oldObject.m_placeholderDepth > owner.m_placeholderDepth && !(oldObject.m_transform.m_parent is null) && oldObject.m_transform.m_parent.m_go == owner)
							{
								owner.m_transform.m_children.Remove(oldObject.m_transform);
								oldObject.m_transform.m_parent = null;
								Object.DestroyImmediate(oldObject);
							}
						}
						IList items = f.FieldType.IsArray ? Array.CreateInstance(element, count) : (IList)Activator.CreateInstance(f.FieldType);
						// Items are named field0, field1 ...; under a part of the prefab, after that part
						// ("ButtonList4.buttons0"), so each can be told apart.
						string itemName = (owner.m_placeholderDepth > 0 ? owner.name.Replace("(Clone)", "") + "." : "") + f.Name;
						for (int i = 0; i < count; i++)
						{
							object item = Blank(element, itemName + i, owner, 0) ?? (element.IsValueType ? Activator.CreateInstance(element) : null);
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
					else if (f.FieldType.IsEnum && lists.TryGetValue(f.Name, out int stored))
					{
						// An enum field gets the value the prefab file stores for it.
						f.SetValue(target, Enum.ToObject(f.FieldType, stored));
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
		/// Puts the objects of the listed fields under children of the root of the given names (made if missing; a first part may name a field), or out of the tree.
		/// "a.b@Parent" moves the objects of the field b (each item of a list) of what the field a holds (a's object, or a serializable part
		/// of a script such as a player's info); "a.b@a.c" puts them under the object of the field c of what a holds.
		/// </summary>
		static void PlaceUnderParents(GameObject go, List<Component> components, Dictionary<string, string> parents)
		{
			List<GameObject> Held(string key)
			{
				List<GameObject> helds = new List<GameObject>();
				List<object> holders = components.Cast<object>().ToList();
				foreach (string field in key.Split('.'))
				{
					helds = new List<GameObject>();
					List<object> parts = new List<object>();
					foreach (object c in holders)
					{
						for (Type t = c.GetType(); helds.Count == 0 && t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
						{
							object v = t.GetField(field, InstanceFields)?.GetValue(c);
							foreach (object item in v is IEnumerable items && !(v is Component) ? items : new[] { v })
							{
								GameObject itemObject = item is Component fc ? fc.gameObject : item as GameObject;
								if (!(itemObject is null))
								{
									helds.Add(itemObject);
								}
								else if (item != null && !(item is Object) && !item.GetType().IsValueType)
								{
									parts.Add(item);
								}
							}
						}
					}
					holders = helds.SelectMany(h => h.m_components).Concat(parts).ToList();
				}
				return helds;
			}
			foreach (KeyValuePair<string, string> entry in parents)
			{
				List<GameObject> helds = Held(entry.Key);
				if (helds.Count == 0)
				{
					Debug.LogWarning("prefabs.txt: " + go.name + " has no object in " + entry.Key);
					continue;
				}
				foreach (GameObject held in helds)
				{
					held.m_transform.m_parent?.m_children.Remove(held.m_transform);
					if (entry.Value.Length == 0)
					{
						// "field@": a prefab of its own that the field refers to, outside the tree.
						held.m_transform.m_parent = null;
						continue;
					}
					Transform parent = (entry.Value.Contains('.') ? Held(entry.Value)[0] : ChildOf(go, components, entry.Value)).m_transform;
					held.m_transform.m_parent = parent;
					parent.m_children.Add(held.m_transform);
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
			foreach (KeyValuePair<string, string> click in clicks)
			{
				// "button:Type.Method" calls Method of the Type component found on the button or its parents when clicked.
				string targetType = click.Value.Contains('.') ? click.Value.Substring(0, click.Value.LastIndexOf('.')) : null;
				string method = click.Value.Substring(click.Value.LastIndexOf('.') + 1);
				Component target = targetType != null ? null : components.FirstOrDefault(c => ClickMethod(c.GetType(), method) != null);
				if (target is null && targetType == null)
				{
					Debug.LogWarning("prefabs.txt: no component of " + go.name + " has " + method + "()");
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
				binding.TargetType = targetType;
				binding.Method = method;
			}
		}

		static void FillFields(object target, Type type, GameObject owner, int nesting)
		{
			for (Type t = type; t != null && t.Assembly != typeof(Object).Assembly && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(InstanceFields))
				{
					if (!Cloner.IsSerialized(f))
					{
						continue;
					}
					object current = f.GetValue(target);
					if (current == null)
					{
						object v = Blank(f.FieldType, f.Name, owner, nesting);
						if (v != null)
						{
							f.SetValue(target, v);
						}
					}
					else if (current is Array array && array.Length > 0)
					{
						// An array the script sizes itself gets blank items where it holds none (as
						// the prefab's data would fill it).
						for (int i = 0; i < array.Length; i++)
						{
							if (array.GetValue(i) == null)
							{
								array.SetValue(Blank(f.FieldType.GetElementType(), f.Name + i, owner, nesting), i);
							}
						}
					}
					else if (!f.FieldType.IsValueType && !(current is Object) && !(current is string) && !(current is IList) && Cloner.Marked(f.FieldType) && nesting < 3)
					{
						// A serializable part the script creates itself gets the prefab's objects too.
						FillFields(current, current.GetType(), owner, nesting + 1);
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
					string field = name.Substring(name.LastIndexOf('.') + 1);
					bool prefab = field.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0 || field.IndexOf("original", StringComparison.OrdinalIgnoreCase) >= 0;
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
			if (type == typeof(AnimationCurve))
			{
				// A curve the prefab set up: a straight line from 0 to 1.
				return AnimationCurve.Linear(0f, 0f, 1f, 1f);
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
