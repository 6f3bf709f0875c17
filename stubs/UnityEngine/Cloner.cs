// Instantiate for the Unity engine stand-in: a deep copy of a GameObject hierarchy and its
// components. As in the engine, a script's serialized fields are copied (public or
// [SerializeField] fields of serializable types), references into the copied hierarchy point at
// the copies, and other fields keep their initial values. The engine's own components copy all
// of their state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Clone builds the copy in two passes. CreateTree first makes the copied objects and records
	/// each original GameObject, Transform and live non-Transform component against its copy in one
	/// map. Only then does CopyFields fill the copies' fields, so a reference to any part of the
	/// tree, even one met later in it, is swapped for its copy through that map. Objects that are
	/// neither a GameObject nor a component go through CloneAsset instead. Placement, behaviour
	/// registration and Engine.SyncTree follow once all fields are set, and the map gives back the
	/// copy of whatever was passed in.
	/// </summary>
	internal static class Cloner
	{
		const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Assembly s_engine = typeof(Object).Assembly;

		public static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
		{
			if (original is null)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
			if (srcRoot is null)
			{
				Object copy = original.CloneAsset();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CreateTree(srcRoot, map, pairs);
			foreach (var kv in pairs)
			{
				CopyFields(kv.Key, kv.Value, map);
			}
			root.name = srcRoot.name + "(Clone)";
			Transform t = root.m_transform;
			if (!(parent is null))
			{
				Vector3 worldPos = srcRoot.m_transform.position;
				Quaternion worldRot = srcRoot.m_transform.rotation;
				t.m_parent = parent;
				parent.m_children.Add(t);
				if (position.HasValue)
				{
					t.position = position.Value;
					t.rotation = rotation.Value;
				}
				else if (worldPositionStays)
				{
					t.position = worldPos;
					t.rotation = worldRot;
				}
			}
			else if (position.HasValue)
			{
				t.position = position.Value;
				t.rotation = rotation.Value;
			}
			else
			{
				// A copy made without a parent stands where the original stands in the world.
				t.localPosition = srcRoot.m_transform.position;
				t.localRotation = srcRoot.m_transform.rotation;
				t.localScale = srcRoot.m_transform.lossyScale;
			}
			foreach (var kv in pairs)
			{
				if (kv.Value is MonoBehaviour mb)
				{
					Engine.RegisterBehaviour(mb);
				}
			}
			Engine.SyncTree(root);
			return map[original];
		}

		static GameObject CreateTree(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject dst = new GameObject(src.name, false);
			dst.m_activeSelf = src.m_activeSelf;
			dst.tag = src.tag;
			dst.layer = src.layer;
			dst.m_placeholderDepth = src.m_placeholderDepth;
			map[src] = dst;
			Transform st = src.m_transform, dt = dst.m_transform;
			dt.localPosition = st.localPosition;
			dt.localRotation = st.localRotation;
			dt.localScale = st.localScale;
			map[st] = dt;
			foreach (Component sc in src.m_components)
			{
				if (sc is Transform || sc.m_destroyed)
				{
					continue;
				}
				Component dc = (Component)Activator.CreateInstance(sc.GetType(), true);
				dc.m_go = dst;
				dst.m_components.Add(dc);
				map[sc] = dc;
				pairs.Add(new KeyValuePair<Component, Component>(sc, dc));
			}
			foreach (Transform child in st.m_children)
			{
				GameObject c = CreateTree(child.m_go, map, pairs);
				c.m_transform.m_parent = dt;
				dt.m_children.Add(c.m_transform);
			}
			return dst;
		}

		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			if (src is Behaviour sb)
			{
				((Behaviour)dst).CopyEnabled(sb);
			}
			for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				bool engine = t.Assembly == s_engine;
				foreach (FieldInfo f in t.GetFields(InstanceFields))
				{
					if (engine)
					{
						f.SetValue(dst, CopyEngineValue(f.GetValue(src), map));
					}
					else if (IsSerialized(f))
					{
						f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
					}
				}
			}
		}

		/// <summary>Whether the engine would serialize (and so copy and show in a prefab) this field.</summary>
		internal static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsLiteral || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
			{
				return false;
			}
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
			{
				return false;
			}
			return IsSerializableType(f.FieldType);
		}

		/// <summary>Whether a type carries [Serializable].</summary>
		internal static bool Marked(Type t)
		{
			return t.IsDefined(typeof(SerializableAttribute), false);
		}

		internal static bool IsSerializableType(Type t)
		{
			if (t.IsArray)
			{
				return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				return IsSerializableType(t.GetGenericArguments()[0]);
			}
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
				|| (t.Assembly == s_engine && (t.IsValueType || Marked(t)))
				|| (Marked(t) && !t.IsAbstract && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t));
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
			{
				return value;
			}
			if (value is Object o)
			{
				return map.TryGetValue(o, out Object mapped) ? mapped : o;
			}
			if (value is Array arr)
			{
				Array copy = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++)
				{
					copy.SetValue(CopyValue(arr.GetValue(i), map, depth + 1), i);
				}
				return copy;
			}
			Type type = value.GetType();
			if (value is IList list && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in list)
				{
					copy.Add(CopyValue(item, map, depth + 1));
				}
				return copy;
			}
			if (type.Assembly == s_engine || !Marked(type) || depth > 7)
			{
				return value;
			}
			// A serializable class or struct of the game's: copied field by field.
			object inner = type.IsValueType ? Activator.CreateInstance(type) : CreateInstance(type);
			if (inner == null)
			{
				return value;
			}
			for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(InstanceFields))
				{
					if (IsSerialized(f))
					{
						f.SetValue(inner, CopyValue(f.GetValue(value), map, depth + 1));
					}
				}
			}
			return inner;
		}

		internal static object CreateInstance(Type type)
		{
			try
			{
				return Activator.CreateInstance(type, true);
			}
			catch (MissingMethodException)
			{
				return null;
			}
		}

		static object CopyEngineValue(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o)
			{
				return map.TryGetValue(o, out Object mapped) ? mapped : o;
			}
			if (value is Array arr)
			{
				Array copy = (Array)arr.Clone();
				for (int i = 0; i < copy.Length; i++)
				{
					if (copy.GetValue(i) is Object e && map.TryGetValue(e, out Object m))
					{
						copy.SetValue(m, i);
					}
				}
				return copy;
			}
			if (value is ICollection)
			{
				// Lists and dictionaries get their own copy (through the constructor that takes an IEnumerable/IDictionary).
				return Activator.CreateInstance(value.GetType(), value);
			}
			return value;
		}
	}
}
