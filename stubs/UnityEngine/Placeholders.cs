// Blank placeholders for the assets that can't be had (prefabs, textures, sounds, movies): a
// placeholder GameObject gets the component that the code asks of it (GetComponent on it adds the
// component), and a component added to one gets blank objects in its serialized fields, named
// after the field (GameObjects and components as children of the owner, a few levels deep; a
// field named "...prefab..." gets an object outside the scene, as a prefab is), so a screen opens
// with nothing drawn.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	internal static class Placeholders
	{
		/// <summary>Placeholder objects this many levels below a loaded one get no objects in their fields.</summary>
		public const int MaxDepth = 3;

		const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		/// <summary>A blank asset of the asked type: a placeholder GameObject (with the component when one is asked) or a blank texture, material ...</summary>
		public static Object CreateAsset(Type type, string name)
		{
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				GameObject go = new GameObject(name, true) { m_placeholderDepth = 0 };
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
					if (owner.m_placeholderDepth >= MaxDepth || type.IsAbstract)
					{
						return null;
					}
					// A field named as a prefab gets an object outside the scene (like a loaded prefab); others a child.
					bool prefab = name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0;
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
